// The settings window of the "Menu" scene, tagged "Settings" and kept under the Game object: SettingsWindowShower,
// SettingsMenu with its tabs, panels and inputs (dropdowns with their options), and AboutMenu on the about panel.
using System.Collections.Generic;
using System.Linq;
using Menus;
using Settings;
using UnityEngine;
using UnityEngine.UI;
using static Start.MenuParts;

namespace Start
{
    internal static class MenuSettings
    {
        public static SettingsWindowShower Build(Transform parent)
        {
            var shower = Add<SettingsWindowShower>("Settings", parent);
            shower.tag = "Settings";
            var menu = Add<SettingsMenu>("SettingsWindow", shower.transform, false);
            var window = menu.transform;
            Set(shower, "SettingsPanel", menu.gameObject);
            Set(menu, "MenuContent", menu.gameObject);
            Label("Title", window, "Settings");

            Place(menu, "_audioButton", "AudioButton", window);
            Place(menu, "_videoButton", "VideoButton", window);
            Place(menu, "_gameplayButton", "GameplayButton", window);
            Place(menu, "_controlsButton", "ControlsButton", window);
            Place(menu, "_aboutButton", "AboutButton", window);

            Panel(menu, "_audioPanel", "AudioPanel",
                "_masterVolumeSlider", "MasterVolume", "_masterVolumeToggle", "MasterMute",
                "_musicVolumeSlider", "MusicVolume", "_musicVolumeToggle", "MusicMute",
                "_ambienceVolumeSlider", "AmbienceVolume", "_ambienceVolumeToggle", "AmbienceMute",
                "_sfxVolumeSlider", "SfxVolume", "_sfxVolumeToggle", "SfxMute");
            Panel(menu, "_videoPanel", "VideoPanel",
                "_screenDropdown", "ScreenMode", "_resolutionDropdown", "Resolution", "_fpsDropdown", "FrameRate",
                "_qualityDropdown", "Quality", "_buildingAnimationToggle", "BuildingAnimations",
                "_characterAnimationToggle", "CharacterAnimations", "_largeCursorToggle", "LargeCursor");
            Options(Get<Dropdown>(menu, "_screenDropdown"), "k_ui_fullscreen", "k_ui_windowed");
            Options(Get<Dropdown>(menu, "_fpsDropdown"), "30", "60", "Unlimited");
            Options(Get<Dropdown>(menu, "_qualityDropdown"), "k_ui_low", "k_ui_high");
            Panel(menu, "_gameplayPanel", "GameplayPanel",
                "_enableTutorialToggle", "Tutorial", "_languageDropdown", "Language", "_enableOnlineEmojisToggle", "OnlineEmojis");
            Options(Get<Dropdown>(menu, "_languageDropdown"), "English", "Icelandic");
            Panel(menu, "_controlsPanel", "ControlsPanel",
                "_controlsKeysMouseButton", "KeysMouseButton", "_controlsKeysMouseImage", "KeysMouseImage",
                "_controlsKeysMousePanel", "KeysMousePanel", "_controlsControllerPanel", "ControllerPanel",
                "_controlsControllerImage", "ControllerImage", "_controlsControllerButton", "ControllerButton");
            Get<RectTransform>(menu, "_controlsControllerPanel").gameObject.SetActive(false);
            var about = Panel(menu, "_aboutPanel", "AboutPanel", "_aboutSlider", "AboutScroll").gameObject.AddComponent<AboutMenu>();
            Place(about, "BackersLabel", "Backers", about.transform);
            about.BackerList = GameData.BackerList;
            about.BackersLabel.text = string.Join("\n", about.BackerList.text.Trim().Split('\n').Select(line => line.Trim()));

            Place(menu, "_defaultButton", "DefaultButton", window);
            Place(menu, "_closeButton", "CloseButton", window);
            var confirmation = Place(menu, "_resolutionConfirmationPanel", "ResolutionConfirmation", window, false).transform;
            Label("Question", confirmation, "Keep this resolution?");
            Place(menu, "_rcpCounter", "Countdown", confirmation);
            Place(menu, "_rcpYesButton", "KeepResolutionButton", confirmation);
            Place(menu, "_rcpNoButton", "RevertResolutionButton", confirmation);
            return shower;
        }

        /// <summary>A settings panel with its inputs, given as pairs of the SettingsMenu field and the object's name.</summary>
        private static SettingsMenuPanel Panel(SettingsMenu menu, string field, string name, params string[] inputs)
        {
            var panel = Add<SettingsMenuPanel>(name, menu.transform);
            Set(menu, field, panel);
            var placed = new List<GameObject>();
            for (int i = 0; i < inputs.Length; i += 2)
            {
                placed.Add(Place(menu, inputs[i], inputs[i + 1], panel.transform));
            }
            Set(panel, "FirstSelectedObject", placed[0].GetComponent<Selectable>());
            Set(panel, "LastSelectedObject", placed[placed.Count - 1].GetComponent<Selectable>());
            return panel;
        }
    }
}
