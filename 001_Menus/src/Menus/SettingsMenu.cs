/*
 * Drives an in-game settings window. On Awake it loads saved choices from PlayerPrefs into the
 * audio, video and gameplay widgets, and only then attaches change listeners, so the loading
 * itself triggers no handlers. After that, each widget change runs a handler that applies the
 * choice and writes it back to PlayerPrefs; applying can mean MasterAudio volumes and mutes,
 * screen mode, frame rate, localization language or runtime settings flags. Tab buttons swap which
 * SettingsMenuPanel is visible and rewire keyboard or controller navigation to it. Resolution
 * changes take effect at once but revert unless confirmed within a 30 second countdown. Volume
 * sliders and mute toggles update each other, using paired flags to tell a user action from a
 * change the code made itself.
 */
using DarkTonic.MasterAudio;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using static Menus.SettingsConstants;

namespace Menus
{
    /// <summary>
    /// Settings window component derived from Odin's SerializedMonoBehaviour; its widget references
    /// are wired in the inspector, and Awake and Start dereference them without null checks.
    /// </summary>
    public class SettingsMenu : SerializedMonoBehaviour
    {
        /// <summary>
        /// Callback for whoever opened the window; OnSettingsWindowClosed is called when the close
        /// button is clicked, just before MenuContent is hidden.
        /// </summary>
        public interface ISettingsCloseReceiver
        {
            void OnSettingsWindowClosed();
        }

        /// <summary>
        /// Root object of the visible window; the close button deactivates it after notifying
        /// CloseReceiver.
        /// </summary>
        public GameObject MenuContent;

        /// <summary>
        /// BoxGroup only arranges these references in the Odin inspector. Each slider has a mute
        /// toggle; a toggle that is on means that channel is muted and its slider is shown at 0.
        /// </summary>
        [BoxGroup("Audio", true, true), SerializeField] private Slider _masterVolumeSlider = null;
        [BoxGroup("Audio"), SerializeField] private Toggle _masterVolumeToggle = null;
        [BoxGroup("Audio"), SerializeField] private Slider _musicVolumeSlider = null;
        [BoxGroup("Audio"), SerializeField] private Toggle _musicVolumeToggle = null;
        [BoxGroup("Audio"), SerializeField] private Slider _ambienceVolumeSlider = null;
        [BoxGroup("Audio"), SerializeField] private Toggle _ambienceVolumeToggle = null;
        [BoxGroup("Audio"), SerializeField] private Slider _sfxVolumeSlider = null;
        [BoxGroup("Audio"), SerializeField] private Toggle _sfxVolumeToggle = null;

        [BoxGroup("Video", true, true), SerializeField] private Dropdown _screenDropdown = null;
        [BoxGroup("Video"), SerializeField] private Dropdown _resolutionDropdown = null;
        [BoxGroup("Video"), SerializeField] private Dropdown _fpsDropdown = null;
        [BoxGroup("Video"), SerializeField] private Dropdown _qualityDropdown = null;
        [BoxGroup("Video"), SerializeField] private Toggle _buildingAnimationToggle = null;
        [BoxGroup("Video"), SerializeField] private Toggle _characterAnimationToggle = null;
        [BoxGroup("Video"), SerializeField] private Toggle _largeCursorToggle = null;


        [BoxGroup("Gameplay", true, true), SerializeField] private Toggle _enableTutorialToggle = null;
        [BoxGroup("Gameplay"), SerializeField] private Dropdown _languageDropdown = null;
        [BoxGroup("Gameplay", true, true), SerializeField] private Toggle _enableOnlineEmojisToggle = null;
        /// <summary>
        /// Resets whichever of the audio, video or gameplay panels is open; its BoxGroup only
        /// places it in the inspector.
        /// </summary>
        [BoxGroup("Video"), SerializeField] private Button _defaultButton = null;

        [BoxGroup("About", true, true), SerializeField] private Scrollbar _aboutSlider = null;

        [BoxGroup("UI", true, true), SerializeField] private SettingsMenuPanel _audioPanel = null;
        [BoxGroup("UI"), SerializeField] private SettingsMenuPanel _videoPanel = null;
        [BoxGroup("UI"), SerializeField] private SettingsMenuPanel _gameplayPanel = null;
        [BoxGroup("UI"), SerializeField] private SettingsMenuPanel _controlsPanel = null;
        [BoxGroup("UI"), SerializeField] private SettingsMenuPanel _aboutPanel = null;

        [BoxGroup("UI"), SerializeField] private Button _audioButton = null;
        [BoxGroup("UI"), SerializeField] private Button _videoButton = null;
        [BoxGroup("UI"), SerializeField] private Button _gameplayButton = null;
        [BoxGroup("UI"), SerializeField] private Button _controlsButton = null;
        [BoxGroup("UI"), SerializeField] private Button _aboutButton = null;
        [BoxGroup("UI"), SerializeField] private Button _closeButton = null;

        /// <summary>
        /// Overlay shown after a resolution change; _rcpCounter shows the seconds left, Yes keeps
        /// the new size and No reverts it.
        /// </summary>
        [BoxGroup("UI"), SerializeField] private GameObject _resolutionConfirmationPanel = null;
        [BoxGroup("UI"), SerializeField] private Text _rcpCounter = null;
        [BoxGroup("UI"), SerializeField] private Button _rcpYesButton = null;
        [BoxGroup("UI"), SerializeField] private Button _rcpNoButton = null;


        [BoxGroup("UI"), SerializeField] private Button _controlsKeysMouseButton = null;
        [BoxGroup("UI"), SerializeField] private Button _controlsControllerButton = null;
        [BoxGroup("UI"), SerializeField] private Image _controlsKeysMouseImage = null;
        [BoxGroup("UI"), SerializeField] private Image _controlsControllerImage = null;
        [BoxGroup("UI"), SerializeField] private RectTransform _controlsKeysMousePanel = null;
        [BoxGroup("UI"), SerializeField] private RectTransform _controlsControllerPanel = null;
        /// <summary>
        /// Panel currently shown; Awake points it at the audio panel so the first
        /// ChangeSettingPanel call has a panel to hide.
        /// </summary>
        private SettingsMenuPanel _currentSettingsPanel;

