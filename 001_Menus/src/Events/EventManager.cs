/*
 * Turns player actions such as travelling, buying, working, studying, banking and investing into
 * changes to game state through the LevelManager on the same GameObject. Most actions come in
 * pairs: a GameEvent-returning method runs checks on PlayerManager in a fixed order, and at the
 * first failure it reports the failure type to the action receiver and returns that GameEvent.
 * When every check passes, it reports to the receiver and calls an overload that takes plain
 * values and applies the effects, usually spending time, paying and then granting the item or
 * status. The receiver is chosen in Start, network-backed when online and analytics-backed
 * otherwise, so event methods rely on Start having run.
 */
using DarkTonic.MasterAudio;
using Educations;
using Game;
using Items;
using Jobs;
using Level;
using Network;
using Network.NetworkData;
using Players;
using Types;
using UnityEngine;
using Utils;
using Utils.Console;

namespace Events
{
    public class EventManager : MonoBehaviour
    {
        /// <summary>
        /// Work income is the job's salary times this factor, so a salary of 12 pays 96 for one
        /// work event.
        /// </summary>
        private const int SalaryMultiplier = 8;
        /// <summary>
        /// Assigned in Awake only when no live instance exists, so the first EventManager to wake
        /// becomes the shared one and later ones are not reachable through it.
        /// </summary>
        public static EventManager Instance;

        private LevelManager _levelManager;

        /// <summary>
        /// Every event method reports through this field, and it is only assigned in Start.
        /// </summary>
        private IActionReceiver _actionReceiver;
        public IActionReceiver ActionReceiver => _actionReceiver;

        private void Awake()
        {
            // Unity's bool conversion treats a destroyed instance as false, so a destroyed manager
            // gets replaced by the next one that wakes.
            if (!Instance)
            {
                Instance = this;
            }

            // Every event goes through this LevelManager, so it must sit on the same GameObject as
            // this component.
            _levelManager = GetComponent<LevelManager>();
        }

        void Start()
        {
            // Online play forwards actions over the network; offline play sends them to analytics
            // tagged with the game's difficulty name.
            if (GameManager.IsOnline)
            {
                _actionReceiver = new NetworkActionReceiver(_levelManager);
            }
            else
            {
                _actionReceiver = new AnalyticsActionReceiver { Ga4 = _levelManager.Game.GA4, GameType = _levelManager.Game.Difficulty.ToString()};
            }
        }
        
        #region Helper Functions

        public void PlayerRanOutOfTime(global::Players.Player player)
        {
            _levelManager.BuildingManager.OnPlayerRanOutOfTime(player);
        }

        
        #endregion

        #region Travel Event

        /// <summary>
        /// Always succeeds: it does no time or money check and charges travel time by distance. A
        /// distance of 3 costs 3 * TimeCost.Walk, while a distance of 0, meaning the player is
        /// already at the target, still costs 2.
        /// </summary>
        public GameEvent PlayerMoving(BuildingType target)
        {
            // Player is moving
            var currentLocation = _levelManager.PlayerManager.CurrentPlayer.CurrentLocation;
            var distanceToTarget = _levelManager.MapManager.GetDistanceToBuilding(currentLocation, target);

            // Travel 5 minutes per step
            var time = distanceToTarget * TimeCost.Walk;

            // Ensures a move to the current building is never free.
            time = time == 0 ? 2 : time;

            // The selected square is marked, input switches to travelling and the player is
            // animated over the computed time before the receiver hears about the move.
            _levelManager.BuildingManager.GetSelectedSquare().SetAction();
            _levelManager.InputOverlord.SetGameMode(InputGameMode.Travelling);
            _levelManager.PlayerManager.AnimateToBuilding(target, time);

            _actionReceiver.PlayerMoving(currentLocation, target, time);
            return new GameEvent(true);
        }

        /// <summary>
        /// Must be run with StartCoroutine; the 0.2 second wait uses scaled game time, after which
        /// input returns to the overview.
        /// </summary>
        public System.Collections.IEnumerator CloseBuildingMenuAfterDelay()
        {
            yield return new WaitForSeconds(0.2f);
            _levelManager.InputOverlord.SetGameMode(InputGameMode.Overview);
            // The out-of-time check runs after the menu closes, so the round hand-off starts from
            // the overview mode.
            if (_levelManager.PlayerManager.CurrentPlayer.OutOfTime)
            {
                PlayerIsOutOfTime();
            }
        }

