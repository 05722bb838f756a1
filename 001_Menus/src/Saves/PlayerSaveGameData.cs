/*
 * A flat, serializable snapshot of one player, built only from strings, numbers, booleans and
 * arrays of them, so every field passes the namespace-restricted binder on load. Enums such as
 * avatar, location, clothes and apartment are stored as ints. Lists are split into parallel arrays
 * that share an index: the EatenItems arrays, the Degrees arrays, the FoodStorage arrays and the
 * BuildingXp key and value arrays.
 */
using System;

namespace Saves
{
    [Serializable]
    public class PlayerSaveGameData
    {
        public string Id;
        public string NickName;
        public string Name;
        public bool HasEaten;
        public int[] EatenItemsId;
        public int[] EatenItemsWeekNumber;
        public int[] EatenItemsHealthEffect;
        
        public int AvatarType;
        
        public int BankDeposit;
        public int LoanDept;
        public int LotteryTickets;
        
        public bool HasFinishedRound;
        
        public int CurrentLocation;
        public int Cash;
        public int TimeLeft;
        public int Happiness;
        public int Health;
        public int Clothes;
        public int ClothesDeterioration;
        public int Job;
        public int Apartment;
        public int[] Degrees;
        public int[] DegreesProgressed;
        public bool[] DegreesFinished;
        public int[] Appliances;
        public int[] FoodStorageId;
        public int[] FoodStorageWeeks;
        public int[] FoodStorageHealthEffects;
        public bool HasRefrigerator;
        public bool AteRottenFood;
        public bool IsStressed;
        public bool IsHungry;

        public int ExtraAccumulatedHealth;

        public int StressLevel;
        public bool StressRelaxed;
        public bool StressExercised;
        public bool StressCultured;
        public bool StressMedicated;
        public bool StressAggravation;
        public bool GotBoostBenefitThisRound;

        /// <summary>
        /// Both rent amounts are subtracted in Player.Wealth.
        /// </summary>
        public int DueRent;
        public int OwedRent;

        public int[] BuildingXpKeys;
        public int[] BuildingXpValues;

        public int JobXp;

        public bool WorkedThisRound;
        public int SkippedWorkCount;

        public bool IsHuman;
    }
}