        /// <summary>
        /// Set while a mute toggle handler runs, so the slider assignment that handler makes is
        /// swallowed by the matching volume handler instead of being applied and saved as a new
        /// volume.
        /// </summary>
        private bool _justPressedMasterMute;
        private bool _justPressedMusicMute;
        private bool _justPressedAmbienceMute;
        private bool _justPressedSfxMute;

        /// <summary>
        /// Set when a slider is moved while its channel is muted; the volume handler then turns the
        /// toggle off, and the toggle handler sees this flag, only unmutes, and leaves the slider
        /// at the user's new value.
        /// </summary>
        private bool _fiddlingWithMasterVolumeWhenMuted;
        private bool _fiddlingWithMusicVolumeWhenMuted;
        private bool _fiddlingWithAmbienceVolumeWhenMuted;
        private bool _fiddlingWithSfxVolumeWhenMuted;

        /// <summary>
        /// Preset resolutions that fit the main display, in descending size; the resolution
        /// dropdown's option index is an index into this list.
        /// </summary>
        private List<Vector2Int> _availableMenuResolutions = new List<Vector2Int>();
        /// <summary>
        /// Running confirmation countdown, kept so Yes or No can stop it; null when no confirmation
        /// is pending.
        /// </summary>
        private Coroutine _resolutionChangeCoroutine;
        /// <summary>
        /// Window size captured just before a resolution change is applied, used by
        /// CancelResolutionChange to go back.
        /// </summary>
        private Resolution _oldResolution;
        /// <summary>
        /// True while this class itself resets the resolution dropdown, so OnResolutionChanged
        /// consumes the flag and skips that change instead of treating it as a new user choice.
        /// </summary>
        private bool _cancelingResolutionChange;

        /// <summary>
        /// Must be set before the close button is clicked, since the click handler calls it without
        /// a null check.
        /// </summary>
        [HideInInspector]
        public ISettingsCloseReceiver CloseReceiver;

        private void Awake()
        {
            // Runs before any listener is attached, so the values it assigns to sliders, toggles
            // and dropdowns raise events with no handlers yet and nothing is re-applied or
            // re-saved.
            PreSetup();

            _masterVolumeSlider.onValueChanged.AddListener(a => OnMasterVolumeChanged());
            _masterVolumeToggle.onValueChanged.AddListener(a => OnMasterToggleChanged());
            _musicVolumeSlider.onValueChanged.AddListener(a => OnMusicVolumeChanged());
            _musicVolumeToggle.onValueChanged.AddListener(a => OnMusicToggleChanged());
            _ambienceVolumeSlider.onValueChanged.AddListener(a => OnAmbienceVolumeChanged());
            _ambienceVolumeToggle.onValueChanged.AddListener(a => OnAmbienceToggleChanged());
            _sfxVolumeSlider.onValueChanged.AddListener(a => OnSfxVolumeChanged());
            _sfxVolumeToggle.onValueChanged.AddListener(a => OnSfxToggleChanged());

            _defaultButton.onClick.AddListener(SetDefault);

            _screenDropdown.onValueChanged.AddListener(a => OnScreenTypeChanged());
            _resolutionDropdown.onValueChanged.AddListener(a => OnResolutionChanged());
            _fpsDropdown.onValueChanged.AddListener(a => OnFpsChanged());
            _qualityDropdown.onValueChanged.AddListener(a => OnQualityChanged());
            _buildingAnimationToggle.onValueChanged.AddListener(a => OnBuildingAnimationToggleChanged());
            _characterAnimationToggle.onValueChanged.AddListener(a => OnCharacterAnimationToggleChanged());
            _largeCursorToggle.onValueChanged.AddListener(a => OnLargeCursorToggleChanged());

            _enableTutorialToggle.onValueChanged.AddListener(a => OnTutorialToggleChanged());
            _enableOnlineEmojisToggle.onValueChanged.AddListener(a => OnOnlineEmojisChanged());
            _languageDropdown.onValueChanged.AddListener(a => OnLanguageChanged());

            _rcpYesButton.onClick.AddListener(OkResolutionChange);
            _rcpNoButton.onClick.AddListener(CancelResolutionChange);

            // All panels start hidden; OnEnable then shows the audio panel.
            _audioPanel.gameObject.SetActive(false);
            _videoPanel.gameObject.SetActive(false);
            _gameplayPanel.gameObject.SetActive(false);
            _controlsPanel.gameObject.SetActive(false);
            _aboutPanel.gameObject.SetActive(false);

            _currentSettingsPanel = _audioPanel;

            _audioButton.onClick.AddListener(() => ChangeSettingPanel(_audioButton, _audioPanel));
            _videoButton.onClick.AddListener(() => ChangeSettingPanel(_videoButton, _videoPanel));
            _gameplayButton.onClick.AddListener(() => ChangeSettingPanel(_gameplayButton, _gameplayPanel));
            _controlsButton.onClick.AddListener(() => ChangeSettingPanel(_controlsButton, _controlsPanel));
            _aboutButton.onClick.AddListener(() => ChangeSettingPanel(_aboutButton, _aboutPanel));

            // Switches the controls page between keyboard-and-mouse and controller layouts; the
            // button image for the page being shown is dimmed to half alpha and the other restored
            // to full white.
            _controlsKeysMouseButton.onClick.AddListener(() =>
            {
                _controlsKeysMousePanel.gameObject.SetActive(true);
                _controlsControllerPanel.gameObject.SetActive(false);
                _controlsKeysMouseImage.color = new Color(1, 1, 1, 0.5f);
                _controlsControllerImage.color = new Color(1, 1, 1);
            });
            _controlsControllerButton.onClick.AddListener(() =>
            {
                _controlsKeysMousePanel.gameObject.SetActive(false);
                _controlsControllerPanel.gameObject.SetActive(true);
                _controlsControllerImage.color = new Color(1, 1, 1, 0.5f);
                _controlsKeysMouseImage.color = new Color(1, 1, 1);
            });

            _closeButton.onClick.AddListener(() =>
            {
                CloseReceiver.OnSettingsWindowClosed();
                MenuContent.SetActive(false);
            });
        }

        private void Start()
        {
            // Scrolling the about text to either end moves selection off it: a value near 1
            // selects the about tab button, a value near 0 the close button. The 0.001 margins let
            // the ends register without exact float equality.
            _aboutSlider.onValueChanged.AddListener((x) =>
            {
                if (x >= 0.999f)
                {
                    EventSystem.current.SetSelectedGameObject(_aboutButton.gameObject);
                }
                else if (x <= 0.001f)
                {
                    EventSystem.current.SetSelectedGameObject(_closeButton.gameObject);
                }
            });
        }

