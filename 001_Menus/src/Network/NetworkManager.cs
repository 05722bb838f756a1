/*
 * Runs the online flow as one shared Unity instance. It checks Steam, waits for the GameSparks
 * service, registers and then authenticates the Steam user, creates or joins pending matches tied
 * to a Steam lobby, and keeps the lobby's player list in step with matchmaking messages. Replies
 * come back through the callback methods here, and each one moves the menus on, so calls follow a
 * chain: connect, availability, registration, authentication, then match creation or search. Match
 * settings, host id and the player dictionary are shared by these callbacks, and NetworkPlayer
 * gives the host-first order used when lists are sorted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using GameSparks.RT;
using Level;
using Types;
using Network.Menus;
using Steamworks.NET;
using UnityEngine;
using GS = GameSparks.Core.GS;
using Debug = UnityEngine.Debug;
using GameManager = Game.GameManager;

namespace Network
{
  public partial class NetworkManager : MonoBehaviour
  {
    /// <summary>
    /// Match type short code used for every matchmaking request here; the other keys name fields of
    /// the match data CreateMatchWithSteam writes, with host id, player count, time limit and game
    /// length read back in OnMatchFound and TryToJoinMatch.
    /// </summary>
    public const string ShortCode4P      = "4p_main";
    public const string HostIdKey        = "host_id";
    public const string ExternalLobbyId  = "lobby_id";
    public const string HostDisplayName  = "host_display_name";
    public const string PrivateMatchKey  = "private_match";
    public const string GameLengthKey    = "game_length";
    public const string PlayerCountKey   = "player_count";
    public const string TimeLimitKey     = "time_limit";
    public const string IgnoreKey        = "ignore";
    
    /// <summary>
    /// Set by the first Awake and cleared in OnDestroy only by that same object.
    /// </summary>
    public static NetworkManager Instance;
    
    public MatchMakingNetworkManager MatchMaking;
    public RealtimeNetworkManager    Realtime;
    
    /// <summary>
    /// Only written from outside; SetInitialGameData needs it assigned before it runs.
    /// </summary>
    public LevelManager LevelManager { private get; set; }
    public MatchFoundMessage SessionInfo;
    
    [HideInInspector] public NetworkMenuSystem MenuSystem;
    public GameManager _gameManager;
    
    private string                        _password = "";
    /// <summary>
    /// Lobby members by user id; created in ConnectToService only after the Steam check passes, so
    /// methods using it need that call to have succeeded.
    /// </summary>
    private Dictionary<string, NetworkPlayer> _players;
    private string                        _displayName;
    private string                        _username;
    
    private bool _isAvailable;
    /// <summary>
    /// Set when the application quits so a late availability callback does nothing during shutdown.
    /// </summary>
    private bool _doubleQuitBugShield;
    /// <summary>
    /// Set by CancelConnections and reset by ConnectToService; while set, registration and
    /// authentication replies are ignored.
    /// </summary>
    private bool _hasCancelled;
    private string _currentShortCode;
    private string _authUserId;
    private string _hostId;
    private bool _privateMatch;
    private int  _gameLength;
    private int  _playerCount;
    private int  _timeLimit;
    /// <summary>
    /// Steam lobby id, sent as the external lobby id of a created match and used for the lookup
    /// when SkipIt is set; zero until a lobby is known.
    /// </summary>
    [HideInInspector] public ulong SteamLobbyId;
    /// <summary>
    /// One-shot flag: the next successful authentication looks up the match for SteamLobbyId
    /// instead of opening the host/join menu, then clears it.
    /// </summary>
    public bool SkipIt;

    public string MyUserId => _authUserId;

    public int MatchTimeLimit
    {
      get { return _timeLimit; }
    }

    public int MatchMaxPlayers
    {
      get { return _playerCount; }
    }

    public int GameLength
    {
      get { return _gameLength; }
    }

    public string HostId
    {
      get { return _hostId; }
    }

    public bool IsHost
    {
      get { return _authUserId == _hostId; }
    }

    /// <summary>
    /// A second manager destroys its own GameObject and keeps the first; with no object tagged
    /// Game, FindGameObjectWithTag returns null and the GetComponent call throws.
    /// </summary>
    private void Awake()
    {
      if(Instance)
      {
        Destroy(gameObject);
        return;
      }
      Instance = this;
      _gameManager = GameObject.FindGameObjectWithTag("Game").GetComponent<GameManager>();

      _currentShortCode = ShortCode4P;
      SteamLobbyId = 0;
    }
    
    private void OnApplicationQuit()
    {
      _doubleQuitBugShield = true;
    }

    /// <summary>
    /// The instance check keeps a destroyed duplicate from disconnecting the live manager.
    /// </summary>
    private void OnDestroy()
    {
      if(Instance != this)
      {
        return;
      }
      Instance = null;
      OnDisconnect();
    }
    
    /// <summary>
    /// Uses the Steam user id and nickname as service username and display name; without Steam it
    /// only shows a status message and stops.
    /// </summary>
    public void ConnectToService(NetworkMenuSystem networkMenuSystem)
    {
      MenuSystem = networkMenuSystem;
      
      if (!SteamManager.Initialized)
      {
        MenuSystem.DisplayStatusMenu.SetMessage("k_mp_unable_to_connect_to_steam_service");
        return;  
      }

      _username    = SteamManager.GetUserId();
      _displayName = SteamManager.GetNickname();
      _players     = new Dictionary<string, NetworkPlayer>(4);
      _hasCancelled = false;
      
      // Already available from an earlier connection, so registration is skipped; otherwise
      // IsAvailable becomes the service's availability callback and starts registration.
      if(_isAvailable)
      {
        AuthenticateUser(_username, _password);
        return;
      }
      GS.GameSparksAvailable = IsAvailable;
      if(MenuSystem.CurrentMenu == NetworkMenuType.Loading)
      {
        MenuSystem.DisplayStatusMenu.SetMessage("k_mp_connecting");
      }
    }
    
    /// <summary>
    /// On success it starts the register-then-authenticate chain; on failure the message goes both
    /// to the status menu and to the game's message queue.
    /// </summary>
    private void IsAvailable(bool isAvailable)
    {
      if(_doubleQuitBugShield)
      {
        return;
      }
      
      _isAvailable = isAvailable;
      if(isAvailable)
      {
        MenuSystem.DisplayStatusMenu.SetMessage("k_mp_connected_to_service");
        RegisterUser(_displayName, _username, _password);
      }
      else
      {
        MenuSystem.DisplayStatusMenu.SetMessage("k_mp_service_unavailable");
        Game.MessageQueue.Instance.AddMessage("k_mp_service_unavailable", false);
      }
    }

    public void RegisterUser(string displayName, string username, string password)
    {
      if(!_isAvailable)
      {
        return;
      }
      new RegistrationRequest().SetDisplayName(displayName).SetUserName(username).SetPassword(password).Send(OnUserRegistered);
    }

    public void AuthenticateUser(string username, string password)
    {
      new AuthenticationRequest().SetUserName(username).SetPassword(password).Send(OnUserAuthorized);
    }

    /// <summary>
    /// Stores the settings and asks Steam for a lobby of the chosen size; CreateMatchWithSteam
    /// later sends these stored values together with the lobby id.
    /// </summary>
    public void CreateMatch(bool privateMatch, int gameLength, int playerCount, int timeLimit)
    {
      _privateMatch = privateMatch;
      _gameLength   = gameLength;
      _playerCount  = playerCount;
      _timeLimit    = timeLimit;
      
      SteamManager.Instance.CreateLobby(_playerCount);
    }

    /// <summary>
    /// Reads the stored settings and the authenticated user id, so CreateMatch and authentication
    /// must have run first; a 4-player public match sends player_count 4, private_match false and
    /// ignore false.
    /// </summary>
    public void CreateMatchWithSteam(ulong steamLobbyId)
    {
      SteamLobbyId = steamLobbyId;
      
      MenuSystem.DisplayStatusMenu.SetMessage("k_mp_requesting_match");
      
      _currentShortCode = ShortCode4P;
      
      GSRequestData matchData = new GSRequestData()
        .AddString(ExternalLobbyId,  SteamLobbyId.ToString())
        .AddString(HostIdKey,       _authUserId)
        .AddString(HostDisplayName, _displayName)
        .AddBoolean(PrivateMatchKey, _privateMatch)
        .AddBoolean(IgnoreKey,       false)
        .AddNumber(GameLengthKey,   _gameLength)
        .AddNumber(PlayerCountKey,  _playerCount)
        .AddNumber(TimeLimitKey,    _timeLimit);
      
      MatchMaking.RequestPendingMatch(_currentShortCode, matchData, false);
    }

    /// <summary>
    /// Clearing MenuSystem makes OnMatchUpdate return early for any later update.
    /// </summary>
    public void CloseCurrentMatch()
    {
      MatchMaking.RequestPendingMatch(_currentShortCode, null, true);
      
      MenuSystem = null;
    }

    /// <summary>
    /// Clears the host id first, then closes the pending match, the realtime session and the Steam
    /// lobby, and finally forgets all lobby members.
    /// </summary>
    public void LeaveMatch()
    {
      _hostId = null;
      MatchMaking.RequestPendingMatch(_currentShortCode, null, true);
      Realtime.CloseRtSession();
      SteamManager.Instance.LeaveLobby();
      _players.Clear();
    }
    
    /// <summary>
    /// Also run from OnDestroy; dropping the callback and flag sends the next ConnectToService
    /// through availability and registration again.
    /// </summary>
    public void OnDisconnect()
    {
      GS.GameSparksAvailable = null;
      _isAvailable = false;
      Realtime.CloseRtSession();
      MatchMaking.OnDisconnect();
      if(_gameManager)
      {
        GameManager.IsOnline = false;
      }
      GS.Disconnect();
    }

    private void OnUserRegistered(RegistrationResponse response)
    {
      if(_hasCancelled)
      {
        return;
      }
      
      // A failed registration whose NewPlayer is false or missing is treated as an existing
      // account and falls through to authentication when a username and password are held; only a
      // failure for a new player stops the chain.
      if(response.HasErrors)
      {
        if(!(response.NewPlayer ?? false))
        {
          Debug.LogWarning($"GSM | Not New User \n{response.Errors.JSON}");
          if (_username == null || _password == null)
          {
            Debug.LogWarning($"GSM | Missing username and password to authenticate previously registered user!");
            return;
          }
        }
        else
        {
          Debug.LogWarning($"GSM | Error Registering User \n{response.Errors.JSON}");
          MenuSystem.DisplayStatusMenu.SetMessage("k_mp_error_registering_user");
          return;
        }
      }
      
      MenuSystem.DisplayStatusMenu.SetMessage("k_mp_authenticating_user");
      AuthenticateUser(_username, _password);
    }

    private void OnUserAuthorized(AuthenticationResponse response)
    {
      if(_hasCancelled)
      {
        return;
      }
      
      // On success the status changes and either the SkipIt lookup or the host/join menu follows;
      // the user id is stored after that step.
      if(response.HasErrors)
      {
        Debug.LogWarning($"GSM | Error Authenticating User \n{response.Errors.JSON}");
        MenuSystem.DisplayStatusMenu.SetMessage("k_mp_error_authenticating_user");
      }
      else
      {
        Debug.Log("Authentication Successful...");
        
        MenuSystem.DisplayStatusMenu.SetMessage("k_mp_connected_to_service");
        if (SkipIt)
        {
          MatchMaking.FindExternalId(SteamLobbyId, ShortCode4P);
          SkipIt = false;
        }
        else
        {
          MenuSystem.DisplayStatusMenu.Hide();
          MenuSystem.HostJoinMenu.Show();
        }

        _authUserId = response.UserId;
      }
    }

    public void OnPendingMatchCreated(MatchmakingResponse response)
    {
      if(response.HasErrors)
      {
        Debug.LogError($"GSM | MatchMaking Error \n{response.Errors.JSON}");
        Game.MessageQueue.Instance.AddMessage("k_message_error", false);
        MenuSystem.DisplayStatusMenu.Hide();
        MenuSystem.HostJoinMenu.Show();
      }
      else
      {
        MenuSystem.DisplayStatusMenu.SetMessage("k_mp_game_created");
        
        // This user becomes host and the lobby opens with only the host; PeerId -1 is the same
        // value given to participants without a peer id.
        _hostId = _authUserId;
        
        var host = new NetworkPlayer
                   {
                     Id          = _authUserId,
                     DisplayName = _displayName,
                     IsHost      = true,
                     PeerId      = -1
                   };
        
        MenuSystem.DisplayStatusMenu.Hide();
        MenuSystem.LobbyMenu.Show();
        MenuSystem.LobbyMenu.InitializeForHost(host);
      }
    }
    
    public void OnPendingMatchDestroyed(MatchmakingResponse response)
    {
      if(response.HasErrors)
      {
        Debug.LogError($"GSM | MatchDestroying Error \n{response.Errors.JSON}");
      }
    }
    
    /// <summary>
    /// Search data holds only ignore set to true, whereas created matches carry false.
    /// </summary>
    public void FindMatches()
    {
      var search = new GSRequestData();
      search.AddBoolean(IgnoreKey, true);
      MatchMaking.Find(ShortCode4P, search);
    }    
    
    public void OnMatchLobbiesFound(FindPendingMatchesResponse response, List<MatchInfo> matches, string shortCode = null)
    {
      // Only a response without errors passes its matches, each also logged, to the game browser.
      if(!response.HasErrors)
      {
        UnityEngine.Debug.Log($"Matches found:{matches.Count()}");
        foreach (var match in matches)
        {
          UnityEngine.Debug.Log(match.ToString());
        }
        MenuSystem.GameBrowserMenu.AddFoundMatches(matches);
      }
    }   
    
    public void OnJoinedMatch(JoinPendingMatchResponse response)
    {
      if(response.HasErrors)
      {
        Debug.LogError($"GSM | Find Pending Matches Error \n{response.Errors.JSON}");
      }
    }
    
    /// <summary>
    /// Takes settings from the match data, using 0 for any missing number, and starts the realtime
    /// session before touching menus. From the loading screen it opens the lobby as a joining
    /// player; in the lobby it only refreshes the list; in other menus only settings and session
    /// change.
    /// </summary>
    public void OnMatchFound(MatchFoundMessage message)
    {
      _hostId      = message.MatchData.GetString(HostIdKey);
      _timeLimit   = message.MatchData.GetInt(TimeLimitKey) ?? 0;
      _playerCount = message.MatchData.GetInt(PlayerCountKey) ?? 0;
      _gameLength  = message.MatchData.GetInt(GameLengthKey) ?? 0;
      
      Realtime.StartRtSession();

      if(MenuSystem.CurrentMenu == NetworkMenuType.Loading)
      {
        MenuSystem.DisplayStatusMenu.Hide();
        MenuSystem.LobbyMenu.Show();
        var networkPlayers = CreateNetworkPlayers(message.Participants);
        MenuSystem.LobbyMenu.InitializeForPlayer(networkPlayers);
      }
      else if(MenuSystem.CurrentMenu == NetworkMenuType.Lobby)
      {
        var networkPlayers = CreateNetworkPlayers(message.Participants);
        MenuSystem.LobbyMenu.UpdateLobby(networkPlayers);
      }
    }
    
    public void OnMatchUpdate(MatchUpdatedMessage message)
    {
      if(MenuSystem == null)
      {
        return;
      }
      // Acts only while the lobby is showing. Departed members are removed first, and if one was
      // the host the match is left and the host/join menu shown with no further processing. Then
      // each unknown participant is added, the list sorted host first, and the lobby given the
      // removed ids when there are any.
      if(MenuSystem.CurrentMenu == NetworkMenuType.Lobby)
      {
        if(message.RemovedPlayers != null)
        {
          HashSet<string> removedPlayerIds = new HashSet<string>(message.RemovedPlayers);
          foreach(var player in message.RemovedPlayers)
          {
            removedPlayerIds.Add(player);
          }
          
          if(message.AddedPlayers != null)
          {
            // An id both added and removed is only logged; processing continues.
            foreach(var added in message.AddedPlayers)
            {
              if(removedPlayerIds.Contains(added))
              {
                Debug.LogError($"Same player added and removed in OnMatchUpdated with id: {added}");
              }
            }
          }
          
          foreach(var id in message.RemovedPlayers)
          {
            if(_players.ContainsKey(id))
            {
              if(_players[id].IsHost)
              {
                // Host Has Dropped
                LeaveMatch();
                
                MenuSystem.LobbyMenu.Hide();
                MenuSystem.HostJoinMenu.Show();
                
                Game.MessageQueue.Instance.AddMessage("k_mp_host_left", false);
                return;
              }
              _players.Remove(id);
            }
          }
        }
        
        foreach(var participant in message.Participants)
        {
          if(!_players.ContainsKey(participant.Id))
          {
            var newPlayer = CreateNetworkPlayer(participant);
            _players.Add(newPlayer.Id, newPlayer);
          }
        }
        
        var players = _players.Values.ToList();
        players.Sort();
        
        if(message.RemovedPlayers != null && message.RemovedPlayers.Count > 0)
        {
          MenuSystem.LobbyMenu.UpdateLobby(players, message.RemovedPlayers);
        }
        else
        {
          MenuSystem.LobbyMenu.UpdateLobby(players);
        }
      }
    }

    /// <summary>
    /// Sets the global inflation value and hands the investment table to the level's investment
    /// manager.
    /// </summary>
    public void SetInitialGameData(float inflation, Dictionary<int, int> investments)
    {
      Utils.Console.PC.l($"Initial Inflation {inflation}");
      InflationState.Inflation = inflation;
      LevelManager.InvestmentManager.LoadInvestmentData(investments);
    }

    /// <summary>
    /// Also records or replaces each participant in _players by id; IsHost comes from _hostId,
    /// which OnMatchFound sets before calling this.
    /// </summary>
    private List<NetworkPlayer> CreateNetworkPlayers(GSEnumerable<MatchFoundMessage._Participant> participants)
    {
      var    players = new List<NetworkPlayer>(participants.Count());
      
      foreach(var participant in participants)
      {
        var networkPlayer = new NetworkPlayer
                            {
                              PeerId      = participant.PeerId ?? -1,
                              Id          = participant.Id,
                              DisplayName = participant.DisplayName,
                              IsHost      = _hostId == participant.Id
                            };
        
        players.Add(networkPlayer);
        _players[networkPlayer.Id] = networkPlayer;
      }
      
      players.Sort();
      
      return players;
    }

    /// <summary>
    /// Same mapping as CreateNetworkPlayers for an update message's participant, without storing
    /// it.
    /// </summary>
    private NetworkPlayer CreateNetworkPlayer(MatchUpdatedMessage._Participant participant)
    {
      return new NetworkPlayer
             {
               PeerId      = participant.PeerId ?? -1,
               Id          = participant.Id,
               DisplayName = participant.DisplayName,
               IsHost      = _hostId == participant.Id
             };
    }

    public void CancelConnections()
    {
      _hasCancelled = true;
    }

    /// <summary>
    /// Needs inflation above zero and a non-null investment table on the realtime manager.
    /// </summary>
    public bool HasInitialGameData()
    {
      return Realtime.Inflation > 0 && Realtime.Investments != null;
    }
    
    /// <summary>
    /// Joins gameId only when its matched players are fewer than player_count: 3 of 4 joins, 4 of 4
    /// reports full. A missing player_count becomes -1, so that match counts as full; an error or
    /// an unknown id returns to the browser with a general error.
    /// </summary>
    public void TryToJoinMatch(string gameId, FindPendingMatchesResponse response)
    {
      if(response.HasErrors)
      {
        Debug.LogError($"GSM | Find Pending Matches Error \n{response.Errors.JSON}");
        Game.MessageQueue.Instance.AddMessage("k_message_error", false);
        MenuSystem.DisplayStatusMenu.Hide();
        MenuSystem.GameBrowserMenu.Show();
        return;
      }
      
      foreach(var match in response.PendingMatches)
      {
        if(match.Id == gameId)
        {
          int maxPlayers = match.MatchData.GetInt(PlayerCountKey) ?? -1;
          
          if(match.MatchedPlayers.Count() < maxPlayers)
          {
            MatchMaking.JoinPendingMatch(ShortCode4P, gameId);
          }
          else
          {
            Game.MessageQueue.Instance.AddMessage("k_mp_game_is_full", false);
            MenuSystem.DisplayStatusMenu.Hide();
            MenuSystem.GameBrowserMenu.Show();
          }
          return;
        }
      }
      
      Game.MessageQueue.Instance.AddMessage("k_message_error", false);
      MenuSystem.DisplayStatusMenu.Hide();
      MenuSystem.GameBrowserMenu.Show();
    }
  }
  
  /// <summary>
  /// Lobby member; sorting puts the host first, then orders by PeerId, so -1 for a member without a
  /// peer id comes before positive ids.
  /// </summary>
  [Serializable]
  public class NetworkPlayer : IComparable<NetworkPlayer>
  {
    public string Id;
    public int    PeerId;

    public string DisplayName;
    public bool   IsHost;
    public int Order;

    public int Avatar = 4;

    /// <summary>
    /// Example: the host against anyone gives -1; peers 2 and 5 give -1; equal peer ids give 0.
    /// </summary>
    public int CompareTo(NetworkPlayer other)
    {
      if (this.IsHost)
      {
        return -1;
      }

      if (other.IsHost)
      {
        return 1;
      }

      if (this.PeerId < other.PeerId)
      {
        return -1;
      }

      if (this.PeerId > other.PeerId)
      {
        return 1;
      }

      return 0;
    }
  }
}
