/*
 * Result codes for a player's attempted action, from None through the reasons an action is
 * refused; the lower block adds alternate names for existing values.
 */
namespace Types
{
    public enum GameEventType
    {
        /// <summary>
        /// Values count up from None = 0, so NotEnoughFunds is 1 and WrongClothes is 20.
        /// </summary>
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
        JobNotAvailable,
        /// <summary>
        /// NotEnoughCashForLoan is its own value, 18, not an alias of NotEnoughFunds.
        /// </summary>
        NotEnoughCashForLoan,
        GotTheJob,
        WrongClothes,

        Delivery = None, // an online action that went through
        /// <summary>
        /// NotEnoughCash, NotEnoughMoney and NotEnoughFunds are all 1, so a test for any one of
        /// them matches the others, and ToString may print any of the names.
        /// </summary>
        NotEnoughCash = NotEnoughFunds,
        NotEnoughMoney = NotEnoughFunds,
        AlreadyHaveTheJob = AlreadyHaveJob,
        NotEnoughEducation = RequirementEducationNotMet,
        MissingRequiredEducation = RequirementEducationNotMet,
        MissingRequiredExperience = NotEnoughExperience,
        AlreadyHaveAppliance = AlreadyHasItem,
        AlreadyHaveCulture = AlreadyHasCulture,
        AlreadyInvestedItem = AlreadyHasInvestment,
        AlreadyFinished = AlreadyFinishedDegree,
        AlreadyHaveTheEducation = AlreadyFinishedDegree,
        FoodStorageFull = FullFoodStorage,
        FridgeFull = FullFoodStorage,
        NotEnoughClothes = HasNoClothes,
        AlreadyHaveLoan = AlreadyHasLoan
    }

}