        /// <summary>
        /// Picks the widget that gets keyboard or controller focus: the No button while a
        /// resolution confirmation is pending, so the default press reverts, otherwise the audio
        /// tab.
        /// </summary>
        public void SetFirstSelectedObject()
        {
            if (_resolutionConfirmationPanel.gameObject.activeSelf)
            {
                EventSystem.current.SetSelectedGameObject(_rcpNoButton.gameObject);
            }
            else
            {
                EventSystem.current.SetSelectedGameObject(_audioButton.gameObject);
            }
        }

        private void OnEnable()
        {
            // Each time the window is enabled it reopens on the audio tab.
            ChangeSettingPanel(_audioButton, _audioPanel);
            StartCoroutine(SetFirstSelectedObjectLate());
        }

        /// <summary>
        /// Waits until the end of the frame so focus is set after the rest of this frame's enable
        /// work, including the panel switch in OnEnable.
        /// </summary>
        private IEnumerator SetFirstSelectedObjectLate()
        {
            yield return new WaitForEndOfFrame();
            SetFirstSelectedObject();
        }

        /// <summary>
        /// Only the visible panel is reset; with the controls or about panel open nothing changes.
        /// Each assignment goes through the widget's listener, which applies and saves it, though
        /// Unity raises no event when the new value equals the current one.
        /// </summary>
        private void SetDefault()
        {
            if (_audioPanel.gameObject.activeInHierarchy)
            {
                SetDefaultAudio();
            }
            else if (_videoPanel.gameObject.activeInHierarchy)
            {
                SetDefaultVideo();
            }
            else if (_gameplayPanel.gameObject.activeInHierarchy)
            {
                SetDefaultGamePlay();
            }
        }

        private void SetDefaultVideo()
        {
            _characterAnimationToggle.isOn = DefaultCharacterAnimation;
            _buildingAnimationToggle.isOn = DefaultBuildingAnimation;
            _fpsDropdown.value = Fps60;
            // Re-applies the current width, height and fullscreen state; the resolution and
            // screen-mode dropdowns are left as they are.
            Screen.SetResolution(Screen.width, Screen.height, Screen.fullScreen);
            _qualityDropdown.value = HighQuality;
        }

        private void SetDefaultGamePlay()
        {
            _enableTutorialToggle.isOn = DefaultTutorial;
            _enableOnlineEmojisToggle.isOn = DefaultOnlineEmojis;
            // Written directly as well, since an unchanged isOn raises no onValueChanged and
            // OnOnlineEmojisChanged would not run.
            Settings.CurrentSettings.Instance.EnabledOnlineEmojis = _enableOnlineEmojisToggle.isOn;
            _languageDropdown.value = English;
        }

        private void SetDefaultAudio()
        {
            // Toggles are reset before sliders. A slider change while its toggle is on would go
            // through the fiddling path and clear the toggle, so setting the toggles first makes
            // the slider assignments below apply against the final mute state.
            _masterVolumeToggle.isOn = DefaultVolumeToggle;
            _musicVolumeToggle.isOn = DefaultVolumeToggle;
            _ambienceVolumeToggle.isOn = DefaultVolumeToggle;
            _sfxVolumeToggle.isOn = DefaultVolumeToggle;

            _masterVolumeSlider.value = DefaultMasterVolume;
            _musicVolumeSlider.value = DefaultVolume;
            _ambienceVolumeSlider.value = DefaultVolume;
            _sfxVolumeSlider.value = DefaultVolume;
        }

        /// <summary>
        /// Hides the current panel and shows the new one, then rewires navigation. Every tab
        /// button's down link leads to the panel's FirstSelectedObject, and the default and close
        /// buttons link up to its LastSelectedObject and down to the tab button that was clicked.
        /// When either object is unset, the previous links for that side stay.
        /// </summary>
        private void ChangeSettingPanel(Button button, SettingsMenuPanel newPanel)
        {
            _currentSettingsPanel.gameObject.SetActive(false);
            _currentSettingsPanel = newPanel;
            newPanel.gameObject.SetActive(true);

            if (newPanel.FirstSelectedObject)
            {
                // Navigation is a struct, so each copy is edited and assigned back; editing the
                // copy alone would not change the buttons.
                Navigation audioNavigation = _audioButton.navigation;
                Navigation videoNavigation = _videoButton.navigation;
                Navigation gameplayNavigation = _gameplayButton.navigation;
                Navigation controlsNavigation = _controlsButton.navigation;
                Navigation aboutNavigation = _aboutButton.navigation;

                audioNavigation.selectOnDown = newPanel.FirstSelectedObject;
                videoNavigation.selectOnDown = newPanel.FirstSelectedObject;
                gameplayNavigation.selectOnDown = newPanel.FirstSelectedObject;
                controlsNavigation.selectOnDown = newPanel.FirstSelectedObject;
                aboutNavigation.selectOnDown = newPanel.FirstSelectedObject;

                _audioButton.navigation = audioNavigation;
                _videoButton.navigation = videoNavigation;
                _gameplayButton.navigation = gameplayNavigation;
                _controlsButton.navigation = controlsNavigation;
                _aboutButton.navigation = aboutNavigation;
            }

            if (newPanel.LastSelectedObject)
            {
                Navigation defaultNavigation = _defaultButton.navigation;
                Navigation closeNavigation = _closeButton.navigation;

                defaultNavigation.selectOnUp = newPanel.LastSelectedObject;
                defaultNavigation.selectOnDown = button;

                closeNavigation.selectOnUp = newPanel.LastSelectedObject;
                closeNavigation.selectOnDown = button;

                _defaultButton.navigation = defaultNavigation;
                _closeButton.navigation = closeNavigation;
            }
        }

        /// <summary>
        /// The slider starts from the stored volume, else from defaultVolume. A stored mute flag of
        /// 1 puts the toggle on and the slider at 0 while the stored volume stays in PlayerPrefs.
        /// For example, stored 0.7 with mute 1 shows 0 and a ticked toggle, and unmuting later
        /// restores 0.7. Any stored flag other than 1 counts as not muted.
        /// </summary>
        private static void PreSetupVolume(Slider slider, Toggle toggle, string sliderKey, string toggleKey, float defaultVolume)
        {
            bool toggleDef = false;
            if (PlayerPrefs.HasKey(sliderKey))
            {
                defaultVolume = PlayerPrefs.GetFloat(sliderKey);
            }

            if (PlayerPrefs.HasKey(toggleKey))
            {
                toggleDef = PlayerPrefs.GetInt(toggleKey) == 1 ? true : false;

                if (toggleDef)
                {
                    defaultVolume = 0;
                }
            }

            slider.value = defaultVolume;
            toggle.isOn = toggleDef;
        }

