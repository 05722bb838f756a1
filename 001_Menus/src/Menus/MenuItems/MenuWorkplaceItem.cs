/*
 * Holds the text label of a workplace menu row.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Menus.MenuItems
{
  public class MenuWorkplaceItem : MonoBehaviour
  {
    public Text WorkplaceLabel;
  }
}
