/*
 * Replays a recorded opponent by loading an AiGame and pushing its stored actions through the
 * building menus and buttons. LoadRecordingAndPlay uses the game already attached to the level, or
 * loads a random stored recording for the chosen length; either way the difficulty and investment
 * table come from the recording. Each week the caller runs StartNewAiWeek, which resets the action
 * cursor and checks the player's stats against the recorded ones, then drives actions with
 * PerformNextAction; EndAiWeek advances the week. Most action coroutines end by calling
 * PerformNextAction with a delay, so actions chain; building entry resumes through EnteredBuilding
 * instead. CurrentWeekIndex and CurrentActionIndex form the shared cursor into CurrentAi.Rounds.
 */
using System.Collections;
using System.Collections.Generic;
using Buildings;
using Buildings.BuildingButton;
using static Game.Difficulty;
using Level;
using Network;
using Players;
using Types;
using Types.Comparers;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace AI {
	
	public class AiDirector : MonoBehaviour {

		/// <summary>
		/// Card ids looked for in the current round's WeekActivities by HasActivity.
		/// </summary>
		private const int CrimeWaveEndedId = 32;
		private const int CrimeWaveStartedId = 33;

		/// <summary>
		/// Delays in seconds between UI steps; WaitForSeconds runs on scaled time, so a higher
		/// Time.timeScale shortens every one of them.
		/// </summary>
		private const float ShortWaitTime = 0.3f;
		private const float MediumWaitTime = 0.4f;
		private const float LongWaitTime = 1.1f;
		
		/// <summary>
		/// Holds only the last two action types. IsRepeating is true when the action just added has
		/// the same type as the one before it. For example, Relax then Relax makes the second Relax
		/// skip its select-and-wait step. Both fields start at the enum's default, so the first Add
		/// compares against that default value.
		/// </summary>
		private struct ActionHistory {
			private ActionType _prev;
			private ActionType _curr;

			public void Add(ActionType type) {
				_prev = _curr;
				_curr = type;
			}

			public bool IsRepeating() {
				return _prev == _curr;
			}
		}

		/// <summary>
		/// Number of stored recordings per game length; LoadRecordingAndPlay picks ids 0 to
		/// count-1. With a count of 3, only Brain-S-0 through Brain-S-2 can be chosen.
		/// </summary>
		[SerializeField]
		private int ShortBrainCount;

		[SerializeField]
		private int MediumBrainCount;
		
		[SerializeField]
		private int LongBrainCount;
		
		[SerializeField]
		private int MarathonBrainCount;


		/// <summary>
		/// Set in Awake, so it refers to whichever director awoke last.
		/// </summary>
		public static AiDirector Instance;
		
		/// <summary>
		/// Starts at -1 so that the first PerformNextAction of a week increments it to action 0.
		/// </summary>
		public int CurrentActionIndex = -1;
		public AiGame CurrentAi;
		public int CurrentWeekIndex;

		/// <summary>
		/// Stamped each time an action actually starts, after its delay; Awake seeds it with the
		/// start time.
		/// </summary>
		public float LastActionTime;
		/// <summary>
		/// Stays -1 until MoveToBuilding enters Government and finds a later BankTakeLoan in the
		/// round; it then holds that loan amount. It is not reset afterwards.
		/// </summary>
		public int LoanValue = -1;
		
		private bool _uniEnrollmentCheck;

		private LevelManager _levelManager;
		private ActionHistory _history;
		private Player _aiPlayer;

		private void Awake() {
			Instance = this;
			LastActionTime = Time.time;
			_levelManager = GetComponent<LevelManager>();
		}

		/// <summary>
		/// A game already on the level takes priority if it has at least one round; then the length
		/// argument is not used and no file is loaded. Otherwise the path is built as folder plus
		/// Brain-tag-id. For example, Medium with MediumBrainCount 5 might give "CPU
		/// Brains/Medium/Brain-M-3".
		/// </summary>
		public void LoadRecordingAndPlay(Player player, DifficultyType length) {
			
			if (_levelManager.Game.AiGame != null && _levelManager.Game.AiGame.Rounds.Count > 0) {
				
				CurrentAi = _levelManager.Game.AiGame;

				PlayTestRecording(player);
				return;
			}
			
			string folderPath = "CPU Brains/";
			string lengthTag;
			int maxRange;

			switch (length) {
				case DifficultyType.Short: {
					folderPath += "Short/";
					lengthTag = "S";
					maxRange = ShortBrainCount;
					break;
				}
				case DifficultyType.Medium: {
					folderPath += "Medium/";
					lengthTag = "M";
					maxRange = MediumBrainCount;
					break;
				}
				case DifficultyType.Long: {
					folderPath += "Long/";
					lengthTag = "L";
					maxRange = LongBrainCount;
					break;
				}
				case DifficultyType.Marathon: {
					folderPath += "Marathon/";
					lengthTag = "Marathon";
					maxRange = MarathonBrainCount;
					break;
				}
				// Any unlisted length loads from the Long recordings.
				default: {
					folderPath += "Long/";
					lengthTag = "L";
					maxRange = LongBrainCount;
					break;
				}
			}
			
			// The integer overload's upper bound is exclusive, so the id ranges from 0 to
			// maxRange-1.
			int randomId = Random.Range(0, maxRange);

			string fileName = folderPath + "Brain-" + lengthTag + "-" + randomId;
			var recordingData = Resources.Load<TextAsset>(fileName);
			
			if (recordingData == null) {
				Debug.Log("Asset is null (" + fileName + ")");
			}
            
			PlayRecording(player, recordingData);
		}

		/// <summary>
		/// Does what PlayRecording does after parsing, but for a CurrentAi that is already set.
		/// </summary>
		private void PlayTestRecording(Player cpu) {
			_aiPlayer = cpu;

			_levelManager.Game.Difficulty = (DifficultyType) CurrentAi.GameLength;
			
			Dictionary<int, int> investmentData = new Dictionary<int, int>();

			// InvestmentKeys and InvestmentValues are parallel lists: index i pairs an investment
			// id with its share amount. Dictionary.Add throws on a repeated key.
			for (int i = 0; i < CurrentAi.InvestmentKeys.Count; i++) {
				investmentData.Add(CurrentAi.InvestmentKeys[i], CurrentAi.InvestmentValues[i]);
			}
			
			// Cleared first so entries from an earlier game do not mix with the recording's table.
			_levelManager.InvestmentManager.ClearInvestmentData();
			_levelManager.InvestmentManager.LoadInvestmentData(investmentData);
		}

		public void PlayRecording(Player player, TextAsset asset) {
			_aiPlayer = player;
			
			// Turned off so that the replayed actions are not appended to a recording again;
			// RecordAction ignores calls while this is false.
			AiRecorder.Instance.IsRecording = false;

			// The stored text goes through the same Utils call AiRecorder.SaveRecording applies
			// before writing, and the result is parsed as AiGame JSON.
			string decompressed = Utils.Wolfenstein3D.Blazkowicz(asset.text);
			
			CurrentAi = JsonUtility.FromJson<AiGame>(decompressed);
			
			// GameLength is stored as the int value of DifficultyType.
			_levelManager.Game.Difficulty = (DifficultyType) CurrentAi.GameLength;
			Debug.Log(_levelManager.Game.Difficulty);

			Dictionary<int, int> investmentData = new Dictionary<int, int>();

			for (int i = 0; i < CurrentAi.InvestmentKeys.Count; i++) {
				investmentData.Add(CurrentAi.InvestmentKeys[i], CurrentAi.InvestmentValues[i]);
			}
			
			_levelManager.InvestmentManager.ClearInvestmentData();
			_levelManager.InvestmentManager.LoadInvestmentData(investmentData);
		}

		/// <summary>
		/// Does nothing once every recorded week has been played. Otherwise it resets the action
		/// cursor, gives the player that week's unavailable jobs and sales, and compares each stat
		/// with the value recorded at the start of the same week. A mismatch is only logged as an
		/// error; nothing is corrected.
		/// </summary>
		public void StartNewAiWeek() {

			if (CurrentWeekIndex >= CurrentAi.Rounds.Count) {
				return;
			}

			CurrentActionIndex = -1;

			AiRound round = CurrentAi.Rounds[CurrentWeekIndex];
			
			Player player = _aiPlayer;

			player.UnavailableJobIds = GetUnavailableJobIds();
			player.Sales = GetSaleIds();
			
			Debug.Log("AI Week " + (CurrentWeekIndex + 1) + " Starting");
			
			if (player.Wealth != round.WealthScore) {
				Debug.LogError("AI wealth is wrong: " + player.Wealth + " / " + round.WealthScore);
			}

			if (player.Health.Score != round.HealthScore) {
				Debug.LogError("AI health is wrong: " + player.Health.Score + " / " + round.HealthScore);
			}

			if (player.Happiness.Score != round.HappinessScore) {
				Debug.LogError("AI happiness is wrong: " + player.Happiness.Score + " / " + round.HappinessScore);
			}
			
			// Education is measured the same way AiRecorder.StartNewRound measured it, using the
			// current difficulty's victory condition, so the two numbers are comparable.
			Condition cond = _levelManager.Difficulty.GetVictoryCondition(_levelManager.Game.Difficulty);
			int edu = _levelManager.Difficulty.GetEducationProgressForPlayer(player, cond.Type);

			if (edu != round.EducationScore) {
				Debug.LogError("AI education is wrong: " + edu + " / " + round.EducationScore);
			}
		}

		/// <summary>
		/// Only moves the week forward; the action cursor is reset by the next StartNewAiWeek.
		/// </summary>
		public void EndAiWeek() {
			CurrentWeekIndex++;
		}

		/// <summary>
		/// The cursor advances before the bounds check. With 3 actions, calls run indices 0, 1 and
		/// 2; the fourth call sets 3 and returns, and the chain stops for that week.
		/// </summary>
		public void PerformNextAction(float delay = 0.0f) {

			CurrentActionIndex++;

			AiRound round = CurrentAi.Rounds[CurrentWeekIndex];
			
			if (CurrentActionIndex >= round.RoundActions.Count) {
				return;
			}
			
			AiAction action = round.RoundActions[CurrentActionIndex];

			StartCoroutine(PerformAction(action, delay));
		}

		/// <summary>
		/// After the optional delay, stamps the time and records the type in the history before
		/// dispatching. Unknown action types throw.
		/// </summary>
		private IEnumerator PerformAction(AiAction action, float delay) {

			if (delay > 0.0f) {
				yield return new WaitForSeconds(delay);
			}

			LastActionTime = Time.time;
			
			// Must happen before dispatch so that Relax and PerformWork see this action when they
			// call IsRepeating.
			_history.Add(action.ActionType);
			Debug.Log(action.ActionType);
			
			switch (action.ActionType) {
				case ActionType.BuildingEntered: {
					StartCoroutine(MoveToBuilding(action.Value));
					break;
				}
				case ActionType.Buy: {
					BuyItem(action.Value);
					break;
				}
				case ActionType.BuildingExit: {
					StartCoroutine(ExitBuilding());
					break;
				}
				case ActionType.ShiftStart: {
					StartCoroutine(PerformWork());
					break;
				}
				case ActionType.ApartmentRent: {
					Rent();
					break;
				}
				case ActionType.Relax: {
					StartCoroutine(Relax());
					break;
				}
				case ActionType.RentPaid: {
					StartCoroutine(PayTheRent());
					break;
				}
				case ActionType.BankDeposit: {
					BankAction(action.Value, true);
					break;
				}
				case ActionType.BankWithdraw: {
					BankAction(action.Value, false);
					break;
				}
				case ActionType.BankTakeLoan: {
					BankLoanAction(action.Value, false);
					break;
				}
				case ActionType.BankPayLoan: {
					BankLoanAction(action.Value, true);
					break;
				}
				case ActionType.BuyInvestment: {
					BuyInvestment(action.Value);
					break;
				}
				case ActionType.ApplyForJob: {
					StartCoroutine(ApplyForJob(action.Value));
					break;
				}
				case ActionType.Enroll: {
					Enroll(action.Value);
					break;
				}
				case ActionType.Study: {
					Study(action.Value);
					break;
				}
				case ActionType.ConfirmEnroll: {
					ConfirmEnroll(action.Value);
					break;
				}
				// Calls the open menu's handler directly and does not continue the chain.
				case ActionType.SwitchBuilding: {
					_levelManager.BuildingManager.CurrentOpenBuildingMenu.OnSwitchBuildingClicked((BuildingType) action.Value);
					break;
				}
				default:
					throw new System.ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Presses the rent button immediately and does not call PerformNextAction.
		/// </summary>
		private void Rent() {
			_levelManager.BuildingManager.RentableApartmentMenu.RentButton.onClick.Invoke();
		}

		/// <summary>
		/// Looks for the button whose investment Id equals value, marks that index as selected on
		/// the menu, then presses it. If no id matches, nothing is pressed and the chain stops. The
		/// cast requires the investments menu to be the open one.
		/// </summary>
		private void BuyInvestment(int value) {
			var building = ((Buildings.Investments)_levelManager.BuildingManager.CurrentOpenBuildingMenu);
			
			for (int j = 0; j < building.InvestmentButtons.Count; j++) {
				var investmentButton = building.InvestmentButtons[j];
				if (investmentButton.Investment.Id == value) {
					building.OnInvestmentSelect(j);
					StartCoroutine(InvokeButton(investmentButton.Button));
					break;
				}
			}
		}

		/// <summary>
		/// payLoan is true for BankPayLoan and false for BankTakeLoan; the Bank menu must be the
		/// open one.
		/// </summary>
		private void BankLoanAction(int value, bool payLoan) {
			var button = ((Bank)_levelManager.BuildingManager.CurrentOpenBuildingMenu).GetBankLoanButton(value, payLoan).Button;
			StartCoroutine(InvokeButton(button));
		}
		
		private void BankAction(int value, bool deposit) {
			var button = ((Bank)_levelManager.BuildingManager.CurrentOpenBuildingMenu).GetBankAccountButton(value, deposit).Button;
			StartCoroutine(InvokeButton(button));
		}

		/// <summary>
		/// The University menu is fetched by type, not taken from the currently open menu; Enroll
		/// below does the same lookup.
		/// </summary>
		private void Study(int value) {
			var button = ((Uni)_levelManager.BuildingManager.GetBuildingMenu(BuildingType.University)).GetEducationSkill(value).Button;
			StartCoroutine(InvokeButton(button));
		}
		
		/// <summary>
		/// A value of 1 picks the true confirm button; any other value picks false.
		/// </summary>
		private void ConfirmEnroll(int value) {
			var button = ((Uni)_levelManager.BuildingManager.GetBuildingMenu(BuildingType.University)).AiGetConfirmButton(value == 1);
			StartCoroutine(InvokeButton(button));
		}

		private void Enroll(int value) {
			var button = ((Uni)_levelManager.BuildingManager.GetBuildingMenu(BuildingType.University)).GetEducationSkill(value).Button;
			StartCoroutine(InvokeButton(button));
		}

		/// <summary>
		/// Only visual: the highlight is applied in MouseFree mode. Clicks are invoked separately
		/// either way.
		/// </summary>
		private void SelectButton(Button button) {
			if (_levelManager.InputOverlord.GetMenuMode() == InputMenuMode.MouseFree) {
				button.Select();
			}
		}

		/// <summary>
		/// Timeline: wait 0.4 s, highlight, wait 0.4 s, play the click effect, invoke the click,
		/// then queue the next action 0.4 s later. The button must carry a ButtonEffects component.
		/// </summary>
		private IEnumerator InvokeButton(Button button) {
			yield return new WaitForSeconds(MediumWaitTime);
			SelectButton(button);
			yield return new WaitForSeconds(MediumWaitTime);
			button.GetComponent<ButtonEffects>().TriggerClickEffect();
			button.onClick.Invoke();
			PerformNextAction(MediumWaitTime);
		}
		
		/// <summary>
		/// When the previous action was also Relax, the highlight and wait are skipped, so repeated
		/// relax presses follow each other with only the 0.3 s gap.
		/// </summary>
		private IEnumerator Relax() {
			var building = _levelManager.BuildingManager.PlayerHousingMenu;

			if (!(_history.IsRepeating())) {
				SelectButton(building.RelaxButton);
				yield return new WaitForSeconds(MediumWaitTime);
			}

			building.RelaxButton.onClick.Invoke();
			PerformNextAction(ShortWaitTime);
		}

		/// <summary>
		/// Uses the bank menu's rent envelope directly rather than the open menu.
		/// </summary>
		private IEnumerator PayTheRent() {
			var building = _levelManager.BuildingManager.BankMenu;
			SelectButton(building.GetRentEnvelope.PayRentButton);
			yield return new WaitForSeconds(MediumWaitTime);
			
			building.GetRentEnvelope.PayRentButton.onClick.Invoke();
			PerformNextAction(MediumWaitTime);
		}

		/// <summary>
		/// Follows the same repeat rule as Relax, so consecutive shifts skip the highlight and
		/// wait.
		/// </summary>
		private IEnumerator PerformWork() {
			var building = (WorkBuilding)_levelManager.BuildingManager.CurrentOpenBuildingMenu;
			Button workButton = building.AiGetWorkButton();

			if (!(_history.IsRepeating())) {
				SelectButton(workButton);
				yield return new WaitForSeconds(ShortWaitTime);
			}
			
			workButton.onClick.Invoke();
			PerformNextAction(ShortWaitTime);
		}

		/// <summary>
		/// For ApplianceStore and Clothing, the tab holding the item is enabled before its button
		/// is looked up. The other listed types look up the button directly. Any other building
		/// type throws.
		/// </summary>
		private void BuyItem(int value) {
			var building = _levelManager.BuildingManager.CurrentOpenBuildingMenu;
			Button button;

			switch (building.Type) {
				case BuildingType.ApplianceStore: {
					var menu = (ApplianceStore)building;
					menu.AiEnableTabContainingItem(value);
					button = menu.GetItemButton(value).Button;
					break;
				}
				
				case BuildingType.Clothing: {
					var menu = (Clothing)building;
					menu.AiEnableTabContainingItem(value);
					button = menu.GetItemButton(value).Button;
					break;
				}
				
				case BuildingType.KFC: {
					button = ((Cluckers)building).GetItemButton(value).Button;
					break;
				}
				
				case BuildingType.Gym: {
					button = ((Gym)building).GetItemButton(value).Button;
					break;
				}
				
				case BuildingType.Market: {
					button = ((Market)building).GetItemButton(value).Button;
					break;
				}
				
				case BuildingType.Entertainment: {
					button = ((Culture)building).GetItemButton(value).Button;
					break;
				}
				default:
					throw new System.ArgumentOutOfRangeException();
			}

			StartCoroutine(InvokeButton(button));
		}
		
		/// <summary>
		/// Highlights the target building. For Government, it also caches the amount of the round's
		/// next loan. After 0.3 s it raises PlayerMoving. It does not call PerformNextAction;
		/// EnteredBuilding resumes the chain.
		/// </summary>
		private IEnumerator MoveToBuilding(int value) {
			BuildingType buildingType = (BuildingType)value;
			
			_levelManager.BuildingManager.HighlightBuilding(_levelManager.BuildingManager.GetBuilding(buildingType));

			if (buildingType == BuildingType.Government) {

				List<AiAction> actions = CurrentAi.Rounds[CurrentWeekIndex].RoundActions;

				// The scan starts at the entering action itself and stops at the first
				// BankTakeLoan found. If there is none, LoanValue keeps its previous value.
				for (int i = CurrentActionIndex; i < actions.Count; i++) {
					AiAction action = actions[i];

					if (action.ActionType == ActionType.BankTakeLoan) {
						LoanValue = action.Value;
						break;
					}
				}
			}
			
			yield return new WaitForSeconds(ShortWaitTime);
			_levelManager.EventManager.PlayerMoving(buildingType);
		}

		/// <summary>
		/// Waits the longer 1.1 s before the next action, unlike the 0.3 or 0.4 s used elsewhere.
		/// </summary>
		private IEnumerator ExitBuilding() {
			Button exitButton = _levelManager.BuildingManager.CurrentOpenBuildingMenu.AiGetExitButton();
			SelectButton(exitButton);
			yield return new WaitForSeconds(MediumWaitTime);
			
			exitButton.onClick.Invoke();
			PerformNextAction(LongWaitTime);
		}

		/// <summary>
		/// Opens the tab holding the job, highlights its button, and applies through the menu's
		/// method rather than a button click. The next action runs with no extra delay because the
		/// three 0.4 s waits have already passed.
		/// </summary>
		private IEnumerator ApplyForJob(int id) {
			var building = (GovernmentBuilding)_levelManager.BuildingManager.CurrentOpenBuildingMenu;
			building.AiEnableTabContainingItem(id);
			yield return new WaitForSeconds(MediumWaitTime);
			
			JobApplicationButton job = building.GetJobButtonById(id);
			SelectButton(job.Button);
			yield return new WaitForSeconds(MediumWaitTime);
			
			building.AiApplyForJob(id);
			yield return new WaitForSeconds(MediumWaitTime);
			PerformNextAction();
		}

		/// <summary>
		/// Resumes the action chain 1 s after a building is entered.
		/// </summary>
		public void EnteredBuilding() {
			PerformNextAction(1.0f);
		}

		/// <summary>
		/// Returns a new set built from the round's list, so the player does not share the round's
		/// data; duplicate ids collapse. GetSaleIds works the same way.
		/// </summary>
		public HashSet<int> GetUnavailableJobIds() {
			AiRound round = CurrentAi.Rounds[CurrentWeekIndex];

			HashSet<int> hashSet = new HashSet<int>();

			foreach (int id in round.UnavailableJobIds) {
				hashSet.Add(id);
			}

			return hashSet;
		}
		
		public HashSet<int> GetSaleIds() {
			AiRound round = CurrentAi.Rounds[CurrentWeekIndex];

			HashSet<int> hashSet = new HashSet<int>();

			foreach (int id in round.SaleIds) {
				hashSet.Add(id);
			}

			return hashSet;
		}

		public AiRound GetCurrentRound() {
			return CurrentAi.Rounds[CurrentWeekIndex];
		}
		
		/// <summary>
		/// Clamps to the last round. With 10 rounds and CurrentWeekIndex 9, it returns round 9
		/// again.
		/// </summary>
		public AiRound GetNextRound() {
			int nextRound = CurrentWeekIndex + 1;
			
			if (nextRound >= CurrentAi.Rounds.Count) {
				nextRound = CurrentWeekIndex;
			}

			return CurrentAi.Rounds[nextRound];
		}

		public bool CurrentRoundHasCrimeWaveEnded() {
			return HasActivity(CrimeWaveEndedId);
		}
		
		public bool CurrentRoundHasCrimeWaveStarted() {
			return HasActivity(CrimeWaveStartedId);
		}

		/// <summary>
		/// Linear scan of the current round's recorded cards for a matching Id.
		/// </summary>
		private bool HasActivity(int id) {
			List<Network.NetworkData.PlayerWeekData.CardData> weekActivities = CurrentAi.Rounds[CurrentWeekIndex].WeekActivities;
			
			foreach (Network.NetworkData.PlayerWeekData.CardData t in weekActivities) {
				if (t.Id == id) {
					return true;
				}
			}

			return false;
		}
	}
	
}
