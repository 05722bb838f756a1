/*
 * Owns the menu screens and a stack of IGameMenu whose top is the current screen. Awake finds the
 * GameManager by the Game tag, gives each GameMenu this controller as Menu and takes Rewired
 * player 0. Start pushes the main menu. SwitchMenu asks the top menu to animate out toward the new
 * one and then pushes it. GoBackInMenu pops the top and animates it out toward the menu beneath.
 * Each frame, stick input with nothing selected reselects a first item unless a transition is
 * running. Cancel closes settings if they are open, otherwise it forwards to the top menu's back
 * handler.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;
using System.Collections.Generic;

using Players;
using UnityEngine.Analytics;

using Types;
using Game;
using Network.Menus;
using Sirenix.OdinInspector;

namespace Menus
{
    public class MenuController : MonoBehaviour
    {
        [Required]
        [SerializeField] private MainMenu _mainMenu;
        
        [Required]
        [SerializeField] private PlayerSelection _selectPlayers;

        [Required]
        [SerializeField] private AvatarSelection _selectAvatar;

        [Required]
        [SerializeField] private DifficultySelection _selectDifficulty;

        [Required]
        [SerializeField] private ChallengeCpu _challengeCpu;

        [Required]
        [SerializeField] private LoadingScreen _loadingScreen;

        [Required]
        [SerializeField] private GameObject _animationGuard;

        public NetworkMenuSystem NetworkMenu;

        /// <summary>
        /// Top is the visible menu; the main menu stays at the bottom because its back handler does
        /// nothing.
        /// </summary>
        private Stack<IGameMenu> _menuStack;

        private GameManager _gameManager;
        private Rewired.Player _playerControls;

        /// <summary>
        /// Action ids from InputKeyTypes used with the Rewired player below.
        /// </summary>
        private const int CancelAction = InputKeyTypes.CancelAction;
        private const int HorizontalAction = InputKeyTypes.SelectHorizontal;
        private const int VerticalAction = InputKeyTypes.SelectVertical;

        public GameManager Game { get { return _gameManager; } }
        public MainMenu MainMenu { get { return _mainMenu; } }

        /// <summary>
        /// Set and cleared by GameMenu's guard methods; Update reads it to skip reselection during
        /// transitions.
        /// </summary>
        public bool IsAnimating;
        
        private void Awake()
        {
            _gameManager = GameObject.FindGameObjectWithTag("Game").GetComponent<GameManager>();

            _mainMenu.Menu = this;
            _selectPlayers.Menu = this;
            _selectAvatar.Menu = this;
            _selectDifficulty.Menu = this;
            _challengeCpu.Menu = this;

            _playerControls = ReInput.players.GetPlayer(0);
        }

        private void Start()
        {

            _mainMenu.gameObject.SetActive(true);

            // Created in Start, which Unity runs before this component's first Update.
            _menuStack = new Stack<IGameMenu>(5);
            _menuStack.Push(_mainMenu);

            ShowAnimationGuard(false);

            if (Game.GA4 != null)
                Game.GA4.LogScreen("Menu");
        }

        private void Update()
        {
            Vector2 stickInput = _playerControls.GetAxis2D(HorizontalAction, VerticalAction);
            if (stickInput.x != 0 || stickInput.y != 0)
            {
                if (EventSystem.current.currentSelectedGameObject == null && !IsAnimating)
                {
                    // An open settings window takes precedence over the menu stack for focus.
                    if (_gameManager.SettingsVisibility)
                    {
                        _gameManager.SettingsWindowShower.SetFirstSelectedObjectInSettings();
                    }
                    else
                    {
                        (_menuStack.Peek() as GameMenu)?.SetFirstSelectedItem();
                    }
                }
            }

            if (_playerControls.GetButtonDown(CancelAction))
            {
                // Cancel with settings open hides them and restores the main menu's panels rather
                // than going back in the stack.
                if (_gameManager.SettingsVisibility)
                {
                    _gameManager.SettingsVisibility = false;
                    _mainMenu.OnSettingsWindowClosed();
                }
                else
                {
                    _menuStack.Peek().OnBackButtonClicked();
                }
            }
        }
        /// <summary>
        /// Get back to previous menu screen
        /// </summary>
        public void GoBackInMenu()
        {
            // Pop runs first, so Peek returns the menu beneath, which is the one to return to.
            _menuStack.Pop().AnimateOutBack(_menuStack.Peek());
        }
        /// <summary>
        /// Switch to another menu screen
        /// </summary>
        /// <param name="newMenuType">Menu Type</param>
        public void SwitchMenu(GameMenuType newMenuType)
        {
            IGameMenu menu = null;
            switch (newMenuType)
            {
                case GameMenuType.MainMenu:
                    menu = _mainMenu;
                    break;

                case GameMenuType.PlayerSelection:
                    menu = _selectPlayers;
                    break;

                case GameMenuType.AvatarSelection:
                    menu = _selectAvatar;
                    break;

                case GameMenuType.DifficultySelection:
                    menu = _selectDifficulty;
                    break;

                case GameMenuType.LoadingScreen:
                    menu = _loadingScreen;
                    break;

                case GameMenuType.ChallengeCpu:
                    menu = _challengeCpu;
                    break;
            }


            // The old top animates out before the push, so Peek still returns it here; an
            // unmatched type leaves menu null.
            _menuStack.Peek().AnimateOut(menu);
            _menuStack.Push(menu);
        }

        /// <summary>
        /// Selects the first interactable Button in hierarchy order; if none is interactable, the
        /// selection is left as it is.
        /// </summary>
        public void SelectFirstButtonInParent(GameObject parent)
        {
            Button[] buttons = parent.GetComponentsInChildren<Button>();
            for (int i = 0; i < buttons.Length; i++)
            {
                if (buttons[i].interactable)
                {
                    EventSystem.current.SetSelectedGameObject(buttons[i].gameObject);
                    break;
                }
            }
        }

        private void SendAnalyics()
        {
            List<Players.Player> players = Game.PlayerShepherd.GetPlayers();
            // Fixed at four slots for the four event fields; slots past PlayerCount keep default
            // values.
            PlayerAnalyticsInfo[] playerInfo = new PlayerAnalyticsInfo[4];


            for (int i = 0; i < Game.PlayerCount; i++)
            {
                Players.Player p = players[i];

                playerInfo[i].Index = 0;
                playerInfo[i].Name = p.Name;
                playerInfo[i].NickName = p.NickName;
                playerInfo[i].Avatar = p.AvatarType;
            }

            var result = Analytics.CustomEvent("main_menu_selections", new Dictionary<string, object>
            {
                { "player_count", Game.PlayerCount },
                { "is_online", GameManager.IsOnline},
                { "difficulty", Game.Difficulty },
                { "player1_info", playerInfo[0]},
                { "player2_info", playerInfo[1] },
                { "player3_info", playerInfo[2] },
                { "player4_info", playerInfo[3] },
            });

            // Anything other than Ok from the analytics call is only logged as a warning.
            if (result != AnalyticsResult.Ok)
                Debug.LogWarning("Analytics error: " + result);
        }

        public void SetDifficulty(DifficultyType difficulty)
        {
            _gameManager.Difficulty = difficulty;
        }

        public void ShowSettingsMenu()
        {
            _gameManager.SettingsVisibility = true;
        }

        public void ShowAnimationGuard(bool value)
        {
            _animationGuard.SetActive(value);
        }
    }
}
