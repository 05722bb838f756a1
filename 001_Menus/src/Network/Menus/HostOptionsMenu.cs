using Types;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Network.Menus
{
    /// <summary>
    /// The options of a new match (the values in HostOptions), then creating it.
    /// Each dropdown's options are in the order of its HostOptions values.
    /// </summary>
    public class HostOptionsMenu : BaseOnlineMenu
    {
        public NetworkMenuSystem NetworkMenuSystem;

        public GameObject Root;
        public Dropdown VisibilityDropdown;
        public Dropdown GameLengthDropdown;
        public Dropdown PlayerCountDropdown;
        public Dropdown TimeLimitDropdown;
        public Button CreateButton;
        public Button BackButton;

        private void Start()
        {
            CreateButton.onClick.AddListener(OnCreateButtonClicked);
            BackButton.onClick.AddListener(OnBackButtonClicked);
        }

        public void Show()
        {
            Root.SetActive(true);

            NetworkMenuSystem.CurrentMenu = NetworkMenuType.HostOptions;

            EventSystem.current.SetSelectedGameObject(FirstSelectedObject);
        }

        public void Hide()
        {
            Root.SetActive(false);
        }

        private void OnCreateButtonClicked()
        {
            bool privateMatch = VisibilityDropdown.value == HostOptions.Private;
            int gameLength = GameLengthDropdown.value;
            int playerCount = PlayerCountDropdown.value - HostOptions.P2 + 2;
            int timeLimit = TimeLimitDropdown.value;

            Hide();
            NetworkMenuSystem.DisplayStatusMenu.Show();
            NetworkMenuSystem.DisplayStatusMenu.SetMessage("k_mp_creating_game");

            NetworkManager.Instance.CreateMatch(privateMatch, gameLength, playerCount, timeLimit);
        }

        private void OnBackButtonClicked()
        {
            Hide();
            NetworkMenuSystem.HostJoinMenu.Show();
        }
    }
}
