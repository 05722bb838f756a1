/*
 * Keeps the apartment items a player owns in three maps keyed by item id: the items, whether each
 * has been shown, and how many rounds each has been owned. Add and Remove change all three maps
 * together, so the side maps can be indexed by any owned id. CalculateApplianceRoundBonuses is the
 * per-round step: it ages every item by one round and sums a shrinking share of each item's
 * happiness and health effects into a Stats.
 */
using System.Collections.Generic;
using System.Linq;
using Items;
using Types;
using UnityEngine;

namespace Players
{
    public class Appliances
    {
        public List<ApartmentItem> GetAll()
        {
            return _appliances.Values.ToList();
        }

        public bool HasAppliance(ApartmentItem apartmentItem)
        {
            return _appliances.ContainsKey(apartmentItem.Id);
        }

        public bool HasAppliance(int id)
        {
            return _appliances.ContainsKey(id);
        }

        public ApartmentItem GetAppliance(int id)
        {
            return _appliances[id];
        }

        public void Add(ApartmentItem apartmentItem)
        {
            // A duplicate id makes Dictionary.Add throw here, before any of the three maps has
            // changed.
            _applianceBeenShown.Add(apartmentItem.Id, false);
            _appliances.Add(apartmentItem.Id, apartmentItem);
            _ownedTime.Add(apartmentItem.Id, 0);
        }

        /// <summary>
        /// Gives one point per appliance, whatever that appliance's own Happiness value is.
        /// </summary>
        public int GetRelaxHappiness() {
            return _appliances.Count;
        }

        public int GetTotalApplianceValue() {
            var totalValue = 0;

            foreach (var appliance in _appliances.Values) {
                totalValue += appliance.Price;
            }

            return totalValue;
        }

        public void Remove(ApartmentItem item)
        {
            _appliances.Remove(item.Id);
            _applianceBeenShown.Remove(item.Id);
            _ownedTime.Remove(item.Id);
        }

        public bool HasItemBeenShown(ApartmentItem item)
        {
            var isShown = _applianceBeenShown[item.Id];
            _applianceBeenShown[item.Id] = true;
            return isShown;
        }
        
        public Stats CalculateApplianceRoundBonuses() {
            var totalHappinessEffect = 0;
            var totalHealthEffect = 0;

            foreach (var appliance in _appliances.Values)
            {
                // The count is raised before it is read, so the first round after Add is round 1.
                _ownedTime[appliance.Id]++;
                var ownedTime = _ownedTime[appliance.Id];
                switch (ownedTime)
                {
                    // Rounds 1 to 4 use integer division and also pass negative effects through;
                    // Happiness 20 gives 10, 5, 2 and 2 over those rounds.
                    case 1:
                        totalHappinessEffect += appliance.Happiness / 2;
                        totalHealthEffect += appliance.HealthEffect / 2;
                        break;
                    case 2:
                        totalHappinessEffect += appliance.Happiness / 4;
                        totalHealthEffect += appliance.HealthEffect / 4;
                        break;
                    case 3:
                    case 4:
                        totalHappinessEffect += appliance.Happiness / 8;
                        totalHealthEffect += appliance.HealthEffect / 8;
                        break;
                    // From round 5 on, only positive effects count, and each is floored at 2:
                    // Happiness 20 in round 5 is 20/16 = 1.25, which is raised to 2.
                    default:
                        if (appliance.Happiness > 0)
                        {
                            totalHappinessEffect += (int)Mathf.Max(2, appliance.Happiness / Mathf.Pow(2, ownedTime - 1));
                        }

                        if (appliance.HealthEffect > 0)
                        {
                            totalHealthEffect += (int)Mathf.Max(2, appliance.HealthEffect / Mathf.Pow(2, ownedTime - 1));    
                        }
                        break;
                }
            }

            return new Stats(totalHappinessEffect, totalHealthEffect);
        }
        
        private readonly Dictionary<int, ApartmentItem> _appliances = new Dictionary<int, ApartmentItem>();
        private readonly Dictionary<int, int> _ownedTime = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> _applianceBeenShown = new Dictionary<int, bool>();

    }
}
