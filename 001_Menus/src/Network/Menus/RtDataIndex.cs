/*
 * Named integer indexes for network data, several of which share a value.
 */
namespace Network.Menus
{
    public class RtDataIndex
    {
        public const int AvatarInfo = 1;
            
        /// <summary>
        /// Uses 1, the same as AvatarInfo and IsHost.
        /// </summary>
        public const int GameReady  = 1;

        public const int IsHost       = 1;
        public const int AvatarIndex  = 2;
        public const int PeerId       = 3;

        public const int Allow      = 4;

        public const int Countdown = 5;
    }
}
