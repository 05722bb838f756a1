/*
 * Cash value is whatever ClothesPrice was last set to, zero if never set, and unaffected by
 * inflation.
 */
namespace Activities.Types {
	public class MoneyForClothesActivity : Activity {
		private int _clothesPrice;

		public int ClothesPrice { set { _clothesPrice = value; } }

		protected override int GetCashValue(int currentCash) {
			return _clothesPrice;
		}
	}
}