        /// <summary>
        /// A stored 1 turns the toggle on, any other stored int turns it off, and a missing key
        /// falls back to def.
        /// </summary>
        private static void PreSetupToggle(Toggle toggle, bool def, string key)
        {
            if (PlayerPrefs.HasKey(key))
            {
                def = PlayerPrefs.GetInt(key) == 1 ? true : false;
            }

            toggle.isOn = def;
        }

        /// <summary>
        /// Loads each saved setting, falls back to the SettingsConstants defaults when a key is
        /// missing, and maps stored values to dropdown indices. Unknown stored values land on a
        /// fixed choice: English, high quality, fullscreen or 30 fps.
        /// </summary>
        private void PreSetup()
        {
            int language = DefaultLanguage; //English
            if (PlayerPrefs.HasKey(LanguageKey))
            {
                language = PlayerPrefs.GetInt(LanguageKey);
            }

            // PlayerPrefs holds the language value, not the dropdown index; this switch converts
            // one to the other.
            switch (language)
            {
                case EnglishValue:
                    _languageDropdown.value = English;
                    break;

                case IcelandicValue:
                    _languageDropdown.value = Icelandic;
                    break;

                default:
                    _languageDropdown.value = English;
                    break;
            }

            PreSetupToggle(_enableTutorialToggle, DefaultTutorial, TutorialKey);
            PreSetupToggle(_enableOnlineEmojisToggle, DefaultOnlineEmojis, OnlineEmojisKey);
            PreSetupToggle(_largeCursorToggle, false, LargeCursorKey);

            PreSetupVolume(_masterVolumeSlider, _masterVolumeToggle, MasterVolumeKey, MasterVolumeMutedKey, DefaultMasterVolume);
            PreSetupVolume(_musicVolumeSlider, _musicVolumeToggle, MusicVolumeKey, MusicVolumeMutedKey, DefaultVolume);
            PreSetupVolume(_ambienceVolumeSlider, _ambienceVolumeToggle, AmbienceVolumeKey, AmbienceVolumeMutedKey, DefaultVolume);
            PreSetupVolume(_sfxVolumeSlider, _sfxVolumeToggle, SfxVolumeKey, SfxVolumeMutedKey, DefaultVolume);

            bool buildingAnimationDefaultVal = DefaultBuildingAnimation;
            if (PlayerPrefs.HasKey(BuildingAnimationKey))
            {
                buildingAnimationDefaultVal = PlayerPrefs.GetInt(BuildingAnimationKey) == 1 ? true : false;
            }
            _buildingAnimationToggle.isOn = buildingAnimationDefaultVal;

            bool characterAnimationDefaultVal = DefaultCharacterAnimation;
            if (PlayerPrefs.HasKey(CharacterAnimationKey))
            {
                characterAnimationDefaultVal = PlayerPrefs.GetInt(CharacterAnimationKey) == 1 ? true : false;
            }
            _characterAnimationToggle.isOn = characterAnimationDefaultVal;

            int qualityDefaultVal = DefaultGraphicsQuality; //HIGH
            if (PlayerPrefs.HasKey(GraphicsQualityKey))
            {
                qualityDefaultVal = PlayerPrefs.GetInt(GraphicsQualityKey);
            }

            switch (qualityDefaultVal)
            {
                case LowQualityValue:
                    _qualityDropdown.value = LowQuality; //LOW
                    break;
                case HighQualityValue:
                default:
                    _qualityDropdown.value = HighQuality; //HIGH
                    break;
            }

            int resolutionType = DefaultScreen;
            if (PlayerPrefs.HasKey(ScreenStateKey))
            {
                resolutionType = PlayerPrefs.GetInt(ScreenStateKey);
            }

            switch (resolutionType)
            {
                case FullScreenValue:
                default:
                    _screenDropdown.value = Fullscreen;
                    break;
                case WindowedValue:
                    _screenDropdown.value = Windowed;
                    break;
            }

            int fps = DefaultFps;
            if (PlayerPrefs.HasKey(FpsValueKey))
            {
                fps = PlayerPrefs.GetInt(FpsValueKey);
            }

            switch (fps)
            {

                case FpsUnlimitedValue:
                    _fpsDropdown.value = FpsUnlimited;
                    break;

                case Fps30Value:
                    _fpsDropdown.value = Fps30;
                    break;

                case Fps60Value:
                    _fpsDropdown.value = Fps60;
                    break;

                // An unrecognised stored rate also rewrites fps, so targetFrameRate below gets the
                // 30 fps value instead of the raw stored number.
                default:
                    _fpsDropdown.value = Fps30;
                    fps = Fps30Value;
                    break;
            }

            // Applied here directly because OnFpsChanged is not attached yet and does not run for
            // the dropdown assignment above.
            Application.targetFrameRate = fps;

            // Only presets no wider and no taller than the main display's native size are kept. On
            // a 2560 x 1440 display, the six entries from 2560 x 1440 down to 960 x 540 remain.
            int maxResWidth = Display.main.systemWidth;
            int maxResHeight = Display.main.systemHeight;
            Vector2Int[] allResolutions = new Vector2Int[]
            {
                new Vector2Int(7680, 4320),
                new Vector2Int(5120, 2880),
                new Vector2Int(4096, 2304),
                new Vector2Int(3840, 2160),
                new Vector2Int(2560, 1440),
                new Vector2Int(1920, 1080),
                new Vector2Int(1600, 900),
                new Vector2Int(1366, 768),
                new Vector2Int(1280 ,720),
                new Vector2Int(960, 540),   
            };

            foreach (Vector2Int res in allResolutions)
            {
                if (res.x <= maxResWidth && res.y <= maxResHeight)
                {
                    _availableMenuResolutions.Add(res);
                }
            }

            _resolutionDropdown.ClearOptions();
            int resIndex = 0;
            List<string> resolutionOptions = new List<string>(_availableMenuResolutions.Count);
            // Labels are built in list order so option i matches _availableMenuResolutions[i]. If
            // the current window size equals no preset, resIndex stays 0, the largest preset that
            // fits.
            for (int i = 0; i < _availableMenuResolutions.Count; i++)
            {
                Vector2Int res = _availableMenuResolutions[i];

                resolutionOptions.Add(res.x + " x " + res.y);

                if (Screen.width == res.x && Screen.height == res.y)
                {
                    resIndex = i;
                }
            }
            _resolutionDropdown.AddOptions(resolutionOptions);
            _resolutionDropdown.value = resIndex;
            ChangeDropdownsTranslations();
        }

