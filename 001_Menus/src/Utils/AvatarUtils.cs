using Types;

namespace Utils
{
    public static class AvatarUtils
    {
        /// <summary>
        /// The Spine skin of an avatar wearing a type of clothes, e.g. "Avatar3_1".
        /// Built from the numbers, as both enums give several names to one value.
        /// </summary>
        public static string GetSpineSkinName(AvatarType avatarType, ClothesType clothesType)
        {
            return "Avatar" + ((int) avatarType + 1) + "_" + (int) clothesType;
        }
    }
}
