/*
 * Activity variant that adds an integer culture id to base data.
 */
namespace Activities.Types {
	public class CultureActivity : Activity {
		public int CultureId;
	}
}
