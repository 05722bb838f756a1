/*
 * Compares EducationType values by underlying int and hashes to it, so Phd hashes to 7 and Basic
 * matches None.
 */
using System.Collections.Generic;

namespace Types.Comparers
{
    public class EducationTypeComparer : IEqualityComparer<EducationType>
    {
        public bool Equals(EducationType x, EducationType y)
        {
            return x == y;
        }

        public int GetHashCode(EducationType type)
        {
            return (int)type;
        }
    }
}
