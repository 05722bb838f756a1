// Stand-in for the GameSparks client's IGameSparksTimer: the base of the game's own IControlledTimer; nothing calls it.
namespace GameSparks.Platforms
{
    public interface IGameSparksTimer
    {
    }
}
