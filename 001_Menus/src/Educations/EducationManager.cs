/*
 * Defines Education as a ScriptableObject asset holding a course's name, type, cost, level cap and
 * prerequisite types, and EducationManager as a scene component that holds the configured list and
 * looks entries up by type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Educations
{
    [CreateAssetMenu(menuName = "Indiana/Education")]
    public class Education : ScriptableObject
    {
        [SerializeField] private string _name;
        [SerializeField] private Types.EducationType _type;
        [SerializeField] private int _cost;
        /// <summary>
        /// Defaults to 10 when a new asset is created in the editor, and can be overridden per
        /// asset.
        /// </summary>
        [SerializeField] private int _maxLevel = 10;
        [SerializeField] private Types.EducationType _prerequisit;
        [SerializeField] private Types.EducationType _altPrerequisit;

        public string Name => _name;
        public Types.EducationType Type => _type;
        public int Cost => _cost;
        public Types.EducationType Prerequisit => _prerequisit;
        public Types.EducationType AltPrerequisit => _altPrerequisit;
        public int MaxLevel => _maxLevel;
        

        public override string ToString()
        {
            return $"Education: {_name}";
        }
    }

    public class EducationManager : MonoBehaviour
    {
        [SerializeField] private List<Education> _education;

        public List<Education> Education => _education;


        /// <summary>
        /// A linear scan that returns the first entry whose Type matches, so duplicate types
        /// resolve to the earliest in the list; it returns null when nothing matches.
        /// </summary>
        public Education GetEducationForType(Types.EducationType type)
        {
            foreach (var edu in _education)
            {
                if (edu.Type == type)
                {
                    return edu;
                }
            }

            return null;
        }
    }
}
