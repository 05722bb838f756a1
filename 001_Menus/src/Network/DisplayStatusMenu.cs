/*
 * Shows a status panel with a localized message and a spinning loading icon, and lets the user
 * cancel back to the main menu. Start wires the cancel button and starts an endless rotation
 * tween, which Show resumes and Hide pauses. Show also marks the display-info menu as current on
 * the shared NetworkMenuSystem and moves UI focus to FirstSelectedObject.
 */
using DG.Tweening;
using I2.Loc;
using Network.Menus;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// ReSharper disable UseNullPropagation

namespace Network
{
    public class DisplayStatusMenu : BaseOnlineMenu
    {
        public NetworkMenuSystem NetworkMenuSystem;

        public GameObject Root;
        public Localize StatusLabel;
        public RectTransform LoadingRect;
        public Button CancelButton;

        private DG.Tweening.Tweener _tweener;

        private void Start()
        {
            CancelButton.onClick.AddListener(OnCancelButtonClicked);

            // Each loop turns the icon -180 degrees in one second. Incremental looping adds each
            // turn to the last and the ease is linear, so the icon spins steadily instead of
            // snapping back to 0.
            _tweener = LoadingRect.DORotate(new Vector3(0, 0, -180), 1, RotateMode.Fast)
                .SetEase(Ease.Linear)
                .SetLoops(-1, LoopType.Incremental);
            _tweener.Play();
        }

        public void Show()
        {
            Root.SetActive(true);

            NetworkMenuSystem.CurrentMenu = Types.NetworkMenuType.DisplayInfo;
            
            // _tweener is only assigned in Start, so a Show that runs before Start skips this step
            // and the spin begins once Start runs.
            if (_tweener != null && !_tweener.IsPlaying())
            {
                _tweener.Play();
            }
            
            EventSystem.current.SetSelectedGameObject(FirstSelectedObject);
        }

        public void Hide()
        {
            _tweener.Pause();
            Root.SetActive(false);
        }

        public void SetMessage(string message)
        {
            // The value is a localization term, not display text, and Localize resolves it for the
            // current language.
            StatusLabel.Term = message;
        }

        private void OnCancelButtonClicked()
        {
            NetworkManager.Instance.CancelConnections();
            Hide();

            // An in-progress lobby creation is only flagged for cancellation here, not stopped
            // directly.
            if (Steamworks.NET.SteamManager.Instance.CreatingLobby)
            {
                Steamworks.NET.SteamManager.Instance.CancelLobbyCreation = true;
            }

            NetworkMenuSystem.MenuController.MainMenu.Show();
            NetworkMenuSystem.CurrentMenu = Types.NetworkMenuType.Main;
        }
    }
}
