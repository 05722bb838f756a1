using System.Reflection;
using Educations;
using Events;
using Items;
using Jobs;
using Level;
using Network.NetworkData;
using Types;
using Types.Comparers;

namespace AI {
	/// <summary>
	/// Hands each action of the current player to the recorder as the AiAction the director plays back,
	/// and passes every call on to the receiver it stands before
	/// </summary>
	public class AiRecordingReceiver : IActionReceiver {

		private readonly IActionReceiver _next;
		private readonly AiRecorder _recorder;

		private AiRecordingReceiver(IActionReceiver next, AiRecorder recorder) {
			_next = next;
			_recorder = recorder;
		}

		/// <summary>Puts a recording receiver before the event manager's receiver, once.</summary>
		public static void Attach(EventManager eventManager, AiRecorder recorder) {
			if (eventManager.ActionReceiver is AiRecordingReceiver) {
				return;
			}

			FieldInfo field = typeof(EventManager).GetField("_actionReceiver", BindingFlags.Instance | BindingFlags.NonPublic);
			field.SetValue(eventManager, new AiRecordingReceiver(eventManager.ActionReceiver, recorder));
		}

		public void PlayerAppliedForJob(Job job, int blunder) {
			_recorder.RecordAction(ActionType.ApplyForJob, job.Id);
			_next.PlayerAppliedForJob(job, blunder);
		}

		public void PlayerMoving(BuildingType origin, BuildingType target, int timeCost) {
			_recorder.RecordAction(ActionType.BuildingEntered, (int) target);
			_next.PlayerMoving(origin, target, timeCost);
		}

		public void PlayerOpenBuilding(BuildingType building) {
			_next.PlayerOpenBuilding(building);
		}

		public void PlayerClosedBuilding(BuildingType building) {
			_recorder.RecordAction(ActionType.BuildingExit, 0);
			_next.PlayerClosedBuilding(building);
		}

		public void PlayerBuyingItem(Item item, BuildingType building, int blunder) {
			_recorder.RecordAction(ActionType.Buy, item.Id);
			_next.PlayerBuyingItem(item, building, blunder);
		}

		public void PlayerBuyingItem(Item item, int price, int happinessEffect, int healthEffect, int timeCost,
			BuildingType building, int blunder) {
			_recorder.RecordAction(ActionType.Buy, item.Id);
			_next.PlayerBuyingItem(item, price, happinessEffect, healthEffect, timeCost, building, blunder);
		}

		public void PlayerBuyingGymItem(Item item, int happinessEffect, int healthEffect, BuildingType building, int blunder) {
			_recorder.RecordAction(ActionType.Buy, item.Id);
			_next.PlayerBuyingGymItem(item, happinessEffect, healthEffect, building, blunder);
		}

		public void PlayerSwappingTab(int tabIndex, BuildingType building) {
			// The bank's SeeBroker and the broker's GoToBank come here too (Building.OnSwitchBuildingClicked)
			if (building == BuildingType.Bank || building == BuildingType.Investments) {
				_recorder.RecordAction(ActionType.SwitchBuilding, tabIndex);
			}
			_next.PlayerSwappingTab(tabIndex, building);
		}

		public void PlayerWorking(BuildingType building, int cash, int blunder) {
			_recorder.RecordAction(ActionType.ShiftStart, 0);
			_next.PlayerWorking(building, cash, blunder);
		}

		public void PlayerRelaxing(int blunder) {
			_recorder.RecordAction(ActionType.Relax, 0);
			_next.PlayerRelaxing(blunder);
		}

		public void PlayerOpenedEnrollmentWindow(Education education, int cost) {
			_recorder.RecordAction(ActionType.Enroll, (int) education.Type);
			_next.PlayerOpenedEnrollmentWindow(education, cost);
		}

		public void PlayerApplyingForEducation(Education education, int cost, int blunder, bool cancelled) {
			_recorder.RecordAction(ActionType.ConfirmEnroll, cancelled ? 0 : 1);
			_next.PlayerApplyingForEducation(education, cost, blunder, cancelled);
		}

		public void PlayerStudying(Education education, int level, int blunder) {
			_recorder.RecordAction(ActionType.Study, (int) education.Type);
			_next.PlayerStudying(education, level, blunder);
		}

		public void PlayerRentedApartment(BuildingType buildingType, int cash, int blunder) {
			_recorder.RecordAction(ActionType.ApartmentRent, 0);
			_next.PlayerRentedApartment(buildingType, cash, blunder);
		}

		public void PlayerPaidRent(int cash, int week, int blunder) {
			_recorder.RecordAction(ActionType.RentPaid, 0);
			_next.PlayerPaidRent(cash, week, blunder);
		}

		public void PlayerBankDeposit(int cash, int blunder) {
			_recorder.RecordAction(ActionType.BankDeposit, cash);
			_next.PlayerBankDeposit(cash, blunder);
		}

		public void PlayerBankWithdraw(int cash, int blunder) {
			_recorder.RecordAction(ActionType.BankWithdraw, cash);
			_next.PlayerBankWithdraw(cash, blunder);
		}

		public void PlayerApplyingForLoan(int cash, int amountWithInterest, int blunder) {
			_recorder.RecordAction(ActionType.BankTakeLoan, cash);
			_next.PlayerApplyingForLoan(cash, amountWithInterest, blunder);
		}

		public void PlayerPayingLoan(int cash, int blunder) {
			_recorder.RecordAction(ActionType.BankPayLoan, cash);
			_next.PlayerPayingLoan(cash, blunder);
		}

		public void PlayerAddingInvestment(InvestmentItem investment, int price, int blunder) {
			_recorder.RecordAction(ActionType.BuyInvestment, investment.Id);
			_next.PlayerAddingInvestment(investment, price, blunder);
		}

		public void PlayerFinishedRound() {
			_next.PlayerFinishedRound();
		}

		public void PlayerSendData(PlayerWeekData playerWeekData) {
			_next.PlayerSendData(playerWeekData);
		}

		public void PlayerShowNextCard() {
			_next.PlayerShowNextCard();
		}

		public void ShowPlayerInfo() {
			_next.ShowPlayerInfo();
		}

		public void HidePlayerInfo() {
			_next.HidePlayerInfo();
		}

		public void PlayerHighlightingBuilding(BuildingType buildingType) {
			_next.PlayerHighlightingBuilding(buildingType);
		}

		public void PlayerSelectingInvestment(int investmentId) {
			_next.PlayerSelectingInvestment(investmentId);
		}

		public void PlayerSelectingJob(int id) {
			_next.PlayerSelectingJob(id);
		}

		public void PlayerQuitGame(int playerCount, int week) {
			_next.PlayerQuitGame(playerCount, week);
		}

		public void PlayerUsingEmoji(int emojiType, int emojiTextNumber) {
			_next.PlayerUsingEmoji(emojiType, emojiTextNumber);
		}
	}
}
