/*
 * Runs turns and player state for a Unity board game: tracks whose turn it is, changes that state,
 * and reflects it in widgets, tokens and an information panel. Awake caches the sibling
 * LevelManager and hides the panel. Start gives every player the same starting kit and lays out
 * tokens and widgets. SetNextPlayer walks the current avatar home, then SwitchPlayers moves to the
 * next player; wrapping back to the first player ends the week. The Check* methods push weekly
 * activities onto ActivityManager, and the Can* methods return a GameEvent success flag and reason
 * so callers can gate the mutator that does the change. Most actions have two overloads: one takes
 * a Player, and the other uses CurrentPlayer.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Types;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Events;
using I2.Loc;
using Maps;
using Jobs;
using Educations;
using Level;
using Items;
using Buildings;
using Network;
using Game;
using UnityEngine.Analytics;

namespace Players {
    public class PlayerManager : MonoBehaviour {
        /// <summary>
        /// When CheckForHunger eats a stored item with this id, it also pushes the Organic
        /// activity.
        /// </summary>
        private const int OrganicFoodId = 60;

        [HideInInspector] public Player CurrentPlayer;
        public Job StartingJob;
        public Education StartingEducation;
        public Apartment StartingApartment;
        public ClothesItem StartingClothes;
        /// <summary>
        /// After PairPlayersWithWidgets, slot 0 always holds the current player's widget. Talk
        /// bubbles, avatar updates and open/close calls address index 0 directly for that reason.
        /// </summary>
        [SerializeField] private PlayerWidget[] _playerWidgets;
        /// <summary>
        /// Only its Id is used, in the FastFoodBlues check in CheckForHunger.
        /// </summary>
        [SerializeField] FoodItem _fries;

        public InformationWindow InformationWindow;
        /// <summary>
        /// Indexed by the player's AvatarType cast to int in RegisterTokens, so it needs one entry
        /// per avatar type.
        /// </summary>
        public Color[] AvatarColors;

        public Image[] Tokens;
        /// <summary>
        /// Indexed by screen slot, not by player. Start fills it from Tokens, so more than four
        /// tokens would overrun this fixed array.
        /// </summary>
        private Vector2[] _tokenOriginalPositions = new Vector2[4];

        /// <summary>
        /// Index into the PlayerShepherd list for the player whose turn it is. SwitchPlayers wraps
        /// it back to 0.
        /// </summary>
        private int _currentPlayerNum;
        private LevelManager _levelManager;

        /// <summary>
        /// Holds the last show/hide slide of the information panel. While it is active, both
        /// ShowInformationWindow and HideInformationWindow return early.
        /// </summary>
        private Tweener _infoTweener;
        /// <summary>
        /// Only the last token tween created in a pairing pass is kept here. A non-animated pairing
        /// kills it before snapping tokens.
        /// </summary>
        private Tweener _tokenTweener;

        /// <summary>
        /// Rebuilt on every pairing. It maps a player's Order to the widget showing that player.
        /// Emotion, talk-bubble and connection calls look players up here, so
        /// PairPlayersWithWidgets must have run first.
        /// </summary>
        private Dictionary<int, PlayerWidget> _widgetByPlayerOrder = new Dictionary<int, PlayerWidget>();

        void Update () {

        }

	    /// <summary>
	    /// Runs before Start, which depends on _levelManager. The panel's on-screen anchored
	    /// position is recorded before hiding it, so later slides have a target to return to.
	    /// </summary>
	    void Awake() {
	        _levelManager = GetComponent <LevelManager>();
	        InformationWindow.FirstPosition = InformationWindow.RectTransform.anchoredPosition;
            InformationWindow.gameObject.SetActive(false);
        }

        /// <summary>
        /// Every player receives the starting clothes and apartment, job 0 from JobManager and a
        /// finished starting degree. The inspector value of StartingJob is replaced by job 0 on
        /// each pass. The first player in the list takes the first turn. Token layout positions are
        /// read before PairPlayersWithWidgets moves any token, so each slot's original place is
        /// kept. The first pairing is not animated.
        /// </summary>
        void Start () {
            List<Player> players = _levelManager.Game.PlayerShepherd.GetPlayers();
            _currentPlayerNum = 0;
            CurrentPlayer = players[_currentPlayerNum];

            foreach (Player player in players) {
                player.Clothes.ChangeClothes(StartingClothes);
                player.CurrentApartment = StartingApartment;
                StartingJob = _levelManager.JobManager.GetJob(0);
                AddTheJob(player, StartingJob);
                // The starting degree is created already finished with progress 10, rather than
                // built up through Study.
                Degree degree = new Degree(StartingEducation) { Finished = true, Progress = 10 };
                player.Educations.Add(degree);
            }

            for (int i = 0; i < Tokens.Length; i++) {
                _tokenOriginalPositions[i] = Tokens[i].rectTransform.anchoredPosition;
            }

            _levelManager.MapManager.InitializeAvatars();
            RegisterTokens();
            PairPlayersWithWidgets(false);
        }

        /// <summary>
        /// Slots at or beyond the player count get their widget and token hidden. Remaining tokens
        /// are tinted by avatar type. GetComponentsInChildren lists the token's own Image first, so
        /// index 1 is the first Image below it. RemovePlayer calls this again after the count
        /// drops. Slots are only ever hidden here, never re-enabled.
        /// </summary>
        public void RegisterTokens() {

            List<Player> players = _levelManager.Game.PlayerShepherd.GetPlayers();
            for (int i = 0; i < Tokens.Length; i++) {
                if (i >= players.Count) {
                    _playerWidgets[i].gameObject.SetActive(false);
                    Tokens[i].gameObject.SetActive(false);
                    continue;
                }

                Tokens[i].GetComponentsInChildren<Image>()[1].color = AvatarColors[(int)players[i].AvatarType];
            }
        }

        /// <summary>
        /// Input switches to PlayerInfo mode. The black-and-white overlay fades in over 0.5 s. The
        /// panel starts at negative OffscreenXPosition and slides to its recorded position with
        /// OutQuint easing. All figures come from CurrentPlayer at the moment of the call.
        /// </summary>
        public void ShowInformationWindow() {
            if (_infoTweener != null && _infoTweener.IsActive()) {
                return;
            }

            _levelManager.InputOverlord.SetGameMode(InputGameMode.PlayerInfo);

            _levelManager.MapManager.BlackWhiteOverlay.gameObject.SetActive(true);
            _levelManager.MapManager.BlackWhiteOverlay.color = new Color(1, 1, 1, 0);
            _levelManager.MapManager.BlackWhiteOverlay.DOColor(new Color(1, 1, 1, 1), 0.5f);

            InformationWindow.gameObject.SetActive(true);
            Vector3 pos = InformationWindow.RectTransform.anchoredPosition;
            InformationWindow.RectTransform.anchoredPosition = new Vector3(-InformationWindow.OffscreenXPosition, pos.y, pos.z);

            _infoTweener = InformationWindow.RectTransform.DOAnchorPos(InformationWindow.FirstPosition, 0.5f);
            _infoTweener.SetEase(Ease.OutQuint);

            // The shown number is the list index plus one, so index 0 displays as player 1.
            InformationWindow.PlayerName.text = LocalizationManager.GetTranslation("k_menu_player") + " " + (_currentPlayerNum + 1);

            OpenPlayerWidget();

            if (CurrentPlayer.CurrentJob.Type == JobType.Jobless) {
                InformationWindow.JobText.text = LocalizationManager.GetTranslation("k_job_unemployed");
            }
            else {
                // For an employed player, shows the translated job name and the translated name of
                // the building at the job's location.
                InformationWindow.JobText.text = LocalizationManager.GetTranslation(CurrentPlayer.CurrentJob.Name) + " / " + LocalizationManager.GetTranslation(_levelManager.BuildingManager.GetBuilding(CurrentPlayer.CurrentJob.Location).NameKey);
            }

            InformationWindow.SalaryValue.text = "$" + CurrentPlayer.CurrentJob.Salary;
            InformationWindow.DepositValue.text = "$" + CurrentPlayer.BankDeposit;
            // The rent figure is the sum of rent now due and rent already owed.
            InformationWindow.RentValue.text = "$" + (CurrentPlayer.Rent.DueRent + CurrentPlayer.Rent.OwedRent);
            InformationWindow.LoanValue.text = "$" + CurrentPlayer.LoanDept;

            int foodCount = CurrentPlayer.FoodStorage.GetFoodCount();

            List<Degree> degrees = CurrentPlayer.Educations.GetDegrees();
            string educationName = "";
            // Keeps the name of the last finished degree in list order. If no degree is finished,
            // the term stays an empty string.
            foreach (Degree degree in degrees) {
                if (degree.Finished) {
                    educationName = degree.Education.Name;
                }
            }

            InformationWindow.StressValue.text = "" + CurrentPlayer.Stress.Level;
            // Reducing stress shows a down-turned arrow, rotated 180 degrees, in the decreasing
            // colour. Otherwise the arrow is upright in the increasing colour.
            if (CurrentPlayer.Stress.StressReducing()) {
                InformationWindow.StressArrow.color = InformationWindow.DecreasingStressColor;
                InformationWindow.StressArrow.transform.rotation = Quaternion.Euler(0, 0, 180);
            }
            else {
                InformationWindow.StressArrow.color = InformationWindow.IncreasingStressColor;
                InformationWindow.StressArrow.transform.rotation = Quaternion.Euler(Vector3.zero);
            }

            InformationWindow.EducationValue.Term = educationName;
            // Only a count of exactly 1 uses the singular key. For example, 0 and 2 both use
            // k_ui_weeks.
            InformationWindow.FridgeValue.text = foodCount + " " + LocalizationManager.GetTranslation(foodCount == 1 ? "k_ui_week" : "k_ui_weeks");
        }

        /// <summary>
        /// Mirrors ShowInformationWindow but exits to positive OffscreenXPosition, the opposite
        /// side from where the panel entered, with InBack easing. The panel is deactivated only
        /// when the slide completes. The overlay is faded out but stays active.
        /// </summary>
        public void HideInformationWindow() {
            if (_infoTweener != null && _infoTweener.IsActive()) {
                return;
            }

            _levelManager.InputOverlord.SetGameMode(InputGameMode.Input);

            _levelManager.MapManager.BlackWhiteOverlay.color = new Color(1, 1, 1, 1);
            _levelManager.MapManager.BlackWhiteOverlay.DOColor(new Color(1, 1, 1, 0), 0.5f);

            Vector3 pos = InformationWindow.RectTransform.anchoredPosition;
            InformationWindow.RectTransform.anchoredPosition = InformationWindow.FirstPosition;
            _infoTweener = InformationWindow.RectTransform.DOAnchorPos(new Vector3(InformationWindow.OffscreenXPosition, pos.y, pos.z), 0.5f);
            _infoTweener.SetEase(Ease.InBack);

            ClosePlayerWidget();

            _infoTweener.OnComplete(() => {
                InformationWindow.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Rotates the slots so slot 0 shows the current player, slot 1 the player before in order,
        /// and so on. The code treats Order as an index into the players list. For example, with 4
        /// players and current Order 1: slot 0 gets player 1, slot 1 gets 0, slot 2 gets 3 (-1 +
        /// 4), and slot 3 gets 2. Each token moves to its slot's original position. Animation is
        /// forced off with one player or fewer.
        /// </summary>
        public void PairPlayersWithWidgets(bool animate = true) {
            List<Player> players = _levelManager.Game.PlayerShepherd.GetPlayers();
            if (players.Count <= 1) {
                animate = false;
            }

            int playerOrder = CurrentPlayer.Order;
            _widgetByPlayerOrder.Clear();

            for (int i = 0; i < players.Count; i++) {
                int orderNumber = playerOrder - i;

                if (orderNumber < 0) {
                    // One wrap is enough while Order is a valid list index, because i never
                    // reaches the player count.
                    orderNumber = players.Count + orderNumber;
                }

                Player player = players[orderNumber];
                if (animate) {
                    _tokenTweener = Tokens[orderNumber].rectTransform.DOAnchorPos(_tokenOriginalPositions[i], 1);
                    _tokenTweener.SetEase(Ease.InOutBack);
                } else {
                    // Killing the running tween before snapping stops an earlier animation from
                    // dragging the token away from its new slot.
                    _tokenTweener.Kill();
                    Tokens[orderNumber].rectTransform.anchoredPosition = _tokenOriginalPositions[i];
                }

                // Dictionary.Add throws on a duplicate key, which is why the map is cleared before
                // this loop.
                _widgetByPlayerOrder.Add(orderNumber, _playerWidgets[i]);
                _playerWidgets[i].SetPlayer(player, animate);
            }
        }

        public void SetNextPlayer() {
            // Input is blocked for the 0.5 s walk home. The actual turn change happens in
            // SwitchPlayers at the end of the coroutine.
            _levelManager.InputOverlord.SetGameMode(InputGameMode.NoInput);
            _playerWidgets[0].CloseTalkBubble();
            EmojiCanvas.Instance.Hide();
            StartCoroutine(MoveAvatarHome());
        }

        /// <summary>
        /// The location is set to the apartment's building at once. The avatar tweens to that
        /// building's exit over 0.5 s, and the coroutine waits the same 0.5 s before switching.
        /// </summary>
        private IEnumerator MoveAvatarHome() {
            MapAvatar avatar = _levelManager.MapManager.Avatars[CurrentPlayer.AvatarType];
            BuildingSquare building = _levelManager.BuildingManager.GetBuilding(CurrentPlayer.CurrentApartment.BuildingType);

            _levelManager.BuildingManager.DeHighlightBuildings();
            SetPlayerLocation(CurrentPlayer.CurrentApartment.BuildingType);

            Tweener avatarAnim = avatar.gameObject.transform.DOMove(building.Exit.transform.position, 0.5f);
            avatarAnim.SetEase(Ease.InOutQuint);
            yield return new WaitForSeconds(0.5f);

            SwitchPlayers();
        }

        /// <summary>
        /// Advances the index with wraparound. For example, with 3 players, index 2 becomes 3,
        /// wraps to 0, and WeekEnded runs. Any other new index starts a round for the new current
        /// player. Widgets are re-paired with animation and clocks reset on every switch.
        /// </summary>
        public void SwitchPlayers() {
            List<Player> players = _levelManager.Game.PlayerShepherd.GetPlayers();
            _currentPlayerNum++;

            if (_currentPlayerNum >= players.Count) {
                _currentPlayerNum = 0;
            }

            CurrentPlayer = players[_currentPlayerNum];
            // In offline games with an analytics receiver, the receiver is told whether the new
            // player is computer-controlled.
            if (!GameManager.IsOnline && EventManager.Instance.ActionReceiver is AnalyticsActionReceiver analyticsReceiver) {
                analyticsReceiver.IsCpu = !CurrentPlayer.IsHuman;
            }

            PairPlayersWithWidgets();
            _levelManager.MapManager.ClockManager.ResetClocks();

            if (_currentPlayerNum == 0) {
                _levelManager.WeekManager.WeekEnded();
            } else {
                _levelManager.WeekManager.RoundStart(CurrentPlayer);
            }
        }

        /// <summary>
        /// Sets the index to the last player so the next switch wraps to 0 and ends the week. The
        /// current player still walks home first.
        /// </summary>
        public void JumpToNextWeekForDebugging() {
            List<Player> players = _levelManager.Game.PlayerShepherd.GetPlayers();
            _currentPlayerNum = players.Count - 1;
            SetNextPlayer();
        }

        /// <summary>
        /// A crime-wave start or end notice returns early, so no mugging or burglary is rolled in
        /// those weeks. During a wave, both a mugging and a burglary can be pushed in the same
        /// call.
        /// </summary>
        public void CheckForCrime(Player player) {
            if (_levelManager.CrimeManager.CrimeWaveStartsNextWeek()) {
                _levelManager.ActivityManager.PushActivity(player, ActivityId.CrimeWaveStart);
                return;
            }

            if (_levelManager.CrimeManager.CrimeWaveEndedThisWeek()) {
                _levelManager.ActivityManager.PushActivity(player, ActivityId.CrimeWaveEnd);
                return;
            }

            if (_levelManager.CrimeManager.HasCrimeWave) {
                if (_levelManager.CrimeManager.CheckPlayerForMugging(player)) {
                    _levelManager.ActivityManager.PushActivity(player, ActivityId.Mugging);
                }

                if (_levelManager.CrimeManager.CheckPlayerForBurglary(player)) {
                    _levelManager.ActivityManager.PushActivity(player, ActivityId.Burglary);
                }
            }
        }

        public void CheckForRent(Player player) {
            // Rent state updates for every player, using next week's number (WeekCount + 1). Only
            // the current player gets the PayRent activity.
            player.Rent.OnNewWeekStarted(player.CurrentApartment, _levelManager.WeekManager.WeekCount + 1);
            if (player == CurrentPlayer && player.Rent.IsDue()) {
                _levelManager.ActivityManager.PushActivity(player, ActivityId.PayRent);
            }
        }

        public void CheckForSickness(Player player) {
            // Only the current player is sent to the doctor. Sickness is reset for every player
            // either way.
            if (CurrentPlayer == player && player.Sickness.IsSick()) {
                _levelManager.ActivityManager.PushActivity(player, ActivityId.Doctor);
            }
            player.Sickness.Reset();
        }

        public void CheckForWork(Player player) {
            // The skip counter resets when the player worked or is jobless, and grows otherwise.
            // Three skipped weeks in a row take it to 3, which is above 2, so FiredForShirking is
            // pushed and the counter starts again at 0.
            player.SkippedWorkCount = (player.WorkedThisRound || player.CurrentJob.Type == JobType.Jobless) ? 0 : player.SkippedWorkCount + 1;
            player.WorkedThisRound = false;

            if (player.SkippedWorkCount > 2) {
                _levelManager.ActivityManager.PushActivity(player, ActivityId.FiredForShirking);
                player.SkippedWorkCount = 0;
            }
        }

        /// <summary>
        /// Only aggravated stress is checked. Thresholds run from highest to lowest, so one
        /// activity at most is pushed: 14 or more gives StressDeath, 11–13 StressTermination, 7–10
        /// StressBreakdown, and 6 or less nothing. Each pushed case marks the player stressed for
        /// sickness.
        /// </summary>
        public void CheckForStress(Player player) {
            if (player.Stress.Aggravated) {
                int stressLevel = player.Stress.Level;
                if (stressLevel > 13) {
                    _levelManager.ActivityManager.PushActivity(player, ActivityId.StressDeath);
                    player.Sickness.IsStressed = true;
                    return;
                }
                if (stressLevel > 10) {
                    _levelManager.ActivityManager.PushActivity(player, ActivityId.StressTermination);
                    player.Sickness.IsStressed = true;
                    return;
                }
                if (stressLevel > 6) {
                    _levelManager.ActivityManager.PushActivity(player, ActivityId.StressBreakdown);
                    player.Sickness.IsStressed = true;
                    return;
                }
            }
        }

        public void CheckForHunger(Player player) {
            // Rotting runs before the automatic meal, so the meal is taken from whatever food
            // remains.
            if (player.FoodStorage.RotFood()) {
                _levelManager.ActivityManager.PushActivity(player, ActivityId.FoodRot);
            }

            // A player who did not eat this week eats one stored item. Going through EatFoodItem
            // with stopsHunger true sets HasEaten and appends the item to EatenItems, so the
            // checks below already see this meal.
            if (!player.HasEaten && player.FoodStorage.HasFood()) {
                FoodStorage.EdibleItem item = player.FoodStorage.GetFoodFromStorage();
                EatFoodItem(player, item.Id, item.HealthEffect, 0, true);
                player.ExtraAccumulatedHealth += item.HealthEffect;
                player.CurrentFood = item.Id;

                if (item.Id == OrganicFoodId) {
                    _levelManager.ActivityManager.PushActivity(player, ActivityId.Organic);
                }
            }

            if (player.HasEaten) {
                // The loop compares the pairs (n-1, n-2) and (n-2, n-3). For example, with 5
                // items, i = 4 compares entries 4 and 3, and i = 3 compares entries 3 and 2. A
                // count of 2 means the last three entries are all fries. At least three entries
                // are required so that i - 1 never goes below 0.
                if (player.EatenItems.Count >= 3) {
                    int friesCount = 0;
                    int portion = player.EatenItems.Count;
                    for (int i = portion - 1; i > portion - 3; i--) {
                        FoodStorage.EdibleItem frieItem = player.EatenItems[i];
                        FoodStorage.EdibleItem prevItem = player.EatenItems[i - 1];
                        if (frieItem.Id == prevItem.Id && frieItem.Id == _fries.Id) {
                            friesCount++;
                        }
                    }
                    if (friesCount >= 2) {
                        _levelManager.ActivityManager.PushActivity(player, ActivityId.FastFoodBlues);
                    }
                }
            } else {
                // A player with nothing to eat is marked hungry, and CurrentFood is set to -1.
                _levelManager.ActivityManager.PushActivity(player, ActivityId.Hunger);
                player.CurrentFood = -1;
            }

            // The week's eating state is copied to Sickness before HasEaten resets for the next
            // week.
            player.Sickness.HasEaten = player.HasEaten;
            player.HasEaten = false;
        }

        /// <summary>
        /// Only the current player draws, and only then are tickets cleared; other players keep
        /// theirs. Each ticket has a 6% chance (a roll of 0.06 or less). The first win pushes a
        /// single Lottery activity and stops the loop.
        /// </summary>
        public void CheckForLottery(Player player) {
            if (player == CurrentPlayer) {
                for (int i = 0; i < player.LotteryTickets; i++) {
                    if (Random.Range(0f, 1f) <= 0.06f) {
                        _levelManager.ActivityManager.PushActivity(player, ActivityId.Lottery);
                        break;
                    }
                }
                player.LotteryTickets = 0;
            }
        }

        /// <summary>
        /// A Naked requirement is priced as Normal clothes. The target is (price + 50) times next
        /// week's inflation, rounded. For example, price 100 and inflation 1.1 give 165.
        /// </summary>
        public void CheckForClothes(Player player) {
            ClothesType requiredClothesType = player.CurrentJob.RequiredClothes;
            if (requiredClothesType == ClothesType.Naked) {
                requiredClothesType = ClothesType.Normal;
            }

            int target = Mathf.RoundToInt((_levelManager.ItemManager.GetClothesItem(requiredClothesType).Price + 50) * InflationState.InflationNextWeek);

            // A player short of the target who has already spent a week or more naked gets the
            // money-for-clothes activity at once.
            if (player.Wallet.Funds < target && player.Clothes.WeeksNaked > 0) {
                _levelManager.ActivityManager.PushMoneyForClothesActivity(player, target);
            }
            else if (player.Wallet.Funds < target
                && player.Clothes.Current < requiredClothesType
                && player.Clothes.Current != ClothesType.Naked
                && player.Wallet.Funds + player.BankDeposit < target) {
                // A player short of the target, even counting the bank deposit, and wearing worse
                // than required but not naked, is warned over two weeks. The first such week only
                // sets WrongClothes. The next pushes the activity and clears the flag.
                if (player.Clothes.WrongClothes) {
                    _levelManager.ActivityManager.PushMoneyForClothesActivity(player, target);
                    player.Clothes.WrongClothes = false;
                } else {
                    player.Clothes.WrongClothes = true;
                }
            }

            // This check runs independently of the money checks above.
            if (player.Clothes.PlayerNeedsNewClothes()) {
                _levelManager.ActivityManager.PushActivity(player, ActivityId.BuyClothes);
            }
        }

        public void CheckForLoan(Player player) {
            // Fires when next week's number is a multiple of 4, that is at WeekCount 3, 7, 11 and
            // so on, as long as any loan debt remains.
            if (player.LoanDept > 0 && (_levelManager.WeekManager.WeekCount + 1) % 4 == 0) {
                _levelManager.ActivityManager.PushActivity(player, ActivityId.PayLoan);
            }
        }

        public GameEvent CanBuyCulture() {
            return CanBuyCulture(CurrentPlayer);
        }

        /// <summary>
        /// A player can hold only one culture item at a time.
        /// </summary>
        private static GameEvent CanBuyCulture(Player player) {
            if (player.CurrentCulture != null) {
                return new GameEvent(false, GameEventType.AlreadyHaveCulture);
            }
            return new GameEvent(true);
        }

        /// <summary>
        /// Success means the current player has not yet invested in this item. A result of false
        /// means an investment is already held.
        /// </summary>
        public GameEvent HasInvestment(InvestmentItem item) {
            if (CurrentPlayer.PlayerInvestments.HasInvestment(item.Id)) {
                return new GameEvent(false, GameEventType.AlreadyInvestedItem);
            }
            return new GameEvent(true);
        }

        public GameEvent HasTimeForEvent() {
            return HasTimeForEvent(CurrentPlayer);
        }

        /// <summary>
        /// Fails with a worry emotion once no time is left; zero or negative both count as none.
        /// </summary>
        private static GameEvent HasTimeForEvent(Player player) {
            if (player.TimePiece.TimeLeft <= 0) {
                EventManager.Instance.ShowEmotionForPlayer(EmotionType.Worry);
                return new GameEvent(false, GameEventType.NotEnoughTime);
            }
            return new GameEvent(true);
        }

        public void SpendTimeOnEvent(int duration) {
            SpendTimeOnEvent(CurrentPlayer, duration);
        }

        /// <summary>
        /// The clock advances by duration with an animation time of 0. PlayerRanOutOfTime fires
        /// only when TimeLeft is exactly 0 after spending.
        /// </summary>
        public void SpendTimeOnEvent(Player player, int duration) {
            player.TimePiece.SpendTime(duration);
            _levelManager.MapManager.ClockManager.IncrementClock(duration, 0);

            if (player.TimePiece.TimeLeft == 0) {
                _levelManager.EventManager.PlayerRanOutOfTime(player);
            }
        }

        /// <summary>
        /// Requires positive funds even for a zero price. For example, funds 0 and price 0 fail.
        /// Failure also plays the money emotion.
        /// </summary>
        public GameEvent CanPayForItem(int price) {
            GameEvent gameEvent;
            int funds = CurrentPlayer.Wallet.Funds;
            if (funds > 0 && funds >= price) {
                gameEvent = new GameEvent(true);
            }
            else {
                gameEvent = new GameEvent(false, GameEventType.NotEnoughMoney);
                TriggerPlayerEmotion(EmotionType.Money);
            }
            return gameEvent;
        }

        public void PayForItem(int price) {
            PayForItem(CurrentPlayer, price);
        }

        /// <summary>
        /// The wallet is debited with no check here; CanPayForItem is the gate.
        /// </summary>
        public void PayForItem(Player player, int price) {
            player.Wallet.RemoveFunds(price);
        }

        /// <summary>
        /// An already finished education is rejected first. After that, either the prerequisite or
        /// the alternative prerequisite is enough. The alternative is ignored when it is None.
        /// </summary>
        public GameEvent CanGetTheEducation(Education education) {
            if (CurrentPlayer.Educations.HasFinished(education.Type)) {
                return new GameEvent(false, GameEventType.AlreadyHaveTheEducation);
            }

            GameEvent gameEvent;
            bool hasOtherEducation = education.AltPrerequisit != EducationType.None && CurrentPlayer.Educations.HasFinished(education.AltPrerequisit);
            if (CurrentPlayer.Educations.HasFinished(education.Prerequisit) || hasOtherEducation) {
                gameEvent = new GameEvent(true);
            }
            else {
                gameEvent = new GameEvent(false, GameEventType.MissingRequiredEducation);
            }
            return gameEvent;
        }

        public void AddEducation(Education education) {
            AddEducation(CurrentPlayer, education);
        }

        /// <summary>
        /// Adds at most one degree per education type, so repeated enrolment keeps the existing
        /// progress.
        /// </summary>
        public void AddEducation(Player player, Education education) {
            if (!player.Educations.HasDegree(education.Type)) {
                Degree degree = new Degree(education);
                player.Educations.Add(degree);
            }
        }

        public void Study(Education education) {
            Study(CurrentPlayer, education);
        }

        /// <summary>
        /// Each call adds progress. The degree is marked finished once progress reaches the
        /// education's MaxLevel.
        /// </summary>
        public void Study(Player player, Education education) {
            player.Educations.AddToProgress(education.Type);

            if (player.Educations.GetProgress(education.Type) >= education.MaxLevel) {
                player.Educations.SetFinished(education.Type);
            }
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure wins. For example, a player lacking
        /// both education and experience is told only about education.
        /// </summary>
        public GameEvent CanGetTheJob(Job job) {
            if (CurrentPlayer.CurrentJob == job) {
                return new GameEvent(false, "k_message_already_have_job", GameEventType.AlreadyHaveJob);
            }
            if (!CurrentPlayer.Educations.HasFinished(job.RequiredEducation)) {
                return new GameEvent(false, "k_message_not_enough_education", GameEventType.MissingRequiredEducation);
            }
            if (!HasXpForJob(job)) {
                return new GameEvent(false, "k_message_not_enough_experience", GameEventType.MissingRequiredExperience);
            }
            if (CurrentPlayer.UnavailableJobIds.Contains(job.Id)) {
                return new GameEvent(false, "k_message_job_not_available", GameEventType.JobNotAvailable);
            }
            return new GameEvent(true, "k_message_got_the_job", GameEventType.GotTheJob);
        }

        public bool HasXpForJob(Job job) {
            return CurrentPlayer.JobExperience.HasExperience(job.JobRequirementField.Level);
        }

        public void AddTheJob(Job job) {
            AddTheJob(CurrentPlayer, job);
        }

        public void AddTheJob(Player player, Job job) {
            player.CurrentJob = job;
        }

        public void EatFoodItem(int id, int health, int happy, bool stopsHunger) {
            EatFoodItem(CurrentPlayer, id, health, happy, stopsHunger);
        }
        /// <summary>
        /// A hunger-stopping item marks the player fed and is logged with the current week and its
        /// health value. Any other item marks stress as medicated instead and does not count as a
        /// meal. Health and happiness apply in both cases.
        /// </summary>
        void EatFoodItem(Player player, int id, int health, int happy, bool stopsHunger) {
            if (stopsHunger) {
                player.HasEaten = true;
                player.EatenItems.Add(new FoodStorage.EdibleItem(id, _levelManager.WeekManager.WeekCount, health));
            } else {
                player.Stress.SetMedicated();
            }
            AddToHealth(player, health);
            AddToHappiness(player, happy);
        }

        public void SetPlayerLocation(BuildingType buildingType) {
            SetPlayerLocation(CurrentPlayer, buildingType);
        }

        public void SetPlayerLocation(Player player, BuildingType buildingType) {
            player.CurrentLocation = buildingType;
        }

        public void AnimateToBuilding(BuildingType target, int timeCost) {
            AnimateToBuilding(CurrentPlayer, target, timeCost);
        }

        /// <summary>
        /// If the player is already at the target, time is charged to the current player through
        /// the one-argument overload and the menu opens with no walk. Otherwise a journey is built
        /// along the chosen direction. The clock advances by timeCost over distance times
        /// AvatarMapSpeed, so the clock and the walk finish together.
        /// </summary>
        public void AnimateToBuilding(Player player, BuildingType target, int timeCost) {
            if (player.CurrentLocation == target) {
                _levelManager.PlayerManager.SpendTimeOnEvent(timeCost);
                _levelManager.BuildingManager.ShowBuildingMenu(target);
                return;
            }

            DirectionType direction = _levelManager.MapManager.GetPathToBuilding(player.CurrentLocation, target);
            Journey journey = _levelManager.MapManager.CreateJourney(player.AvatarType, player.CurrentLocation, target, direction);
            _levelManager.MapManager.AnimateAvatarToBuilding(journey, player, timeCost);
            float duration = journey.TotalDistance * MapManager.AvatarMapSpeed;
            _levelManager.MapManager.ClockManager.IncrementClock(timeCost, duration);
        }

        /// <summary>
        /// Only the required clothes are compared.
        /// </summary>
        public GameEvent CanPerformWork(BuildingType buildingType) {
            if (!CurrentPlayer.Clothes.CompareClothes(CurrentPlayer.CurrentJob.RequiredClothes)) {
                return new GameEvent(false, GameEventType.WrongClothes);
            }
            return new GameEvent(true);
        }

        public void AddFundsFromWork(int money) {
            AddFundsFromWork(CurrentPlayer, money);
        }

        /// <summary>
        /// If rent is owed, Rent decides how much of the wage to withhold before the rest is
        /// credited. For example, a wage of 200 with 50 deductible credits 150. The deduction is
        /// announced on the slot 0 widget.
        /// </summary>
        public void AddFundsFromWork(Player player, int money) {
            if (player.Rent.OwesRent()) {
                int amountToPayWithoutUserNotice = player.Rent.GetRentDeductible(money);
                player.Rent.PayOwedRent(amountToPayWithoutUserNotice);
                money -= amountToPayWithoutUserNotice;

                _playerWidgets[0].ShowTalkBubble("k_message_bank_deducted_salary", amountToPayWithoutUserNotice.ToString());
                _playerWidgets[0].TriggerAvatarAnimation(EmotionType.Money);
            }
            AddFunds(player, money);
        }

        public void AddFunds(int money) {
            AddFunds(CurrentPlayer, money);
        }

        public void AddFunds(Player player, int money) {
            player.Wallet.AddFunds(money);
        }

        public void AddToHealth(int value) {
            AddToHealth(CurrentPlayer, value);
        }

        public static void AddToHealth(Player player, int value) {
            player.Health.AddScore(value);
        }

        public void AddToHappiness(int value) {
            AddToHappiness(CurrentPlayer, value);
        }

        public static void AddToHappiness(Player player, int value) {
            player.Happiness.AddScore(value);
        }

        public void AddXp() {
            AddXp(CurrentPlayer);
        }
        public void AddXp(Player player) {
            player.BuildingExperience.AddXp(player.CurrentJob.Location);
            player.JobExperience.IncreaseXp(player.CurrentJob);
        }

        public GameEvent CanBuyAppliance(ApartmentItem apartmentItem) {
            GameEvent gameEvent;
            if (!CurrentPlayer.Appliances.HasAppliance(apartmentItem.Id)) {
                gameEvent = new GameEvent(true);
            }
            else {
                gameEvent = new GameEvent(false, GameEventType.AlreadyHaveAppliance);
            }
            return gameEvent;
        }

        public void AddAppliance(ApartmentItem apartmentItem) {
            AddAppliance(CurrentPlayer, apartmentItem);
        }

        /// <summary>
        /// Bonuses are the item's values times InitialItemBonusPercentage, truncated toward zero by
        /// the int cast. For example, 7 × 0.5 gives 3. Buying the refrigerator turns on fridge
        /// storage.
        /// </summary>
        public void AddAppliance(Player player, ApartmentItem apartmentItem) {
            player.Appliances.Add(apartmentItem);
            AddToHappiness(player, (int)(apartmentItem.Happiness * ItemManager.InitialItemBonusPercentage));
            AddToHealth(player, (int)(apartmentItem.HealthEffect * ItemManager.InitialItemBonusPercentage));
            if (apartmentItem.Id == ItemManager.RefrigeratorId) {
                player.FoodStorage.HasFridge = true;
            }
        }

        public void SetClothes(ClothesItem clothes) {
            SetClothes(CurrentPlayer, clothes);
        }

        /// <summary>
        /// The avatar is redrawn on slot 0, the current player's widget.
        /// </summary>
        public void SetClothes(Player player, ClothesItem clothes) {
            player.Clothes.ChangeClothes(clothes);
            _playerWidgets[0].UpdateAvatar(player);
        }

        public void AddToBankDeposit(int money) {
            AddToBankDeposit(CurrentPlayer, money);
        }

        public static void AddToBankDeposit(Player player, int money) {
            player.BankDeposit += money;
        }

        /// <summary>
        /// The amount must be positive and no larger than the deposit.
        /// </summary>
        public GameEvent CanRemoveFromBankDeposit(int money) {
            GameEvent gameEvent;
            if (money > 0 && CurrentPlayer.BankDeposit >= money) {
                gameEvent = new GameEvent(true);
            } else {
                gameEvent = new GameEvent(false, GameEventType.NotEnoughMoney);
            }
            return gameEvent;
        }

        public void RemoveFromBankDeposit(int money) {
            RemoveFromBankDeposit(CurrentPlayer, money);
        }

        /// <summary>
        /// The deposit is reduced with no check here; CanRemoveFromBankDeposit is the gate.
        /// </summary>
        public static void RemoveFromBankDeposit(Player player, int money) {
            player.BankDeposit -= money;
        }

        /// <summary>
        /// Only one loan can be held at a time, and the amount must be at least 1.
        /// </summary>
        public GameEvent CanGetLoan(int amount) {
            if (CurrentPlayer.LoanDept > 0) {
                return new GameEvent(false, GameEventType.AlreadyHaveLoan);
            }
            if (amount < 1) {
                return new GameEvent(false, GameEventType.NotEnoughMoney);
            }
            return new GameEvent(true);
        }

        public void AddToBankLoanDept(int amount) {
            AddToBankLoanDept(CurrentPlayer, amount);
        }

        public static void AddToBankLoanDept(Player player, int amount) {
            player.LoanDept += amount;
        }

        public GameEvent HasLoan() {
            GameEvent gameEvent;
            if (CurrentPlayer.LoanDept > 0) {
                gameEvent = new GameEvent(true);
            } else {
                gameEvent = new GameEvent(false, GameEventType.DontHaveLoan);
            }
            return gameEvent;
        }

        /// <summary>
        /// Unlike CanPayForItem, zero funds pass when the amount is 0 or less.
        /// </summary>
        public GameEvent CanPayLoan(int amount) {
            GameEvent gameEvent;
            if (CurrentPlayer.Wallet.Funds >= amount) {
                gameEvent = new GameEvent(true);
            } else {
                gameEvent = new GameEvent(false, GameEventType.NotEnoughMoney);
            }
            return gameEvent;
        }

        public GameEvent CanPayRent(int amount) {
            GameEvent gameEvent;
            if (CurrentPlayer.Wallet.Funds >= amount) {
                gameEvent = new GameEvent(true);
            } else {
                gameEvent = new GameEvent(false, GameEventType.NotEnoughMoney);
            }
            return gameEvent;
        }

        public void RemoveFromBankLoanDept(int amount) {
            RemoveFromBankLoanDept(CurrentPlayer, amount);
        }

        public static void RemoveFromBankLoanDept(Player player, int amount) {
            player.LoanDept -= amount;
        }

        public void Relax() {
            Relax(CurrentPlayer);
        }

        /// <summary>
        /// Happiness gained is the apartment's happiness plus the relax bonus from appliances.
        /// </summary>
        public void Relax(Player player) {
            int total = player.CurrentApartment.Happiness + player.Appliances.GetRelaxHappiness();
            AddToHappiness(player, total);
            _playerWidgets[0].TriggerAvatarAnimation(EmotionType.Relax);
        }

        public GameEvent CanStoreFood(RefrigeratorFoodItem item) {
            // Filling storage to exactly MaxStorage is allowed; only going over it fails.
            if (CurrentPlayer.FoodStorage.GetFoodCount() + item.Quantity > FoodStorage.MaxStorage) {
                return new GameEvent(false, null, GameEventType.FridgeFull);
            }
            return new GameEvent(true);
        }

        public void AddFoodToStorage(int id, int quantity, int healthEffect) {
            AddFoodToStorage(CurrentPlayer, id, quantity, healthEffect);
        }

        /// <summary>
        /// Items are stamped with the current week, which the rot check in CheckForHunger can use.
        /// </summary>
        public void AddFoodToStorage(Player player, int id, int quantity, int healthEffect) {
            player.FoodStorage.AddMany(quantity, id, _levelManager.WeekManager.WeekCount, healthEffect);
        }


        public void AddToLotteryTickets() {
            AddToLotteryTickets(CurrentPlayer);
        }

        public static void AddToLotteryTickets(Player player) {
            player.LotteryTickets++;
        }

        public void OpenNewspaper() {
            EventManager.Instance.ShowTalkBubbleForPlayer("k_message_newspaper_no_news");
        }

        public void DoWorkout(int value) {
            DoWorkout(CurrentPlayer, value);
        }

        /// <summary>
        /// Adds health, plays the relax emotion and counts the workout.
        /// </summary>
        public void DoWorkout(Player player, int value) {
            AddToHealth(player, value);
            TriggerPlayerEmotion(player, EmotionType.Relax);
            player.WorkoutCount++;
        }

        public void PayDueRent() {
            PayDueRent(CurrentPlayer);
        }

        public static void PayDueRent(Player player) {
            player.Rent.PayRent();
        }

        public GameEvent HasClothesForStudying() {
            if (CurrentPlayer.Clothes.IsNaked()) {
                return new GameEvent(false, GameEventType.NotEnoughClothes);
            }
            return new GameEvent(true);
        }

        public void TriggerPlayerEmotion(EmotionType emotionType) {
            TriggerPlayerEmotion(CurrentPlayer, emotionType);
        }

        /// <summary>
        /// Throws if the player's Order has no widget, for example before the first pairing or
        /// after a removal that left the map stale.
        /// </summary>
        public void TriggerPlayerEmotion(Player player, EmotionType emotionType) {
            _widgetByPlayerOrder[player.Order].TriggerAvatarAnimation(emotionType);
        }

        public void ShowWidgetNumber(int number, bool show) {
            _playerWidgets[number].gameObject.SetActive(show);
        }

        public void OpenPlayerWidget() {
            OpenPlayerWidget(CurrentPlayer);
        }

        /// <summary>
        /// Always opens slot 0, the widget holding the current player after pairing.
        /// </summary>
        public void OpenPlayerWidget(Player player) {
            _playerWidgets[0].OpenWidget();
        }

        public void ClosePlayerWidget() {
            ClosePlayerWidget(CurrentPlayer);
        }

        public void ClosePlayerWidget(Player player) {
            _playerWidgets[0].CloseWidget();
        }

        public void TriggerPlayerTalkBubble(string term) {
            TriggerPlayerTalkBubble(CurrentPlayer, term);
        }

        public void TriggerPlayerTalkBubble(Player player, string term) {
            _widgetByPlayerOrder[player.Order].ShowTalkBubble(term);
        }

        public void PlayerWidgetConnectionGood(Player player) {
            _widgetByPlayerOrder[player.Order].ConnectionGood();
        }
        public void PlayerWidgetConnectionBad(Player player) {
            _widgetByPlayerOrder[player.Order].ConnectionBad();
        }

        /// <summary>
        /// Like AnimateToBuilding, but the route starts from the given origin. The already-there
        /// check still uses the player's CurrentLocation.
        /// </summary>
        public void AnimateToBuildingOnline(Player player, BuildingType origin, BuildingType target, int timeCost) {
            if (player.CurrentLocation == target) {
                _levelManager.PlayerManager.SpendTimeOnEvent(timeCost);
                _levelManager.BuildingManager.ShowBuildingMenu(target);
                return;
            }

            DirectionType direction = _levelManager.MapManager.GetPathToBuilding(origin, target);
            Journey journey = _levelManager.MapManager.CreateJourney(player.AvatarType, origin, target, direction);
            _levelManager.MapManager.AnimateAvatarToBuilding(journey, player, timeCost);
            float duration = journey.TotalDistance * MapManager.AvatarMapSpeed;
            _levelManager.MapManager.ClockManager.IncrementClock(timeCost, duration);
        }

        public void MarkPlayerReady(string id) {
            _levelManager.Game.PlayerShepherd.GetPlayer(id).IsReady = true;
        }
        public void MarkPlayerReady(int peerId) {
            _levelManager.Game.PlayerShepherd.GetPlayerByPeerId(peerId).IsReady = true;
        }

        /// <summary>
        /// Returns true for an empty player list.
        /// </summary>
        public bool CheckIfReadyForMultiplayerGame() {
            foreach (var player in _levelManager.Game.PlayerShepherd.GetPlayers()) {
                if (!player.IsReady) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Sales are cleared, then 0–2 random picks are drawn from appliances and 0–2 from
        /// furniture; the int Random.Range excludes its upper bound. Duplicate ids are skipped, so
        /// fewer than the drawn count can end up on sale.
        /// </summary>
        public void CheckApplianceSales(Player player) {
            List<ApartmentItem> apartmentItems = _levelManager.ItemManager.ApartmentItems;
            List<ApartmentItem> furnitureItems = _levelManager.ItemManager.FurnitureItems;

            int apartmentCount = apartmentItems.Count;
            int furnitureCount = furnitureItems.Count;

            int itemCount = UnityEngine.Random.Range(0, 3);

            player.Sales.Clear();

            for (int i = 0; i < itemCount; i++) {
                ApartmentItem item = apartmentItems[UnityEngine.Random.Range(0, apartmentCount)];
                if (!player.Sales.Contains(item.Id)) {
                    player.Sales.Add(item.Id);
                }
            }

            itemCount = UnityEngine.Random.Range(0, 3);

            for (int i = 0; i < itemCount; i++) {
                ApartmentItem item = furnitureItems[UnityEngine.Random.Range(0, furnitureCount)];
                if (!player.Sales.Contains(item.Id)) {
                    player.Sales.Add(item.Id);
                }
            }
        }

        /// <summary>
        /// Does nothing while the end screen is visible. If the current player leaves, the switch
        /// happens 0.5 s later, so the index is lowered now and the coming increment lands on the
        /// next player. For example, with A, B, C and B current at index 1: the index becomes 0, B
        /// is removed, then SwitchPlayers moves to index 1, which is C. Removing a player before
        /// the current one also lowers the index so it keeps pointing at the same player.
        /// </summary>
        public void RemovePlayer(string playerId) {
            if (_levelManager.EndScreenManager.IsVisible) return;

            if (CurrentPlayer.Id == playerId) {
                SetNextPlayer();
                if (_currentPlayerNum < _levelManager.Game.PlayerCount) {
                    _currentPlayerNum--;
                }
            } else if (_levelManager.Game.PlayerShepherd.GetPlayers().FindIndex(player => player.Id == playerId) < _currentPlayerNum) {
                _currentPlayerNum--;
            }

            _levelManager.Game.PlayerShepherd.RemovePlayer(playerId);
            _levelManager.Game.PlayerCount--;
            // After the count drops, the widget at the new count is the first surplus slot, so it
            // is hidden. RegisterTokens then hides the matching token.
            _playerWidgets[_levelManager.Game.PlayerCount].gameObject.SetActive(false);
            RegisterTokens();
        }
    }
}
