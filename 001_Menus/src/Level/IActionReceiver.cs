/*
 * Declares the callbacks through which player actions are reported, one method per action. Most of
 * them pass the building, item, job or education involved, along with cash, cost and blunder
 * values, so an implementer gets every figure it needs in the call itself.
 */
using Jobs;
using Types;
using Items;
using Educations;
using Network;
using Network.NetworkData;

namespace Level {
	public interface IActionReceiver {
		void PlayerAppliedForJob(Job job, int blunder);

		void PlayerMoving(BuildingType origin, BuildingType target, int timeCost);

		void PlayerOpenBuilding(BuildingType building);

		void PlayerClosedBuilding(BuildingType building);

		void PlayerBuyingItem(Item item, BuildingType building, int blunder);

		/// <summary>
		/// Overload of the method above that passes the price, the happiness and health effects and
		/// the time cost explicitly, instead of only the item.
		/// </summary>
		void PlayerBuyingItem(Item item, int price, int happinessEffect, int healthEffect, int timeCost,
			BuildingType building, int blunder);

		void PlayerBuyingGymItem(Item item, int happinessEffect, int healthEffect, BuildingType building, int blunder);

		void PlayerSwappingTab(int tabIndex, BuildingType building);

		void PlayerWorking(BuildingType building, int cash, int blunder);

		void PlayerRelaxing(int blunder);

		void PlayerOpenedEnrollmentWindow(Education education, int cost);

		/// <summary>
		/// The cancelled flag lets one call report an abandoned application as well as a completed
		/// one.
		/// </summary>
		void PlayerApplyingForEducation(Education education, int cost, int blunder, bool cancelled);

		void PlayerStudying(Education education, int level, int blunder);

		void PlayerRentedApartment(BuildingType buildingType, int cash, int blunder);

		void PlayerPaidRent(int cash, int week, int blunder);

		void PlayerBankDeposit(int cash, int blunder);

		void PlayerBankWithdraw(int cash, int blunder);

		void PlayerApplyingForLoan(int cash, int amountWithInterest, int blunder);

		void PlayerPayingLoan(int cash, int blunder);

		void PlayerAddingInvestment(InvestmentItem investment, int price, int blunder);
		
		void PlayerFinishedRound();

		void PlayerSendData(PlayerWeekData playerWeekData);

		void PlayerShowNextCard();

		void ShowPlayerInfo();

		void HidePlayerInfo();

		void PlayerHighlightingBuilding(BuildingType buildingType);

		void PlayerSelectingInvestment(int investmentId);

		void PlayerSelectingJob(int id);

		/// <summary>
		/// Reports the player count and the week at the moment of quitting.
		/// </summary>
		void PlayerQuitGame(int playerCount, int week);

		void PlayerUsingEmoji(int emojiType, int emojiTextNumber);
	}
}
