/*
 * Message codes for lobby and menu networking, from 1001 upward apart from DisconnectGameSparks at
 * 0; the lower block aliases them.
 */
namespace Types
{
    public enum OpCodesMenu
    {
        DisconnectGameSparks = 0,

        GameReady = 1001,
        /// <summary>
        /// Message Data: bool withbots
        /// </summary>
        StartGame = 1002,
        /// <summary>
        /// Each code is set explicitly, so ImReady stays 1003 and Request 1009 whatever the order
        /// of lines.
        /// </summary>
        ImReady = 1003,
        ChoseAvatar = 1004,
        UpdatePlayersAvatar = 1005,
        LobbyCountdown = 1006,
        HostForceStarted = 1007,
        Invalid = 1008,
        Request = 1009,

        PlayerDataSentOut = GameReady,
        /// <summary>
        /// Response shares 1003 with ImReady, so a receiver cannot tell the two apart by code.
        /// </summary>
        Response = ImReady,
        AvatarChange = ChoseAvatar,
        AvatarInfo = UpdatePlayersAvatar,
        PlayerUpdateMatchmakingCountdown = LobbyCountdown,
        StartGameFinal = HostForceStarted
    }
}
