/*
 * Fixed time costs of actions, as int constants in one shared unit.
 */
namespace Types
{
    public static class TimeCost
    {
        public const int Banking = 5;
        public const int Buy = 10;
        public const int Eat = 10;
        public const int Education = 25;
        public const int JobApplication = 20;
        public const int Relaxing = 25;
        public const int Walk = 5;
        public const int Work = 20;
        public const int Workout = 20;
        /// <summary>
        /// Hungry and Sick outweigh single actions: Hungry (80) equals four Work shifts of 20, and
        /// Sick (40) equals two.
        /// </summary>
        public const int Hungry = 80;
        public const int Sick = 40;
        public const int BuyAppliance = 5;
    }
}
