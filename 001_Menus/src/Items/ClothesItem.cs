/*
 * Item carrying a clothes type and durability, which ItemManager can look up by either id or type.
 */
using Boo.Lang;
using Sirenix.OdinInspector;
using Types;
using UnityEngine;

namespace Items
{
    [CreateAssetMenu(menuName = "Indiana/Clothes")]
    public class ClothesItem : Item
    {

        [BoxGroup("Clothes Effects")]
        [SerializeField]
        public ClothesType Type;

        [BoxGroup("Clothes Effects")]
        [SerializeField]
        public int Durability;

    }
}
