/*
 * Reads keyboard and gamepad input for Rewired player 0 once per frame and routes it by two modes
 * that other code sets through SetMenuMode and SetGameMode. Menu mode takes precedence, and game
 * mode is consulted only when no menu is open. When the current player is not local, only pause
 * and, online, emoji navigation are handled. Each frame ends by turning off
 * InputOverlord.MouseEnabled on any stick movement or MoveUp/MoveDown press, which hands control
 * away from the mouse. Start relies on the LevelManager fetched in Awake.
 */
using System;
using Buildings;
using Events;
using Game;
using Level;
using Menus;
using Network;
using Rewired;
using Settings;
using UnityEngine;
using UnityEngine.EventSystems;
using Input = UnityEngine.Input;
using Random = UnityEngine.Random;

namespace Inputs
{
    public class KeyboardController : MonoBehaviour
    {
        /// <summary>
        /// Starts in Comic mode, so the first frames only watch for a button that hides the loading
        /// screen.
        /// </summary>
        private Types.InputGameMode _currentGameMode = Types.InputGameMode.Comic;

        /// <summary>
        /// Per-axis latches for SelectBuildingsUpdate, so that a held direction moves the building
        /// highlight once per press.
        /// </summary>
        private bool _readyToMoveX = true,
            _readyToMoveY = true;

        private BuildingManager _buildingManager;
        private LevelManager _levelManager;
        private InputOverlord _inputManager;

        /// <summary>
        /// Recomputed at the top of every Update. Several modes use it to give focus to a first UI
        /// element when the stick moves and nothing is selected.
        /// </summary>
        private bool _anyAxis;
        /// <summary>
        /// This is a Rewired input player, not a game player.
        /// </summary>
        private Player _playerControls;

        private Types.InputMenuMode _currentMenuMode = Types.InputMenuMode.None;

        private void Awake()
        {
            _playerControls = ReInput.players.GetPlayer(0);
            _levelManager = GetComponent<LevelManager>();
        }

        // Use this for initialization
        private void Start()
        {
            _inputManager = _levelManager.InputOverlord;
            _buildingManager = _levelManager.BuildingManager;
        }

