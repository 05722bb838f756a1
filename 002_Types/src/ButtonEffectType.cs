/*
 * Selects a button's visual reaction; values run 0 to 3, with None at 2.
 */
namespace Types
{
    public enum ButtonEffectType
    {
        Color,
        Scale,
        None,
        Both // Color + Scale
    }
}