        /// <summary>
        /// Rebuilds the screen-mode and quality option labels from I2 localization terms in the
        /// current language. The selected index is saved and put back after ClearOptions. The label
        /// order (fullscreen then windowed, low then high) is the index order the handlers'
        /// switches read.
        /// </summary>
        private void ChangeDropdownsTranslations()
        {
            {
                List<string> options = new List<string>(3);
                options.Add(I2.Loc.LocalizationManager.GetTermTranslation("k_ui_fullscreen"));
                options.Add(I2.Loc.LocalizationManager.GetTermTranslation("k_ui_windowed"));
                int screen = _screenDropdown.value;
                _screenDropdown.ClearOptions();
                _screenDropdown.AddOptions(options);
                _screenDropdown.value = screen;
            }
            {
                List<string> options = new List<string>(2);
                options.Add(I2.Loc.LocalizationManager.GetTermTranslation("k_ui_low"));
                options.Add(I2.Loc.LocalizationManager.GetTermTranslation("k_ui_high"));
                int quality = _qualityDropdown.value;
                _qualityDropdown.ClearOptions();
                _qualityDropdown.AddOptions(options);
                _qualityDropdown.value = quality;
            }
        }

        private void OnLanguageChanged()
        {
            // Converts the dropdown index to the stored language value and switches the I2
            // language; an unknown index falls back to English. The labels are then rebuilt so the
            // dropdowns show the new language.
            int val = _languageDropdown.value;

            int finalVal;
            switch (val)
            {
                case English:
                    finalVal = EnglishValue;
                    LocalizationManager.CurrentLanguage = EnglishName;
                    break;

                case Icelandic:
                    finalVal = IcelandicValue;
                    LocalizationManager.CurrentLanguage = IcelandicName;
                    break;

                default:
                    finalVal = EnglishValue;
                    LocalizationManager.CurrentLanguage = EnglishName;
                    break;
            }

            PlayerPrefs.SetInt(LanguageKey, finalVal);
            ChangeDropdownsTranslations();
        }

        /// <summary>
        /// Persists the choice and pushes it to both the runtime settings and the tutorial manager,
        /// so it takes effect without a reload.
        /// </summary>
        private void OnTutorialToggleChanged()
        {
            bool val = _enableTutorialToggle.isOn;
            PlayerPrefs.SetInt(TutorialKey, val ? 1 : 0);
            Settings.CurrentSettings.Instance.EnableTutorial = val;
            global::Tutorial.TutorialManager.ShowTutorials = val;
        }

        private void OnOnlineEmojisChanged()
        {
            bool val = _enableOnlineEmojisToggle.isOn;
            PlayerPrefs.SetInt(OnlineEmojisKey, val ? 1 : 0);
            Settings.CurrentSettings.Instance.EnabledOnlineEmojis = val;
        }

        private void OnResolutionChanged()
        {
            // This is a reset made by the class itself, so the flag is consumed and nothing else
            // is done.
            if (_cancelingResolutionChange)
            {
                _cancelingResolutionChange = false;
            }
            else
            {
                // Captured before the new size is applied so a cancel can return to it.
                _oldResolution = new Resolution { width = Screen.width, height = Screen.height };

                int val = _resolutionDropdown.value;

                // An index past the list is refused: the flag is raised and the dropdown is put
                // back on the entry for the current size. When such an entry exists, that
                // assignment re-enters this handler and clears the flag.
                if (val >= _availableMenuResolutions.Count)
                {
                    _cancelingResolutionChange = true;

                    for (int i = 0; i < _availableMenuResolutions.Count; i++)
                    {
                        Vector2Int it = _availableMenuResolutions[i];
                        if (_oldResolution.width == it.x && _oldResolution.height == it.y)
                        {
                            _resolutionDropdown.value = i;
                            break;
                        }
                    }
                }
                else
                {
                    Vector2Int res = _availableMenuResolutions[val];

                    // Keeps the current fullscreen state; the screen-mode dropdown is not
                    // consulted.
                    Screen.SetResolution(res.x, res.y, Screen.fullScreen);

                    // Starts two coroutines: one asks the runtime settings to force the resolution
                    // after half a second, the other runs the confirmation countdown and is kept
                    // so Yes or No can stop it.
                    StartCoroutine(ForceResolutionLate());
                    _resolutionChangeCoroutine = StartCoroutine(ShowResolutionConfirmationPanel());
                }
            }
        }

        /// <summary>
        /// Shows the overlay with 30, then counts down once per second (29, 28 … 0), about 30
        /// seconds in all, and then reverts as if No had been pressed. WaitForSeconds uses scaled
        /// time, so the countdown waits while Time.timeScale is 0.
        /// </summary>
        private IEnumerator ShowResolutionConfirmationPanel()
        {
            int countdown = 30;
            _resolutionConfirmationPanel.SetActive(true);
            _rcpCounter.text = countdown.ToString();
            // Focus is set at frame end, after the overlay has become active, and lands on No so
            // the default press reverts.
            yield return new WaitForEndOfFrame();
            EventSystem.current.SetSelectedGameObject(_rcpNoButton.gameObject);

            while (countdown > 0)
            {
                yield return new WaitForSeconds(1);
                _rcpCounter.text = (--countdown).ToString();
            }

            CancelResolutionChange();
        }

        /// <summary>
        /// Keeps the new resolution: stops the countdown, hides the overlay and returns focus to
        /// the resolution dropdown.
        /// </summary>
        private void OkResolutionChange()
        {
            if (_resolutionChangeCoroutine != null)
            {
                StopCoroutine(_resolutionChangeCoroutine);
            }

            _resolutionConfirmationPanel.SetActive(false);
            _resolutionChangeCoroutine = null;

            EventSystem.current.SetSelectedGameObject(_resolutionDropdown.gameObject);
        }

