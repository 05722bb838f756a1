namespace Types
{
    public enum CheatType
    {
        Cash,
        Happiness,
        Time,
        Iddqd,  // All
        Idkfa,  // None
        Okm,    // Time
        Ikea,   // time travel to next round
        TimeTravel, // time travel to next round
        Win, // Score at 300 points for current player
        EndRound, // End the round for the current player

        /// <summary>
        /// Each alias equals the member it names, e.g. PfWin is Win (8), so parsing either name
        /// gives the same cheat.
        /// </summary>
        MoreCash = Cash,
        BeHappy = Happiness,
        AddTime = Time,
        IDDQD = Iddqd,
        IDKFA = Idkfa,
        PfOKM = Okm,
        PfIKEA = Ikea,
        PfWin = Win,
        PfEndRound = EndRound
    }
}
