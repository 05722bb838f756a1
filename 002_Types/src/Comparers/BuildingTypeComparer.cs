/*
 * Compares BuildingType values by underlying int and hashes to it, so Bank hashes to 1 and Work
 * matches CheapHousing.
 */
using System.Collections.Generic;

namespace Types.Comparers
{
    public class BuildingTypeComparer : IEqualityComparer<BuildingType>
    {
        public bool Equals(BuildingType x, BuildingType y)
        {
            return x == y;
        }

        public int GetHashCode(BuildingType type)
        {
            return (int)type;
        }
    }
}
