using Menus;
using UnityEngine;

namespace Settings
{
    /// <summary>
    /// Simple script to show the Settings Window from the main menu
    /// </summary>
    public class SettingsWindowShower : MonoBehaviour
    {
        public GameObject SettingsPanel;
        private SettingsMenu _settingsMenu;

        private void Awake()
        {
            _settingsMenu = GetComponentInChildren<SettingsMenu>(true);
        }

        public void SetFirstSelectedObjectInSettings()
        {
            _settingsMenu.SetFirstSelectedObject();
        }
    }
}
