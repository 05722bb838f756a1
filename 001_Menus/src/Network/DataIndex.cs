/*
 * Distinct uint constants, one for each kind of value, such as jobs, buildings, money types,
 * effects and players, used as numeric keys to tag and look up data fields. Because the keys are
 * compared only by number, two constants must never share a value.
 */
namespace Network
{
    public class DataIndex
    {
        public const uint Success = 1;
        public const uint JobId = 2;
        public const uint OriginBuilding = 3;
        public const uint TargetBuilding = 4;
        public const uint TimeCost = 5;
        public const uint ItemId = 6;
        /// <summary>
        /// The numbering skips 7 between ItemId and Education. A new constant must take a value no
        /// other constant here already uses.
        /// </summary>
        public const uint Education = 8;
        public const uint EducationLevel = 9;
        public const uint Cancelled = 10;
        public const uint Cash = 11;
        public const uint Interest = 12;
        public const uint PorkButts = 13;
        public const uint Silver = 14;
        public const uint Gold = 15;
        public const uint Bonds = 16;
        public const uint Bytecoin = 17;
        public const uint Stock = 18;
        public const uint InflationValue = 19;
        public const uint HealthEffect = 20;
        public const uint HappinessEffect = 21;
        public const uint Effect = 22;
        public const uint Index = 23;
        public const uint PlayerInfo = 24;
        public const uint CrimeDuration = 25;
        public const uint OriginPlayer = 26;
        public const uint TargetPlayer = 27;
        public const uint Type = 28;
        public const uint Number = 29;
    }
}
