/*
 * A mugging always takes the player's entire current cash, ignoring the cash bounds.
 */
namespace Activities.Types {
    public class MuggedActivity : Activity {
        protected override int GetCashValue(int currentCash) {
            return -currentCash;
        }
    }
}
