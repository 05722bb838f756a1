/*
 * Food item with a quantity and a health effect; ItemManager separates it from other Market-source
 * items by its type.
 */
using Boo.Lang;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Items
{
    [CreateAssetMenu(menuName = "Indiana/Refrigerator Item")]
    public class RefrigeratorFoodItem : Item
    {

        [BoxGroup("Food Effects")]
        [SerializeField]
        public int Quantity;

        [BoxGroup("Food Effects")]
        [SerializeField]
        public int HealthEffect;

    }
}