        /// <summary>
        /// Ends the current player's round and always advances to the next player. Only a human who
        /// is the local player takes the first branch; AI players and humans on other machines take
        /// the AI update.
        /// </summary>
        public void PlayerIsOutOfTime()
        {
            var player = _levelManager.PlayerManager.CurrentPlayer;
            if (player.IsHuman && player.IsMe)
            {
                _levelManager.WeekManager.UpdatePlayerForNextRound(player);
                // When online, the round-finished signal and the week data are sent after the week
                // update and before SetNextPlayer, so the data sent reflects the updated state of
                // this player.
                if (GameManager.IsOnline)
                {
                    _actionReceiver.PlayerFinishedRound();
                    PlayerSendSyncData(player);
                    PC.l($"Player Data sent from: {player.Id}");
                }

                _levelManager.PlayerManager.SetNextPlayer();
            }
            else
            {
                _levelManager.WeekManager.AiUpdatePlayerForNextRound(player);
                _levelManager.PlayerManager.SetNextPlayer();
            }
        }

        #endregion

        #region Retrieve data Event

        /// <summary>
        /// Sends a PlayerWeekData snapshot built from the given player.
        /// </summary>
        public void PlayerSendSyncData(Player player)
        {
            _actionReceiver.PlayerSendData(new PlayerWeekData(player));
        }

        #endregion


        #region Buying Food Event

        /// <summary>
        /// Checks time first and then money, and reports failures through the short
        /// PlayerBuyingItem overload. On success the effects are applied before the receiver is
        /// told, which differs from most events here, and the full overload sends price, happiness,
        /// health and time cost.
        /// </summary>
        public GameEvent PlayerBuyingFoodItem(FoodItem item)
        {
            var outcome = _levelManager.PlayerManager.HasTimeForEvent();
            
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerBuyingItem(item, BuildingType.Restaurant, (int)outcome.Type);
                return outcome;
            }

            outcome = _levelManager.PlayerManager.CanPayForItem(item.Price);
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerBuyingItem(item, BuildingType.Restaurant, (int)outcome.Type);
                return outcome;
            }

