/*
 * Card colours as an enum, and a class of int codes from 0 to 20, one per event that can befall a
 * player.
 */
namespace Types {
    public enum ActivityCardType {
        Positive, // green
        Negative, // red
        Neutral, // grey
        /// <summary>
        /// Pos, Neg and Neu share the values of the three members above, so comparisons treat them
        /// as the same card type.
        /// </summary>
        Pos = Positive,
        Neg = Negative,
        Neu = Neutral
    }
    public static class ActivityType {
        /// <summary>
        /// These are plain ints, not an enum, so any int compiles where one is expected; each is
        /// unique and they run without gaps.
        /// </summary>
        public const int FoodSpoiled = 0;
        public const int ForgotToEat = 1;
        public const int GotMoneyFromRelatives = 2;
        public const int IsSick = 3;
        public const int NeedNewClothes = 4;
        public const int Random = 5;
        public const int RentIsDue = 6;
        public const int WonTheLottery = 7;
        public const int LoanDeptIncreased = 8;
        public const int WonTheGame = 9;
        public const int TooManyFries = 10;
        public const int StressLevelLow = 11;
        public const int StressLevelMedium = 12;
        public const int StressLevelHigh = 13;
        public const int Mugged = 14;
        public const int Burglarized = 15;
        public const int CrimeWaveStarted = 16;
        public const int CrimeWaveEnded = 17;
        public const int LostJob = 18;
        public const int AteHealthyFood = 19;
        public const int ApplianceBonus = 20;
    }
}
