using System.Collections;
using System.Collections.Generic;
using AI;
using Level;
using Menus;
using Network;
using Players;
using Settings;
using Types;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game
{
    /// <summary>
    /// Carries a game's setup (players, length, local or online) from the menu into the game.
    /// One instance lives across scene loads; the copy a reloaded menu scene makes is destroyed.
    /// </summary>
    [RequireComponent(typeof(PlayerShepherd))]
    public class GameManager : MonoBehaviour
    {
        private const int StartingCash = 200;

        private static GameManager _instance;

        public static bool IsOnline;

        public GameObject GamesparksPrefab;
        public SettingsWindowShower SettingsWindowShower;
        public GoogleAnalyticsV4 GA4;

        public PlayerShepherd PlayerShepherd { get; private set; }
        public LevelManager LevelManager { get; set; }

        public bool IsAiGame { get; set; }
        public AiGame AiGame { get; set; }
        public DifficultyType Difficulty { get; set; }
        public int PlayerCount { get; set; }

        /// <summary>
        /// Steam lobby of an accepted invite, joined when the menu has started (0 when there is none)
        /// </summary>
        public ulong ExternalLobbyParams { get; set; }

        public bool SettingsVisibility
        {
            get { return SettingsWindowShower.SettingsPanel.activeSelf; }
            set { SettingsWindowShower.SettingsPanel.SetActive(value); }
        }

        private void Awake()
        {
            if (_instance != null)
            {
                Destroy(gameObject);
                return;
            }

            _instance = this;
            DontDestroyOnLoad(gameObject);

            PlayerShepherd = GetComponent<PlayerShepherd>();
            new CurrentSettings().LoadSettings();

            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        private void OnDestroy()
        {
            if (_instance != this)
            {
                return;
            }

            _instance = null;
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (scene.name == "Menu" && ExternalLobbyParams != 0)
            {
                StartCoroutine(JoinExternalLobby());
            }
        }

        /// <summary>
        /// Goes online as the main menu's online button does, with the network manager set to join the invite's lobby
        /// </summary>
        private IEnumerator JoinExternalLobby()
        {
            // Let the menu start first
            yield return null;

            var lobbyId = ExternalLobbyParams;
            ExternalLobbyParams = 0;

            if (NetworkManager.Instance == null)
            {
                Instantiate(GamesparksPrefab, transform);
            }

            NetworkManager.Instance.SteamLobbyId = lobbyId;
            NetworkManager.Instance.SkipIt = true;

            var menu = GameObject.FindGameObjectWithTag("MenuController").GetComponent<MenuController>();
            menu.MainMenu.ButtonOnlineGame();
        }

        public void OnCloseSettingsButtonClicked()
        {
            SettingsVisibility = false;
        }

        /// <summary>
        /// Fills the shepherd with PlayerCount human players on this machine
        /// </summary>
        public void CreateLocalPlayers()
        {
            PlayerShepherd.Clear();

            for (int i = 0; i < PlayerCount; i++)
            {
                var player = new Player
                {
                    Id = i.ToString(),
                    PeerId = -(i + 1),
                    Name = "Player " + (i + 1),
                    NickName = "Player " + (i + 1),
                    CurrentLocation = BuildingType.Mortengangen,
                    IsHuman = true,
                    Order = i,
                    IsMe = true
                };

                player.Wallet.AddFunds(StartingCash);
                PlayerShepherd.AddPlayer(player);
            }
        }

        /// <summary>
        /// Fills the shepherd with one player per player of the online match
        /// </summary>
        public void CreateOnlinePlayers(List<NetworkPlayer> networkPlayers)
        {
            PlayerShepherd.Clear();

            foreach (var networkPlayer in networkPlayers)
            {
                var player = new Player(networkPlayer, NetworkManager.Instance.MyUserId)
                {
                    CurrentLocation = BuildingType.Mortengangen
                };

                player.Wallet.AddFunds(StartingCash);
                PlayerShepherd.AddPlayer(player);
            }

            PlayerCount = networkPlayers.Count;
        }
    }
}
