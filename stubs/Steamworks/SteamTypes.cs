// Stand-in for Steamworks.NET's id, handle, enum and callback structs: only the members the game uses.
namespace Steamworks
{
    public struct CSteamID
    {
        public ulong m_SteamID;

        public override string ToString() => m_SteamID.ToString();
    }

    public struct SteamAPICall_t
    {
        public ulong m_SteamAPICall;
    }

    public enum EResult
    {
        k_EResultOK = 1,
    }

    public enum ELobbyType
    {
        k_ELobbyTypeFriendsOnly = 1,
    }

    public enum EFriendFlags
    {
        k_EFriendFlagAll = 0xFFFF,
    }

    public struct LobbyCreated_t
    {
        public EResult m_eResult;
        public ulong m_ulSteamIDLobby;
    }

    public struct GameLobbyJoinRequested_t
    {
        public CSteamID m_steamIDLobby;
    }

    public struct GameRichPresenceJoinRequested_t
    {
    }
}
