/*
 * Kinds of player action, with a second block of event-style names that alias the first.
 */
namespace Types.Comparers
{
    public enum ActionType
    {
        Move,
        Buy,
        Exit,
        Work,
        Rent,
        Relax,
        PayRent,
        Deposit,
        Withdraw,
        TakeLoan,
        PayLoan,
        BuyInvestment,
        SellInvestment,
        ApplyForJob,
        Enroll,
        Study,
        ConfirmEnroll,
        SwitchBuilding,

        /// <summary>
        /// These add no new values: BuildingEntered equals Move (0) and BankPayLoan equals PayLoan
        /// (10), so a switch can list only one name per value.
        /// </summary>
        BuildingEntered = Move,
        BuildingExit = Exit,
        ShiftStart = Work,
        ApartmentRent = Rent,
        RentPaid = PayRent,
        BankDeposit = Deposit,
        BankWithdraw = Withdraw,
        BankTakeLoan = TakeLoan,
        BankPayLoan = PayLoan
    }
}
