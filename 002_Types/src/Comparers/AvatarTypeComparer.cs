/*
 * Compares AvatarType values by underlying int and hashes to that int, so aliases like Baby and
 * Avatar1 match.
 */
using System.Collections.Generic;

namespace Types.Comparers
{
    public class AvatarTypeComparer : IEqualityComparer<AvatarType>
    {
        public bool Equals(AvatarType x, AvatarType y)
        {
            return x == y;
        }

        public int GetHashCode(AvatarType type)
        {
            return (int)type;
        }
    }
}
