/*
 * Immutable pair of happiness and health values, set once through the constructor; default(Stats)
 * leaves both at 0.
 */
namespace Types
{
    public struct Stats
    {
        public readonly int Happiness;
        public readonly int Health;

        public Stats(int happiness, int health)
        {
            Happiness = happiness;
            Health = health;
        }
    }
}
