namespace Types
{
    public enum AvatarType
    {
        Avatar1 = 0,
        Avatar2,
        Avatar3,
        Avatar4,
        Avatar5,
        None
    }
}
