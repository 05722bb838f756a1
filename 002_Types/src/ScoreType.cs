/*
 * The four score categories, valued 0 to 3 from Health to Happiness.
 */
namespace Types
{
    public enum ScoreType
    {
        Health,
        Wealth,
        Education,
        Happiness
    }
}
