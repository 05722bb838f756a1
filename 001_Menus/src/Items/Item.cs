/*
 * Base item asset with an id, name, source building type and base price.
 */
using Sirenix.OdinInspector;
using Types;
using UnityEngine;
using Level;

namespace Items
{
    public class Item : SerializedScriptableObject
    {
        public int Id;

        [SerializeField] private int _price;
        public string Name;

        public BuildingType Source;

        public int Price
        {
            // The getter applies inflation while the setter stores the base price: with a base of
            // 100 and inflation of 1.05, Price reads 105.
            get => GetInflatedPrice();
            set => _price = value;
        }

        public int BasePrice => _price;

        public int GetInflatedPrice()
        {
            return Mathf.RoundToInt(_price * InflationState.Inflation);
        }
    }

}
