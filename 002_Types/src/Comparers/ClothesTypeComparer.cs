/*
 * Compares ClothesType values by underlying int and hashes to it, so Tier3 hashes to 3 and Naked
 * matches None.
 */
using System.Collections.Generic;

namespace Types.Comparers
{
    public class ClothesTypeComparer : IEqualityComparer<ClothesType>
    {
        public bool Equals(ClothesType x, ClothesType y)
        {
            return x == y;
        }

        public int GetHashCode(ClothesType type)
        {
            return (int)type;
        }
    }
}
