/*
 * Puts UI focus back on the network menu that is showing when the player pushes a navigation
 * direction while nothing is selected. Awake finds the GameManager on the object tagged "Game" and
 * takes Rewired player 0. Update then reads that player's two selection axes every frame.
 * CurrentMenu decides whose FirstSelectedObject is handed to the EventSystem.
 */
using System;
using Game;
using Menus;
using Rewired;
using Types;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Network.Menus
{
    public class NetworkMenuSystem : MonoBehaviour
    {
        public MenuController   MenuController;
        public HostJoinMenu     HostJoinMenu;
        public HostOptionsMenu  HostOptionsMenu;
        public LobbyMenu        LobbyMenu;
        public GameBrowserMenu  GameBrowserMenu;
        public DisplayStatusMenu DisplayStatusMenu;
        public GameManager      Game;

        public NetworkMenuType  CurrentMenu = NetworkMenuType.Hidden;

        private Player          _playerControls;
        
        private void Awake() {
            // The scene must contain an object tagged "Game" that has a GameManager; if there is
            // none, FindGameObjectWithTag returns null and this line throws.
            Game            = GameObject.FindGameObjectWithTag("Game").GetComponent<GameManager>();
            _playerControls = ReInput.players.GetPlayer(0);
        }

        private void Update() {
            Vector2 axis = _playerControls.GetAxis2D(InputKeyTypes.SelectHorizontal, InputKeyTypes.SelectVertical);
            // Only exact zero on both axes counts as no input, so even a slight deflection goes on
            // to the focus check.
            if (axis.x == 0f && axis.y == 0f) return;

            // Focus is set only when the EventSystem has no current selection, so an existing
            // selection is never moved.
            if (EventSystem.current.currentSelectedGameObject == null) {
                switch (CurrentMenu) {
                    // Hidden means no network menu is shown, so there is nothing to select.
                    case NetworkMenuType.Hidden:
                        break;
                    case NetworkMenuType.GameBrowser:
                        EventSystem.current.SetSelectedGameObject(GameBrowserMenu.FirstSelectedObject);
                        break;
                    case NetworkMenuType.HostOptions:
                        EventSystem.current.SetSelectedGameObject(HostOptionsMenu.FirstSelectedObject);
                        break;
                    case NetworkMenuType.HostJoin:
                        EventSystem.current.SetSelectedGameObject(HostJoinMenu.FirstSelectedObject);
                        break;
                    case NetworkMenuType.Lobby:
                        EventSystem.current.SetSelectedGameObject(LobbyMenu.FirstSelectedObject);
                        break;
                    case NetworkMenuType.DisplayStatus:
                        EventSystem.current.SetSelectedGameObject(DisplayStatusMenu.FirstSelectedObject);
                        break;
                    default:
                        // Any NetworkMenuType value without a case here throws, so a new enum
                        // member needs its own case.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
    }
}
