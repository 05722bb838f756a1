/*
 * Root menu and first entry of MenuController's stack. Awake registers it as the settings close
 * receiver. Start sets the header's out position, wires the quit button, clears the AI-game flag
 * and activates all children. Local play marks the game offline and switches to player selection.
 * Online play hides this menu, shows the network status menu, creates the network prefab when
 * needed and connects. Its back handler is empty, so cancel on the main menu never pops the stack.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using Network;
using Game;
using static Menus.SettingsMenu;

namespace Menus
{
    public class MainMenu : GameMenu, ISettingsCloseReceiver
    {
        [SerializeField] private Button _quitButton;
        void Awake()
        {
            SettingsMenu settingMenu = GameObject.FindGameObjectWithTag("Settings").GetComponentInChildren<SettingsMenu>(true);
            settingMenu.CloseReceiver = this;
        }
        protected void Start()
        {
            // Places the header 25 units beyond its own height for the out animation.
            _logoOutPos = new Vector2(0, _headerRect.sizeDelta.y + 25f); 
            _quitButton.onClick.AddListener(OnQuitButtonClicked);

            Menu.Game.IsAiGame = false;
            Show();
        }

        public void Show()
        {
            // Activates every direct child, including the content and header that the settings
            // button hid.
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }

            SetFirstSelectedItem();
        }

        public void Hide()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        public void ButtonLocalGame()
        {
            GameManager.IsOnline = false;
            Menu.SwitchMenu(Types.GameMenuType.PlayerSelection);
        }

        public void ButtonOnlineGame()
        {
            GameManager.IsOnline = true;

            Hide();
            Menu.NetworkMenu.DisplayStatusMenu.Show();

            if (NetworkManager.Instance == null)
            {
                // The connect call below reads NetworkManager.Instance again, so it relies on this
                // new object having set it.
                Instantiate(Menu.Game.GamesparksPrefab, Menu.Game.transform);
            }

            NetworkManager.Instance.ConnectToService(Menu.NetworkMenu);
        }

        public void OnSettingsButtonClicked()
        {
            Menu.ShowSettingsMenu();
            _content.SetActive(false);
            _header.SetActive(false);
        }

        public void OnQuitButtonClicked()
        {
            Application.Quit();
        }

        /// <summary>
        /// Left empty, so MenuController's cancel input cannot call GoBackInMenu on the last menu
        /// in the stack.
        /// </summary>
        public override void OnBackButtonClicked()
        {

        }

        protected override void AnimationFinished()
        {

        }


        /// <summary>
        /// Restores what OnSettingsButtonClicked hid; MenuController also calls this when cancel
        /// closes settings.
        /// </summary>
        public void OnSettingsWindowClosed()
        {
            _content.SetActive(true);
            _header.SetActive(true);
            SetFirstSelectedItem();
        }
    }
}
