/*
 * Activity variant adding an item id; cash is still rolled by the base.
 */
namespace Activities.Types {
	public class FoodActivity : Activity {
		public int ItemId;
	}
}