        /// <summary>
        /// Stops the countdown and restores _oldResolution with the current fullscreen state. It
        /// then moves the dropdown back to the matching preset under the canceling flag, so
        /// OnResolutionChanged ignores that assignment.
        /// </summary>
        private void CancelResolutionChange()
        {
            if (_resolutionChangeCoroutine != null)
            {
                StopCoroutine(_resolutionChangeCoroutine);
            }

            _resolutionConfirmationPanel.SetActive(false);

            _cancelingResolutionChange = true;

            Screen.SetResolution(_oldResolution.width, _oldResolution.height, Screen.fullScreen);

            for (int i = 0; i < _availableMenuResolutions.Count; i++)
            {
                Vector2Int it = _availableMenuResolutions[i];
                if (_oldResolution.width == it.x && _oldResolution.height == it.y)
                {
                    _resolutionDropdown.value = i;
                    break;
                }
            }

            // Cleared here as well, because when the dropdown already shows the old entry, or no
            // preset matches, no event fires and the handler would not consume the flag.
            _cancelingResolutionChange = false;
            _resolutionChangeCoroutine = null;
            EventSystem.current.SetSelectedGameObject(_resolutionDropdown.gameObject);
        }

        /// <summary>
        /// Maps the index to the stored quality value and sets the runtime high-quality flag; any
        /// index other than LowQuality counts as high.
        /// </summary>
        private void OnQualityChanged()
        {
            int val = _qualityDropdown.value;

            int finalVal;
            switch (val)
            {
                case LowQuality:
                    Settings.CurrentSettings.Instance.EnableHighQualityGraphics = false;
                    finalVal = LowQualityValue;
                    break;

                case HighQuality:
                    Settings.CurrentSettings.Instance.EnableHighQualityGraphics = true;
                    finalVal = HighQualityValue;
                    break;

                default:
                    Settings.CurrentSettings.Instance.EnableHighQualityGraphics = true;
                    finalVal = HighQualityValue;
                    break;
            }

            PlayerPrefs.SetInt(GraphicsQualityKey, finalVal);
        }

        /// <summary>
        /// Applies the frame-rate cap at once and saves the stored value; an unknown index falls
        /// back to 30 fps.
        /// </summary>
        private void OnFpsChanged()
        {
            int val = _fpsDropdown.value;

            int finalVal;
            switch (val)
            {
                case Fps30:
                    finalVal = Fps30Value;
                    break;

                case Fps60:
                    finalVal = Fps60Value;
                    break;

                case FpsUnlimited:
                    finalVal = FpsUnlimitedValue;
                    break;

                default:
                    finalVal = Fps30Value;
                    break;
            }

            Application.targetFrameRate = finalVal;
            PlayerPrefs.SetInt(FpsValueKey, finalVal);
        }

        /// <summary>
        /// Re-applies the size selected in the resolution dropdown with the new fullscreen flag,
        /// saves the mode, and schedules the same delayed ForceResolution as a resolution change.
        /// No confirmation countdown is started for a mode change.
        /// </summary>
        private void OnScreenTypeChanged()
        {
            int val = _screenDropdown.value;

            int finalVal;
            Vector2Int res = _availableMenuResolutions[_resolutionDropdown.value];
            switch (val)
            {
                case Fullscreen:
                    Screen.SetResolution(res.x, res.y, true);
                    finalVal = FullScreenValue;
                    break;

                case Windowed:
                    Screen.SetResolution(res.x, res.y, false);
                    finalVal = WindowedValue;
                    break;

                default:
                    Screen.SetResolution(res.x, res.y, true);
                    finalVal = FullScreenValue;
                    break;
            }

            PlayerPrefs.SetInt(ScreenStateKey, finalVal);
            StartCoroutine(ForceResolutionLate());
        }

        /// <summary>
        /// Defers CurrentSettings.ForceResolution by half a second of scaled time after a screen
        /// change.
        /// </summary>
        private IEnumerator ForceResolutionLate()
        {
            yield return new WaitForSeconds(0.5f);
            Settings.CurrentSettings.Instance.ForceResolution();
        }

        /// <summary>
        /// The large cursor, character animation and building animation toggles only persist their
        /// state here; nothing else is changed by this class.
        /// </summary>
        private void OnLargeCursorToggleChanged()
        {
            bool val = _largeCursorToggle.isOn;

            PlayerPrefs.SetInt(LargeCursorKey, val ? 1 : 0);
        }

        private void OnCharacterAnimationToggleChanged()
        {
            bool val = _characterAnimationToggle.isOn;

            PlayerPrefs.SetInt(CharacterAnimationKey, val ? 1 : 0);
        }

        private void OnBuildingAnimationToggleChanged()
        {
            bool val = _buildingAnimationToggle.isOn;

            PlayerPrefs.SetInt(BuildingAnimationKey, val ? 1 : 0);
        }

        /// <summary>
        /// Re-applies each channel's own mute from its toggle after a global unmute, so a channel
        /// muted on its own stays muted when the master mute is lifted. Ambience is two playlists,
        /// handled together.
        /// </summary>
        private void CheckTogglers()
        {
            if (_musicVolumeToggle.isOn)
            {
                MasterAudio.MutePlaylist("Playlist Music");
            }
            else
            {
                MasterAudio.UnmutePlaylist("Playlist Music");
            }

            if (_ambienceVolumeToggle.isOn)
            {
                MasterAudio.MutePlaylist("Playlist Ambience Inside");
                MasterAudio.MutePlaylist("Playlist Ambience Outside");
            }
            else
            {
                MasterAudio.UnmutePlaylist("Playlist Ambience Inside");
                MasterAudio.UnmutePlaylist("Playlist Ambience Outside");
            }

            if (_sfxVolumeToggle.isOn)
            {
                MasterAudio.MuteBus("SFX");
            }
            else
            {
                MasterAudio.UnmuteBus("SFX");
            }
        }

