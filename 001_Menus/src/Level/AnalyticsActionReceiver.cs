/*
 * Sends Google Analytics 4 events for player actions by implementing IActionReceiver. The Ga4,
 * GameType and IsCpu setters must be called before any handler runs, because the logging handlers
 * use `_ga4` without a null check. Every handler that logs returns early for a CPU receiver, and
 * most also return early when `blunder` is nonzero. Each event is sent as a category, a label, the
 * game type and one integer value. The interface callbacks that have nothing to log are left with
 * empty bodies.
 */
using Educations;
using Items;
using Jobs;
using Network;
using Types;

namespace Level
{
    public class AnalyticsActionReceiver : IActionReceiver
    {
        /// <summary>
        /// Write-only through Ga4. If it is unset, the first logged human action throws.
        /// </summary>
        private GoogleAnalyticsV4 _ga4;
        /// <summary>
        /// Passed as the third argument of every event, so each event carries the mode it came
        /// from.
        /// </summary>
        private string _gameType;
        /// <summary>
        /// When true, every logging handler returns before reaching `_ga4`.
        /// </summary>
        private bool _isCpu;

        public GoogleAnalyticsV4 Ga4
        {
            set => _ga4 = value;
        }

        public string GameType
        {
            set => _gameType = value;
        }

        public bool IsCpu
        {
            set => _isCpu = value;
        }

        public void PlayerAppliedForJob(Job job, int blunder)
        {
            // Logged only for a human player with no blunder. The value is the job's Id.
            if (_isCpu || blunder != 0) return;

            _ga4.LogEvent("Job", job.ToString(), _gameType, job.Id);
        }

        public void PlayerMoving(BuildingType origin, BuildingType target, int timeCost)
        {
            if (_isCpu) return;
            // `origin` is not used. The label is the destination and the value is the time cost.
            _ga4.LogEvent("Move", target.ToString(), _gameType, timeCost);
        }

        public void PlayerOpenBuilding(BuildingType building)
        {
            if (_isCpu) return;
            // The value is the enum's underlying integer, so it depends on the declared order of
            // BuildingType.
            _ga4.LogEvent("Building", building.ToString(), _gameType, (int)building);
        }

        /// <summary>
        /// Closing a building produces no event.
        /// </summary>
        public void PlayerClosedBuilding(BuildingType building)
        {
        }

        public void PlayerBuyingItem(Item item, BuildingType building, int blunder)
        {
            if (_isCpu || blunder != 0) return;
            // The label is the item name and the value is its Id. Both overloads below end up
            // here.
            _ga4.LogEvent("Item", item.Name, _gameType, item.Id);
        }

        public void PlayerBuyingItem(Item item, int price, int happinessEffect, int healthEffect, int timeCost,
            BuildingType building, int blunder)
        {
            // Price, effects and time cost are dropped. The guard is repeated by the overload this
            // calls, which makes it harmless.
            if (_isCpu || blunder != 0) return;
            PlayerBuyingItem(item, building, blunder);
        }

        public void PlayerBuyingGymItem(Item item, int happinessEffect, int healthEffect, BuildingType building,
            int blunder)
        {
            // Gym purchases are logged exactly like ordinary item purchases.
            if (_isCpu || blunder != 0) return;
            PlayerBuyingItem(item, building, blunder);
        }

        public void PlayerSwappingTab(int tabIndex, BuildingType building)
        {
        }

        public void PlayerWorking(BuildingType building, int cash, int blunder)
        {
            if (_isCpu || blunder != 0) return;
            // The value is the cash amount passed in.
            _ga4.LogEvent("Work", building.ToString(), _gameType, cash);
        }

        public void PlayerRelaxing(int blunder)
        {
            if (_isCpu || blunder != 0) return;
            // Relaxing carries no amount, so the label is fixed and the value is 0.
            _ga4.LogEvent("Relax", "Relax", _gameType, 0);
        }

        public void PlayerOpenedEnrollmentWindow(Education education, int cost)
        {
        }

        public void PlayerApplyingForEducation(Education education, int cost, int blunder, bool cancelled)
        {
        }

        public void PlayerStudying(Education education, int level, int blunder)
        {
            if (_isCpu || blunder != 0) return;
            // The value is the education level passed in.
            _ga4.LogEvent("Study", education.Name, _gameType, level);
        }

        public void PlayerRentedApartment(BuildingType buildingType, int cash, int blunder)
        {
            if (_isCpu || blunder != 0) return;
            _ga4.LogEvent("Apartment", buildingType.ToString(), _gameType, cash);
        }

        public void PlayerPaidRent(int cash, int week, int blunder)
        {
            if (_isCpu || blunder != 0) return;
            // The week number becomes the label text and the cash becomes the value.
            _ga4.LogEvent("Rent", week.ToString(), _gameType, cash);
        }

        public void PlayerBankDeposit(int cash, int blunder)
        {
            if (_isCpu || blunder != 0) return;
            _ga4.LogEvent("Bank Account", "Deposit", _gameType, cash);
        }

        public void PlayerBankWithdraw(int cash, int blunder)
        {
            if (_isCpu || blunder != 0) return;
            _ga4.LogEvent("Bank Account", "Withdraw", _gameType, cash);
        }

        public void PlayerApplyingForLoan(int cash, int amountWithInterest, int blunder)
        {
            if (_isCpu || blunder != 0) return;
            // Records `cash`, not `amountWithInterest`.
            _ga4.LogEvent("Bank Loan", "Apply", _gameType, cash);
        }

        public void PlayerPayingLoan(int cash, int blunder)
        {
            if (_isCpu || blunder != 0) return;
            _ga4.LogEvent("Bank Loan", "Pay", _gameType, cash);
        }

        public void PlayerAddingInvestment(InvestmentItem investment, int cash, int blunder)
        {
            if (_isCpu || blunder != 0) return;
            // The label comes from the investment's ToString.
            _ga4.LogEvent("Investment", investment.ToString(), _gameType, cash);
        }

        /// <summary>
        /// Round, network, card, info panel, highlight, selection and emoji callbacks have no
        /// analytics.
        /// </summary>
        public void PlayerFinishedRound()
        {
        }

        public void PlayerSendData(Network.NetworkData.PlayerWeekData playerWeekData)
        {
        }

        public void PlayerShowNextCard()
        {
        }

        public void ShowPlayerInfo()
        {
        }

        public void HidePlayerInfo()
        {
        }

        public void PlayerHighlightingBuilding(BuildingType buildingType)
        {
        }

        public void PlayerSelectingInvestment(int investmentId)
        {
        }

        public void PlayerSelectingJob(int id)
        {
        }

        public void PlayerQuitGame(int playerCount, int week)
        {
            if (_isCpu) return;
            // No blunder check here. The label is the player count as text and the value is the
            // week.
            _ga4.LogEvent("Quit", playerCount.ToString(), _gameType, week);
        }

        public void PlayerUsingEmoji(int emojiType, int emojiTextNumber)
        {
        }
    }
}
