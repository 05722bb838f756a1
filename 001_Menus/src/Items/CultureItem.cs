/*
 * Item with happiness and health effects plus an attached Activity, grouped under Item Effects in
 * the inspector and filed by ItemManager under the Culture source.
 */
using Boo.Lang;
using Sirenix.OdinInspector;
using Activities.Types;
using UnityEngine;
using UnityEngine.Serialization;

namespace Items
{
    [CreateAssetMenu(menuName = "Indiana/Culture Item")]
    public class CultureItem : Item
    {

        [BoxGroup("Item Effects")]
        [SerializeField]
        public int Happiness;

        [BoxGroup("Item Effects")]
        [SerializeField]
        public int Health;

        [BoxGroup("Item Effects")]
        [SerializeField]
        public Activity AttachedActivity;

    }
}
