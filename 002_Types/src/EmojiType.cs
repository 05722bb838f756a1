namespace Types
{
    public enum EmojiType
    {
        Positive, // green
        Negative, // red
        Neutral // grey
    }
}
