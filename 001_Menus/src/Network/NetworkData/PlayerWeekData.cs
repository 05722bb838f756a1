/*
 * Takes a flat, serializable snapshot of one player's state, turning scores, money, rent, food,
 * job, home and experience into plain ints and int lists. Keyed collections are split into
 * parallel lists, so index i of DegreeIds pairs with index i of DegreeValues, and JobXpId pairs
 * with JobXpValue in the same way. Enum-typed values are stored as their integer casts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Players;
using Sirenix.Utilities;

namespace Network.NetworkData
{
    [Serializable]
    public class PlayerWeekData
    {
        public string            Id;
        public int               Cash;
        public int               Happiness;
        public int               Health;
        public int               RentOwed;
        public int               RentDue;
        public int               Food;
        public int               CurrentClothes;
        public int               CurrentJob;
        public int               CurrentApartment;
        public int               Stress;
        public int               BankDeposit;
        public int               LoanDept;
        public int               WorkXpValue;
        public List<int> DegreeIds = new List<int>();
        public List<int> DegreeValues = new List<int>();
        public List<int> Appliances   = new List<int>();
        public List<int> Investments  = new List<int>();
        public List<int> JobXpId      = new List<int>();
        public List<int> JobXpValue   = new List<int>();
        public List<int> SaleIds  = new List<int>();
        public List<int> UnavailableJobIds  = new List<int>();
        public List<CardData> CardDataList = new List<CardData>();

        /// <summary>
        /// Copies the values out of the player at the moment of construction; the int fields don't
        /// follow any later changes to the player.
        /// </summary>
        public PlayerWeekData(Player player) {
            Id               = player.Id;
            Cash             = player.Wallet.Funds;
            Happiness        = player.Happiness.Score;
            Health           = player.Health.Score;
            RentOwed         = player.Rent.OwedRent;
            RentDue          = player.Rent.DueRent;
            Food             = player.FoodStorage.GetFoodCount();
            CurrentClothes   = (int)player.Clothes.Current;
            CurrentJob       = player.CurrentJob.Id;
            CurrentApartment = (int)player.CurrentApartment.BuildingType;
            Stress           = player.Stress.Level;
            BankDeposit      = player.BankDeposit;
            LoanDept         = player.LoanDept;
            WorkXpValue      = player.JobExperience.Xp;
            // Each degree adds its education type and its progress at the same position in the two
            // lists, which keeps the lists aligned.
            player.Educations.GetDegrees().ForEach(item => {
                DegreeIds.Add((int)item.Education.Type);
                DegreeValues.Add(item.Progress);
            });
            player.Appliances.GetAll().ForEach(item => Appliances.Add(item.Id));
            // Only each item's Value.Id is kept.
            player.PlayerInvestments.GetAll().ForEach(item => Investments.Add(item.Value.Id));
            // Each Xp entry's key is cast to int and its amount is stored at the matching position
            // in JobXpId and JobXpValue.
            player.BuildingExperience.Xp.ForEach(item => {
                JobXpId.Add((int)item.Key);
                JobXpValue.Add(item.Value);
            });
            // ToList replaces the empty initial lists with new lists holding the current sales and
            // unavailable job ids.
            SaleIds = player.Sales.ToList();
            UnavailableJobIds = player.UnavailableJobIds.ToList();
            // Unlike the two lines above, no ToList is applied here; the list that WeekendStack
            // returns is stored as it is.
            CardDataList = player.WeekendStack;
        }

        /// <summary>
        /// One weekend card's values held as plain ints.
        /// </summary>
        [Serializable]
        public class CardData
        {
            public int Id;
            public int Cash;
            public int Health;
            public int Happy;
            public int Time;
            public int Special;
            public int Special2;
        }
    }
}