            const int timeCost = TimeCost.Eat;
            PlayerBuyingFoodItem(item.Id, timeCost, item.Price, item.Happiness, item.HealthEffect, item.StopsHunger);
            _actionReceiver.PlayerBuyingItem(item, item.Price, item.Happiness, item.HealthEffect, timeCost,  BuildingType.Restaurant,(int)outcome.Type);
            return outcome;
        }

        /// <summary>
        /// Spends the time, pays, applies the food's health and happiness and records the item as
        /// the player's current food. Stopping the chew sound before playing it means a new meal
        /// restarts the sound rather than layering a second copy.
        /// </summary>
        public void PlayerBuyingFoodItem(int itemId, int timeCost, int price, int happiness, int health, bool stopsHunger)
        {
            _levelManager.PlayerManager.SpendTimeOnEvent(timeCost);
            _levelManager.PlayerManager.PayForItem(price);
            _levelManager.PlayerManager.EatFoodItem(itemId, health, happiness, stopsHunger);
            _levelManager.PlayerManager.CurrentPlayer.CurrentFood = itemId;
            if(stopsHunger) MasterAudio.StopAllOfSound("chew1");
            if(stopsHunger) MasterAudio.PlaySound("chew1");
        }

        #endregion

        #region Applying for job Event

        /// <summary>
        /// Checks time, then whether the player qualifies for the job; a successful application is
        /// reported with type code 0.
        /// </summary>
        public GameEvent PlayerApplyingForJob(Job job)
        {
            var outcome = _levelManager.PlayerManager.HasTimeForEvent();
            
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerAppliedForJob(job, (int)outcome.Type);
                return outcome;
            }
            
            outcome = _levelManager.PlayerManager.CanGetTheJob(job);
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerAppliedForJob(job, (int)outcome.Type);
                return outcome;
            }
            
            _actionReceiver.PlayerAppliedForJob(job, 0);

            const int timeCost = TimeCost.JobApplication;
            PlayerApplyingForJob(job, timeCost);
            return outcome;
        }

        /// <summary>
        /// Spends the time and then gives the job to the player.
        /// </summary>
        public void PlayerApplyingForJob(Job job, int timeCost)
        {
            _levelManager.PlayerManager.SpendTimeOnEvent(timeCost);
            _levelManager.PlayerManager.AddTheJob(job);
        }

        #endregion

        #region Applying for education Event

        /// <summary>
        /// Checks time, then eligibility, then whether the course cost can be paid. Failures are
        /// reported with a cost of 0, and only a successful application reports education.Cost.
        /// </summary>
        public GameEvent PlayerApplyingForEducation(Education education)
        {
            var outcome = _levelManager.PlayerManager.HasTimeForEvent();
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerApplyingForEducation(education, 0, (int)outcome.Type, false);
                return outcome;
            }
            outcome = _levelManager.PlayerManager.CanGetTheEducation(education);
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerApplyingForEducation(education, 0, (int)outcome.Type, false);
                return outcome;
            }

            outcome = _levelManager.PlayerManager.CanPayForItem(education.Cost);
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerApplyingForEducation(education, 0, (int)outcome.Type, false);
                return outcome;
            }
            
            _actionReceiver.PlayerApplyingForEducation(education, education.Cost, (int)outcome.Type, false);

            const int timeCost = TimeCost.Education;
            PlayerApplyingForEducation(education, education.Cost, timeCost);
            return outcome;
        }

        /// <summary>
        /// The time comes from TimeCost.Education and the price from education.Cost; the education
        /// is added before it is paid for.
        /// </summary>
        public void PlayerApplyingForEducation(Education education, int cost, int timeCost)
        {
            _levelManager.PlayerManager.SpendTimeOnEvent(TimeCost.Education);
            _levelManager.PlayerManager.AddEducation(education);
            _levelManager.PlayerManager.PayForItem(education.Cost);
        }
    
        #endregion

        #region Studying Education Event

        /// <summary>
        /// The already-finished check runs before the time check, so a finished course is rejected
        /// without any check on time. Every report here passes -1 as the amount.
        /// </summary>
        public GameEvent PlayerStudying(Education education)
        {
            if (_levelManager.PlayerManager.CurrentPlayer.Educations.HasFinished(education.Type))
            {
                _actionReceiver.PlayerStudying(education, -1, (int)GameEventType.AlreadyFinished);
                return new GameEvent(false, GameEventType.AlreadyFinished);
            }
            
            var outcome = _levelManager.PlayerManager.HasTimeForEvent();
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerStudying(education, -1, (int)outcome.Type);
                return outcome;
            }

            // Clothing is checked after time, so a player out of time gets NotEnoughTime-style
            // results even without suitable clothes.
            outcome = _levelManager.PlayerManager.HasClothesForStudying();
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerStudying(education, -1, (int)outcome.Type);
                return outcome;
            }
            _actionReceiver.PlayerStudying(education, -1, (int)outcome.Type);

            const int timeCost = TimeCost.Education;
            PlayerStudying(education, timeCost);
            return outcome;
        }

        /// <summary>
        /// Spends the time and then advances study on the education.
        /// </summary>
        public void PlayerStudying(Education education, int timeCost)
        {
            _levelManager.PlayerManager.SpendTimeOnEvent(timeCost);
            _levelManager.PlayerManager.Study(education);
        }
        
        #endregion

        #region Doing Job Event

        /// <summary>
        /// Checks whether work is possible at this building first and only then checks time, so a
        /// player with no valid job here gets that failure even when out of time.
        /// </summary>
        public GameEvent PlayerPerformingWork(BuildingType buildingType)
        {
            var outcome = _levelManager.PlayerManager.CanPerformWork(buildingType);
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerWorking(buildingType, 0, (int)outcome.Type);
                return outcome;
            }
            
            
            outcome = _levelManager.PlayerManager.HasTimeForEvent();
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerWorking(buildingType, 0, (int)outcome.Type);
                return outcome;
            }
           

            // Income is computed only after both checks pass and is sent to the receiver before it
            // is applied.
            var totalIncome = _levelManager.PlayerManager.CurrentPlayer.CurrentJob.Salary * SalaryMultiplier;
            _actionReceiver.PlayerWorking(buildingType, totalIncome, (int)outcome.Type);
            
            const int timeCost = TimeCost.Work;
            PlayerPerformingWork(totalIncome, timeCost);
            return outcome;
        }

        /// <summary>
        /// Spends the time, adds the pay as work income and then grants experience.
        /// </summary>
        public void PlayerPerformingWork(int cash, int timeCost)
        {
            _levelManager.PlayerManager.SpendTimeOnEvent(timeCost);
            _levelManager.PlayerManager.AddFundsFromWork(cash);
            _levelManager.PlayerManager.AddXp();
        }
        
        #endregion

        #region Renting Apartment Event

        /// <summary>
        /// Checks time and then whether the rent can be paid; every report carries the apartment's
        /// building type and rent.
        /// </summary>
        public GameEvent PlayerRentingApartment(Apartment apartment)
        {
            var outcome = _levelManager.PlayerManager.HasTimeForEvent();
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerRentedApartment(apartment.BuildingType, apartment.Rent, (int)outcome.Type);
                return outcome;
            }

            outcome = _levelManager.PlayerManager.CanPayForItem(apartment.Rent);
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerRentedApartment(apartment.BuildingType, apartment.Rent, (int)outcome.Type);
                return outcome;
            }
            
            _actionReceiver.PlayerRentedApartment(apartment.BuildingType, apartment.Rent, (int)outcome.Type);

            // Renting uses a fixed cost of 10 time units rather than a TimeCost constant.
            const int timeCost = 10;
            PlayerRentingApartment(apartment, apartment.Rent, timeCost);
            return outcome;
        }

        /// <summary>
        /// The new apartment replaces any current one once the rent is paid.
        /// </summary>
        public void PlayerRentingApartment(Apartment apartment, int rent, int timeCost)
        {
            _levelManager.PlayerManager.SpendTimeOnEvent(timeCost);
            _levelManager.PlayerManager.PayForItem(rent);
            _levelManager.PlayerManager.CurrentPlayer.CurrentApartment = apartment;
        }

        #endregion

        #region Buying Appliance Event (bathroom, bed, living room)

        /// <summary>
        /// Eligibility for the appliance is checked before time and money. The price is passed in
        /// by the caller rather than read from the item, and that value is what is charged and
        /// reported.
        /// </summary>
        public GameEvent PlayerBuyingAppliance(ApartmentItem apartmentItem, int price, BuildingType buildingType)
        {
            var outcome = _levelManager.PlayerManager.CanBuyAppliance(apartmentItem);
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerBuyingItem(apartmentItem, buildingType, (int)outcome.Type);
                return outcome;
            }
            
            outcome = _levelManager.PlayerManager.HasTimeForEvent();
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerBuyingItem(apartmentItem, buildingType, (int)outcome.Type);
                return outcome;
            }

            outcome = _levelManager.PlayerManager.CanPayForItem(price);
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerBuyingItem(apartmentItem, buildingType, (int)outcome.Type);
                return outcome;
            }
            
            _actionReceiver.PlayerBuyingItem(apartmentItem, price, apartmentItem.Happiness, apartmentItem.HealthEffect, TimeCost.BuyAppliance, buildingType,(int)outcome.Type);

            
            const int timeCost = TimeCost.BuyAppliance;
            PlayerBuyingAppliance(apartmentItem, price, timeCost);
            return outcome;
        }

        /// <summary>
        /// Spends the time, pays the given price and then adds the appliance to the player.
        /// </summary>
        public void PlayerBuyingAppliance(ApartmentItem apartmentItem, int price, int timeCost)
        {
            _levelManager.PlayerManager.SpendTimeOnEvent(timeCost);
            _levelManager.PlayerManager.PayForItem(price);
            _levelManager.PlayerManager.AddAppliance(apartmentItem);
        }

        #endregion

        #region Buying Clothes Event

        /// <summary>
        /// Checks time and then money; success is reported through the short overload, with no
        /// price or effects sent.
        /// </summary>
        public GameEvent PlayerBuyingClothes(ClothesItem clothes)
        {
            var outcome = _levelManager.PlayerManager.HasTimeForEvent();
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerBuyingItem(clothes, BuildingType.ClothingStore, (int)outcome.Type);
                return outcome;
            }

            outcome = _levelManager.PlayerManager.CanPayForItem(clothes.Price);
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerBuyingItem(clothes, BuildingType.ClothingStore, (int)outcome.Type);
                return outcome;
            }
           
            _actionReceiver.PlayerBuyingItem(clothes, BuildingType.ClothingStore, (int)outcome.Type);

            const int timeCost = TimeCost.Buy; 
            PlayerBuyingClothes(clothes, timeCost, clothes.Price);
            return outcome;
        }


        /// <summary>
        /// The arguments come in the order clothes, time and then price, unlike the food overload,
        /// which takes time before price.
        /// </summary>
        public void PlayerBuyingClothes(ClothesItem clothes, int timeCost, int price)
        {
            _levelManager.PlayerManager.SpendTimeOnEvent(timeCost);
            _levelManager.PlayerManager.PayForItem(price);
            _levelManager.PlayerManager.SetClothes(clothes);
        }
        #endregion

        #region Bank Deposit Event

        /// <summary>
        /// Moves cash from the wallet into the bank, so the affordability check is made against
        /// cash on hand.
        /// </summary>
        public GameEvent PlayerBankDeposit(int price)
        {
            var outcome = _levelManager.PlayerManager.HasTimeForEvent();
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerBankDeposit(price, (int)outcome.Type);
                return outcome;
            }

            outcome = _levelManager.PlayerManager.CanPayForItem(price);
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerBankDeposit(price, (int)outcome.Type);
                return outcome;
            }
            
            _actionReceiver.PlayerBankDeposit(price, (int)outcome.Type);

            const int timeCost = TimeCost.Banking; 
            PlayerBankDeposit(price, timeCost);
            return outcome;
        }

        /// <summary>
        /// Cash is removed with PayForItem and then credited to the bank deposit for the same
        /// amount.
        /// </summary>
        public void PlayerBankDeposit(int amount, int timeCost)
        {
            _levelManager.PlayerManager.SpendTimeOnEvent(timeCost);
            _levelManager.PlayerManager.PayForItem(amount);
            _levelManager.PlayerManager.AddToBankDeposit(amount);
        }

        #endregion

        #region Bank Withdraw Event

        /// <summary>
        /// The second check is made against the bank deposit rather than cash on hand.
        /// </summary>
        public GameEvent PlayerBankWithdraw(int price)
        {
            var outcome = _levelManager.PlayerManager.HasTimeForEvent();
            
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerBankWithdraw(price, (int)outcome.Type);
                return outcome;
            }
            
            outcome = _levelManager.PlayerManager.CanRemoveFromBankDeposit(price);
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerBankWithdraw(price, (int)outcome.Type);
                return outcome;
            }
            
            _actionReceiver.PlayerBankWithdraw(price, (int)outcome.Type);

            const int timeCost = TimeCost.Banking; 
            PlayerBankWithdraw(price, timeCost);
            return outcome;
        }

        /// <summary>
        /// Cash goes up by the amount and the deposit goes down by the same amount.
        /// </summary>
        public void PlayerBankWithdraw(int amount, int timeCost)
        {
            _levelManager.PlayerManager.SpendTimeOnEvent(timeCost);
            _levelManager.PlayerManager.AddFunds(amount);
            _levelManager.PlayerManager.RemoveFromBankDeposit(amount);
        }


        #endregion

        #region Bank Loan Event

        /// <summary>
        /// The caller supplies both the borrowed amount and the amount owed. With amount 100 and
        /// amountWithInterest 110, cash rises by 100 and the loan debt by 110. Only the borrowed
        /// amount goes through the CanGetLoan check.
        /// </summary>
        public GameEvent PlayerApplyingForLoan(int amount, int amountWithInterest)
        {
            var outcome = _levelManager.PlayerManager.HasTimeForEvent();
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerApplyingForLoan(amount, amountWithInterest, (int)outcome.Type);
                return outcome;
            }

            outcome = _levelManager.PlayerManager.CanGetLoan(amount);
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerApplyingForLoan(amount, amountWithInterest, (int)outcome.Type);
                return outcome;
            }
            _actionReceiver.PlayerApplyingForLoan(amount, amountWithInterest, (int)outcome.Type);

            const int timeCost = TimeCost.Banking; 
            PlayerApplyingForLoan(amount, amountWithInterest, timeCost);
            return outcome;
        }

        public void PlayerApplyingForLoan(int amount, int amountWithInterest, int timeCost)
        {
            _levelManager.PlayerManager.SpendTimeOnEvent(timeCost);
            _levelManager.PlayerManager.AddFunds(amount);
            _levelManager.PlayerManager.AddToBankLoanDept(amountWithInterest);
        }

        /// <summary>
        /// Checks time, then that a loan exists, then that this amount can be paid, and stops at
        /// the first failure.
        /// </summary>
        public GameEvent PlayerPayingLoan(int amount)
        {
            var outcome = _levelManager.PlayerManager.HasTimeForEvent();
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerPayingLoan(amount, (int)outcome.Type);
                return outcome;
            }

            outcome = _levelManager.PlayerManager.HasLoan();
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerPayingLoan(amount, (int)outcome.Type);
                return outcome;
            }

            outcome = _levelManager.PlayerManager.CanPayLoan(amount);
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerPayingLoan(amount, (int)outcome.Type);
                return outcome;
            }
            _actionReceiver.PlayerPayingLoan(amount, (int)outcome.Type);

            const int timeCost = TimeCost.Banking;
            PlayerPayingLoan(amount, timeCost);
            return outcome;
        }

        /// <summary>
        /// The payment leaves cash and reduces the loan debt by the same amount.
        /// </summary>
        public void PlayerPayingLoan(int amount, int timeCost)
        {
            _levelManager.PlayerManager.SpendTimeOnEvent(timeCost);
            _levelManager.PlayerManager.PayForItem(amount);
            _levelManager.PlayerManager.RemoveFromBankLoanDept(amount);
        }

        #endregion

        #region Buying Investments Event

        /// <summary>
        /// Checks first whether the player can take this investment. The price is then looked up
        /// for the current week, so it can differ from investment.Price, which is only reported
        /// when the first check fails.
        /// </summary>
        public GameEvent PlayerInvesting(InvestmentItem investment)
        {
            var outcome = _levelManager.PlayerManager.HasInvestment(investment);
            
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerAddingInvestment(investment, investment.Price, (int)outcome.Type);
                return outcome;
            }

            int investmentPrice = _levelManager.InvestmentManager.GetInvestmentPrice(investment.Id, _levelManager.WeekManager.WeekCount);
            outcome = _levelManager.PlayerManager.CanPayForItem(investmentPrice);
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerAddingInvestment(investment, investmentPrice, (int)outcome.Type);
                return outcome;
            }
            
            _actionReceiver.PlayerAddingInvestment(investment, investmentPrice, (int)outcome.Type);

            PlayerInvesting(investment, investmentPrice);
            return outcome;
        }

        /// <summary>
        /// Buying an investment takes no time; the price paid is passed on so the investment
        /// manager can record it for the current player.
        /// </summary>
        public void PlayerInvesting(InvestmentItem investment, int price)
        {
            _levelManager.PlayerManager.PayForItem(price);
         
            _levelManager.InvestmentManager.PlayerBoughtInvestment(_levelManager.PlayerManager.CurrentPlayer, investment, price);
        }
        
        #endregion
        
        #region Relaxing
        
        /// <summary>
        /// On failure it returns a new NotEnoughTime event rather than the checker's own result,
        /// while the receiver gets the checker's type.
        /// </summary>
        public GameEvent PlayerRelaxing()
        {
            var outcome = _levelManager.PlayerManager.HasTimeForEvent();
            
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerRelaxing((int)outcome.Type);
                return new GameEvent(false, GameEventType.NotEnoughTime);
            }

            _actionReceiver.PlayerRelaxing((int)outcome.Type);
            
            const int timeCost = TimeCost.Relaxing;
            PlayerRelaxing(timeCost);
            return outcome;
        }

        /// <summary>
        /// The player is marked relaxed before time is spent and the relax effect is applied.
        /// </summary>
        public void PlayerRelaxing(int timeCost)
        {
            _levelManager.PlayerManager.CurrentPlayer.Stress.SetRelaxed();
            _levelManager.PlayerManager.SpendTimeOnEvent(timeCost);
            _levelManager.PlayerManager.Relax();
        }
        #endregion

        #region Buying Food items for storage

        /// <summary>
        /// Checks time, then money, then storage room, and reports every outcome against the House
        /// building.
        /// </summary>
        public GameEvent PlayerBuyingStorageFood(RefrigeratorFoodItem item)
        {
            var outcome = _levelManager.PlayerManager.HasTimeForEvent();
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerBuyingItem(item, BuildingType.House, (int)outcome.Type);
                return outcome;
            }

            outcome = _levelManager.PlayerManager.CanPayForItem(item.Price);
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerBuyingItem(item, BuildingType.House, (int)outcome.Type);
                return outcome;
            }

            outcome = _levelManager.PlayerManager.CanStoreFood(item);
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerBuyingItem(item, BuildingType.House, (int)outcome.Type);
                return outcome;
            }
            
            _actionReceiver.PlayerBuyingItem(item, BuildingType.House, (int)outcome.Type);
           
            const int timeCost = TimeCost.Buy;
            PlayerBuyingStorageFood(item.Id, timeCost, item.Quantity, item.Price, item.HealthEffect);
            return outcome;
        }

        /// <summary>
        /// Adds the given quantity and health effect to the player's food storage after paying.
        /// </summary>
        public void PlayerBuyingStorageFood(int itemId, int timeCost, int quantity, int price, int healthEffect)
        {
            _levelManager.PlayerManager.SpendTimeOnEvent(timeCost);
            _levelManager.PlayerManager.PayForItem(price);
            _levelManager.PlayerManager.AddFoodToStorage(itemId, quantity, healthEffect);
        }
        #endregion

        #region Buying Lottery Tickets Event

        /// <summary>
        /// Checks time and then money; every report is tagged with the House building.
        /// </summary>
        public GameEvent PlayerBuyingLotteryTickets(Item item)
        {
            GameEvent outcome = _levelManager.PlayerManager.HasTimeForEvent();
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerBuyingItem(item, BuildingType.House, (int)outcome.Type);
                return outcome;
            }

            outcome = _levelManager.PlayerManager.CanPayForItem(item.Price);
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerBuyingItem(item, BuildingType.House, (int)outcome.Type);
                return outcome;
            }

            _actionReceiver.PlayerBuyingItem(item, BuildingType.House, (int)outcome.Type);
           
            const int timeCost = TimeCost.Buy;
            PlayerBuyingLotteryTickets(item.Price, timeCost);
            return outcome;
        }

        /// <summary>
        /// Spends the time, pays, then adds to the player's lottery tickets.
        /// </summary>
        public void PlayerBuyingLotteryTickets(int price, int timeCost)
        {
            _levelManager.PlayerManager.SpendTimeOnEvent(timeCost);
            _levelManager.PlayerManager.PayForItem(price);
            _levelManager.PlayerManager.AddToLotteryTickets();
        }

        #endregion

        #region Buying Newspaper Event (house)

        /// <summary>
        /// The only purchase here that sends nothing to the action receiver; it applies its effects
        /// inline at TimeCost.Buy and then opens the newspaper.
        /// </summary>
        public GameEvent PlayerBuyingNewspaper(int price)
        {
            var outcome = _levelManager.PlayerManager.HasTimeForEvent();
            if (!outcome.Successful)
            {
                return outcome;
            }

            outcome = _levelManager.PlayerManager.CanPayForItem(price);
            if (!outcome.Successful)
            {
                return outcome;
            }

            _levelManager.PlayerManager.SpendTimeOnEvent(TimeCost.Buy);
            _levelManager.PlayerManager.PayForItem(price);
            _levelManager.PlayerManager.OpenNewspaper();
            return outcome;
        }

        #endregion
        
        #region Buying Gym Item

        /// <summary>
        /// After the time and money checks it adjusts the health effect. A protein shake gives ten
        /// times its health effect once per round, if the player exercised this round. Each past
        /// workout then removes 25 percent of the boost, up to 75 percent. A shake with health 2
        /// becomes 20; with WorkoutCount 2 the cut is round(0.5 * 20) = 10, leaving 10, and with
        /// WorkoutCount 5 the cut is capped at 0.75, leaving 5.
        /// </summary>
        public GameEvent PlayerBuyingGymItem(GymItem item)
        {
            var outcome = _levelManager.PlayerManager.HasTimeForEvent();
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerBuyingItem(item, BuildingType.Gym, (int)outcome.Type);
                return outcome;
            }

            outcome = _levelManager.PlayerManager.CanPayForItem(item.Price);
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerBuyingItem(item, BuildingType.Gym, (int)outcome.Type);
                return outcome;
            }
            
            int healthBoost = item.HealthEffect;
            Player currentPlayer = _levelManager.PlayerManager.CurrentPlayer;

            // All three conditions must hold. Setting the flag blocks a second multiplied shake in
            // the same round.
            if (!currentPlayer.Stress.GotBoostBenefitThisRound && item.Id == Buildings.Gym.ProteinShakeId && currentPlayer.Stress.Exercised)
            {
                healthBoost *= 10;
                currentPlayer.Stress.GotBoostBenefitThisRound = true;
            }
            
            // The reduction applies to every gym item, not only the shake, and uses the boost
            // after any multiplication.
            float workoutInImpact = Mathf.Clamp(currentPlayer.WorkoutCount * 0.25f, 0, 0.75f);
            healthBoost -= Mathf.RoundToInt(workoutInImpact * healthBoost);
            
            const int timeCost = TimeCost.Workout;
            PlayerBuyingGymItem(item.Id, timeCost, item.Price, item.HappinessEffect, healthBoost);
            // The receiver is told after the effects are applied, and it gets the final reduced
            // boost.
            _actionReceiver.PlayerBuyingGymItem(item, item.HappinessEffect, healthBoost, BuildingType.Gym, (int)outcome.Type);

            // Value carries the applied health boost back to the caller.
            outcome.Value = healthBoost;
            return outcome;
        }

        /// <summary>
        /// Any item other than the protein shake marks the player as exercised, which is what later
        /// lets a shake earn its multiplied boost. Health and happiness changes of zero are
        /// skipped.
        /// </summary>
        public void PlayerBuyingGymItem(int itemId, int timeCost, int price, int happiness, int healthEffect)
        {
            _levelManager.PlayerManager.SpendTimeOnEvent(timeCost);
            _levelManager.PlayerManager.PayForItem(price);
            
            PC.l($"Gym TimeCost: {timeCost}, health: {healthEffect}");
            
            // Always add Stress exercise except it's a massage
            if (itemId != Buildings.Gym.ProteinShakeId)
                _levelManager.PlayerManager.CurrentPlayer.Stress.SetExercised();

            if (healthEffect != 0)
            {
                _levelManager.PlayerManager.DoWorkout(healthEffect);       
            }

            if (happiness != 0)
            {
                _levelManager.PlayerManager.AddToHappiness(happiness);                
            }
        }
        #endregion

        #region Pay Rent Event

        /// <summary>
        /// Checks time and then whether this rent amount can be paid; every report includes the
        /// current week count.
        /// </summary>
        public GameEvent PlayerPayingRent(int amount)
        {
            var outcome = _levelManager.PlayerManager.HasTimeForEvent();
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerPaidRent(amount, _levelManager.WeekManager.WeekCount, (int)outcome.Type);
                return outcome;
            }

            outcome = _levelManager.PlayerManager.CanPayRent(amount);
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerPaidRent(amount, _levelManager.WeekManager.WeekCount, (int)outcome.Type);
                return outcome;
            }
            
            _actionReceiver.PlayerPaidRent(amount, _levelManager.WeekManager.WeekCount, (int)outcome.Type);

            const int timeCost = TimeCost.Banking;
            PlayerPayingRent(amount, timeCost);
            return outcome;
        }

        /// <summary>
        /// Pays the amount and then marks the due rent as paid.
        /// </summary>
        public void PlayerPayingRent(int amount, int timeCost)
        {
            _levelManager.PlayerManager.SpendTimeOnEvent(timeCost);
            _levelManager.PlayerManager.PayForItem(amount);
            _levelManager.PlayerManager.PayDueRent();
        }

        #endregion
        
        #region Buying Cultural
        /// <summary>
        /// Checks time, then whether culture can be bought now, then money.
        /// </summary>
        public GameEvent PlayerBuyingCultural(CultureItem item)
        {
            var outcome = _levelManager.PlayerManager.HasTimeForEvent();
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerBuyingItem(item, BuildingType.Culture, (int)outcome.Type);
                return outcome;
            }
            
            outcome = _levelManager.PlayerManager.CanBuyCulture();
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerBuyingItem(item, BuildingType.Culture, (int)outcome.Type);
                return outcome;
            }

            outcome = _levelManager.PlayerManager.CanPayForItem(item.Price);
            if (!outcome.Successful)
            {
                _actionReceiver.PlayerBuyingItem(item, BuildingType.Culture, (int)outcome.Type);
                return outcome;
            }

            _actionReceiver.PlayerBuyingItem(item, item.Price, item.Happiness, item.Health, TimeCost.Buy, BuildingType.Culture,
                (int)outcome.Type);

            const int timeCost = TimeCost.Buy;
            PlayerBuyingCultural(item, timeCost, item.Price, item.Happiness, item.Health);
            return outcome;
        }
        
        /// <summary>
        /// The player is marked as cultured before anything is spent. The item replaces the current
        /// culture, and happiness and health are added even when they are zero.
        /// </summary>
        public void PlayerBuyingCultural(CultureItem item, int timeCost, int price, int happiness, int health)
        {
            _levelManager.PlayerManager.CurrentPlayer.Stress.SetCultured();
            
            _levelManager.PlayerManager.SpendTimeOnEvent(timeCost);
            _levelManager.PlayerManager.PayForItem(price);
            _levelManager.PlayerManager.CurrentPlayer.CurrentCulture = item;
            _levelManager.PlayerManager.AddToHappiness(happiness);
            _levelManager.PlayerManager.AddToHealth(health);
        }
        #endregion
        
        #region Helper

        /// <summary>
        /// Forward visual feedback requests to PlayerManager for the current player.
        /// </summary>
        public void ShowEmotionForPlayer(EmotionType emotionType)
        {
            _levelManager.PlayerManager.TriggerPlayerEmotion(emotionType);
        }
        
        public void ShowTalkBubbleForPlayer(string term)
        {
            _levelManager.PlayerManager.TriggerPlayerTalkBubble(term);
        }
        #endregion
    }
}
