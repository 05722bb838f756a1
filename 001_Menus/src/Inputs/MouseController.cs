/*
 * Handles mouse input for the same menu and game modes as the keyboard controller. Update
 * dispatches clicks only when no menu is open and the current player is local. FixedUpdate samples
 * the pointer, drives building highlighting on the board, and re-enables the mouse when it moves.
 * InputOverlord.MouseEnabled is shared with the keyboard controller: keyboard input clears it,
 * mouse movement sets it, and while it is cleared the cursor is hidden. On the board, a coroutine
 * hides the cursor and disables the mouse after a stretch without movement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Buildings;
using Events;
using Level;
using Maps;
using Network;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Input = UnityEngine.Input;

namespace Inputs
{
    public class MouseController : MonoBehaviour
    {
        /// <summary>
        /// Delay in seconds before an idle cursor is hidden.
        /// </summary>
        private const float CursorHideTime = 10f;

        private Types.InputGameMode _currentGameMode = Types.InputGameMode.Comic;

        [SerializeField] private GraphicRaycaster _buildingMenuRaycaster;
        [SerializeField] private GraphicRaycaster _avatarWidgetRaycaster;
        [SerializeField] private GraphicRaycaster _nonPlayerOverlayRaycaster;

        /// <summary>
        /// True when no hide coroutine is pending, so a new one may start. HideMouse clears it as
        /// it starts.
        /// </summary>
        private bool _mouseTimer = true;
        private Coroutine _hideMouseCoroutine;

        private PointerEventData _pointerEventData;

        private Vector3 _lastMousePosition;
        /// <summary>
        /// The transform under the pointer at the last board hover. Hover compares against it to
        /// act only on change, and board clicks read it to find a Peep. SetGameMode clears it.
        /// </summary>
        private Transform _lastObject;
        private Player _playerControls;
        private Camera _mainCamera;
        private EventSystem _eventSystem;

        private LevelManager _levelManager;
        private InputOverlord _inputManager;
        /// <summary>
        /// Sampled in FixedUpdate and compared with _lastMousePosition to detect movement between
        /// fixed steps.
        /// </summary>
        private Vector3 _currentMousePosition;
        private Types.InputMenuMode _currentMenuMode;

        private void Awake()
        {
            _playerControls = ReInput.players.GetPlayer(0);
            _mainCamera = Camera.main;
            _eventSystem = EventSystem.current;
            _levelManager = GetComponent<LevelManager>();
        }

        // Use this for initialization
        private void Start()
        {
            _inputManager = _levelManager.InputOverlord;
        }

        // Update is called once per frame
        private void Update()
        {
            if (_currentMenuMode == Types.InputMenuMode.None && _levelManager.PlayerManager.CurrentPlayer.IsMe)
            {
                switch (_currentGameMode)
                {
                    // These modes take no mouse clicks. Unlike the keyboard controller, an unknown
                    // mode is only logged, not thrown.
                    case Types.InputGameMode.Tutorial:
                    case Types.InputGameMode.Comic:
                    case Types.InputGameMode.GameOver:
                        break;
                    case Types.InputGameMode.Board:
                        MouseBoardClickUpdate();
                        break;
                    case Types.InputGameMode.Building:
                        MouseBuildingClickUpdate();
                        break;
                    case Types.InputGameMode.Weekend:
                        MouseWeekendClickUpdate();
                        break;
                    case Types.InputGameMode.Information:
                        MouseInformationClickUpdate();
                        break;
                    default:
                        Debug.LogError("Unknown mouse mode " + _currentGameMode + " received in MouseController");
                        break;
                }
            }

            // Keeps the cursor hidden for as long as keyboard or gamepad input has control.
            if (!InputOverlord.MouseEnabled && Cursor.visible)
                Cursor.visible = false;
        }

        private void FixedUpdate()
        {
            _currentMousePosition = Input.mousePosition;

            // Hover highlighting runs before _lastMousePosition is updated, so its idle check
            // compares against the previous fixed step.
            if (_currentGameMode == Types.InputGameMode.Board && _levelManager.PlayerManager.CurrentPlayer.IsMe &&
                _currentMenuMode == Types.InputMenuMode.None)
                MouseBoardHoverUpdate();

            // Any pointer movement takes control back from the keyboard: the cursor is shown and
            // the emoji selection is cleared.
            if (!InputOverlord.MouseEnabled && _lastMousePosition != _currentMousePosition)
            {
                Cursor.visible = true;
                InputOverlord.MouseEnabled = true;
                EmojiCanvas.Instance.SetCurrentSelected(null);
            }

            // Movement cancels a pending hide timer.
            if (!_mouseTimer && _lastMousePosition != _currentMousePosition)
            {
                StopCoroutine(_hideMouseCoroutine);
                _mouseTimer = true;
            }

            _lastMousePosition = _currentMousePosition;
        }

        private void MouseWeekendClickUpdate()
        {
            // Either the hover button or the cancel button triggers the weekend action.
            if (_playerControls.GetButtonDown(PlayerAction.HoverEvent) ||
                _playerControls.GetButtonDown(Types.InputKeyTypes.CancelMouseAction))
                _levelManager.ActivityManager.OnActionDown();
        }

        public void SetGameMode(Types.InputGameMode gameMode)
        {
            _currentGameMode = gameMode;
            // Clearing the hovered object makes the next hover highlight again, even if the
            // pointer has not moved.
            _lastObject = null;
        }

        public void SetMenuMode(Types.InputMenuMode menuMode)
        {
            _currentMenuMode = menuMode;
        }

        /*
         * Mouse clicking when in Building mode
         */
        private void MouseBuildingClickUpdate()
        {
            if (!_levelManager.BuildingManager.CurrentOpenBuildingMenu)
                return;
            
            // Cancel is checked only on frames where the hover button was not pressed.
            if (_playerControls.GetButtonDown(PlayerAction.HoverEvent))
            {
                var raycastResults = GetRaycastResults(_buildingMenuRaycaster);

                if (raycastResults.Count > 0)
                {
                    // Only the first raycast result is considered.
                    var resultObject = raycastResults[0].gameObject;

                    if (resultObject.CompareTag("TalkBubble"))
                    {
                        // Clicking a talk bubble hides it and consumes the click.
                        resultObject.SetActive(false);
                        return;
                    }

                    // The easter egg responds only when the current player lives in the
                    // FancyApartment.
                    if (resultObject.CompareTag("FancyApartmentEasterEgg") &&
                        _levelManager.PlayerManager.CurrentPlayer.CurrentApartment.BuildingType ==
                        Types.BuildingType.FancyApartment)
                    {
                        _levelManager.BuildingManager.ShowEasterEgg(Types.BuildingType.FancyApartment);
                        return;
                    }
                }
            }
            else if (_playerControls.GetButtonDown(Types.InputKeyTypes.CancelMouseAction))
            {
                _levelManager.BuildingManager.CurrentOpenBuildingMenu.Exit();
            }
        }

        /*
         * Mouse clicking when on the board
         * Need to check that we are not clicking the avatar widget
         * Then fire off the moving event
         */
        private void MouseBoardClickUpdate()
        {
            if (_playerControls.GetButtonDown(PlayerAction.HoverEvent))
            {
                var raycastResults = GetRaycastResults(_avatarWidgetRaycaster);

                // A click on UI acts only on the avatar widget; clicks on other widgets do
                // nothing. A click on no UI moves the player to the highlighted building, if there
                // is one.
                if (raycastResults.Count > 0)
                {
                    var resultObject = raycastResults[0].gameObject;

                    if (resultObject.CompareTag("AvatarWidget"))
                    {
                        _levelManager.PlayerManager.ShowInformationWindow();
                        _levelManager.EventManager.ActionReceiver.ShowPlayerInfo();
                    }
                }
                else
                {
                    if (_levelManager.BuildingManager.CurrentSelectedBuilding != null)
                    {
                        var square = _levelManager.BuildingManager.CurrentSelectedBuilding;
                        EventManager.Instance.PlayerMoving(square.Type);
                    }
                }

                // Runs independently of the branches above. _lastObject comes from the hover pass
                // in FixedUpdate.
                if (_lastObject != null && _lastObject.CompareTag("Peep"))
                {
                    _lastObject.GetComponentInParent<Peep>().Kill();
                }
            }
        }

        /*
         * Mouse hovering when on the board
         * Need to check if we are hovering on a building
         */
        private void MouseBoardHoverUpdate()
        {
            if (InputOverlord.MouseEnabled)
            {
                // A zero-direction 2D raycast tests only the collider under the pointer's world
                // point.
                var hit = Physics2D.Raycast(_mainCamera.ScreenToWorldPoint(_currentMousePosition), Vector2.zero);

                Transform tObject = null;

                if (hit.collider != null)
                {
                    tObject = hit.transform;

                    // Acts only when the hovered object changes. A building is highlighted; any
                    // other collider clears the selection.
                    if (_lastObject != tObject)
                    {
                        if (tObject.CompareTag("Building"))
                        {
                            _levelManager.BuildingManager.HighlightBuilding(tObject.GetComponent<BuildingSquare>());
                        }
                        else
                        {
                            _inputManager.DeselectCurrentObject(Types.InputGameMode.Board);
                        }
                    }
                }
                else
                {
                    // With nothing under the pointer, the selection is cleared on every fixed
                    // step, not only on change.
                    _inputManager.DeselectCurrentObject(Types.InputGameMode.Board);
                }

                _lastObject = tObject;

                // Starts the hide timer when the pointer did not move since the last step and no
                // timer is pending. HideMouse clears _mouseTimer before its first yield, so a
                // second coroutine cannot start.
                if (_lastMousePosition == _currentMousePosition && _mouseTimer)
                    _hideMouseCoroutine = StartCoroutine(HideMouse());
            }
        }

        /*
         * Mouse clicking when on information mode
         * need to return to board mode when clicked
         */
        private void MouseInformationClickUpdate()
        {
            if (!_playerControls.GetButtonDown(PlayerAction.HoverEvent) &&
                !_playerControls.GetButtonDown(Types.InputKeyTypes.CancelMouseAction))
                return;

            _levelManager.PlayerManager.HideInformationWindow();
            _levelManager.EventManager.ActionReceiver.HidePlayerInfo();
        }

        private List<RaycastResult> GetRaycastResults(GraphicRaycaster raycaster)
        {
            // Builds a fresh pointer event at the current mouse position and returns a new list on
            // each call.
            _pointerEventData = new PointerEventData(_eventSystem) {position = Input.mousePosition};

            var results = new List<RaycastResult>();

            raycaster.Raycast(_pointerEventData, results);

            return results;
        }

        private IEnumerator HideMouse()
        {
            _mouseTimer = false;

            yield return new WaitForSeconds(CursorHideTime);

            // The cursor is hidden and the mouse disabled until movement is seen again in
            // FixedUpdate.
            Cursor.visible = false;
            _mouseTimer = true;
            InputOverlord.MouseEnabled = false;
        }

        /// <summary>
        /// Infinity never equals a real position, so the next FixedUpdate treats the mouse as
        /// moved: it re-enables the mouse and cancels any pending hide.
        /// </summary>
        public void ResetCursorState() => _lastMousePosition = Vector3.positiveInfinity;

        private void OnDestroy()
        {
            // Ensures the cursor is visible again once this controller is gone.
            Cursor.visible = true;
        }
    }
}
