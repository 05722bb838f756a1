/*
 * Menu row showing a localized appliance name, a price with a dollar sign in front and an optional
 * extra label.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Menus.MenuItems
{
  public class ApplianceMenuItem : MonoBehaviour
  {
    // Serialize Fields
    [SerializeField] private Localize _nameLabel;
    [SerializeField] private GameObject _extraLabel;
    [SerializeField] private Text _priceLabel;

    public void SetAttributes(string label, int price)
    {
      // The label is used as the localization term, not as display text.
      _nameLabel.Term = label;
      _priceLabel.text = "$" + price;
    }

    public void ToggleExtraVisibility(bool isVisible)
    {
      _extraLabel.SetActive(isVisible);
    }
  }
}
