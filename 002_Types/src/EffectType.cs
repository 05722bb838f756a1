/*
 * Sign of an effect: None is 0, Negative 1 and Positive 2, all set explicitly.
 */
namespace Types
{
    public enum EffectType
    {
        None = 0,
        Negative = 1,
        Positive = 2
    }
}
