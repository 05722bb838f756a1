/*
 * Integer codes for hosting choices, grouped as visibility, game length, player count and limit.
 * Each group numbers its options from 0, so values repeat across groups.
 */
namespace Network
{
    public class HostOptions
    {
        public const int Public = 0;
        public const int Private = 1;

        public const int Short = 0;
        public const int Medium = 1;
        public const int Long = 2;
        public const int Marathon = 3;
        
        public const int P2 = 0,
                    P3 = 1,
                    P4 = 2;

        public const int Limit1 = 0,
                                Limit2 = 1,
                                Limit3 = 2,
                                LimitNone = 3;
    }
}
