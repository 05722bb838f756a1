/*
 * Runs the weekend card phase for the current player. Start sorts the stored activities into typed
 * lists, tier pools and per-story lists, and caches each card view's RectTransform. The Push
 * methods append CardData entries to a player's WeekendStack, and random entries are chosen by
 * GetActivityForPlayer. LoadCards applies some card side effects to the player, fills one
 * ActivityCard per stack entry and animates the cards in, unfreezing input once the top card
 * lands. Each ShowNextCard slides the current card aside; OnCardAnimatedFinished then reveals it,
 * applies its stats and advances the index until the stack runs out and the week finishes or the
 * end screen opens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Data;
using Level;
using Network.NetworkData;
using Players;
using UnityEngine;
using UnityEngine.UI;
using Types;
using Activities.Types;
using Events;
using Items;
using Sirenix.OdinInspector;
using UnityEngine.Serialization;
using Utils;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace Activities
{
    public class ActivityManager : MonoBehaviour
    {
        /// <summary>
        /// Anchored X position a card slides to when ShowNextCard moves it off the pile.
        /// </summary>
        private const float TargetCardPos = -333f;

        /// <summary>
        /// Resting position restored by ResetCards. CardDealtAnimation tweens back to the position
        /// the card had when dealing began, which is this one.
        /// </summary>
        private static readonly Vector2 CardPos = new Vector2(333f, 125f);

        /// <summary>
        /// Start position for dealing, far below the pile.
        /// </summary>
        private static readonly Vector2 CardDealtPos = new Vector2(333f, -1500f);

        /// <summary>
        /// Activity ids that LoadCards checks to apply side effects to the player when the stack is
        /// loaded.
        /// </summary>
        private const int LostJobActivityId = 48;
        private const int BurglarizedActivityId = 31;
        private const int LoanIncreasedActivityId = 40;

        public const int MuggedActivityId = 38;

        public ActivityStorage ActivityStorage;
        /// <summary>
        /// Tier pools hold activities whose Story is -1. Start fills them by Tier, and
        /// GetAvailableActivities adds them according to the player's balance.
        /// </summary>
        [SerializeField] private List<Activities.Types.Activity> _tier1Activities;
        [SerializeField] private List<Activities.Types.Activity> _tier2Activities;
        [SerializeField] private List<Activities.Types.Activity> _tier3Activities;
        [SerializeField] private List<Activities.Types.Activity> _tier4Activities;
        [SerializeField] private List<EducationActivity> _educationActivities;
        [SerializeField] private List<ApplianceActivity> _applianceActivities;
        [SerializeField] private List<WorkActivity> _workActivities;
        [SerializeField] private List<CultureActivity> _cultureActivities;
        [SerializeField] private List<FoodActivity> _foodActivities;
        [SerializeField] private List<InvestmentActivity> _investmentActivities;

        /// <summary>
        /// Maps a story number to its activities, built in Start from ActivityStorage.Stories.
        /// </summary>
        private Dictionary<int, List<Activities.Types.Activity>> _storyActivities;
        /// <summary>
        /// Story numbers that GetActivityForPlayer has handed out; entries are only ever added.
        /// </summary>
        private HashSet<int> _takenStories;

        /// <summary>
        /// Card views reused every weekend. LoadCards fills one per stack entry and hides the rest.
        /// </summary>
        [SerializeField] private List<ActivityCard> _activityCards;

        /// <summary>
        /// Be aware that these activities are cards that are always pushed by the server,
        /// so they need to be represented on all systems (android, ios, web).
        /// </summary>
        [BoxGroup("Activities")] [SerializeField]
        private Activities.Types.Activity _forgotToEat;

        [BoxGroup("Activities")] [SerializeField]
        private Activities.Types.Activity _isSick;
        [BoxGroup("Activities")] [SerializeField]
        private Activities.Types.Activity _wonLottery;
        [BoxGroup("Activities")] [SerializeField]
        private MoneyForClothesActivity _gotMoneyFromRelatives;
        [BoxGroup("Activities")] [SerializeField]
        private Activities.Types.Activity _needNewClothes;
        [BoxGroup("Activities")] [SerializeField]
        private Activities.Types.Activity _foodSpoiled;
        [BoxGroup("Activities")] [SerializeField]
        private Activities.Types.Activity _rentIsDue;
        [BoxGroup("Activities")] [SerializeField]
        private Activities.Types.Activity _loanDept;
        [BoxGroup("Activities")] [SerializeField]
        private VictoryActivity _victoryActivity;
        [BoxGroup("Activities")] [SerializeField]
        private Activities.Types.Activity _tooManyFries;
        [BoxGroup("Activities")] [SerializeField]
        private Activities.Types.Activity _muggedActivity;
        [BoxGroup("Activities")] [SerializeField]
        private BurglarizedActivity _burglarizedActivity;
        [BoxGroup("Activities")] [SerializeField]
        private Activities.Types.Activity _crimeWaveStartedActivity;
        [BoxGroup("Activities")] [SerializeField]
        private Activities.Types.Activity _crimeWaveEndedActivity;
        [BoxGroup("Activities")] [SerializeField]
        private Activities.Types.Activity _lostJobActivity;
        [BoxGroup("Activities")] [SerializeField]
        private Activities.Types.Activity _healthyFoodActivity;
        [BoxGroup("Activities")] [SerializeField]
        private Activities.Types.Activity _applianceBonusActivity;
        /// <summary>
        /// Indexed 0, 1 and 2 by PushActivity for low, medium and high stress.
        /// </summary>
        [BoxGroup("Activities")] [SerializeField]
        private Activities.Types.Activity[] _stressActivities;
        [SerializeField] private bool _loadDebugCards = false;
        [SerializeField] private Activities.Types.Activity[] _debugCards;

        /// <summary>
        /// Parallel to _activityCards: the same index refers to the same card.
        /// </summary>
        private List<RectTransform> _activityCardsRectTransforms;
        private LevelManager _levelManager;
        /// <summary>
        /// Index of the next card to reveal. It advances only when a reveal animation completes.
        /// </summary>
        private int _currentCardIndex = 0;
        private Coroutine _clickCardsCoroutine;
        private bool _aiCheckingCards;

        /// <summary>
        /// Blocks OnActionDown. It is set while cards are dealt and during each slide, and cleared
        /// when the top card lands and after each reveal.
        /// </summary>
        private bool _freeze = true;

        private void Awake()
        {
            _levelManager = GetComponent<LevelManager>();
        }

        private void Start()
        {
            // GetType matches exact types only, so subclasses of these types fall into the final
            // branch.
            foreach (Activities.Types.Activity activity in ActivityStorage.Activities)
            {
                Type activityType = activity.GetType();
                if (activityType == typeof(EducationActivity))
                {
                    _educationActivities.Add((EducationActivity) activity);
                }
                else if (activityType == typeof(ApplianceActivity))
                {
                    _applianceActivities.Add((ApplianceActivity) activity);
                }
                else if (activityType == typeof(WorkActivity))
                {
                    _workActivities.Add((WorkActivity) activity);
                }
                else if (activityType == typeof(CultureActivity))
                {
                    _cultureActivities.Add((CultureActivity) activity);
                }
                else if (activityType == typeof(FoodActivity))
                {
                    _foodActivities.Add((FoodActivity) activity);
                }
                else if (activityType == typeof(InvestmentActivity))
                {
                    _investmentActivities.Add((InvestmentActivity) activity);
                }
                else
                {
                    // Split activities into their category if they are not used for stories
                    if (activity.Story == -1)
                    {
                        if (activity.Tier == 1) _tier1Activities.Add(activity);

                        if (activity.Tier == 2) _tier2Activities.Add(activity);

                        if (activity.Tier == 3) _tier3Activities.Add(activity);

                        if (activity.Tier == 4) _tier4Activities.Add(activity);
                    }
                }
            }

            List<Activities.Types.Activity> stories = ActivityStorage.Stories;
            _storyActivities = new Dictionary<int, List<Activities.Types.Activity>>();
            _takenStories = new HashSet<int>();
            // Split story activities into their corresponding stories
            foreach (Activities.Types.Activity activity in stories)
            {
                // Groups activities by story number, creating each list the first time its number
                // appears.
                if (!_storyActivities.ContainsKey(activity.Story))
                {
                    _storyActivities.Add(activity.Story, new List<Types.Activity>());
                }

                _storyActivities[activity.Story].Add(activity);
            }

            _activityCardsRectTransforms = new List<RectTransform>(_activityCards.Count);
            foreach (ActivityCard card in _activityCards)
            {
                RectTransform rectTransform = card.GetComponent<RectTransform>();
                _activityCardsRectTransforms.Add(rectTransform);
            }
        }

        public void OnActionDown()
        {
            // Input is ignored while frozen, so a tap during a dealing or slide animation cannot
            // skip a card.
            if (_freeze)
                return;
            ShowNextCard();
        }

        private IEnumerator AiClickingOnCards()
        {
            // The loop ends when ShowNextCard clears _aiCheckingCards after the last card.
            while (_aiCheckingCards)
            {
                ShowNextCard();
                yield return new WaitForSeconds(2);
            }
        }

        /// <summary>
        /// Shows the current player's WeekendStack. The stack must already be filled by the Push
        /// methods, and side effects such as job loss, burglary and loan growth are applied here,
        /// before the card is revealed.
        /// </summary>
        public void LoadCards()
        {
            Player currentPlayer = _levelManager.PlayerManager.CurrentPlayer;
            List<PlayerWeekData.CardData> cards = currentPlayer.WeekendStack;

            _freeze = true;

            ResetCards();

            int numberOfCards = cards.Count;
            ActivityCard muggedCard = null;
            ActivityCard randomCard = null;

            for (int i = 0; i < _activityCards.Count; i++)
            {
                ActivityCard card = _activityCards[i];
                if (i < numberOfCards)
                {
                    PlayerWeekData.CardData cardData = cards[i];
                    Types.Activity activity = ActivityStorage.GetActivityById(cardData.Id);
                    // If several cards match either case, the last one in stack order is kept.
                    if (activity is MuggedActivity)
                    {
                        muggedCard = card;
                    }
                    else if (activity.MaxCash < 0) // Assume that there is only one mugged and one "random card"
                    {
                        randomCard = card;
                    }
                    
                    if (activity.Id == LostJobActivityId)
                    {
                        currentPlayer.CurrentJob = _levelManager.PlayerManager.StartingJob;
                    }
                    else if (activity.Id == BurglarizedActivityId)
                    {
                        // cardData.Special holds the appliance Id that PushActivity stored for a
                        // Burglarized card.
                        ApartmentItem item = _levelManager.PlayerManager.CurrentPlayer.Appliances.GetAppliance(cardData.Special);
                        
                        string itemName = I2.Loc.LocalizationManager.GetTranslation(item.Name);
                        _burglarizedActivity.Item = itemName;
                        
                        currentPlayer.Appliances.Remove(item);
                        // Losing the refrigerator also clears HasFridge on the player's food
                        // storage.
                        if (item.Id == ItemManager.RefrigeratorId)
                        {
                            _levelManager.PlayerManager.CurrentPlayer.FoodStorage.HasFridge = false;
                        }
                        
                    }
                    else if (activity.Id == LoanIncreasedActivityId)
                    {
                        // The loan grows by ten percent and is truncated to an int, so 1005
                        // becomes 1105.
                        currentPlayer.LoanDept = (int)(currentPlayer.LoanDept  * 1.1);
                    }

                    card.gameObject.SetActive(true);
                    // Each later card is placed behind the earlier ones, so card 0 ends up on top
                    // of the pile.
                    card.transform.SetAsFirstSibling(); // Hide the cards below top card
                    card.FlipCard(false);
                    card.LoadCardData(activity, cardData);

                    // The delay decreases with the index: with 3 cards, card 2 starts at 0 s, card
                    // 1 at 0.45 s and card 0 at 0.9 s. The top card therefore arrives last and is
                    // the one that unfreezes input.
                    float timeToAnimate = ((cards.Count - 1) - i) * 0.45f;
                    StartCoroutine(CardDealtAnimation(_activityCardsRectTransforms[i], timeToAnimate, i == 0));
                }
                else
                {
                    card.gameObject.SetActive(false);
                }
            }

            // Runs after every card has been loaded, so both card views already hold their cash
            // values.
            MugFix(muggedCard, randomCard);
            
            _currentCardIndex = 0;
        }

        /// <summary>
        /// Offsets the mugged card's cash by the cash on the card whose MaxCash is negative, capped
        /// at 0. Mugged -50 with other -30 gives -20. Mugged -50 with other -80 gives +30, which is
        /// capped to 0, so the mugged card's cash slot is hidden.
        /// </summary>
        private void MugFix(ActivityCard muggedActivity, ActivityCard randomActivity)
        {
            if (muggedActivity != null && randomActivity != null)
            {
                int cost = muggedActivity.Cash;

                cost -= randomActivity.Cash;

                if (cost > 0)
                {
                    cost = 0;
                }

                muggedActivity.UpdateCashValueForMuggingHack(cost);
            }
        }

        private IEnumerator CardDealtAnimation(RectTransform cardRectTransform, float delay, bool firstCard)
        {
            // The current position and rotation, already reset by ResetCards, become the tween
            // targets before the card is moved offscreen.
            Vector2 endPos = cardRectTransform.anchoredPosition;
            Vector3 endRot = cardRectTransform.localEulerAngles;
            cardRectTransform.anchoredPosition = CardDealtPos;
            // Integer Random.Range excludes the maximum, so the tilt is -30 to 29 degrees.
            cardRectTransform.localEulerAngles = new Vector3(0,0,Random.Range(-30, 30));
            
            yield return new WaitForSeconds(delay);
            
            cardRectTransform.DORotate(endRot, 0.75f).SetEase(Ease.InOutQuint);
            cardRectTransform.DOAnchorPos(endPos, 0.75f).SetEase(Ease.InOutQuint);
            // Stopping the sound before playing it keeps overlapping deals from stacking the same
            // clip.
            MasterAudio.StopAllOfSound("flip-card-start1");
            MasterAudio.PlaySound("flip-card-start1");
            // Only the top card ends dealing. One second after its tween starts, input is enabled,
            // and for a computer player the auto-click coroutine is started.
            if (firstCard)
            {
                yield return new WaitForSeconds(1f);
                _freeze = false;
                if (!_levelManager.PlayerManager.CurrentPlayer.IsHuman)
                {
                    _aiCheckingCards = true;
                    _clickCardsCoroutine = StartCoroutine(AiClickingOnCards());
                }
            }
        }

        /// <summary>
        /// Deactivates every card and returns it to CardPos so the next deal starts from a known
        /// position.
        /// </summary>
        private void ResetCards()
        {
            for (int i = 0; i < _activityCards.Count; i++)
            {
                _activityCards[i].gameObject.SetActive(false);
                _activityCardsRectTransforms[i].anchoredPosition = CardPos;
            }

            foreach (ActivityCard card in _activityCards)
            {
                card.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Called by player input and by the AI coroutine. Once the index passes the last card, it
        /// ends the weekend instead of animating a card.
        /// </summary>
        public void ShowNextCard()
        {
            Player player = _levelManager.PlayerManager.CurrentPlayer;
            List<PlayerWeekData.CardData> cards = player.WeekendStack;

            _freeze = true;

            // A local player's action is reported through the event manager's ActionReceiver
            // before the card moves.
            if (player.IsMe)
            {
                _levelManager.EventManager.ActionReceiver.PlayerShowNextCard();
            }

            if (_currentCardIndex >= cards.Count)
            {
                // Stops the auto-click coroutine for computer players. This branch depends on that
                // coroutine having been started in CardDealtAnimation.
                if (!_levelManager.PlayerManager.CurrentPlayer.IsHuman)
                {
                    _aiCheckingCards = false;
                    StopCoroutine(_clickCardsCoroutine);
                    _clickCardsCoroutine = null;
                }
                
                if (_levelManager.WeekManager.HasWinner())
                {
                    _levelManager.EndScreenManager.Show();
                }
                else
                {
                    ResetCards();
                    // Clearing the stack makes the next weekend start only with newly pushed
                    // cards.
                    cards.Clear();
                    _levelManager.WeekManager.FinishedWeekendCards();
                }

                return;
            }
            
            RectTransform rectTransform = _activityCardsRectTransforms[_currentCardIndex];
            // Brings the card to the front so it stays visible while sliding off the pile.
            rectTransform.transform.SetAsLastSibling();
            rectTransform.DOAnchorPosX(TargetCardPos, 0.35f).SetEase(Ease.OutQuart).OnComplete(OnCardAnimatedFinished);
            MasterAudio.StopAllOfSound("flip-card-start1");
            MasterAudio.PlaySound("flip-card-start1");
        }

        private void OnCardAnimatedFinished()
        {
            // Runs when the slide ends. It applies the card's stored values, so the index must
            // still point at the card that moved.
            ActivityCard card = _activityCards[_currentCardIndex];
            card.FlipCard(true);

            _freeze = false;

            _levelManager.PlayerManager.AddFunds(card.Cash);
            _levelManager.PlayerManager.AddToHappiness(card.Happiness);
            _levelManager.PlayerManager.AddToHealth(card.Fitness);
            // Card time is negative for a cost, so it is negated: a time of -3 spends 3.
            _levelManager.PlayerManager.SpendTimeOnEvent(-card.Time);

            switch (card.Type)
            {
                case ActivityCardType.Pos:
                    // Integer Random.Range picks suffix 1 to 6 for good cards and 1 to 7 for bad
                    // cards. Neutral cards show no bubble.
                    EventManager.Instance.ShowTalkBubbleForPlayer("k_message_player_good_card" + Random.Range(1, 7));
                    break;
                    
                case ActivityCardType.Neg:
                    EventManager.Instance.ShowTalkBubbleForPlayer("k_message_player_bad_card" + Random.Range(1, 8));
                    break;
            }

            MasterAudio.StopAllOfSound("flip-card-end1");
            MasterAudio.PlaySound("flip-card-end1");

            _currentCardIndex++;
        }

        /// <summary>
        /// Replaces the whole stack with a single victory card. Special is the winner's Order plus
        /// one, so Order 0 shows as 1 in the PLAYER parameter.
        /// </summary>
        public void PushVictorActivity(Player winner)
        {
            List<PlayerWeekData.CardData> cards = _levelManager.PlayerManager.CurrentPlayer.WeekendStack;
            PlayerWeekData.CardData cardData = _victoryActivity.GetCardData(_levelManager.PlayerManager.CurrentPlayer);
            cardData.Special = winner.Order+1;
            cards.Clear();
            cards.Add(cardData);
        }

        /// <summary>
        /// Cash is set to the clothing price, and the player's naked state is reset when the card
        /// is pushed rather than when it is revealed.
        /// </summary>
        public void PushMoneyForClothesActivity(Player player, int price)
        {
            PlayerWeekData.CardData cardData = _gotMoneyFromRelatives.GetCardData(player);
            cardData.Cash = price;
            player.WeekendStack.Add(cardData);
            player.Clothes.ResetNakedState();
        }

        /// <summary>
        /// Most types append one fixed card. Random delegates to GetActivityForPlayer, WonTheGame
        /// adds nothing, and Burglarized and ApplianceBonus add a card only when their conditions
        /// hold.
        /// </summary>
        public void PushActivity(Player player, int activityType)
        {
            List<PlayerWeekData.CardData> cards = player.WeekendStack;
            switch (activityType)
            {
                case ActivityType.FoodSpoiled:
                    cards.Add(_foodSpoiled.GetCardData(player));
                    break;
                case ActivityType.ForgotToEat:
                    cards.Add(_forgotToEat.GetCardData(player));
                    break;
                case ActivityType.IsSick:
                    cards.Add(_isSick.GetCardData(player));
                    break;
                case ActivityType.NeedNewClothes:
                    cards.Add(_needNewClothes.GetCardData(player));
                    break;
                case ActivityType.Random:
                    GetActivityForPlayer(player);
                    break;
                case ActivityType.RentIsDue:
                    cards.Add(_rentIsDue.GetCardData(player));
                    break;
                case ActivityType.WonTheLottery:
                    cards.Add(_wonLottery.GetCardData(player));
                    break;
                case ActivityType.LoanDeptIncreased:
                    cards.Add(_loanDept.GetCardData(player));
                    break;
                case ActivityType.WonTheGame:
                    break;
                case ActivityType.TooManyFries:
                    cards.Add(_tooManyFries.GetCardData(player));
                    break;
                case ActivityType.StressLevelLow:
                    cards.Add(_stressActivities[0].GetCardData(player));
                    break;
                case ActivityType.StressLevelMedium:
                    cards.Add(_stressActivities[1].GetCardData(player));
                    break;
                case ActivityType.StressLevelHigh:
                    cards.Add(_stressActivities[2].GetCardData(player));
                    break;
                case ActivityType.Mugged:
                    cards.Add(_muggedActivity.GetCardData(player));
                    break;
                case ActivityType.Burglarized:
                    // Shuffling the list and taking the first entry picks a random appliance.
                    // Setting Min and Max to the same negated value fixes the loss on the card at
                    // that appliance's bonus.
                    List<ApartmentItem> activeAppliances = player.Appliances.GetAll();
                    if (activeAppliances.Count > 0)
                    {
                        activeAppliances.Shuffle();
                        ApartmentItem randomAppliance = activeAppliances[0];
                        
                        if (randomAppliance.Happiness != 0)
                        {
                            _burglarizedActivity.MinHappiness = -randomAppliance.Happiness;
                            _burglarizedActivity.MaxHappiness = -randomAppliance.Happiness;
                        }
                        if (randomAppliance.HealthEffect != 0)
                        {
                            _burglarizedActivity.MinFitness = -randomAppliance.HealthEffect;
                            _burglarizedActivity.MaxFitness = -randomAppliance.HealthEffect;
                        }
                    
                        PlayerWeekData.CardData cardData = _burglarizedActivity.GetCardData(player);
                        cardData.Special = randomAppliance.Id;
                        cards.Add(cardData);
                    }

                    break;
                case ActivityType.CrimeWaveStarted:
                    cards.Add(_crimeWaveStartedActivity.GetCardData(player));
                    break;
                case ActivityType.CrimeWaveEnded:
                    cards.Add(_crimeWaveEndedActivity.GetCardData(player));
                    break;
                case ActivityType.LostJob:
                    cards.Add(_lostJobActivity.GetCardData(player));
                    break;
                case ActivityType.AteHealthyFood:
                    cards.Add(_healthyFoodActivity.GetCardData(player));
                    break;
                case ActivityType.ApplianceBonus:
                    Stats bonus = player.Appliances.CalculateApplianceRoundBonuses();
                    // The bonus card is pushed only when happiness or health is positive. Setting
                    // Min and Max to the same value pins each stat to the computed bonus.
                    if (bonus.Happiness > 0 || bonus.Health > 0)
                    {
                        _applianceBonusActivity.MinHappiness = bonus.Happiness;
                        _applianceBonusActivity.MaxHappiness = bonus.Happiness;
                        _applianceBonusActivity.MinFitness = bonus.Health;
                        _applianceBonusActivity.MaxFitness = bonus.Health;
                        cards.Add(_applianceBonusActivity.GetCardData(player));
                    }
                    
                    break;
                default:
                    Debug.LogWarning("Received an unknown activity type " + activityType + " in PusActivity.");
                    break;
            }
        }
        
        /// <summary>
        /// Uses the first investment activity whose ItemId matches; with no match, nothing is
        /// added. cash becomes Cash, buyPrice becomes Special (shown as CASH), and profits becomes
        /// Special2, which sets CASH3 and the card type.
        /// </summary>
        public void PushInvestmentActivity(Player player, int itemId, int cash, int buyPrice, int profits)
        {
            List<PlayerWeekData.CardData> cards = player.WeekendStack;
            foreach (InvestmentActivity activity in _investmentActivities)
            {
                if (activity.ItemId == itemId)
                {
                    PlayerWeekData.CardData cardData = activity.GetCardData(player);
                    cardData.Cash = cash;
                    cardData.Special = buyPrice;
                    cardData.Special2 = profits;
                    cards.Add(cardData);
                    return;
                }
            }
        }

        /// <summary>
        /// A player with a current culture always gets a random activity for that culture.
        /// Otherwise the card is drawn uniformly from GetAvailableActivities.
        /// </summary>
        private void GetActivityForPlayer(Player player)
        {
            List<PlayerWeekData.CardData> cards = player.WeekendStack;
            
            // Handle culture activities
            if (player.CurrentCulture != null)
            {
                List<CultureActivity> cultureActivities = new List<CultureActivity>(5);
                foreach (CultureActivity activity in _cultureActivities)
                {
                    if (activity.CultureId == player.CurrentCulture.Id)
                    {
                        cultureActivities.Add(activity);
                    }
                }

                CultureActivity activityByCulture = cultureActivities[Random.Range(0, cultureActivities.Count)];
                cards.Add(activityByCulture.GetCardData(player));
                return;
            }

            List<Types.Activity> availableActivities = GetAvailableActivities(player);
            int randomIndex = Random.Range(0, availableActivities.Count);
            Types.Activity randomActivity = availableActivities[randomIndex];
            if (randomActivity.Story >= 0)
            {
                _takenStories.Add(randomActivity.Story);
                player.ActivityStory.AddStory(randomActivity.Story, randomActivity.Chapter);
            }
            cards.Add(randomActivity.GetCardData(player));
        }

        /// <summary>
        /// Gets a list of activities where all wrong account depth activities are filtered out
        /// </summary>
        /// <param name="player"> the player</param>
        /// <returns> the list with filtered out activities</returns>
        private List<Types.Activity> GetAvailableActivities(Player player)
        {
            List<Types.Activity> availableActivities = new List<Types.Activity>();

            for (int i = 0; i < _workActivities.Count; i++)
            {
                WorkActivity work = _workActivities[i];
                if (player.CurrentJob.Location == work.WorkType && CheckActivityForStory(player, work, availableActivities))
                {
                    availableActivities.Add(work);
                }
            }

            for (int i = 0; i < _foodActivities.Count; i++)
            {
                FoodActivity food = _foodActivities[i];
                if (player.CurrentFood == food.ItemId && CheckActivityForStory(player, food, availableActivities))
                {
                    availableActivities.Add(food);
                }
            }

            for (int i = 0; i < _applianceActivities.Count; i++)
            {
                ApplianceActivity appliance = _applianceActivities[i];
                if (player.Appliances.HasAppliance(appliance.ApartmentItem) != appliance.TriggerIfItemIsMissing && CheckActivityForStory(player, appliance, availableActivities))
                {
                    availableActivities.Add(appliance);
                }
            }

            for (int i = 0; i < _educationActivities.Count; i++)
            {
                EducationActivity education = _educationActivities[i];
                if (player.Educations.HasDegree(education.EducationType) && CheckActivityForStory(player, education, availableActivities))
                {
                    availableActivities.Add(education);
                }
            }

            // Funds plus bank deposit choose the tier pools: 25 adds tier 1 only, 26 adds tier 2,
            // 501 adds tiers 2 and 3, and 1001 adds tiers 2, 3 and 4. Tier 1 is never combined
            // with the others.
            int playerBalance = player.Wallet.Funds + player.BankDeposit;
            if (playerBalance < 26)
            {
                availableActivities.AddRange(_tier1Activities);
            }
            else
            {
                availableActivities.AddRange(_tier2Activities);
                if (playerBalance > 500)
                {
                    availableActivities.AddRange(_tier3Activities);
                    if (playerBalance > 1000)
                    {
                        availableActivities.AddRange(_tier4Activities);
                    }
                }
            }

            return availableActivities;
        }
        
        /// <summary>
        /// The result depends only on the activity's Story: negative passes, and zero or above is
        /// rejected.
        /// </summary>
        private bool CheckActivityForStory(Player player, Types.Activity activity, List<Types.Activity> activities)
        {
            int story = activity.Story;
            if (story < 0)
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Empties the current player's stack without showing or applying any cards.
        /// </summary>
        public void AiClearWeekendStack()
        {
            _levelManager.PlayerManager.CurrentPlayer.WeekendStack.Clear();
        }
    }
}
