/*
 * Sends the local player's actions to the other participants of an online game as realtime
 * messages. Most methods take a fresh RTData packet, write their arguments as integers under
 * NetworkManager.ExtraCode keys, and send the packet with a matching OpCode through the realtime
 * manager captured at construction. Several actions write their time cost from TimeCost constants,
 * so the cost sent on the wire is set here rather than by the caller. PlayerSendData is the one
 * method that sends a whole structure, as JSON, and it adds inflation and crime values only when
 * this client is the host.
 */
using GameSparks.RT;
using Items;
using Jobs;
using Types;
using UnityEngine;

namespace Level
{
    public class NetworkActionReceiver : IActionReceiver
    {
        /// <summary>
        /// Captured once in the constructor, so NetworkManager.Instance and its Realtime manager
        /// must already exist when this receiver is created.
        /// </summary>
        private readonly Network.RealtimeNetworkManager _network;
        /// <summary>
        /// Read only by PlayerSendData, to learn whether a crime starts next week and how long it
        /// lasts.
        /// </summary>
        private LevelManager _levelManager;

        public NetworkActionReceiver(LevelManager levelManager)
        {
            _network = Network.NetworkManager.Instance.Realtime;
            _levelManager = levelManager;
        }

        /// <summary>
        /// Origin and target buildings are sent as their integer enum values. The time cost of the
        /// move comes from the caller.
        /// </summary>
        public void PlayerMoving(BuildingType origin, BuildingType target, int timeCost)
        {
            var rtData = RTData.Get();
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Origin, (int)origin);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Target, (int)target);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.TimeCost, timeCost);
            _network.SendData(OpCode.PLAYER_MOVING, rtData);
        }

        /// <summary>
        /// Opening and closing a building send the same single Target field and differ only in
        /// opcode.
        /// </summary>
        public void PlayerOpenBuilding(BuildingType building)
        {
            var rtData = RTData.Get();
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Target, (int)building);
            _network.SendData(OpCode.PLAYER_OPEN_BUILDING, rtData);
        }

        public void PlayerClosedBuilding(BuildingType building)
        {
            var rtData = RTData.Get();
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Target, (int)building);
            _network.SendData(OpCode.PLAYER_CLOSED_BUILDING, rtData);
        }

        /// <summary>
        /// Only the job id is sent, not the job object, so receivers must resolve the id against
        /// their own job list. The time cost is always TimeCost.JobApplication.
        /// </summary>
        public void PlayerAppliedForJob(Job job, int blunder)
        {
            var rtData = RTData.Get();
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.JobId, job.Id);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Blunder, blunder);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.TimeCost, TimeCost.JobApplication);
            _network.SendData(OpCode.PLAYER_APPLIED_FOR_JOB, rtData);
        }

        /// <summary>
        /// The price comes from item.Price at send time and the time cost is TimeCost.Buy.
        /// </summary>
        public void PlayerBuyingItem(Item item, BuildingType building, int blunder)
        {
            var rtData = RTData.Get();
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.ItemId, item.Id);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Currency, item.Price);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Target, (int)building);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.TimeCost, TimeCost.Buy);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Blunder, blunder);
            _network.SendData(OpCode.PLAYER_BUYING_ITEM, rtData);
        }

        /// <summary>
        /// Uses the same opcode as the simpler overload but also writes BoundHappiness and
        /// BoundHealth, and it takes the price and time cost from the caller instead of from the
        /// item and TimeCost.
        /// </summary>
        public void PlayerBuyingItem(Item item, int price, int happinessEffect, int healthEffect, int timeCost,
            BuildingType building, int blunder)
        {
            var rtData = RTData.Get();
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.ItemId, item.Id);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.BoundHappiness, happinessEffect);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.BoundHealth, healthEffect);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Currency, price);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Target, (int)building);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.TimeCost, timeCost);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Blunder, blunder);
            _network.SendData(OpCode.PLAYER_BUYING_ITEM, rtData);
        }

        /// <summary>
        /// Also reuses the buying opcode, with the item's own price and the TimeCost.Workout time
        /// cost.
        /// </summary>
        public void PlayerBuyingGymItem(Item item, int happinessEffect, int healthEffect, BuildingType building,
            int blunder)
        {
            var rtData = RTData.Get();
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.ItemId, item.Id);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.BoundHappiness, happinessEffect);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.BoundHealth, healthEffect);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Currency, item.Price);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Target, (int)building);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.TimeCost, TimeCost.Workout);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Blunder, blunder);
            _network.SendData(OpCode.PLAYER_BUYING_ITEM, rtData);
        }
        
        /// <summary>
        /// Sends which tab index is shown inside the given building.
        /// </summary>
        public void PlayerSwappingTab(int tabIndex, BuildingType building)
        {
            var rtData = RTData.Get();
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.TabIndex, tabIndex);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Target, (int)building);
            _network.SendData(OpCode.PLAYER_SWAP_TAB, rtData);
        }

        /// <summary>
        /// Opening the enrollment window sends only the education type and its cost, with no time
        /// cost or blunder.
        /// </summary>
        public void PlayerOpenedEnrollmentWindow(Educations.Education education, int cost)
        {
            var rtData = RTData.Get();
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.EducationType, (int)education.Type);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Currency, cost);
            _network.SendData(OpCode.PLAYER_OPEN_ENROLLMENT_WINDOW, rtData);
        }
        
        /// <summary>
        /// When education is null, the packet carries only the Cancelled flag. The flag is encoded
        /// as 1 or 0 because the packet holds integers.
        /// </summary>
        public void PlayerApplyingForEducation(Educations.Education education, int cost, int blunder, bool cancelled)
        {
            var rtData = RTData.Get();
            if (education != null)
            {
                rtData.SetInt((uint)Network.NetworkManager.ExtraCode.EducationType, (int)education.Type);
                rtData.SetInt((uint)Network.NetworkManager.ExtraCode.TimeCost, TimeCost.Education);
                rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Currency, cost);
                rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Blunder, blunder);
            }
            
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Cancelled, cancelled ? 1 : 0);
            _network.SendData(OpCode.PLAYER_APPLIED_FOR_EDUCATION, rtData);
        }

        /// <summary>
        /// Study sessions send the education level alongside the type and always charge
        /// TimeCost.Education.
        /// </summary>
        public void PlayerStudying(Educations.Education education, int level, int blunder)
        {
            var rtData = RTData.Get();
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.EducationType, (int)education.Type);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.EducationLevel, level);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Blunder, blunder);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.TimeCost, TimeCost.Education);
            _network.SendData(OpCode.PLAYER_STUDYING, rtData);
        }

        /// <summary>
        /// Working sends the cash earned and the building, with no time cost field.
        /// </summary>
        public void PlayerWorking(BuildingType building, int cash, int blunder)
        {
            var rtData = RTData.Get();
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Currency, cash);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Target, (int)building);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Blunder, blunder);
            _network.SendData(OpCode.PLAYER_WORK, rtData);
        }

        public void PlayerRelaxing(int blunder)
        {
            var rtData = RTData.Get();
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Blunder, blunder);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.TimeCost, TimeCost.Relaxing);
            _network.SendData(OpCode.PLAYER_RELAX, rtData);
        }

        /// <summary>
        /// Renting writes a fixed time cost of 10 instead of a TimeCost constant.
        /// </summary>
        public void PlayerRentedApartment(BuildingType buildingType, int cash, int blunder)
        {
            var rtData = RTData.Get();
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Currency, cash);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Target, (int)buildingType);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Blunder, blunder);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.TimeCost, 10);
            _network.SendData(OpCode.PLAYER_RENT_APPARTMENT, rtData);
        }

        /// <summary>
        /// The packet carries the cash amount, the blunder and TimeCost.Banking.
        /// </summary>
        public void PlayerPaidRent(int cash, int week, int blunder)
        {
            var rtData = RTData.Get();
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Currency, cash);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Blunder, blunder);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.TimeCost, TimeCost.Banking);
            _network.SendData(OpCode.PLAYER_PAID_RENT, rtData);
        }

        /// <summary>
        /// Deposit and withdraw build identical packets and differ only in opcode.
        /// </summary>
        public void PlayerBankDeposit(int cash, int blunder)
        {
            var rtData = RTData.Get();
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Currency, cash);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Blunder, blunder);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.TimeCost, TimeCost.Banking);
            _network.SendData(OpCode.PLAYER_BANK_DESPOSIT, rtData);
        }

        public void PlayerBankWithdraw(int cash, int blunder)
        {
            var rtData = RTData.Get();
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Currency, cash);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Blunder, blunder);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.TimeCost, TimeCost.Banking);
            _network.SendData(OpCode.PLAYER_BANK_WITHDRAW, rtData);
        }

        /// <summary>
        /// Sends both the borrowed cash and the total to repay with interest. No time cost is
        /// written.
        /// </summary>
        public void PlayerApplyingForLoan(int cash, int amountWithInterest, int blunder)
        {
            var rtData = RTData.Get();
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Currency, cash);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.AmountWithInterest, amountWithInterest);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Blunder, blunder);
            _network.SendData(OpCode.PLAYER_APPLY_FOR_LOAN, rtData);
        }

        public void PlayerPayingLoan(int cash, int blunder)
        {
            var rtData = RTData.Get();
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Currency, cash);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Blunder, blunder);
            _network.SendData(OpCode.PLAYER_PAY_LOAN, rtData);
        }

        /// <summary>
        /// The investment's id goes under the ItemId key, sharing that key with bought items.
        /// </summary>
        public void PlayerAddingInvestment(InvestmentItem investment, int price, int blunder)
        {
            var rtData = RTData.Get();
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.ItemId, investment.Id);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Currency, price);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Blunder, blunder);
            _network.SendData(OpCode.PLAYER_ADD_INVESTMENT, rtData);
        }

        /// <summary>
        /// Opcode only, with no payload.
        /// </summary>
        public void PlayerFinishedRound()
        {
            _network.SendData(OpCode.PLAYER_WEEK_DONE);
        }

        /// <summary>
        /// JsonUtility serializes only the fields it supports on PlayerWeekData, and the result
        /// travels as one string field.
        /// </summary>
        public void PlayerSendData(Network.NetworkData.PlayerWeekData playerWeekData)
        {
            var json = UnityEngine.JsonUtility.ToJson(playerWeekData);
            var rtData = RTData.Get();
            rtData.SetString((uint)Network.NetworkManager.ExtraCode.Data, json);
            // Only the host attaches next week's inflation, so the other clients take that value
            // from the host's packet.
            if (Network.NetworkManager.Instance.IsHost)
            {
                rtData.SetFloat((uint)Network.NetworkManager.ExtraCode.Inflation, InflationState.InflationNextWeek);
                // CrimeDuration is written only when a crime starts next week, so its presence in
                // the packet is the signal that one starts.
                if (_levelManager.CrimeManager.StartsNextWeek)
                {
                    rtData.SetInt((uint)Network.NetworkManager.ExtraCode.CrimeDuration,
                        _levelManager.CrimeManager.Duration);
                }
            }
            _network.SendData(OpCode.NEW_WEEK_DATA, rtData);
        }

        /// <summary>
        /// Card advance and info panel toggles carry no payload and differ only in opcode.
        /// </summary>
        public void PlayerShowNextCard()
        {
            _network.SendData(OpCode.PLAYER_SHOW_NEXT_CARD);
        }

        public void ShowPlayerInfo()
        {
            _network.SendData(OpCode.PLAYER_SHOW_INFO);
        }
        
        public void HidePlayerInfo()
        {
            _network.SendData(OpCode.PLAYER_HIDE_INFO);
        }

        /// <summary>
        /// Highlighting and selection messages carry a single id or building value so other clients
        /// can follow the pointer state.
        /// </summary>
        public void PlayerHighlightingBuilding(BuildingType buildingType)
        {
            var rtData = RTData.Get();
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.Target, (int)buildingType);
            _network.SendData(OpCode.PLAYER_HIGHLIGHTING_BUILDING, rtData);
        }

        public void PlayerSelectingInvestment(int investmentId)
        {
            var rtData = RTData.Get();
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.ItemId, investmentId);
            _network.SendData(OpCode.PLAYER_SELECTING_INVESTMENT, rtData);
        }

        public void PlayerSelectingJob(int id)
        {
            var rtData = RTData.Get();
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.JobId, id);
            _network.SendData(OpCode.PLAYER_SELECTING_JOB, rtData);
        }

        public void PlayerQuitGame(int playerCount, int week)
        {
            // NOP
        }

        /// <summary>
        /// Sends the emoji type and the index of its text variant.
        /// </summary>
        public void PlayerUsingEmoji(int emojiType, int emojiTextNumber)
        {
            var rtData = RTData.Get();
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.EmojiType, emojiType);
            rtData.SetInt((uint)Network.NetworkManager.ExtraCode.EmojiIndex, emojiTextNumber);
            _network.SendData(OpCode.PLAYER_USING_EMOJI, rtData);
        }
    }
}
