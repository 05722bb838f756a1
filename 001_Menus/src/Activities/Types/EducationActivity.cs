/*
 * Activity variant tagged with an education type; otherwise identical to base.
 */
using Types;

namespace Activities.Types {
	public class EducationActivity : Activity {
		public EducationType EducationType;
	}
}
