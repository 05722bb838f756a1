using System;
using Game;
using Menus;
using Network;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Steamworks.NET
{
	/// <summary>
	/// Steamworks manager class. Handles Steam SDK initialization, steam related callbacks and utility functions.
	/// </summary>
	[DisallowMultipleComponent]
	public class SteamManager : MonoBehaviour
	{
		/// <summary>
		/// Maximum filesize to attempt to read. This is used as initial size of the
		/// buffer into which the file is read. If file is bigger, it will require
		/// subsequent allocation of bigger buffer.
		/// </summary>
		private const int MaxFilesize = 100000; 

		/// <summary>
		/// Singleton instance of the game manager
		/// </summary>
		public static SteamManager Instance;

		public GameManager Game;
		
		/// <summary>
		/// Stop lobby creation or not?
		/// </summary>
		[HideInInspector]
		public bool CancelLobbyCreation;
		
		/// <summary>
		/// Is the lobby creating?
		/// </summary>
		[HideInInspector]
		public bool CreatingLobby;
		
	// STEAMWORKS MANAGER CLASS METHODS & ATTRIBUTES BELOW   
		
		/// <summary>
		/// Has the Steamworks core managed to initialize your game?
		/// </summary>
		public static bool Initialized { get; private set; }

		private static void SteamApiDebugTextHook(int nSeverity, System.Text.StringBuilder pchDebugText) {
			Debug.LogWarning(pchDebugText);
		}

		private SteamAPIWarningMessageHook_t _mSteamApiWarningMessageHook;

		private Callback<GameLobbyJoinRequested_t> _gameLobbyJoined;

		private Callback<GameRichPresenceJoinRequested_t> _gameRichPresenceJoinRequested;

		private CallResult<LobbyCreated_t> _lobbyCreatedCallResult;

		
	// EVENT HANDLERS BELOW
		private void Awake() {
			// If an instance already exists...
			if (Instance != null) {
				Destroy(gameObject);
				return;
			}
			
			// Since it is set this will differentiate between other GameObjects.
			Instance = this;
			
			// The object won't destroy on scene change
			DontDestroyOnLoad(gameObject);

		// Initialization Sequence
			// Check if the packsize test is valid
            if (!Packsize.Test()) {
                Debug.LogError("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.", this);
            }
			
			// Check to see if the dll has the right version
            if (!DllCheck.Test()) {
				Debug.LogError("[Steamworks.NET] DllCheck Test returned false, One or more of the Steamworks binaries seems to be the wrong version.", this);
            }
			
			// Initialize the steam api
            try {
				/*
				 * If Steam is not running or the game wasn't started through Steam, SteamAPI_RestartAppIfNecessary starts the
				 * Steam client and also launches this game again if the User owns it. This can act as a rudimentary form of DRM.
				*/
                if (SteamAPI.RestartAppIfNecessary(AppId_t.Invalid)) {
					// Restarting the app through steam
                    Application.Quit();
                    return;
                }
            }
			
			// DLL not found/not loaded
			catch (System.DllNotFoundException e) {
				Debug.LogError(
					"[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" 
					+ e,this);

                Application.Quit();
                return;
            }

			// The state of initialization
			Initialized = SteamAPI.Init();
		}

		private void OnEnable() {
			// The manager didn't init properly - this shouldn't happen though
			if (Instance == null) {
				Instance = this;
			}

            /*
             * Set up all the callbacks to work w Steam
             */
            
            if (!Initialized) {
				return;
			}
			
			// A copy dropped in its Awake, or a second enable, registers no callbacks of its own
			if (Instance != this || _gameLobbyJoined != null) {
				return;
			}

			_gameLobbyJoined = Callback<GameLobbyJoinRequested_t>.Create(OnGameLobbyJoined);
			_lobbyCreatedCallResult = CallResult<LobbyCreated_t>.Create(OnLobbyCreated);

			if (_mSteamApiWarningMessageHook != null) return;

			_mSteamApiWarningMessageHook = SteamApiDebugTextHook;
			
			// Set up our callback to recieve warning messages from Steam.
			SteamClient.SetWarningMessageHook(_mSteamApiWarningMessageHook);
		}

		/// <summary>
		/// On Game Lobby Join. (I couldn't fucking think of a better name)
		/// </summary>
		/// <param name="param">Callback from Steamworks</param>
		private void OnGameLobbyJoined(GameLobbyJoinRequested_t param) {
			var steamId = param.m_steamIDLobby.m_SteamID;

			if (steamId == 0) {
				MessageQueue.Instance.AddMessage("k_mp_unknown_steam_error", false);
				return;
			}

			Game.ExternalLobbyParams = steamId;

			SceneManager.LoadScene("Menu");
		}

		/// <summary>
		/// Steamworks event loop
		/// </summary>
		private void Update() {
			// I think this is basically a safeguard
			if (!Initialized) {
				return;
			}
			
			SteamAPI.RunCallbacks();
		}

		/// <summary>
		/// When manager isn't needed anymore
		/// </summary>
		private void OnDestroy() {
			if (Instance != this) {
				return;
			}

			Instance = null;

			if (!Initialized) {
				return;
			}

			// Release the hounds of hell!
			SteamAPI.Shutdown();
		}

		/// <summary>
		/// Leave the lobby
		/// </summary>
		public void LeaveLobby() {
			var id = new CSteamID {
				m_SteamID = NetworkManager.Instance.SteamLobbyId
			};
			SteamMatchmaking.LeaveLobby(id);
		}
		
		// These are more of a utility functions etc

		/// <summary>
		/// Tries to create a steam lobby
		/// </summary>
		/// <param name="maxPlayers">Maximum amount of players in the lobby</param>
		public void CreateLobby(int maxPlayers)
		{
			var call = SteamMatchmaking.CreateLobby(ELobbyType.k_ELobbyTypeFriendsOnly, maxPlayers);
			_lobbyCreatedCallResult.Set(call);
			CreatingLobby = true;
		}

		/// <summary>
		/// Called when Steamworks lobby is created
		/// </summary>
		/// <param name="callRes">Result of lobby creation <see cref="EResult"/> </param>
		/// <param name="iOFailure">Was it an IO Failure? (try again?)</param>
		private void OnLobbyCreated(LobbyCreated_t callRes, bool iOFailure)
		{
			CreatingLobby = false;
			
			// If lobby creation was cancelled
			if (CancelLobbyCreation)
			{
				CancelLobbyCreation = false;
				SteamMatchmaking.LeaveLobby(new CSteamID { m_SteamID = callRes.m_ulSteamIDLobby });
				return;
			}

			// If failure
			if (iOFailure)
			{
				MessageQueue.Instance.AddMessage("k_mp_io_steam_error", false);
				var menuController = GameObject.FindGameObjectWithTag("MenuController").GetComponent<MenuController>();
				menuController.NetworkMenu.DisplayStatusMenu.Hide();
				menuController.NetworkMenu.HostJoinMenu.Show();
				return;
			}

			// Send information
			if (callRes.m_eResult == EResult.k_EResultOK)
			{
				NetworkManager.Instance.CreateMatchWithSteam(callRes.m_ulSteamIDLobby);
				return;
			}
			
			// If error
			MessageQueue.Instance.AddMessage("k_mp_unknown_steam_error", false);
			var errorMenuController = GameObject.FindGameObjectWithTag("MenuController").GetComponent<MenuController>();
			errorMenuController.NetworkMenu.DisplayStatusMenu.Hide();
			errorMenuController.NetworkMenu.HostJoinMenu.Show();
		}

		/// <summary>
		/// Opens the friend invite dialog (if steamworks is initialized)
		/// </summary>
		public void OpenInviteDialog()
		{
			SteamFriends.ActivateGameOverlay("friends");
		}


		/// <summary>
		/// Sets an achievement for this user
		/// </summary>
		/// <param name="key"></param>
		public static void SetAchievement(string key)
		{
			if (!HasAchievement(key))
			{
				SteamUserStats.SetAchievement(key);
				SteamUserStats.StoreStats();
			}
		}


		/// <summary>
		/// Gets whether the user has achieved x
		/// </summary>
		/// <param name="key">Key of the Steamworks achievement</param>
		public static bool HasAchievement(string key)
		{
			SteamUserStats.GetAchievement(key, out var gotAchievement);
			return gotAchievement;
		}
		
		// User info?

		/// <summary>
		/// Gets the name of the user
		/// </summary>
		public static string GetNickname() {
			return SteamFriends.GetPersonaName();
		}
		
		/// <summary>
		/// Gets the steamid of the user
		/// </summary>
		/// <returns>Steam ID of the user (as a string)</returns>
		public static string GetUserId()
		{
			return SteamUser.GetSteamID().ToString();
		}

		public static bool FileWrite(string filename, string message)
		{
			var messageSize = System.Text.Encoding.UTF8.GetByteCount(message);
			
			if (messageSize > MaxFilesize)
			{
				Debug.LogError("File size to big!");
				return false;
			}
			var rawData = new byte[messageSize];
			System.Text.Encoding.UTF8.GetBytes(message, 0, message.Length, rawData, 0);

			return SteamRemoteStorage.FileWrite(filename, rawData, rawData.Length);
		}

		public static string FileRead(string filename)
		{
			var data = new byte[MaxFilesize];
			
			var bytesRead = SteamRemoteStorage.FileRead(filename, data, data.Length);
			return System.Text.Encoding.UTF8.GetString(data, 0, bytesRead );
		}
	}
}
