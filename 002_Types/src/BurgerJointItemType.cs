/*
 * The five menu items of the burger joint, valued 0 to 4 in this order.
 */
namespace Types
{
    public enum BurgerJointItemType
    {
        BurgerMeal,
        ChickenNuggets,
        Fries,
        HotDog,
        Shake
    }
}
