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
    }
}
