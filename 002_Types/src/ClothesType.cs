namespace Types
{
    /// <summary>
    /// Naked equals None (0), and Normal and SMALL equal Tier1 (1).
    /// </summary>
    public enum ClothesType
    {
        None = 0,
        Tier1 = 1,
        Tier2 = 2,
        Tier3 = 3,
        Tier4 = 4,
        Trunks = 5,
        Highlight = 6, // a Spine skin only: the avatar selection's highlighted look

        Naked = None,
        Normal = Tier1,
        SMALL = Tier1,
    }
}