        /// <summary>
        /// Muting calls MuteEverything and drops the slider to 0. Unmuting lifts all mutes,
        /// re-applies the channel mutes and restores the slider from the stored master volume.
        /// _justPressedMasterMute makes OnMasterVolumeChanged skip those slider assignments, so the
        /// stored volume is not overwritten with 0: stored 0.8 shows 0 when muted and 0.8 again
        /// when unmuted.
        /// </summary>
        private void OnMasterToggleChanged()
        {
            bool val = _masterVolumeToggle.isOn;
            _justPressedMasterMute = true;

            // Reached when the slider was moved while muted: only unmute, leaving the slider at
            // the user's new value.
            if (_fiddlingWithMasterVolumeWhenMuted)
            {
                _fiddlingWithMasterVolumeWhenMuted = false;
                MasterAudio.UnmuteEverything();
                CheckTogglers();
            }
            else
            {
                if (val)
                {
                    MasterAudio.MuteEverything();
                    _masterVolumeSlider.value = 0;
                }
                else
                {
                    MasterAudio.UnmuteEverything();
                    CheckTogglers();

                    if (PlayerPrefs.HasKey(MasterVolumeKey))
                    {
                        _masterVolumeSlider.value = PlayerPrefs.GetFloat(MasterVolumeKey);
                    }
                    else
                    {
                        _masterVolumeSlider.value = DefaultMasterVolume;
                    }
                }

            }

            // Cleared again because a slider assignment that changes nothing raises no event,
            // which would leave the flag set and swallow the next real slider move.
            _justPressedMasterMute = false;
            PlayerPrefs.SetInt(MasterVolumeMutedKey, val ? 1 : 0);
        }

        /// <summary>
        /// Same pattern as the master toggle, for the music playlist. The playlist is only unmuted
        /// when the master toggle is off; otherwise it stays muted until CheckTogglers unmutes it
        /// when the master is unmuted.
        /// </summary>
        private void OnMusicToggleChanged()
        {
            bool val = _musicVolumeToggle.isOn;
            _justPressedMusicMute = true;

            if (_fiddlingWithMusicVolumeWhenMuted)
            {
                _fiddlingWithMusicVolumeWhenMuted = false;

                if (!_masterVolumeToggle.isOn)
                {
                    MasterAudio.UnmutePlaylist("Playlist Music");
                }
            }
            else
            {
                if (val)
                {
                    MasterAudio.MutePlaylist("Playlist Music");

                    _musicVolumeSlider.value = 0;
                }
                else
                {
                    if (!_masterVolumeToggle.isOn)
                    {
                        MasterAudio.UnmutePlaylist("Playlist Music");
                    }


                    if (PlayerPrefs.HasKey(MusicVolumeKey))
                    {
                        _musicVolumeSlider.value = PlayerPrefs.GetFloat(MusicVolumeKey);
                    }
                    else
                    {
                        _musicVolumeSlider.value = DefaultVolume;
                    }
                }
            }

            _justPressedMusicMute = false;
            PlayerPrefs.SetInt(MusicVolumeMutedKey, val ? 1 : 0);
        }

        /// <summary>
        /// Same as the music toggle, but ambience covers both the inside and outside playlists.
        /// </summary>
        private void OnAmbienceToggleChanged()
        {
            bool val = _ambienceVolumeToggle.isOn;
            _justPressedAmbienceMute = true;

            if (_fiddlingWithAmbienceVolumeWhenMuted)
            {
                _fiddlingWithAmbienceVolumeWhenMuted = false;

                if (!_masterVolumeToggle.isOn)
                {
                    MasterAudio.UnmutePlaylist("Playlist Ambience Inside");
                    MasterAudio.UnmutePlaylist("Playlist Ambience Outside");
                }
            }
            else
            {
                if (val)
                {
                    MasterAudio.MutePlaylist("Playlist Ambience Inside");
                    MasterAudio.MutePlaylist("Playlist Ambience Outside");

                    _ambienceVolumeSlider.value = 0;
                }
                else
                {
                    if (!_masterVolumeToggle.isOn)
                    {
                        MasterAudio.UnmutePlaylist("Playlist Ambience Inside");
                        MasterAudio.UnmutePlaylist("Playlist Ambience Outside");
                    }

                    if (PlayerPrefs.HasKey(AmbienceVolumeKey))
                    {
                        _ambienceVolumeSlider.value = PlayerPrefs.GetFloat(AmbienceVolumeKey);
                    }
                    else
                    {
                        _ambienceVolumeSlider.value = DefaultVolume;
                    }
                }
            }

            _justPressedAmbienceMute = false;
            PlayerPrefs.SetInt(AmbienceVolumeMutedKey, val ? 1 : 0);
        }

        /// <summary>
        /// Same as the music toggle, for the SFX bus.
        /// </summary>
        private void OnSfxToggleChanged()
        {
            bool val = _sfxVolumeToggle.isOn;
            _justPressedSfxMute = true;

            if (_fiddlingWithSfxVolumeWhenMuted)
            {
                _fiddlingWithSfxVolumeWhenMuted = false;

                if (!_masterVolumeToggle.isOn)
                {
                    MasterAudio.UnmuteBus("SFX");
                }
            }
            else
            {
                if (val)
                {
                    MasterAudio.MuteBus("SFX");

                    _sfxVolumeSlider.value = 0;
                }
                else
                {
                    if (!_masterVolumeToggle.isOn)
                    {
                        MasterAudio.UnmuteBus("SFX");
                    }

                    if (PlayerPrefs.HasKey(SfxVolumeKey))
                    {
                        _sfxVolumeSlider.value = PlayerPrefs.GetFloat(SfxVolumeKey);
                    }
                    else
                    {
                        _sfxVolumeSlider.value = DefaultVolume;
                    }
                }
            }

            _justPressedSfxMute = false;
            PlayerPrefs.SetInt(SfxVolumeMutedKey, val ? 1 : 0);
        }

