namespace Types
{
    public enum GameEventType
    {
        None,
        NotEnoughFunds,
        AlreadyHaveJob,
        RequirementEducationNotMet,
        NotEnoughTime,
        NotEnoughExperience,
        AlreadyHasItem,
        AlreadyHasCulture,
        AlreadyHasInvestment,
        AlreadyFinishedDegree,
        HasClothesForStudying,
        NoTimeToRelax,
        HasInvestment,
        FullFoodStorage,
        HasNoClothes,
        AlreadyHasLoan,
        DontHaveLoan,
        JobNotAvailable
    }

}
