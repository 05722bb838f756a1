/*
 * Fast food item with a flag for whether it stops hunger, plus health and happiness effects;
 * ItemManager files FastFood-source items here.
 */
using Boo.Lang;
using Sirenix.OdinInspector;
using Types;
using UnityEngine;

namespace Items
{
    [CreateAssetMenu(menuName = "Indiana/Food Item")]
    public class FoodItem : Item
    {

        [BoxGroup("Food Effects")]
        [SerializeField]
        public bool StopsHunger;

        [BoxGroup("Food Effects")]
        [SerializeField]
        public int HealthEffect;

        [BoxGroup("Food Effects")]
        [SerializeField]
        public int Happiness;

    }
}
