/*
 * Editor-made asset describing an apartment. Its name, building type, rent and happiness are set
 * through serialized private fields and exposed read-only, with the name read as Label.
 */
using Types;
using UnityEngine;

namespace Items
{
    [CreateAssetMenu(menuName = "Indiana/Apartment")]
    public class Apartment : ScriptableObject
    {

        [SerializeField]
        private string _name;

        [SerializeField]
        private BuildingType _buildingType;

        [SerializeField]
        private int _rent;

        [SerializeField]
        private int _happiness;

        public int Rent
        {
            get { return _rent; }
        }

        public string Label
        {
            get { return _name; }
        }

        public int Happiness
        {
            get { return _happiness; }
        }

        public BuildingType BuildingType
        {
            get { return _buildingType; }
        }
    }
}
