/*
 * Item with happiness and health effects, which ItemManager lists under the Gym source.
 */
using Boo.Lang;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Items
{
    [CreateAssetMenu(menuName = "Indiana/Gym Item")]
    public class GymItem : Item
    {

        [BoxGroup("Gym Effects")]
        [SerializeField]
        public int HappinessEffect;

        [BoxGroup("Gym Effects")]
        [SerializeField]
        public int HealthEffect;

    }
}
