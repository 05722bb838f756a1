using Types;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Network.Menus
{
    /// <summary>
    /// The first online menu once connected: host a new match or browse the open ones.
    /// </summary>
    public class HostJoinMenu : BaseOnlineMenu
    {
        public NetworkMenuSystem NetworkMenuSystem;

        public GameObject Root;
        public Button HostButton;
        public Button BrowseButton;
        public Button BackButton;

        private void Start()
        {
            HostButton.onClick.AddListener(OnHostButtonClicked);
            BrowseButton.onClick.AddListener(OnBrowseButtonClicked);
            BackButton.onClick.AddListener(OnBackButtonClicked);
        }

        public void Show()
        {
            Root.SetActive(true);

            NetworkMenuSystem.CurrentMenu = NetworkMenuType.HostJoin;

            EventSystem.current.SetSelectedGameObject(FirstSelectedObject);
        }

        public void Hide()
        {
            Root.SetActive(false);
        }

        private void OnHostButtonClicked()
        {
            Hide();
            NetworkMenuSystem.HostOptionsMenu.Show();
        }

        private void OnBrowseButtonClicked()
        {
            Hide();
            NetworkMenuSystem.GameBrowserMenu.Show();
        }

        private void OnBackButtonClicked()
        {
            Hide();

            NetworkMenuSystem.MenuController.MainMenu.Show();
            NetworkMenuSystem.CurrentMenu = NetworkMenuType.Main;
        }
    }
}
