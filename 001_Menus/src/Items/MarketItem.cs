/*
 * Item subtype adding no fields, used for plain market items.
 */
using Boo.Lang;
using UnityEngine;

namespace Items
{
    [CreateAssetMenu(menuName = "Indiana/Market Item")]
    public class MarketItem : Item
    {

    }
}
