/*
 * Particle effects, valued 0 to 12 in listed order; the lower block gives upper-case and themed
 * aliases.
 */
namespace Types
{
    public enum ParticleType
    {
        Cash,
        Health,
        Happiness,
        Education,
        Confetti,
        Fries1,
        Fries2,
        Fries3,
        Icecube1,
        Icecube2,
        Hearts,
        Stars,
        Stamp,

        CASH = Cash,
        HEALTH = Health,
        HAPPINESS = Happiness,
        EDUCATION = Education,
        CONFETTI = Confetti,
        FRIES1 = Fries1,
        FRIES2 = Fries2,
        FRIES3 = Fries3,
        ICECUBE1 = Icecube1,
        ICECUBE2 = Icecube2,
        /// <summary>
        /// Coins and BloodCoin share Cash's value 0, so either one is the same value as Cash.
        /// </summary>
        Coins = Cash,
        BloodCoin = Cash,
        BloodHeart = Health,
        Rainbow = Happiness
    }
}
