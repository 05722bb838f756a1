/*
 * Routes player input modes for the game. A single instance caches the level, mouse and keyboard
 * controllers. Every game-mode or menu-mode change is stored, the previous one is kept, and the
 * new mode is forwarded to both controllers. Whether the UI event system sends navigation events
 * depends on the current player's IsMe flag and on whether a menu is open, so an open menu stays
 * navigable even on another player's turn. The WithDelay variants wait TransitionDelay seconds in
 * a coroutine before applying a mode, and button reads go through the Rewired player fetched in
 * Start.
 */
using System.Collections;
using Menus;
using Types;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Level;
using Players;
using Rewired;
using Rewired.Integration.UnityUI;

namespace Inputs
{
    /// <summary>
    /// Monitors and handles player input across the game
    /// </summary>
	public class InputOverlord : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance to wake; any later instance destroys its own game object
        /// instead.
        /// </summary>
        public static InputOverlord Instance;

        /// <summary>
        /// Seconds the WithDelay methods wait before applying a mode.
        /// </summary>
        public const float TransitionDelay = 0.2f;

        public InGameMenuButton InGameMenuButton;

        [SerializeField]
        private Image _tutorialButton;

        public EventSystem EventSystem;

        public RewiredStandaloneInputModule RewiredInputModule;
        
        /// <summary>
        /// Static so GetButtonDown can read it without an instance; it is assigned only in Start,
        /// so reads before Start has run find it null.
        /// </summary>
        private static Rewired.Player _playerControls;


        private MouseController _mouseController;
        private KeyboardController _keyboardController;
        private InputGameMode _currentGameMode = InputGameMode.None;

        /// <summary>
        /// Holds only one step of history: RevertToPreviousGameMode restores it, and a second
        /// revert goes back to the mode that was just left.
        /// </summary>
        private InputGameMode _previousGameMode;

        private InputMenuMode _previousMenuMode;
        private InputMenuMode _currentMenuMode;

        private LevelManager _levelManager;

        private Text _menuButtonText;
        private Color _menuButtonTextColor;

        public static bool MouseEnabled = true;

