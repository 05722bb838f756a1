/*
 * Holds the name, extra and level labels and the background image of an education menu row.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Menus.MenuItems
{
  public class MenuEducationItem : MonoBehaviour
  {
    public Localize NameLabel;
    public Localize ExtraLabel;
    public Text LevelLabel;
    public Image Background;

    // Private Fields
    private string _name;
    private int _price;
    private int _id;
  }
}
