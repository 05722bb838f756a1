/*
 * Acts as the hub of a level scene. In Awake it finds the GameManager and TutorialManager by tag
 * and registers itself with them, and with the network manager when online. It also collects the
 * sibling manager components on its own GameObject and creates the plain-class managers. All of
 * these are exposed through read-only properties, which other level scripts use to reach each
 * other. Start begins AI playback in AI games and logs the screen view. The remaining methods
 * route in-game menu opening and closing and delegate winner checks to Difficulty.
 */
using System.Collections.Generic;
using Activities;
using AI;
using Buildings;
using Educations;
using Events;
using Game;
using Inputs;
using Investments;
using Items;
using Jobs;
using Maps;
using Menus;
using Network;
using Players;
using Saves;
using Tutorial;
using Types;
using UnityEngine;

namespace Level
{
    public class LevelManager : MonoBehaviour
    {
        public LoadingScreenHider LoadingScreenHider;
        public InGameMenu InGameMenu;

        /// <summary>
        /// When set from code, Start skips AI playback even in an AI game.
        /// </summary>
        [HideInInspector] public bool IsTestingAi;
        public GameManager Game { get; private set; }
        public PlayerManager PlayerManager { get; private set; }
        public BuildingManager BuildingManager { get; private set; }
        public EducationManager EducationManager { get; private set; }
        public JobManager JobManager { get; private set; }
        public EventManager EventManager { get; private set; }
        public ActivityManager ActivityManager { get; private set; }
        public MapManager MapManager { get; private set; }
        public ItemManager ItemManager { get; private set; }
        public InvestmentManager InvestmentManager { get; private set; }
        public WeekManager WeekManager { get; private set; }
        public AnimationManager AnimationManager { get; private set; }
        public CrimeManager CrimeManager { get; private set; }
        public AiRecorder AiRecorder { get; private set; }
        public AiDirector AiDirector { get; private set; }
        public Difficulty Difficulty { get; private set; }
        public SaveGameManager SaveGameManager { get; private set; }
        public TutorialManager TutorialManager { get; private set; }
        public EndScreenManager EndScreenManager { get; private set; }
        public InputOverlord InputOverlord { get; private set; }

        private void Awake()
        {
            // Requires an object tagged Game. Setting Game.LevelManager gives the GameManager a
            // reference back to this level.
            Game = GameObject.FindGameObjectWithTag("Game").GetComponent<GameManager>();
            Game.LevelManager = this;

            if (GameManager.IsOnline)
            {
                // Online only: both NetworkManager and its Realtime part receive this reference.
                NetworkManager.Instance.LevelManager = this;
                NetworkManager.Instance.Realtime.LevelManager = this;
            }

            TutorialManager = GameObject.FindGameObjectWithTag("Tutorial").GetComponent<TutorialManager>();
            TutorialManager.Manager = this;
            // GetComponent looks only on this GameObject, so each of these managers must sit on
            // the same object, or its property stays null.
            PlayerManager = GetComponent<PlayerManager>();
            BuildingManager = GetComponent<BuildingManager>();
            EducationManager = GetComponent<EducationManager>();
            JobManager = GetComponent<JobManager>();
            EventManager = GetComponent<EventManager>();
            ActivityManager = GetComponent<ActivityManager>();
            MapManager = GetComponent<MapManager>();
            ItemManager = GetComponent<ItemManager>();
            InvestmentManager = GetComponent<InvestmentManager>();
            WeekManager = GetComponent<WeekManager>();
            AnimationManager = GetComponent<AnimationManager>();
            InputOverlord = GetComponent<InputOverlord>();
            AiRecorder = GetComponent<AiRecorder>();
            AiDirector = GetComponent<AiDirector>();

            // new Classes
            Difficulty = new Difficulty();
            // These are plain classes created with new, unlike the component-based managers above.
            SaveGameManager = new SaveGameManager();
            CrimeManager = new CrimeManager();
            EndScreenManager = GetComponent<EndScreenManager>();

            // CrimeManager.OnWeekStarted dereferences this link, so it must be set before the
            // first week starts.
            CrimeManager.LevelManager = this;
        }

        // Start is called before the first frame update
        private void Start()
        {
            if (Game.IsAiGame && !IsTestingAi)
            {
                // Takes the first non-human player. If there is none, null is passed to the
                // AiDirector.
                Player cpuPlayer = null;
                foreach (var player in Game.PlayerShepherd.GetPlayers())
                {
                    if (!player.IsHuman)
                    {
                        cpuPlayer = player;
                        break;
                    }
                }

                // The AiDirector component is switched on here, right before its recording is
                // loaded for the game's difficulty.
                AiDirector.enabled = true;
                AiDirector.LoadRecordingAndPlay(cpuPlayer, Game.Difficulty);
            }
            
            // The screen name tells multiplayer games apart from local ones.
            if (GameManager.IsOnline)
                Game.GA4.LogScreen("Multiplayer Game");
            else
                Game.GA4.LogScreen("Game");
        }


        public void ShowInGameMenu()
        {
            // The input mode is switched to the menu before the menu is shown.
            InputOverlord.SetMenuMode(InputMenuMode.InGame);
            InGameMenu.Show();
        }

        public void HideInGameMenu()
        {
            // Closing backs out one layer at a time: the quit confirmation first, then settings,
            // returning to the menu, and only then the menu itself.
            if (InGameMenu.QuitConfirmation.activeSelf)
            {
                InGameMenu.ConfirmationNo();
                return;
            }

            if (Game.SettingsVisibility)
            {
                Game.OnCloseSettingsButtonClicked();
                InGameMenu.Show();
            }
            else
            {
                InGameMenu.Hide();
            }
        }

        public Players.Player CheckForWinner(List<Players.Player> players)
        {
            // Uses the difficulty chosen in the GameManager. The result is returned as is, with no
            // checks of its own.
            return Difficulty.CheckForVictory(players, Game.Difficulty);
        }
    }
}