        private void Awake()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
                // Returning here keeps the duplicate from overwriting Instance or caching its own
                // components.
                return;
            }

            Instance = this;

            _levelManager = GetComponent<LevelManager>();
            _mouseController = GetComponent<MouseController>();
            _keyboardController = GetComponent<KeyboardController>();
            // Requires InGameMenuButton to be assigned and to have a Text child.
            _menuButtonText = InGameMenuButton.GetComponentInChildren<Text>();
            _menuButtonTextColor = _menuButtonText.color;
        }

        // Use this for initialization
        private void Start()
        {
            // Player 0 is the only Rewired player read here; setting menu mode None also settles
            // navigation for whoever the current player is.
            _playerControls = ReInput.players.GetPlayer(0);
            SetMenuMode(InputMenuMode.None);
        }

        public void NewPlayerStarted(Players.Player player)
        {
            Debug.Log("is me: " + player.IsMe);
            
            // The local player gets navigation; for another player it is switched off only while
            // no menu is open, so an open menu remains usable.
            if (player.IsMe)
            {
                AllowInputs(true);
            }
            else if (_currentMenuMode == InputMenuMode.None)
            {
                AllowInputs(false);
            }
        }

        public void SetGameMode(InputGameMode gameMode)
        {
            // Modes change only on the local player's turn; otherwise the call is ignored and
            // neither the current nor the previous mode moves.
            if (!_levelManager.PlayerManager.CurrentPlayer.IsMe)
            {
                return;
            }
            
            // Clearing the selection on a real change keeps an object chosen under the old mode
            // from staying selected; re-setting the same mode keeps it.
            if (gameMode != _currentGameMode)
            {
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
            }

            // Previous is recorded even when the mode is unchanged, so setting the same mode twice
            // makes previous equal to current.
            _previousGameMode = _currentGameMode;
            _currentGameMode = gameMode;

            _keyboardController.SetGameMode(gameMode);
            _mouseController.SetGameMode(gameMode);
        }

        public void SetMenuMode(InputMenuMode menuMode)
        {
            // Any open menu turns navigation on; returning to None turns it off only when the
            // current player is not local, and otherwise leaves it as it was.
            if (menuMode != InputMenuMode.None)
            {
                AllowInputs(true);
            }
            else if (!_levelManager.PlayerManager.CurrentPlayer.IsMe)
            {
                AllowInputs(false);
            }

            _previousMenuMode = _currentMenuMode;
            _currentMenuMode = menuMode;

            _keyboardController.SetMenuMode(menuMode);
            _mouseController.SetMenuMode(menuMode);
        }

        public void AllowInputs(bool value)
        {
            EventSystem.sendNavigationEvents = value;
        }

        public static bool GetButtonDown(int key)
        {
            return _playerControls.GetButtonDown(key);
        }

        public void SetSelectedGameObject(GameObject go)
        {
            Players.Player currentPlayer = _levelManager.PlayerManager.CurrentPlayer;
            // Explicit selection happens only when mouse input is off and the current player is a
            // local human; with the mouse on, the pointer drives selection and this call does
            // nothing.
            if (!MouseEnabled && currentPlayer.IsMe && currentPlayer.IsHuman)
            {
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(go);
            }
        }

        public InputGameMode GetGameMode()
        {
            return _currentGameMode;
        }

        public InputMenuMode GetMenuMode()
        {
            return _currentMenuMode;
        }

        public void DeselectCurrentObject(InputGameMode gameMode)
        {
            // PlayerTurn and PostRoll have nothing to deselect; any mode not listed, including
            // None, throws.
            switch (gameMode)
            {
                case InputGameMode.HighlightedBuilding:
                    _levelManager.BuildingManager.DeHighlightBuildings();
                    break;
                case InputGameMode.BuildingMenu:
                    SetSelectedGameObject(null);
                    break;
                case InputGameMode.PlayerTurn:
                case InputGameMode.PostRoll:
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(gameMode), gameMode, null);
            }
        }

        public void SelectHighestPriorityObject(InputGameMode gameMode)
        {
            // Mirrors DeselectCurrentObject: it highlights the last building or selects the first
            // object of the open building menu, the same two modes are no-ops, and other values
            // throw.
            switch (gameMode)
            {
                case InputGameMode.HighlightedBuilding:
                    _levelManager.BuildingManager.HighLightLastBuilding();
                    break;
                case InputGameMode.BuildingMenu:
                    _levelManager.BuildingManager.CurrentOpenBuildingMenu.SelectFirstObject();
                    break;
                case InputGameMode.PlayerTurn:
                case InputGameMode.PostRoll:
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(gameMode), gameMode, null);
            }
        }

        public void RevertToPreviousGameMode()
        {
            // Goes through SetGameMode, so it is ignored when the current player is not local, and
            // it overwrites _previousGameMode with the mode being left.
            SetGameMode(_previousGameMode);
        }

        public void SetGameModeWithDelay(InputGameMode gameMode)
        {
            // Each call starts its own coroutine, so two quick calls both apply, in order, 0.2 s
            // after each call.
            StartCoroutine(SetGameModeWithDelayCoroutine(gameMode));
        }

        private IEnumerator SetGameModeWithDelayCoroutine(InputGameMode gameMode)
        {
            yield return new WaitForSeconds(TransitionDelay);
            SetGameMode(gameMode);
        }

        public void SetMenuModeWithDelay(InputMenuMode menuMode)
        {
            StartCoroutine(SetMenuModeWithDelayCoroutine(menuMode));
        }
        
        private IEnumerator SetMenuModeWithDelayCoroutine(InputMenuMode menuMode)
        {
            yield return new WaitForSeconds(TransitionDelay);
            SetMenuMode(menuMode);
        }

    }
}
