// Stand-in for the GameSparks backend and Steam's lobby service, as the game's Network code uses them: registered and
// authenticated users; pending matches by short code, each made by a player's MatchmakingRequest with its match data;
// a match is found once a second player joins it (MatchFoundMessage to each, with its realtime access token), later
// joins and leaves are MatchUpdatedMessages to the others; a realtime session relays each packet to the other peers or
// the ones named and tells them of peers connecting and leaving; Steam users, their lobbies and invites.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Services
{
    internal sealed class Backend
    {
        private readonly object _gate = new object();
        private readonly int _realtimePort;
        private readonly Dictionary<string, User> _users = new Dictionary<string, User>();
        private readonly List<Match> _matches = new List<Match>();
        private readonly Dictionary<string, Seat> _seats = new Dictionary<string, Seat>();
        private readonly List<Connection> _steamUsers = new List<Connection>();
        private readonly Dictionary<string, Connection> _lobbies = new Dictionary<string, Connection>();
        private int _lastId;

        public Backend(int realtimePort)
        {
            _realtimePort = realtimePort;
        }

        public void Handle(Connection connection, JsonObject message)
        {
            lock (_gate)
            {
                string type = (string)message["@class"];
                if (type != null && type.EndsWith("Request"))
                {
                    var response = new JsonObject
                    {
                        ["@class"] = type.Substring(0, type.Length - "Request".Length) + "Response",
                        ["requestId"] = message["requestId"]?.DeepClone(),
                    };
                    List<(Connection, JsonObject)> messages = Answer(connection, type, message, response);
                    connection.Send(response);
                    foreach ((Connection to, JsonObject pushed) in messages)
                    {
                        to?.Send(pushed);
                    }
                    return;
                }
                switch (type)
                {
                    case "rtConnect":
                        ConnectPeer(connection, (string)message["accessToken"]);
                        break;
                    case "rtSend":
                        Relay(connection, message);
                        break;
                    case "steamSignIn":
                        connection.SteamId = (string)message["steamId"];
                        _steamUsers.Add(connection);
                        break;
                    case "steamLobby":
                        SetLobby(connection, (string)message["lobbyId"], (bool?)message["open"] ?? false);
                        break;
                    case "steamInvite":
                        Invite(connection, (string)message["lobbyId"]);
                        break;
                }
            }
        }

        /// <summary>A connection closed: its user leaves matchmaking, its peer the realtime session, its lobbies close.</summary>
        public void Closed(Connection connection)
        {
            lock (_gate)
            {
                if (connection.User != null && connection.User.Connection == connection)
                {
                    foreach ((Connection to, JsonObject message) in Leave(connection.User))
                    {
                        to?.Send(message);
                    }
                    connection.User.Connection = null;
                }
                if (connection.Seat != null && connection.Seat.Session.Peers.TryGetValue(connection.Seat.PeerId, out Connection peer) && peer == connection)
                {
                    connection.Seat.Session.Peers.Remove(connection.Seat.PeerId);
                    foreach (Connection other in connection.Seat.Session.Peers.Values)
                    {
                        other.Send(new JsonObject { ["@class"] = "rtPeer", ["peerId"] = connection.Seat.PeerId, ["connected"] = false });
                    }
                }
                _steamUsers.Remove(connection);
                foreach (string lobby in _lobbies.Where(pair => pair.Value == connection).Select(pair => pair.Key).ToList())
                {
                    _lobbies.Remove(lobby);
                }
            }
        }

        /// <summary>Fills a request's response; returns the messages it causes, each with its receiver.</summary>
        private List<(Connection, JsonObject)> Answer(Connection connection, string type, JsonObject request, JsonObject response)
        {
            var messages = new List<(Connection, JsonObject)>();
            string userName = (string)request["userName"];
            if (type == ".RegistrationRequest")
            {
                if (string.IsNullOrEmpty(userName) || _users.ContainsKey(userName))
                {
                    response["error"] = new JsonObject { ["USERNAME"] = string.IsNullOrEmpty(userName) ? "REQUIRED" : "TAKEN" };
                    response["newPlayer"] = false;
                    return messages;
                }
                var user = new User
                {
                    Id = NewId("user"),
                    DisplayName = (string)request["displayName"] ?? userName,
                    Password = (string)request["password"] ?? "",
                };
                _users[userName] = user;
                response["newPlayer"] = true;
                return messages;
            }
            if (type == ".AuthenticationRequest")
            {
                if (userName == null || !_users.TryGetValue(userName, out User user) || user.Password != ((string)request["password"] ?? ""))
                {
                    response["error"] = new JsonObject { ["DETAILS"] = "UNRECOGNISED" };
                    return messages;
                }
                if (user.Connection != null && user.Connection != connection)
                {
                    messages.AddRange(Leave(user));
                }
                user.Connection = connection;
                connection.User = user;
                response["userId"] = user.Id;
                return messages;
            }
            User player = connection.User;
            if (player == null)
            {
                response["error"] = new JsonObject { ["authentication"] = "NOTAUTHORIZED" };
                return messages;
            }
            string shortCode = (string)request["matchShortCode"];
            switch (type)
            {
                case ".MatchmakingRequest":
                    messages.AddRange(Leave(player));
                    if ((string)request["action"] != "cancel")
                    {
                        var match = new Match
                        {
                            Id = NewId("match"),
                            ShortCode = shortCode,
                            Data = request["matchData"] as JsonObject ?? new JsonObject(),
                        };
                        match.Players.Add(new MatchPlayer { User = player, PeerId = ++match.LastPeerId });
                        _matches.Add(match);
                    }
                    break;
                case ".FindPendingMatchesRequest":
                    response["pendingMatches"] = new JsonArray(_matches
                        .Where(match => match.ShortCode == shortCode && match.Players.All(p => p.User != player))
                        .Select(match => (JsonNode)new JsonObject
                        {
                            ["id"] = match.Id,
                            ["matchData"] = match.Data.DeepClone(),
                            ["matchedPlayers"] = new JsonArray(match.Players.Select(p => (JsonNode)new JsonObject { ["playerId"] = p.User.Id }).ToArray()),
                        }).ToArray());
                    break;
                case ".JoinPendingMatchRequest":
                    Match target = _matches.Find(match => match.Id == (string)request["pendingMatchId"] && match.ShortCode == shortCode);
                    int maxPlayers = (int?)target?.Data["player_count"] ?? 4;
                    if (target == null || target.Players.Count >= maxPlayers || target.Players.Any(p => p.User == player))
                    {
                        response["error"] = new JsonObject { ["pendingMatchId"] = target == null ? "NOT_FOUND" : "FULL" };
                        messages.Add((connection, new JsonObject { ["@class"] = ".MatchNotFoundMessage" }));
                        break;
                    }
                    messages.AddRange(Leave(player));
                    messages.AddRange(Join(target, player));
                    break;
                default:
                    response["error"] = new JsonObject { ["@class"] = "UNKNOWN" };
                    break;
            }
            return messages;
        }

        /// <summary>A player joins a match: with two players it is found; later joiners are news to those already in.</summary>
        private List<(Connection, JsonObject)> Join(Match match, User user)
        {
            var messages = new List<(Connection, JsonObject)>();
            var joiner = new MatchPlayer { User = user, PeerId = ++match.LastPeerId };
            match.Players.Add(joiner);
            if (match.Session == null)
            {
                match.Session = new Session();
                foreach (MatchPlayer player in match.Players)
                {
                    messages.Add((player.User.Connection, MatchFound(match, player)));
                }
                return messages;
            }
            foreach (MatchPlayer player in match.Players.Where(p => p != joiner))
            {
                messages.Add((player.User.Connection, MatchUpdated(match, new[] { user.Id }, null)));
            }
            messages.Add((user.Connection, MatchFound(match, joiner)));
            return messages;
        }

        /// <summary>A player leaves their match (a cancel): the others are told; an empty match is gone.</summary>
        private List<(Connection, JsonObject)> Leave(User user)
        {
            var messages = new List<(Connection, JsonObject)>();
            foreach (Match match in _matches.Where(m => m.Players.Any(p => p.User == user)).ToList())
            {
                match.Players.RemoveAll(p => p.User == user);
                if (match.Players.Count == 0)
                {
                    _matches.Remove(match);
                    continue;
                }
                foreach (MatchPlayer player in match.Players)
                {
                    messages.Add((player.User.Connection, MatchUpdated(match, null, new[] { user.Id })));
                }
            }
            return messages;
        }

        private JsonObject MatchFound(Match match, MatchPlayer player)
        {
            string token = NewId("token");
            _seats[token] = new Seat { Session = match.Session, PeerId = player.PeerId };
            return new JsonObject
            {
                ["@class"] = ".MatchFoundMessage",
                ["matchData"] = match.Data.DeepClone(),
                ["participants"] = Participants(match),
                ["host"] = "127.0.0.1",
                ["port"] = _realtimePort,
                ["accessToken"] = token,
            };
        }

        private JsonObject MatchUpdated(Match match, string[] added, string[] removed)
        {
            var message = new JsonObject
            {
                ["@class"] = ".MatchUpdatedMessage",
                ["participants"] = Participants(match),
            };
            if (added != null)
            {
                message["addedPlayers"] = new JsonArray(added.Select(id => (JsonNode)id).ToArray());
            }
            if (removed != null)
            {
                message["removedPlayers"] = new JsonArray(removed.Select(id => (JsonNode)id).ToArray());
            }
            return message;
        }

        private static JsonArray Participants(Match match) =>
            new JsonArray(match.Players.Select(p => (JsonNode)new JsonObject
            {
                ["id"] = p.User.Id,
                ["displayName"] = p.User.DisplayName,
                ["peerId"] = p.PeerId,
            }).ToArray());

        /// <summary>A peer enters its match's realtime session: it learns its peer id and who is there; they learn of it.</summary>
        private void ConnectPeer(Connection connection, string accessToken)
        {
            if (accessToken == null || !_seats.TryGetValue(accessToken, out Seat seat))
            {
                connection.Send(new JsonObject { ["@class"] = "rtReady", ["ready"] = false });
                return;
            }
            connection.Seat = seat;
            int[] others = seat.Session.Peers.Keys.Where(peer => peer != seat.PeerId).ToArray();
            seat.Session.Peers[seat.PeerId] = connection;
            connection.Send(new JsonObject
            {
                ["@class"] = "rtReady",
                ["ready"] = true,
                ["peerId"] = seat.PeerId,
                ["peers"] = new JsonArray(others.Select(peer => (JsonNode)peer).ToArray()),
            });
            foreach (int peer in others)
            {
                seat.Session.Peers[peer].Send(new JsonObject { ["@class"] = "rtPeer", ["peerId"] = seat.PeerId, ["connected"] = true });
            }
        }

        /// <summary>A packet goes to the peers named, or to every other peer of the session.</summary>
        private void Relay(Connection connection, JsonObject message)
        {
            Seat seat = connection.Seat;
            if (seat == null)
            {
                return;
            }
            IEnumerable<int> targets = message["targets"] is JsonArray named
                ? named.Select(peer => (int)peer).ToList()
                : seat.Session.Peers.Keys.Where(peer => peer != seat.PeerId).ToList();
            foreach (int peer in targets)
            {
                if (seat.Session.Peers.TryGetValue(peer, out Connection to))
                {
                    to.Send(new JsonObject
                    {
                        ["@class"] = "rtPacket",
                        ["opCode"] = message["opCode"]?.DeepClone(),
                        ["sender"] = seat.PeerId,
                        ["data"] = message["data"]?.DeepClone(),
                    });
                }
            }
        }

        private void SetLobby(Connection connection, string lobbyId, bool open)
        {
            if (lobbyId == null)
            {
                return;
            }
            if (open)
            {
                _lobbies[lobbyId] = connection;
            }
            else if (_lobbies.TryGetValue(lobbyId, out Connection owner) && owner == connection)
            {
                _lobbies.Remove(lobbyId);
            }
        }

        /// <summary>Steam's friends dialog: every other signed-in user is invited to the lobby, and accepts.</summary>
        private void Invite(Connection connection, string lobbyId)
        {
            if (lobbyId == null || !_lobbies.TryGetValue(lobbyId, out Connection owner) || owner != connection)
            {
                return;
            }
            foreach (Connection user in _steamUsers.Where(user => user != connection && user.SteamId != connection.SteamId))
            {
                user.Send(new JsonObject { ["@class"] = "steamLobbyJoinRequested", ["lobbyId"] = lobbyId });
            }
        }

        private string NewId(string kind) => $"{kind}{++_lastId:D6}";

        internal sealed class User
        {
            public string Id;
            public string DisplayName;
            public string Password;
            public Connection Connection;
        }

        internal sealed class Seat
        {
            public Session Session;
            public int PeerId;
        }

        internal sealed class Session
        {
            public readonly Dictionary<int, Connection> Peers = new Dictionary<int, Connection>();
        }

        private sealed class Match
        {
            public string Id;
            public string ShortCode;
            public JsonObject Data;
            public readonly List<MatchPlayer> Players = new List<MatchPlayer>();
            public int LastPeerId;
            public Session Session;
        }

        private sealed class MatchPlayer
        {
            public User User;
            public int PeerId;
        }
    }
}