        private void Update()
        {
            Vector2 leftAxis = _playerControls.GetAxis2D(Types.InputKeyTypes.SelectHorizontal, Types.InputKeyTypes.SelectVertical);
            // True when either stick component is nonzero in either direction.
            _anyAxis = leftAxis.x > 0f || leftAxis.x < 0f || leftAxis.y < 0f || leftAxis.y > 0f;

            switch (_currentMenuMode)
            {
                case Types.InputMenuMode.None:
                    // It is another player's turn (or a remote one), so board and building input
                    // is skipped entirely.
                    if (!_levelManager.PlayerManager.CurrentPlayer.IsMe)
                    {
                        if(_playerControls.GetButtonDown(PlayerAction.Pause))
                            _levelManager.InGameMenu.Show();
                        
                        if(GameManager.IsOnline && CurrentSettings.Instance.EnabledOnlineEmojis)
                            EmojiUpdate();
                        
                        break;
                    }
                    
                    switch (_currentGameMode)
                    {
                        case Types.InputGameMode.Board:
                            BoardUpdate();
                            break;
                        case Types.InputGameMode.Building:
                            BuildingUpdate();
                            break;
                        case Types.InputGameMode.Weekend:
                            WeekendUpdate();
                            break;
                        case Types.InputGameMode.Information:
                            InformationUpdate();
                            break;
                        case Types.InputGameMode.Tutorial:
                            TutorialUpdate();
                            break;
                        case Types.InputGameMode.Comic:
                            ComicUpdate();
                            break;
                        case Types.InputGameMode.GameOver:
                            break;
                        default:
                            // A game mode with no handler here throws rather than being ignored.
                            throw new ArgumentOutOfRangeException();
                    }

                    break;
                case Types.InputMenuMode.Menu:
                    MenuUpdate();
                    break;
                case Types.InputMenuMode.Settings:
                    SettingsUpdate();
                    break;
                case Types.InputMenuMode.Loading:
                    break;
                case Types.InputMenuMode.ScoreScreen:
                    ScoreScreenUpdate();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Runs after the mode handlers. Once cleared, MouseEnabled makes the mouse controller
            // hide the cursor until the mouse moves again.
            if (_anyAxis || InputOverlord.GetButtonDown(PlayerAction.MoveDown) ||
                InputOverlord.GetButtonDown(PlayerAction.MoveUp))
                InputOverlord.MouseEnabled = false;
        }

        private void EmojiUpdate()
        {
            var axis = _playerControls.GetAxis2DRaw(Types.InputKeyTypes.SelectHorizontal, Types.InputKeyTypes.SelectVertical);

            // Rounds outward, so any nonzero reading becomes a whole step: 0.2 becomes 1, -0.3
            // becomes -1, and 0 stays 0.
            axis.x = axis.x <= 0f ? Mathf.Floor(axis.x) : Mathf.Ceil(axis.x);
            axis.y = axis.y <= 0f ? Mathf.Floor(axis.y) : Mathf.Ceil(axis.y);

            // Positive directions are tested first, so a diagonal such as up-left counts as next.
            if (axis.y > 0f || axis.x > 0f)
                EmojiCanvas.Instance.SelectNextButton();
            else if (axis.y < 0f || axis.x < 0f)
                EmojiCanvas.Instance.SelectPrevButton();

            if(!_playerControls.GetButtonDown(PlayerAction.Choose))
                return;

            EmojiCanvas.Instance.ClickCurrentButton();
        }
        
        /*
         * Updates when on the board
         */
        private void BoardUpdate()
        {
            // Only one action is taken per frame, in this priority order. Building selection runs
            // only when no other button was pressed.
            if (_playerControls.GetButtonDown(PlayerAction.Pause))
            {
                _levelManager.InGameMenu.Show();
            }
            else if (_playerControls.GetButtonDown(PlayerAction.Log))
            {
                _levelManager.PlayerManager.ShowInformationWindow();
                _levelManager.EventManager.ActionReceiver.ShowPlayerInfo();
            }
            else if (InputOverlord.GetButtonDown(PlayerAction.OpenTutorial))
            {
                ShowTutorial();
            }
            else
            {
                SelectBuildingsUpdate();
            }
        }

        private void InformationUpdate()
        {
            // Either Log or Pause closes the information window, mirroring how BoardUpdate opens
            // it with Log.
            if (!_playerControls.GetButtonDown(PlayerAction.Log) && !_playerControls.GetButtonDown(PlayerAction.Pause))
                return;

            _levelManager.PlayerManager.HideInformationWindow();
            _levelManager.EventManager.ActionReceiver.HidePlayerInfo();
        }

        private void ScoreScreenUpdate()
        {
            // Restores keyboard focus on the end screen when the stick moves and nothing is
            // selected.
            if (_anyAxis && EventSystem.current.currentSelectedGameObject == null)
                _levelManager.EndScreenManager.SetFirstSelectableElement();
        }

        /*
         * Updates when in Building mode, need to check if we go back to Board mode
         */
        private void BuildingUpdate()
        {
            // Does nothing while no building menu is open.
            if (_buildingManager.CurrentOpenBuildingMenu)
            {
                if (InputOverlord.GetButtonDown(PlayerAction.OpenTutorial))
                {
                    ShowTutorial();
                    return;
                }

                if (InputOverlord.GetButtonDown(PlayerAction.MoveDown) ||
                    InputOverlord.GetButtonDown(PlayerAction.MoveUp))
                {
                    // Up/down cycles tabs in work buildings and investments in the Investments
                    // building; other menus ignore these buttons.
                    switch (_buildingManager.CurrentOpenBuildingMenu)
                    {
                        case WorkBuildingTabs _:
                        {
                            var workBuildingTabs = (WorkBuildingTabs) _buildingManager.CurrentOpenBuildingMenu;
                            if (InputOverlord.GetButtonDown(PlayerAction.MoveDown))
                                workBuildingTabs.TabForward();
                            else if (InputOverlord.GetButtonDown(PlayerAction.MoveUp))
                                workBuildingTabs.TabBack();
                            break;
                        }
                        default:
                        {
                            // The cast relies on the Type field being Investments, not on a
                            // runtime type check.
                            if (_buildingManager.CurrentOpenBuildingMenu.Type == Types.BuildingType.Investments)
                            {
                                var investments = (Buildings.Investments) _buildingManager.CurrentOpenBuildingMenu;

                                if (InputOverlord.GetButtonDown(PlayerAction.MoveDown))
                                    investments.NextInvestment();
                                else if (InputOverlord.GetButtonDown(PlayerAction.MoveUp))
                                    investments.PrevInvestment();
                            }

                            break;
                        }
                    }
                }
                else if (_anyAxis && EventSystem.current.currentSelectedGameObject == null)
                {
                    _buildingManager.CurrentOpenBuildingMenu.SelectFirstObject();
                }
                else if (_playerControls.GetButtonDown(PlayerAction.Pause))
                {
                    _buildingManager.CurrentOpenBuildingMenu.Exit();
                }
            }
        }

        private void ComicUpdate()
        {
            // Online, the comic screen is not dismissed from this input.
            if (GameManager.IsOnline)
                return;
            
            // Negative buttons are checked too, so pushing an axis the negative way also hides the
            // loading screen.
            if (_playerControls.GetAnyButton() || _playerControls.GetAnyNegativeButton())
                LoadingScreenHider.Instance.Hide();
        }

        /*
         * Updates when in Weekend Mode, need to check if we go back to Board mode
         */
        private void WeekendUpdate()
        {
            // Pause and Choose both forward to the same weekend action.
            if (_playerControls.GetButtonDown(PlayerAction.Pause) || _playerControls.GetButtonDown(PlayerAction.Choose))
                _levelManager.ActivityManager.OnActionDown();
        }

        private void MenuUpdate()
        {
            // Focus restore and Pause are independent, so both can run in the same frame.
            if (_anyAxis && EventSystem.current.currentSelectedGameObject == null)
            {
                _levelManager.InGameMenu.SelectFirstObject();
            }

            if (_playerControls.GetButtonDown(PlayerAction.Pause))
            {
                _levelManager.HideInGameMenu();
            }
        }

        private void SelectBuildingsUpdate()
        {
            // Current and previous raw axes are rounded outward to -1, 0 or 1, so each frame
            // compares whole directions.
            var leftAxis = _playerControls.GetAxis2DRaw(Types.InputKeyTypes.SelectHorizontal, Types.InputKeyTypes.SelectVertical);

            leftAxis.x = leftAxis.x <= 0f ? Mathf.Floor(leftAxis.x) : Mathf.Ceil(leftAxis.x);
            leftAxis.y = leftAxis.y <= 0f ? Mathf.Floor(leftAxis.y) : Mathf.Ceil(leftAxis.y);

            if (leftAxis.y > 0f || leftAxis.y < 0f || leftAxis.x > 0f || leftAxis.x < 0f)
            {
                var prevAxis = _playerControls.GetAxis2DRawPrev(Types.InputKeyTypes.SelectHorizontal, Types.InputKeyTypes.SelectVertical);

                prevAxis.x = prevAxis.x <= 0f ? Mathf.Floor(prevAxis.x) : Mathf.Ceil(prevAxis.x);
                prevAxis.y = prevAxis.y <= 0f ? Mathf.Floor(prevAxis.y) : Mathf.Ceil(prevAxis.y);

                // A move fires only on the second consecutive frame of a press. On the first frame
                // prev is 0, so the else branch sets the latch. On the next frame prev equals
                // current, so the highlight moves and the latch closes. Later held frames are
                // blocked until a new press resets it. The two axes latch independently, so a
                // diagonal can move once on each.
                if (leftAxis.y > 0f && prevAxis.y >= leftAxis.y)
                {
                    if (_readyToMoveY)
                    {
                        _buildingManager.HighlightBuilding(_buildingManager.GetSelectedSquare().NextBuildingUp);
                    }

                    _readyToMoveY = false;
                }
                else if (leftAxis.y < 0f && prevAxis.y <= leftAxis.y)
                {
                    if (_readyToMoveY)
                    {
                        _buildingManager.HighlightBuilding(_buildingManager.GetSelectedSquare().NextBuildingDown);
                    }

                    _readyToMoveY = false;
                }
                else
                {
                    _readyToMoveY = true;
                }

                if (leftAxis.x < 0f && prevAxis.x <= leftAxis.x)
                {
                    if (_readyToMoveX)
                    {
                        _buildingManager.HighlightBuilding(_buildingManager.GetSelectedSquare().NextBuildingLeft);
                    }

                    _readyToMoveX = false;
                }
                else if (leftAxis.x > 0f && prevAxis.x >= leftAxis.x)
                {
                    if (_readyToMoveX)
                    {
                        _buildingManager.HighlightBuilding(_buildingManager.GetSelectedSquare().NextBuildingRight);
                    }

                    _readyToMoveX = false;
                }
                else
                {
                    _readyToMoveX = true;
                }
            }

            // Choose starts movement toward the highlighted building and does nothing when no
            // building is highlighted.
            if (_playerControls.GetButtonDown(PlayerAction.Choose))
            {
                if (_buildingManager.CurrentSelectedBuilding == null)
                    return;
                
                EventManager.Instance.PlayerMoving(_buildingManager.CurrentSelectedBuilding.Type);
            }
        }

        private void SettingsUpdate()
        {
            if (_anyAxis && EventSystem.current.currentSelectedGameObject == null)
            {
                _levelManager.Game.SettingsWindowShower.SetFirstSelectedObjectInSettings();
            }

            if (_playerControls.GetButtonDown(PlayerAction.Pause))
            {
                // Shows the in-game menu before closing settings, so Pause from settings returns
                // to the menu rather than to the board.
                _levelManager.InGameMenu.Show();
                _levelManager.Game.OnCloseSettingsButtonClicked();
            }
        }

        private void TutorialUpdate()
        {
            // Any button closes the tutorial and restores the game mode that was active before it.
            // The tutorial is chosen by the open building's type, or InformationBooth when no
            // building is open.
            if (_playerControls.GetAnyButtonDown())
            {
                var building = _levelManager.BuildingManager.CurrentOpenBuildingMenu;
                _levelManager.TutorialManager.ToggleTutorial(
                    building == null ? Types.BuildingType.InformationBooth : building.Type, false);
                _levelManager.InputOverlord.RevertToPreviousGameMode();
            }
        }

        /// <summary>
        /// Switches the input mode to Tutorial before opening the tutorial, so the next Update
        /// routes to TutorialUpdate. The tutorial is chosen the same way TutorialUpdate chooses it
        /// when closing.
        /// </summary>
        public void ShowTutorial()
        {
            var building = _levelManager.BuildingManager.CurrentOpenBuildingMenu;
            _inputManager.SetGameMode(Types.InputGameMode.Tutorial);
            _levelManager.TutorialManager.ToggleTutorial(
                building == null ? Types.BuildingType.InformationBooth : building.Type, true);
        }

        /// <summary>
        /// Takes effect on the next Update; nothing is reset here.
        /// </summary>
        public void SetGameMode(Types.InputGameMode gameMode)
        {
            _currentGameMode = gameMode;
        }

        public void SetMenuMode(Types.InputMenuMode menuMode)
        {
            _currentMenuMode = menuMode;
        }
    }
}
