/*
 * Seven emotions valued 0 to 6 in listed order, from Happy to Relax.
 */
namespace Types
{
    public enum EmotionType
    {
        Happy,
        Sad,
        Shock,
        Angry,
        Worry,
        Money,
        Relax
    }
}
