/*
 * Activity variant whose WorkType field holds a BuildingType.
 */
using Types;

namespace Activities.Types {
	public class WorkActivity : Activity {
		public BuildingType WorkType;
	}
}
