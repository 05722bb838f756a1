/*
 * Connection stages valued 0 to 6 in listed order, None through Game.
 */
namespace Types
{
    public enum NetworkState
    {
        None,
        Connected,
        Registered,
        Authorized,
        PendingMatch,
        Match,
        Game
    }

}
