namespace Types
{
    public enum BuildingType
    {
        Appliances = 0,
        Bank,
        Clothing,
        FastFood,
        GovernmentOffice,
        Gym,
        Investments,
        CheapHousing,
        Market,
        None,
        FancyHousing,
        TechStartup,
        University,
        Culture,
        Any
    }
}
