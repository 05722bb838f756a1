/*
 * Supplies investment prices per week. Start parses the JSON stock data and, on a host or in an
 * offline non-AI game, picks one random price list per stock and records the chosen index in
 * InvestmentSource. Online clients and AI games skip the pick, and LoadInvestmentData rebuilds the
 * same tables from a map of those indexes. Purchases become Investment records on the player, and
 * GetReturnOnInvestments reports them and removes them when their week arrives.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using Data.Prices;
using Game;
using Items;
using Level;
using Network;
using Players;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Investments
{
    public class InvestmentManager : MonoBehaviour
    {
        public const int InvestmentReturnTime = 2;

        public TextAsset Json;

        public List<InvestmentItem> Items;
        
        private LevelManager _levelManager;

        /// <summary>
        /// Keyed by item id; Add throws if two entries in Items share an id.
        /// </summary>
        private readonly Dictionary<int, InvestmentItem> _investmentItems = new Dictionary<int, InvestmentItem>(6);
        
        /// <summary>
        /// For each item id, the chosen price list, with one value per week starting at week 1.
        /// </summary>
        private readonly Dictionary<int, List<int>> _fluctuations = new Dictionary<int, List<int>>(6);

        public Dictionary<int, int> InvestmentSource;

        public int CurrentWeek => _levelManager.WeekManager.WeekCount;
        
        private void Start()
        {
            var priceData = JsonUtility.FromJson<StockData>(Json.text);
            _levelManager = GetComponent<LevelManager>();

            foreach (var item in Items)
            {
                _investmentItems.Add(item.Id, item);
            }

            InvestmentSource = new Dictionary<int, int>(6);

            // Online clients and AI games return here with empty price tables and need
            // LoadInvestmentData before any price is read.
            if (GameManager.IsOnline && !NetworkManager.Instance.IsHost)
            {
                return;
            }

            if (_levelManager.Game.IsAiGame)
            {
                return;
            }

            foreach (var price in priceData.ItemPrices)
            {
                // The upper bound is exclusive, so with three versions the index is 0, 1 or 2.
                var randomVersion = Random.Range(0, price.PriceList.Length);
                _fluctuations.Add(price.Id, price.PriceList[randomVersion].Values.ToList());
                InvestmentSource.Add(price.Id, randomVersion);
            }
        }

        public InvestmentItem GetInvestmentById(int id)
        {
            return _investmentItems[id];
        }

        public void ClearInvestmentData()
        {
            _fluctuations.Clear();
        }

        /// <summary>
        /// Adds to the tables without clearing them, so ClearInvestmentData must come first if they
        /// are already filled or Add throws; sources must hold every id in the JSON.
        /// </summary>
        public void LoadInvestmentData(Dictionary<int, int> sources)
        {
            var priceData = JsonUtility.FromJson<StockData>(Json.text);

            foreach (var price in priceData.ItemPrices)
            {
                var randomVersion = sources[price.Id];
                _fluctuations.Add(price.Id, price.PriceList[randomVersion].Values.ToList());
            } 
        }

        public void PlayerBoughtInvestment(Player player, InvestmentItem item, int price)
        {
            // The purchase week is the current week count; buying the same item again replaces the
            // earlier record, since PlayerInvestments keeps one per id.
            var investment = new Investment(item.Id, _levelManager.WeekManager.WeekCount, price, InvestmentReturnTime);
            player.PlayerInvestments.Add(investment);
        }

        public int GetInvestmentPrice(int id, int week)
        {
            // Weeks are 1-based, so week 1 reads index 0; the stored value is rounded up, so 12.2
            // would give 13.
            return Mathf.CeilToInt(_fluctuations[id][week - 1]);
        }

        public int[] GetInvestmentPrices(InvestmentItem investment, int start, int end)
        {
            // The range is inclusive: start 2 and end 4 give three prices for weeks 2, 3 and 4,
            // while an end one below the start gives an empty array.
            var length = end - start + 1;
            var result = new int[length];
            
            for (var i = 0; i < length; i++)
            {
                result[i] = GetInvestmentPrice(investment.Id, i + start);
            }

            return result;
        }
        
        public void GetReturnOnInvestments(Player player)
        {
            // Checks against next week's number: bought in week 3 with return time 2, the payout
            // happens when this runs at week count 4, using the week 5 price.
            var week = _levelManager.WeekManager.WeekCount + 1;
            for(var i = 0; i < Items.Count; i++)
            {
                if (!player.PlayerInvestments.HasInvestment(Items[i].Id))
                {
                    continue;
                }

                var investment = player.PlayerInvestments.Get(Items[i].Id);
                if (!investment.GetReturn(week))
                {
                    continue;
                }
                
                var grossReturn = GetInvestmentPrice(investment.Id, week);
                // Bought at 40 and worth 55 that week, the gross is 55 and the net is 15; a
                // falling price gives a negative net.
                var netReturn = grossReturn - investment.Price;

                _levelManager.ActivityManager.PushInvestmentActivity(player, investment.Id, grossReturn, investment.Price, netReturn);

                player.PlayerInvestments.Remove(investment.Id);
            }
        }
    }
}