        /// <summary>
        /// A slider change made by OnMasterToggleChanged is ignored. Otherwise each channel is
        /// recomputed as its own volume times master. A channel whose toggle is on shows 0 on its
        /// slider, so its stored volume (or the default) is used instead. For example, master 0.5
        /// with music slider 0.8 gives 0.4; with music muted and stored at 0.6 it gives 0.3, while
        /// the playlist stays muted.
        /// </summary>
        private void OnMasterVolumeChanged()
        {
            if (_justPressedMasterMute)
            {
                _justPressedMasterMute = false;
                return;
            }

            // Moving the slider while muted counts as unmuting: the fiddling flag is raised before
            // the toggle is cleared, so OnMasterToggleChanged only unmutes.
            if (_masterVolumeToggle.isOn)
            {
                _fiddlingWithMasterVolumeWhenMuted = true;
                _masterVolumeToggle.isOn = false;
            }

            float musicVolume = _musicVolumeSlider.value;
            float ambienceVolume = _ambienceVolumeSlider.value;
            float sfxVolume = _sfxVolumeSlider.value;
            float masterVolume = _masterVolumeSlider.value;

            if (_musicVolumeToggle.isOn)
            {
                musicVolume = PlayerPrefs.GetFloat(MusicVolumeKey, DefaultVolume);
            }

            if (_ambienceVolumeToggle.isOn)
            {
                ambienceVolume = PlayerPrefs.GetFloat(AmbienceVolumeKey, DefaultVolume);
            }

            if (_sfxVolumeToggle.isOn)
            {
                sfxVolume = PlayerPrefs.GetFloat(SfxVolumeKey, DefaultVolume);
            }

            musicVolume *= masterVolume;
            ambienceVolume *= masterVolume;
            sfxVolume *= masterVolume;

            MasterAudio.FadePlaylistToVolume("Playlist Music", musicVolume, 0);
            MasterAudio.FadePlaylistToVolume("Playlist Ambience Inside", ambienceVolume, 0);
            MasterAudio.FadePlaylistToVolume("Playlist Ambience Outside", ambienceVolume, 0);
            // The SFX level is carried by MasterAudio.MasterVolumeLevel rather than by the SFX bus
            // volume.
            MasterAudio.MasterVolumeLevel = sfxVolume;

            PlayerPrefs.SetFloat(MasterVolumeKey, masterVolume);
        }

        /// <summary>
        /// Applies music slider times master to the playlist at once (fade time 0) and saves the
        /// music slider value alone. While master is muted its slider reads 0, so the stored master
        /// volume is used: music 0.8 with stored master 0.5 gives 0.4.
        /// </summary>
        private void OnMusicVolumeChanged()
        {
            if (_justPressedMusicMute)
            {
                _justPressedMusicMute = false;
                return;
            }

            if (_musicVolumeToggle.isOn)
            {
                _fiddlingWithMusicVolumeWhenMuted = true;
                _musicVolumeToggle.isOn = false;
            }

            float musicVolume = _musicVolumeSlider.value;
            float masterVolume = _masterVolumeSlider.value;

            if (_masterVolumeToggle.isOn)
            {
                masterVolume = PlayerPrefs.GetFloat(MasterVolumeKey, DefaultMasterVolume);
            }

            MasterAudio.FadePlaylistToVolume("Playlist Music", musicVolume * masterVolume, 0);

            PlayerPrefs.SetFloat(MusicVolumeKey, musicVolume);
        }

        /// <summary>
        /// Same as music, applied to both ambience playlists and saving only the ambience value.
        /// </summary>
        private void OnAmbienceVolumeChanged()
        {
            if (_justPressedAmbienceMute)
            {
                _justPressedAmbienceMute = false;
                return;
            }

            if (_ambienceVolumeToggle.isOn)
            {
                _fiddlingWithAmbienceVolumeWhenMuted = true;
                _ambienceVolumeToggle.isOn = false;
            }

            float ambienceVolume = _ambienceVolumeSlider.value;
            float masterVolume = _masterVolumeSlider.value;

            if (_masterVolumeToggle.isOn)
            {
                masterVolume = PlayerPrefs.GetFloat(MasterVolumeKey, DefaultMasterVolume);
            }

            MasterAudio.FadePlaylistToVolume("Playlist Ambience Inside", ambienceVolume * masterVolume, 0);
            MasterAudio.FadePlaylistToVolume("Playlist Ambience Outside", ambienceVolume * masterVolume, 0);

            PlayerPrefs.SetFloat(AmbienceVolumeKey, ambienceVolume);
        }

        /// <summary>
        /// Same as music, with the product written to MasterAudio.MasterVolumeLevel.
        /// </summary>
        private void OnSfxVolumeChanged()
        {
            if (_justPressedSfxMute)
            {
                _justPressedSfxMute = false;
                return;
            }

            if (_sfxVolumeToggle.isOn)
            {
                _fiddlingWithSfxVolumeWhenMuted = true;
                _sfxVolumeToggle.isOn = false;
            }

            float sfxVolume = _sfxVolumeSlider.value;
            float masterVolume = _masterVolumeSlider.value;

            if (_masterVolumeToggle.isOn)
            {
                masterVolume = PlayerPrefs.GetFloat(MasterVolumeKey, DefaultMasterVolume);
            }

            MasterAudio.MasterVolumeLevel = sfxVolume * masterVolume;

            PlayerPrefs.SetFloat(SfxVolumeKey, sfxVolume);
        }

        /// <summary>
        /// Logs the live playlist volumes and mute states read from MasterAudio's playlist
        /// controllers, plus the global master level.
        /// </summary>
        private void PrintSoundState()
        {
            float masterVolume = _masterVolumeSlider.value;
            float musicVolume = _musicVolumeSlider.value;
            float ambienceVolume = _ambienceVolumeSlider.value;
            float sfxVolume = _sfxVolumeSlider.value;

            bool masterVolumeToggle = _masterVolumeToggle.isOn;
            bool musicVolumeToggle = _musicVolumeToggle.isOn;
            bool ambienceVolumeToggle = _ambienceVolumeToggle.isOn;
            bool sfxVolumeToggle = _sfxVolumeToggle.isOn;

            PlaylistController music = PlaylistController.InstanceByName("Playlist Music");
            PlaylistController ambience1 = PlaylistController.InstanceByName("Playlist Ambience Inside");
            PlaylistController ambience2 = PlaylistController.InstanceByName("Playlist Ambience Outside");

            float musicVol = music.PlaylistVolume;
            float amb1Vol = ambience1.PlaylistVolume;
            float amb2Vol = ambience2.PlaylistVolume;
            float sfxVol = MasterAudio.MasterVolumeLevel;

            bool music1 = music.isMuted;
            bool amb1 = ambience1.isMuted;
            bool amb2 = ambience2.isMuted;

            Debug.Log("Music Volume: " + musicVol);
            Debug.Log("Amb1 Volume: " + amb1Vol);
            Debug.Log("Amb2 Volume: " + amb2Vol);
            Debug.Log("sfx Volume: " + sfxVol);
            Debug.Log("Music Muted: " + music1);
            Debug.Log("Amb1 Muted: " + amb1);
            Debug.Log("Amb2 Muted: " + amb2);
        }
    }
}
