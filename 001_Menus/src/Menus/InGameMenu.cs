/*
 * In-level pause menu that shows or hides its background and content and sets the LevelManager's
 * input menu mode to match. Both quit buttons go through one confirmation panel. ExitGame and
 * ExitToMainMenu store the action to run and the button to refocus, then open the panel.
 * ConfirmationYes runs the stored action, and ConfirmationNo restores the content and focus. In
 * Awake it registers as the settings menu's close receiver, so closing settings calls
 * OnSettingsWindowClosed, which shows this menu again. Focus handling depends on
 * InputOverlord.MouseEnabled: with the mouse, nothing is selected.
 */
using UnityEngine;
using Game;
using Network;
using UnityEngine.UI;
using Level;
using UnityEngine.SceneManagement;
using Utils;
using Types;
using Events;
using Inputs;
using static Menus.SettingsMenu;
using UnityEngine.EventSystems;

namespace Menus
{
    public class InGameMenu : MonoBehaviour, ISettingsCloseReceiver
    {
        [SerializeField] private Button _settingsButton;
        [SerializeField] private Button _exitToMainMenuButton;
        [SerializeField] private Button _exitGameButton;
        [SerializeField] private Button _continueButton;

        [SerializeField] private GameObject _background;
        [SerializeField] private GameObject _content;
        [SerializeField] private LevelManager _levelManager;

        [SerializeField] private GameObject _quitConfirmation;
        [SerializeField] private Button _yesButton;
        [SerializeField] private Button _noButton;

        public GameObject QuitConfirmation { get { return _quitConfirmation;} }

        /// <summary>
        /// Button to refocus when the confirmation is cancelled; it is set together with
        /// _quitFunction.
        /// </summary>
        private Button _lastSelectedButton;


        private delegate void QuitAction();
        private QuitAction _quitFunction;

        void Awake()
        {
            // Needs an object tagged Settings; the true argument lets the search find a
            // SettingsMenu that is inactive.
            SettingsMenu settingMenu = GameObject.FindGameObjectWithTag("Settings").GetComponentInChildren<SettingsMenu>(true);
            settingMenu.CloseReceiver = this;
        }

        public void ShowSettings()
        {
            // The content is hidden while settings are open; OnSettingsWindowClosed brings it back
            // through Show.
            _content.SetActive(false);
            _levelManager.InputOverlord.SetMenuMode(InputMenuMode.SettingsWindow);
            _levelManager.Game.SettingsVisibility = true;
        }

        private void QuitGame()
        {
            // The quit is reported with the player count and week count before the application
            // closes.
            EventManager.Instance.ActionReceiver.PlayerQuitGame(_levelManager.Game.PlayerCount, _levelManager.WeekManager.WeekCount);
            PlayerPrefs.SetInt("Tutorial", 0);
            Application.Quit();
        }
        
        public void ExitGame()
        {
            _quitFunction = QuitGame;
            _lastSelectedButton = _exitGameButton;
            OpenConfirmation();
        }

        private void QuitToMain()
        {
            PlayerPrefs.SetInt("Tutorial", 0);
            // LoadScene completes on a later frame, so the event report and the match leave below
            // still run in this frame.
            SceneManager.LoadScene("Menu");
            EventManager.Instance.ActionReceiver.PlayerQuitGame(_levelManager.Game.PlayerCount, _levelManager.WeekManager.WeekCount);

            if (GameManager.IsOnline)
            {
                NetworkManager.Instance.LeaveMatch();
            }
        }
        public void ExitToMainMenu()
        {
            _quitFunction = QuitToMain;
            _lastSelectedButton = _exitToMainMenuButton;
            OpenConfirmation();
        }

        private void OpenConfirmation()
        {
            QuitConfirmation.SetActive(true);
            _content.SetActive(false);
            // Without the mouse, focus starts on No so navigation has a target; with the mouse,
            // the selection is cleared.
            if (!InputOverlord.MouseEnabled)
                EventSystem.current.SetSelectedGameObject(_noButton.gameObject);
            else
                EventSystem.current.SetSelectedGameObject(null);
        }

        public void ConfirmationYes()
        {

            // Valid only after ExitGame or ExitToMainMenu has assigned _quitFunction.
            _quitFunction();
        }

        public void ConfirmationNo()
        {
            QuitConfirmation.SetActive(false);
            _content.SetActive(true);
            if (!InputOverlord.MouseEnabled)
                EventSystem.current.SetSelectedGameObject(_lastSelectedButton.gameObject);
        }

        public void Show()
        {
            _background.SetActive(true);
            _content.SetActive(true);
            QuitConfirmation.SetActive(false);

            _levelManager.InputOverlord.SetMenuMode(InputMenuMode.InGameMenu);

            SelectFirstObject();
        }
        public void Hide()
        {
            _background.SetActive(false);
            _content.SetActive(false);
            QuitConfirmation.SetActive(false);

            // Input is put into Closing at once and switched back to Ingame only after
            // InputOverlord's delay.
            _levelManager.InputOverlord.SetMenuMode(InputMenuMode.Closing);
            _levelManager.InputOverlord.SetMenuModeWithDelay(InputMenuMode.Ingame);

            // Focus returns to an open building menu only when the current player is the local
            // one.
            if (_levelManager.BuildingManager.CurrentOpenBuildingMenu && _levelManager.PlayerManager.CurrentPlayer.IsMe)
            {
                _levelManager.BuildingManager.CurrentOpenBuildingMenu.SelectFirstObject();
            }
			
        }
        public void SelectFirstObject()
        {
            // Follows whichever panel is open: No in the confirmation, otherwise the settings
            // button.
            GameObject objectToSelect = QuitConfirmation.activeSelf ? _noButton.gameObject : _settingsButton.gameObject;
            EventSystem.current.SetSelectedGameObject(objectToSelect);
        }
        public void OnSettingsWindowClosed()
        {
            Show();

            // After Show restores this menu, the level's AnimationManager is refreshed.
            _levelManager.AnimationManager.Refresh();
        }
    }
}
