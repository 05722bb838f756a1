namespace Types
{
    /// <summary>
    /// Elderly, CookPaulinho and Sir all equal Avatar5 (4), and None is 5.
    /// </summary>
    public enum AvatarType
    {
        Avatar1 = 0,
        Avatar2,
        Avatar3,
        Avatar4,
        Avatar5,
        None,

        // The four avatars players choose from, then the CPU player's
        Baby = Avatar1,
        Teen = Avatar2,
        Male = Avatar3,
        Female = Avatar4,
        Elderly = Avatar5,
        CookPaulinho = Avatar5,
        Sir = Avatar5
    }
}
