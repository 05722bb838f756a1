/*
 * Activity linked to an apartment item, with a missing-item trigger flag.
 */
using Items;

namespace Activities.Types {
    public class ApplianceActivity : Activity {
        public ApartmentItem ApartmentItem;
        public bool TriggerIfItemIsMissing;
    }
}
