/*
 * Item with happiness and health effects, which ItemManager stores as either an appliance or a
 * furniture item depending on its source.
 */
using Boo.Lang;
using Level;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Items
{

    [CreateAssetMenu(menuName = "Indiana/Apartment Item")]
    public class ApartmentItem : Item
    {
        [BoxGroup("Item Effects")]
        [SerializeField]
        public int Happiness;

        [BoxGroup("Item Effects")]
        [SerializeField]
        public int HealthEffect;
    }
}
