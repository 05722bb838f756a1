/*
 * Bridges GameSparks matchmaking and the game's NetworkManager: each public method builds a
 * GameSparks request and hands the response, or a version parsed from it, to a NetworkManager
 * callback. Start installs static listeners for match found, not found and updated messages, and
 * OnDestroy clears them. Browsing takes two steps: a MatchmakingRequest first registers with a
 * match short code, then a FindPendingMatchesRequest lists pending matches. Those matches are
 * either turned into MatchInfo entries or searched for one whose lobby id equals a given ulong.
 * RequestPendingMatch sends the create or cancel request and reports the outcome.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Game;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

// ReSharper disable InconsistentNaming

namespace Network
{
    public class MatchMakingNetworkManager : MonoBehaviour
    {
        public NetworkManager NetworkManager;

        private void Start()
        {            
            // The listeners are static, so the last instance to run Start owns them for the whole
            // app.
            MatchNotFoundMessage.Listener = OnMatchNotFound;
            MatchFoundMessage.Listener = OnMatchFound;
            MatchUpdatedMessage.Listener = OnMatchUpdate;
        }
        

        public void Find(string shortCode, GSRequestData data)
        {
            new MatchmakingRequest()
                .SetMatchShortCode(shortCode)
                .SetMatchData(data)
                .SetSkill(0)
                .Send((response) =>
                {
                    // The pending list is fetched only after the matchmaking request succeeds. On
                    // error the user gets the generic error message and NetworkManager is not
                    // called.
                    if (!response.HasErrors)
                    {
                        FindPendingMatches(shortCode);
                    }
                    else
                    {
                        Debug.LogError("GSM | MatchMaking Error \n" + response.Errors.JSON);
                        MessageQueue.Instance.AddMessage("k_message_error", false);
                    }
                });
        }

        /// <summary>
        /// Re-reads the pending matches and leaves the choice of gameId, and any checks on it, to
        /// NetworkManager. The response is passed on even when it has errors.
        /// </summary>
        public void TryToJoinMatch(string shortCode, string gameId)
        {
            new FindPendingMatchesRequest()
                .SetMatchShortCode(shortCode)
                .Send((response) =>
                {
                    NetworkManager.TryToJoinMatch(gameId, response);
                });
        }

        private void FindPendingMatches(string shortCode)
        {      
            new FindPendingMatchesRequest()
                .SetMatchShortCode(shortCode)
                .Send((response) =>
                {
                    if (response.HasErrors)
                    {
                        Debug.LogError("GSM | Find Pending Matches Error \n" + response.Errors.JSON);
                        // On error NetworkManager receives a null list plus the short code, while
                        // success passes a list and a null short code, so the two cases differ in
                        // which argument is null.
                        NetworkManager.OnMatchLobbiesFound(response, null, shortCode);
                        return;
                    }
                    
                    var lobbies = new List<MatchInfo>(response.PendingMatches.Count());

                    foreach (var pendingMatch in response.PendingMatches)
                    {
                        GSData data = pendingMatch.MatchData;
                        
                        // GetBoolean returns a nullable bool, so comparing with true skips only
                        // matches that explicitly set ignore; a missing flag counts as not
                        // ignored.
                        if (data.GetBoolean("ignore") == true)
                        {
                            continue;
                        }
                        
                        string hostId = data.GetString("host_id");
                        string hostDisplayName = data.GetString("host_display_name");
                        // A match without private_match counts as private, and missing numeric
                        // fields become -1.
                        bool isPrivate = data.GetBoolean("private_match") ?? true;
                        int gameLength = data.GetInt("game_length") ?? -1;
                        int maxPlayerCount = data.GetInt("player_count") ?? -1;
                        int currentPlayerCount = pendingMatch.MatchedPlayers.Count();
                        int timeLimit = data.GetInt("time_limit") ?? -1;

                        MatchInfo m = new MatchInfo(pendingMatch.Id, 
                            hostId, 
                            hostDisplayName, 
                            isPrivate, 
                            gameLength, 
                            maxPlayerCount, 
                            currentPlayerCount,
                            timeLimit);

                        lobbies.Add(m);
                    }

                    NetworkManager.OnMatchLobbiesFound(response, lobbies, null);
                });
        }

        /// <summary>
        /// Same two-step flow as Find but without match data, followed by a search for the pending
        /// match whose lobby_id equals extId and a join of that match.
        /// </summary>
        public void FindExternalId(ulong extId, string shortCode)
        {
            new MatchmakingRequest()
                .SetMatchShortCode(shortCode)
                .SetSkill(0)
                .Send((response) =>
                {
                    if (!response.HasErrors)
                    {
                        FindMatchByExternalId(extId, shortCode);
                    }
                    else
                    {
                        Debug.LogError("GSM | MatchMaking Error \n" + response.Errors.JSON);
                        MessageQueue.Instance.AddMessage("k_message_error", false);
                    }
                });
        }

        private void FindMatchByExternalId(ulong extId, string shortCode)
        {
            new FindPendingMatchesRequest()
                .SetMatchShortCode(shortCode)
                .Send((response) =>
                {
                    if (response.HasErrors)
                    {
                        Debug.LogError("GSM | Find Pending Matches Error \n" + response.Errors.JSON);
                        NetworkManager.OnMatchLobbiesFound(response, null, shortCode);
                        return;
                    }

                    string pendingMatchId = null;

                    foreach (var pendingMatch in response.PendingMatches)
                    {
                        GSData data = pendingMatch.MatchData;

                        int maxPlayerCount = data.GetInt("player_count") ?? -1;
                        int currentPlayerCount = pendingMatch.MatchedPlayers.Count();

                        // A missing lobby_id becomes "ERROR", which fails ulong parsing, so such a
                        // match is skipped like any non-numeric or non-matching id.
                        string lobbyId = data.GetString("lobby_id");
                        
                        if (lobbyId == null)
                        {
                            lobbyId = "ERROR";
                        }
                        
                        ulong parsedLobbyId;
                        if (!ulong.TryParse(lobbyId, out parsedLobbyId) || parsedLobbyId != extId) continue;
                        
                        // The first match with the right id ends the search. With 2 of 2 players
                        // it counts as full, and a match without player_count (-1) always counts
                        // as full, since any count is at least 0. A full match shows a message and
                        // is not joined.
                        if (currentPlayerCount >= maxPlayerCount)
                        {
                            MessageQueue.Instance.AddMessage("k_mp_game_is_full", false);
                            break;
                        }
                        
                        pendingMatchId = pendingMatch.Id;
                        break;
                    }

                    // Nothing is joined when no id matched or the match was full; when nothing
                    // matched, the user gets no message.
                    if (pendingMatchId != null)
                    {
                        JoinPendingMatch(shortCode, pendingMatchId);
                    }
                });
        }

        public void GetMatchDetails(string matchId)
        {          
            new MatchDetailsRequest()
                .SetMatchId(matchId)
                .Send((response) =>
                {

                });
        }

        public void JoinPendingMatch(string shortCode, string pendingMatchId)
        {
            new JoinPendingMatchRequest()
                .SetMatchShortCode(shortCode)
                .SetPendingMatchId(pendingMatchId)
                .Send((response) =>
                {
                    NetworkManager.OnJoinedMatch(response);
                });
        }

        public void OnDisconnect()
        {
			
        }

        void OnMatchFound(MatchFoundMessage message)
        {
            // SessionInfo is stored before the callback, so it is already set when
            // NetworkManager.OnMatchFound runs.
            NetworkManager.SessionInfo = message;
            NetworkManager.OnMatchFound(message);
        }

        /// <summary>
        /// Only logs; NetworkManager is not notified.
        /// </summary>
        void OnMatchNotFound(MatchNotFoundMessage message)
        {
            Debug.Log("Match Not Found!");

            if (message.HasErrors)
            {
                Debug.LogError(message.Errors.JSON);
            }
        }

        void OnMatchUpdate(MatchUpdatedMessage message)
        {
            Debug.Log("Match Updated!");
            
            if (message.HasErrors)
            {
                Debug.LogError(message.Errors.JSON);
            }

            // Passed on even when the message has errors, after they are logged.
            NetworkManager.OnMatchUpdate(message);
        }

        /// <summary>
        /// Without this, the static listeners would still point at a destroyed component's
        /// handlers.
        /// </summary>
        private void OnDestroy()
        {
            // A copy dropped in its Awake leaves the live manager's listeners
            if (NetworkManager.Instance != null && NetworkManager.Instance != NetworkManager)
            {
                return;
            }

            // Remove listeners
            MatchNotFoundMessage.Listener = null;
            MatchFoundMessage.Listener = null;
            MatchUpdatedMessage.Listener = null;
        }

        /// <summary>
        /// Creates or cancels the caller's pending match for a short code. The "cancel" action and
        /// the optional match data are set only when asked for, and the short code and skill are
        /// set in every case.
        /// </summary>
        public void RequestPendingMatch(string shortCode, GSRequestData requestData = null, bool cancelRequest = false)
        {
            Debug.Log("GSM | Attempting Matchmaking...");

            var request = new MatchmakingRequest();

            if (cancelRequest)
            {
                request.SetAction("cancel");
            }

            if (requestData != null)
            {
                request.SetMatchData(requestData);
            }

            request.SetMatchShortCode(shortCode)
                .SetSkill(0)
                .Send((response) =>
                {
                    // The captured cancelRequest picks the callback. Errors are not checked here;
                    // they travel to NetworkManager inside the response.
                    if (cancelRequest)
                    {
                        NetworkManager.OnPendingMatchDestroyed(response);
                        return;
                    }
                    
                    NetworkManager.OnPendingMatchCreated(response);
                });
        }
    }
}
