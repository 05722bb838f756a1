/*
 * Holds a job menu row's localized title, salary text and click-to-apply label object.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Menus.MenuItems
{
  public class MenuJobItem : MonoBehaviour
  {
    // Cached Components
    public Localize JobLabel;
    public Text SalaryLabel;
    public GameObject ClickToApplyLabel;
  }
}
