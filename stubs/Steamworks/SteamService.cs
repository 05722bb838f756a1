// Stand-in for the Steam client's link to Steam's servers: the Steam part of the loopback services (stubs/Services) at
// the GAMESPARKS_URL setting, where the signed-in user is online, their lobbies are open and invites arrive. Without
// the services the user is signed in all the same, alone: lobbies stay local ids and invites reach no one.
using GameSparks.Core;
using Newtonsoft.Json.Linq;

namespace Steamworks
{
    internal static class SteamService
    {
        private static ServiceConnection _connection;

        /// <summary>Connects when not connected (the services may have started since); false when they don't answer.</summary>
        internal static bool Connect()
        {
            if (_connection != null && !_connection.IsClosed)
            {
                return true;
            }
            _connection = ServiceConnection.Open(ServiceConnection.ServerAddress);
            _connection?.Send(new JObject
            {
                ["@class"] = "steamSignIn",
                ["steamId"] = SteamAPI.UserId.ToString(),
                ["name"] = SteamAPI.UserName,
            });
            return _connection != null;
        }

        internal static void Send(JObject message)
        {
            if (Connect())
            {
                _connection.Send(message);
            }
        }

        /// <summary>RunCallbacks: the events that arrived go to their callbacks (an invite accepted: a join request).</summary>
        internal static void Run()
        {
            while (_connection != null && _connection.TryReceive(out JObject message))
            {
                if ((string)message["@class"] == "steamLobbyJoinRequested")
                {
                    var lobby = new CSteamID { m_SteamID = ulong.Parse((string)message["lobbyId"]) };
                    Callback<GameLobbyJoinRequested_t>.Raise(new GameLobbyJoinRequested_t { m_steamIDLobby = lobby });
                }
            }
        }

        internal static void Disconnect()
        {
            _connection?.Close();
            _connection = null;
        }
    }
}
