/*
 * Names the places a player can be on the board or in menus, plus markers such as None, Any and
 * Homeless; the second block gives extra names that reuse earlier values.
 */
namespace Types
{
    public enum BuildingType
    {
        /// <summary>
        /// Members without explicit values count up from Appliances = 0, so Bank is 1, None is 9
        /// and Smithy is 20; inserting a member shifts every later value.
        /// </summary>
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
        Any,
        InformationBooth, // no building menu open: the map
        Homeless,
        PLAYER_WIDGET,
        Housing,
        SleepLocation,
        Smithy,

        /// <summary>
        /// An alias is the same value as its target: BuildingType.Work == BuildingType.CheapHousing
        /// is true, and ToString on such a value may return either name.
        /// </summary>
        ApplianceStore = Appliances,
        Appliance = Appliances,
        Broker = Investments,
        Investment = Investments,
        InvestmentStore = Investments,
        Invest = Investments,
        ClothingStore = Clothing,
        Clothes = Clothing,
        Mall = Clothing,
        KFC = FastFood,
        Cluckers = FastFood,
        Restaurant = FastFood,
        Government = GovernmentOffice,
        GovernmentSellNRent = GovernmentOffice,
        FitnessMembership = Gym,
        Supermarket = Market,
        House = Market, // storage food and lottery tickets, bought at the market
        Entertainment = Culture,
        Startups = TechStartup,
        PlayerShittyApartment = CheapHousing,
        PlayerFancyApartment = FancyHousing,
        FancyApartment = FancyHousing,
        Work = CheapHousing, // a new player's square: home, where every week starts
        Mortengangen = CheapHousing,
        Wardrobe = CheapHousing
    }
}
