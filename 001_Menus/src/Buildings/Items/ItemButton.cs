using UnityEngine;
using UnityEngine.UI;

namespace Buildings.Items {
	/// <summary>
	/// Items are the object that a player can buy from an item building.
	/// The purchaseable items are shown ingame as buttons with icons and price tags.
	/// </summary>
	[ExecuteInEditMode]
	public class ItemButton : MonoBehaviour {
		/// <summary>
		/// Sale price is 75% of the inflated price, truncated: 99 becomes 74.25, shown as 74.
		/// </summary>
		private const float SalePercentage = 0.75f; // How much the price during a sale. E.g. 0.75 = 75%.
		[SerializeField] private global::Items.Item _item; // The item that the player will buy when pressing this button.
		[SerializeField] private Text _priceUi; // The text showing the price.
		public Image DiscountMarker; // The image that should appear on the item when it is on sale.

		public global::Items.Item Item => _item;
		public Button Button { get; private set; } // A reference to the Button component. Similar to GetComponent<Button>().
		public Image ItemImage { get; private set; } // A reference to the icon on the button. Similar to GetComponentsInChildren<Image>()[1].
		public GameObject PriceTag { get; private set; } // A reference to the price tag GameObject.
		public Image PriceTagImage { get; private set; } // A reference to the price tag image.
		public BuildingButton.ButtonEffects ButtonEffects { get; private set; } // A reference to the extra effect script.
		public bool OnSale; // Whether or not the item is on sale.

		private void Awake() {
			Button = GetComponent<Button>();

			var images = GetComponentsInChildren<Image>();
			// GetComponentsInChildren includes this object's own Image first, so the icon is index
			// 1; with fewer than two images ItemImage stays null.
			if (images.Length >= 2) {
				ItemImage = images[1];
			}

			// The price tag is the parent of the price text; its first Image may be the tag object
			// itself.
			PriceTag = _priceUi.transform.parent.gameObject;
			PriceTagImage = PriceTag.GetComponentInChildren<Image>();
			ButtonEffects = GetComponent<BuildingButton.ButtonEffects>();
		}

		private void OnEnable() {
			// With ExecuteInEditMode this also runs in the editor.
			_priceUi.text = $"${GetItemPrice()}";
		}

		/// <summary>
		/// Gets the item price incl. sale if applicable.
		/// </summary>
		/// <returns>The price.</returns>
		public int GetItemPrice() {
			// The cast truncates, so the sale price rounds down.
			return OnSale ? (int) (_item.GetInflatedPrice() * SalePercentage) : _item.GetInflatedPrice();
		}

		/// <summary>
		/// Handles putting an item on sale ingame.
		/// </summary>
		/// <param name="onSale">Whether or not the item's on sale.</param>
		public void SetSale(bool onSale) {
			OnSale = onSale;
			// Happiness shouldn't have a discount marker. Perhaps other buildings, too.
			if (DiscountMarker != null) {
				DiscountMarker.gameObject.SetActive(onSale);
			}

			if (onSale) {
				// Same formula as GetItemPrice; both must change together.
				_priceUi.text = $"${(int) (_item.GetInflatedPrice() * SalePercentage)}";
			}
			else {
				_priceUi.text = $"${_item.GetInflatedPrice()}";
			}
		}
	}
}
