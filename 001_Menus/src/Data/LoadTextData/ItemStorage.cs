using System.Collections.Generic;
using Items;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Data.LoadTextData
{
    [CreateAssetMenu(menuName = "Indiana/Item Storage")]
    public class ItemStorage : SerializedScriptableObject
    {
        [SerializeField] private List<Item> _items;

        public List<Item> Items => _items ?? new List<Item>();
    }
}
