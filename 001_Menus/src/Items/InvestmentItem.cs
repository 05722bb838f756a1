/*
 * Item subtype adding no fields; its type alone marks investment items.
 */
using Boo.Lang;
using UnityEngine;

namespace Items
{
    [CreateAssetMenu(menuName = "Indiana/Investment Item")]
    public class InvestmentItem : Item
    {
        
    }
}
