/*
 * Compares JobType values by underlying int and hashes to it, so Any hashes to 0 and Jobless
 * matches None.
 */
using Types;
using System.Collections.Generic;

namespace Types.Comparers
{
    public class JobTypeComparer : IEqualityComparer<JobType>
    {
        public bool Equals(JobType x, JobType y)
        {
            return x == y;
        }

        public int GetHashCode(JobType jobType)
        {
            return (int)jobType;
        }
    }
}
