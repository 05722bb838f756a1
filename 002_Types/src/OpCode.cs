namespace Types
{
    public enum OpCode
    {
        ApplyForJob = 1,
        MoveToBuilding = 2,
        BuyItem = 3,
        EducationApplication = 4,
        PerformWork = 5,
        BankDeposit = 6,
        BankWithdraw = 7,
        ApplyForLoan = 8,
        PayLoan = 9,
        BuyInvestment = 10,
        Relax = 11,
        RoundEnded = 12,
        PayRent = 13,

        IsReady = 16,
        HostIsReady = 17,
        StartGame = 18,

        CloseBuilding = 19,
        ChangeTab = 20,
        EnrollmentWindow = 21, // Host action
        Study = 22,
        RentApartment = 23,
        HasSyncedPlayer = 24,
        BeginYourWeek = 25, // Host only, all have synced player

        ShowNextCard = 26, // Only host should be allowed to do this
        ShowInfo = 27,
        HideInfo = 28,
        PlayerSyncInfo = 29,
        HighlightBuilding = 30,
        InvestmentSelected = 31,
        JobSelected = 32,
        OpenBuilding = 33,
        EmojiClicked = 34,
        HeartBeat = 35,
        RequestPlayerInfo = 36,
        DropPlayer = 37
    }
}
