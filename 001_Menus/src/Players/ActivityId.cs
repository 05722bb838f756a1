using Types;

namespace Players
{
    /// <summary>
    /// The weekend cards that PlayerManager's checks push with ActivityManager.PushActivity.
    /// </summary>
    public static class ActivityId
    {
        public const int FoodRot = ActivityType.FoodSpoiled;
        public const int Hunger = ActivityType.ForgotToEat;
        public const int Doctor = ActivityType.IsSick;
        public const int BuyClothes = ActivityType.NeedNewClothes;
        public const int PayRent = ActivityType.RentIsDue;
        public const int Lottery = ActivityType.WonTheLottery;
        public const int PayLoan = ActivityType.LoanDeptIncreased;
        public const int FastFoodBlues = ActivityType.TooManyFries;
        public const int StressBreakdown = ActivityType.StressLevelLow;
        public const int StressTermination = ActivityType.StressLevelMedium;
        public const int StressDeath = ActivityType.StressLevelHigh;
        public const int Mugging = ActivityType.Mugged;
        public const int Burglary = ActivityType.Burglarized;
        public const int CrimeWaveStart = ActivityType.CrimeWaveStarted;
        public const int CrimeWaveEnd = ActivityType.CrimeWaveEnded;
        public const int FiredForShirking = ActivityType.LostJob;
        public const int Organic = ActivityType.AteHealthyFood;
    }
}
