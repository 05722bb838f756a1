/*
 * Emoji moods valued 0 to 2; Happy and Angry are other names for Positive and Negative.
 */
namespace Types
{
    public enum EmojiType
    {
        Positive, // green
        Negative, // red
        Neutral, // grey
        Happy = Positive,
        Angry = Negative
    }
}
