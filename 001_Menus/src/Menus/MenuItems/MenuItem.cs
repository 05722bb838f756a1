/*
 * Menu row base holding a localized name, an extra label and price text.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Menus.MenuItems
{
  public class MenuItem : MonoBehaviour
  {
    // Cached Components
    public Localize NameLabel;
    public Localize ExtraLabel;
    public Text PriceLabel;
  }
}
