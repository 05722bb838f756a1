using DarkTonic.MasterAudio;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Sirenix.OdinInspector;

namespace Menus
{
    public class SettingsMenu : SerializedMonoBehaviour
    {
        public interface ISettingsCloseReceiver
        {
            void OnSettingsWindowClosed();
        }

        public GameObject MenuContent;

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
        private SettingsMenuPanel _currentSettingsPanel;

        private bool _justPressedMasterMute;
        private bool _justPressedMusicMute;
        private bool _justPressedAmbienceMute;
        private bool _justPressedSfxMute;

        private bool _fiddlingWithMasterVolumeWhenMuted;
        private bool _fiddlingWithMusicVolumeWhenMuted;
        private bool _fiddlingWithAmbienceVolumeWhenMuted;
        private bool _fiddlingWithSfxVolumeWhenMuted;

        private List<Vector2Int> _availableMenuResolutions = new List<Vector2Int>();
        private Coroutine _resolutionChangeCoroutine;
        private Resolution _oldResolution;
        private bool _cancelingResolutionChange;

        [HideInInspector]
        public ISettingsCloseReceiver CloseReceiver;

        private void Awake()
        {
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
            ChangeSettingPanel(_audioButton, _audioPanel);
            StartCoroutine(SetFirstSelectedObjectLate());
        }

        private IEnumerator SetFirstSelectedObjectLate()
        {
            yield return new WaitForEndOfFrame();
            SetFirstSelectedObject();
        }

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
            _characterAnimationToggle.isOn = true;
            _buildingAnimationToggle.isOn = true;
            _fpsDropdown.value = 1;
            Screen.SetResolution(Screen.width, Screen.height, Screen.fullScreen);
            _qualityDropdown.value = 1;
        }

        private void SetDefaultGamePlay()
        {
            _enableTutorialToggle.isOn = true;
            _enableOnlineEmojisToggle.isOn = true;
            Settings.CurrentSettings.Instance.EnabledOnlineEmojis = _enableOnlineEmojisToggle.isOn;
            _languageDropdown.value = 0;
        }

        private void SetDefaultAudio()
        {
            _masterVolumeToggle.isOn = false;
            _musicVolumeToggle.isOn = false;
            _ambienceVolumeToggle.isOn = false;
            _sfxVolumeToggle.isOn = false;

            _masterVolumeSlider.value = 1f;
            _musicVolumeSlider.value = 0.8f;
            _ambienceVolumeSlider.value = 0.8f;
            _sfxVolumeSlider.value = 0.8f;
        }

        private void ChangeSettingPanel(Button button, SettingsMenuPanel newPanel)
        {
            _currentSettingsPanel.gameObject.SetActive(false);
            _currentSettingsPanel = newPanel;
            newPanel.gameObject.SetActive(true);

            if (newPanel.FirstSelectedObject)
            {
                Navigation n = _audioButton.navigation;
                Navigation n2 = _videoButton.navigation;
                Navigation n3 = _gameplayButton.navigation;
                Navigation n4 = _controlsButton.navigation;
                Navigation n5 = _aboutButton.navigation;

                n.selectOnDown = newPanel.FirstSelectedObject;
                n2.selectOnDown = newPanel.FirstSelectedObject;
                n3.selectOnDown = newPanel.FirstSelectedObject;
                n4.selectOnDown = newPanel.FirstSelectedObject;
                n5.selectOnDown = newPanel.FirstSelectedObject;

                _audioButton.navigation = n;
                _videoButton.navigation = n2;
                _gameplayButton.navigation = n3;
                _controlsButton.navigation = n4;
                _aboutButton.navigation = n5;
            }

            if (newPanel.LastSelectedObject)
            {
                Navigation n = _defaultButton.navigation;
                Navigation n2 = _closeButton.navigation;

                n.selectOnUp = newPanel.LastSelectedObject;
                n.selectOnDown = button;

                n2.selectOnUp = newPanel.LastSelectedObject;
                n2.selectOnDown = button;

                _defaultButton.navigation = n;
                _closeButton.navigation = n2;
            }
        }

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

        private static void PreSetupToggle(Toggle toggle, bool def, string key)
        {
            if (PlayerPrefs.HasKey(key))
            {
                def = PlayerPrefs.GetInt(key) == 1 ? true : false;
            }

            toggle.isOn = def;
        }

        private void PreSetup()
        {
            int languageKey = 100; //English
            if (PlayerPrefs.HasKey("14"))
            {
                languageKey = PlayerPrefs.GetInt("14");
            }

            switch (languageKey)
            {
                case 100:
                    _languageDropdown.value = 0;
                    break;

                case 200:
                    _languageDropdown.value = 1;
                    break;

                default:
                    _languageDropdown.value = 0;
                    break;
            }

            PreSetupToggle(_enableTutorialToggle, true, "13");
            PreSetupToggle(_enableOnlineEmojisToggle, true, "16");
            PreSetupToggle(_largeCursorToggle, false, "15");

            PreSetupVolume(_masterVolumeSlider, _masterVolumeToggle, "4", "0", 1);
            PreSetupVolume(_musicVolumeSlider, _musicVolumeToggle, "5", "1", 0.8f);
            PreSetupVolume(_ambienceVolumeSlider, _ambienceVolumeToggle, "6", "2", 0.8f);
            PreSetupVolume(_sfxVolumeSlider, _sfxVolumeToggle, "7", "3", 0.8f);

            bool buildingAnimationDefaultVal = true;
            if (PlayerPrefs.HasKey("12"))
            {
                buildingAnimationDefaultVal = PlayerPrefs.GetInt("12") == 1 ? true : false;
            }
            _buildingAnimationToggle.isOn = buildingAnimationDefaultVal;

            bool characterAnimationDefaultVal = true;
            if (PlayerPrefs.HasKey("11"))
            {
                characterAnimationDefaultVal = PlayerPrefs.GetInt("11") == 1 ? true : false;
            }
            _characterAnimationToggle.isOn = characterAnimationDefaultVal;

            int qualityDefaultVal = 200; //HIGH
            if (PlayerPrefs.HasKey("10"))
            {
                qualityDefaultVal = PlayerPrefs.GetInt("10");
            }

            switch (qualityDefaultVal)
            {
                case 100:
                    _qualityDropdown.value = 0; //LOW
                    break;
                case 200:
                default:
                    _qualityDropdown.value = 1; //HIGH
                    break;
            }

            int resolutionType = 100;
            if (PlayerPrefs.HasKey("9"))
            {
                resolutionType = PlayerPrefs.GetInt("9");
            }

            switch (resolutionType)
            {
                case 100:
                default:
                    _screenDropdown.value = 0;
                    break;
                case 200:
                    _screenDropdown.value = 1;
                    break;
            }

            int fps = 60;
            if (PlayerPrefs.HasKey("8"))
            {
                fps = PlayerPrefs.GetInt("8");
            }

            switch (fps)
            {

                case -1:
                    _fpsDropdown.value = 2;
                    break;

                case 30:
                    _fpsDropdown.value = 0;
                    break;

                case 60:
                    _fpsDropdown.value = 1;
                    break;

                default:
                    _fpsDropdown.value = 0;
                    fps = 30;
                    break;
            }

            Application.targetFrameRate = fps;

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
            List<string> sss = new List<string>(_availableMenuResolutions.Count);
            for (int i = 0; i < _availableMenuResolutions.Count; i++)
            {
                Vector2Int res = _availableMenuResolutions[i];

                sss.Add(res.x + " x " + res.y);

                if (Screen.width == res.x && Screen.height == res.y)
                {
                    resIndex = i;
                }
            }
            _resolutionDropdown.AddOptions(sss);
            _resolutionDropdown.value = resIndex;
            ChangeDropdownsTranslations();
        }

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
            int val = _languageDropdown.value;

            int finalVal;
            switch (val)
            {
                case 0:
                    finalVal = 100;
                    LocalizationManager.CurrentLanguage = "English";
                    break;

                case 1:
                    finalVal = 200;
                    LocalizationManager.CurrentLanguage = "Icelandic";
                    break;

                default:
                    finalVal = 100;
                    LocalizationManager.CurrentLanguage = "English";
                    break;
            }

            PlayerPrefs.SetInt("14", finalVal);
            ChangeDropdownsTranslations();
        }

        private void OnTutorialToggleChanged()
        {
            bool val = _enableTutorialToggle.isOn;
            PlayerPrefs.SetInt("13", val ? 1 : 0);
            Settings.CurrentSettings.Instance.EnableTutorial = val;
            global::Tutorial.TutorialManager.ShowTutorials = val;
        }

        private void OnOnlineEmojisChanged()
        {
            bool val = _enableOnlineEmojisToggle.isOn;
            PlayerPrefs.SetInt("16", val ? 1 : 0);
            Settings.CurrentSettings.Instance.EnabledOnlineEmojis = val;
        }

        private void OnResolutionChanged()
        {
            if (_cancelingResolutionChange)
            {
                _cancelingResolutionChange = false;
            }
            else
            {
                _oldResolution = new Resolution { width = Screen.width, height = Screen.height };

                int val = _resolutionDropdown.value;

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

                    Screen.SetResolution(res.x, res.y, Screen.fullScreen);

                    StartCoroutine(ForceResolutionLate());
                    _resolutionChangeCoroutine = StartCoroutine(ShowResolutionConfirmationPanel());
                }
            }
        }

        private IEnumerator ShowResolutionConfirmationPanel()
        {
            int countdown = 30;
            _resolutionConfirmationPanel.SetActive(true);
            _rcpCounter.text = countdown.ToString();
            yield return new WaitForEndOfFrame();
            EventSystem.current.SetSelectedGameObject(_rcpNoButton.gameObject);

            while (countdown > 0)
            {
                yield return new WaitForSeconds(1);
                _rcpCounter.text = (--countdown).ToString();
            }

            CancelResolutionChange();
        }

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

            _cancelingResolutionChange = false;
            _resolutionChangeCoroutine = null;
            EventSystem.current.SetSelectedGameObject(_resolutionDropdown.gameObject);
        }

        private void OnQualityChanged()
        {
            int val = _qualityDropdown.value;

            int finalVal;
            switch (val)
            {
                case 0:
                    Settings.CurrentSettings.Instance.EnableHighQualityGraphics = false;
                    finalVal = 100;
                    break;

                case 1:
                    Settings.CurrentSettings.Instance.EnableHighQualityGraphics = true;
                    finalVal = 200;
                    break;

                default:
                    Settings.CurrentSettings.Instance.EnableHighQualityGraphics = true;
                    finalVal = 200;
                    break;
            }

            PlayerPrefs.SetInt("10", finalVal);
        }

        private void OnFpsChanged()
        {
            int val = _fpsDropdown.value;

            int finalVal;
            switch (val)
            {
                case 0:
                    finalVal = 30;
                    break;

                case 1:
                    finalVal = 60;
                    break;

                case 2:
                    finalVal = -1;
                    break;

                default:
                    finalVal = 30;
                    break;
            }

            Application.targetFrameRate = finalVal;
            PlayerPrefs.SetInt("8", finalVal);
        }

        private void OnScreenTypeChanged()
        {
            int val = _screenDropdown.value;

            int finalVal;
            Vector2Int res = _availableMenuResolutions[_resolutionDropdown.value];
            switch (val)
            {
                case 0:
                    Screen.SetResolution(res.x, res.y, true);
                    finalVal = 100;
                    break;

                case 1:
                    Screen.SetResolution(res.x, res.y, false);
                    finalVal = 200;
                    break;

                default:
                    Screen.SetResolution(res.x, res.y, true);
                    finalVal = 100;
                    break;
            }

            PlayerPrefs.SetInt("9", finalVal);
            StartCoroutine(ForceResolutionLate());
        }

        private IEnumerator ForceResolutionLate()
        {
            yield return new WaitForSeconds(0.5f);
            Settings.CurrentSettings.Instance.ForceResolution();
        }

        private void OnLargeCursorToggleChanged()
        {
            bool val = _largeCursorToggle.isOn;

            PlayerPrefs.SetInt("15", val ? 1 : 0);
        }

        private void OnCharacterAnimationToggleChanged()
        {
            bool val = _characterAnimationToggle.isOn;

            PlayerPrefs.SetInt("11", val ? 1 : 0);
        }

        private void OnBuildingAnimationToggleChanged()
        {
            bool val = _buildingAnimationToggle.isOn;

            PlayerPrefs.SetInt("12", val ? 1 : 0);
        }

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

        private void OnMasterToggleChanged()
        {
            bool val = _masterVolumeToggle.isOn;
            _justPressedMasterMute = true;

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

                    if (PlayerPrefs.HasKey("4"))
                    {
                        _masterVolumeSlider.value = PlayerPrefs.GetFloat("4");
                    }
                    else
                    {
                        _masterVolumeSlider.value = 1;
                    }
                }

            }

            _justPressedMasterMute = false;
            PlayerPrefs.SetInt("0", val ? 1 : 0);
        }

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


                    if (PlayerPrefs.HasKey("5"))
                    {
                        _musicVolumeSlider.value = PlayerPrefs.GetFloat("5");
                    }
                    else
                    {
                        _musicVolumeSlider.value = 0.8f;
                    }
                }
            }

            _justPressedMusicMute = false;
            PlayerPrefs.SetInt("1", val ? 1 : 0);
        }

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

                    if (PlayerPrefs.HasKey("6"))
                    {
                        _ambienceVolumeSlider.value = PlayerPrefs.GetFloat("6");
                    }
                    else
                    {
                        _ambienceVolumeSlider.value = 0.8f;
                    }
                }
            }

            _justPressedAmbienceMute = false;
            PlayerPrefs.SetInt("2", val ? 1 : 0);
        }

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

                    if (PlayerPrefs.HasKey("7"))
                    {
                        _sfxVolumeSlider.value = PlayerPrefs.GetFloat("7");
                    }
                    else
                    {
                        _sfxVolumeSlider.value = 0.8f;
                    }
                }
            }

            _justPressedSfxMute = false;
            PlayerPrefs.SetInt("3", val ? 1 : 0);
        }

        private void OnMasterVolumeChanged()
        {
            if (_justPressedMasterMute)
            {
                _justPressedMasterMute = false;
                return;
            }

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
                musicVolume = PlayerPrefs.GetFloat("5", 0.8f);
            }

            if (_ambienceVolumeToggle.isOn)
            {
                ambienceVolume = PlayerPrefs.GetFloat("6", 0.8f);
            }

            if (_sfxVolumeToggle.isOn)
            {
                sfxVolume = PlayerPrefs.GetFloat("7", 0.8f);
            }

            musicVolume *= masterVolume;
            ambienceVolume *= masterVolume;
            sfxVolume *= masterVolume;

            MasterAudio.FadePlaylistToVolume("Playlist Music", musicVolume, 0);
            MasterAudio.FadePlaylistToVolume("Playlist Ambience Inside", ambienceVolume, 0);
            MasterAudio.FadePlaylistToVolume("Playlist Ambience Outside", ambienceVolume, 0);
            MasterAudio.MasterVolumeLevel = sfxVolume;

            PlayerPrefs.SetFloat("4", masterVolume);
        }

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
                masterVolume = PlayerPrefs.GetFloat("4", 1);
            }

            MasterAudio.FadePlaylistToVolume("Playlist Music", musicVolume * masterVolume, 0);

            PlayerPrefs.SetFloat("5", musicVolume);
        }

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
                masterVolume = PlayerPrefs.GetFloat("4", 1);
            }

            MasterAudio.FadePlaylistToVolume("Playlist Ambience Inside", ambienceVolume * masterVolume, 0);
            MasterAudio.FadePlaylistToVolume("Playlist Ambience Outside", ambienceVolume * masterVolume, 0);

            PlayerPrefs.SetFloat("6", ambienceVolume);
        }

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
                masterVolume = PlayerPrefs.GetFloat("4", 1);
            }

            MasterAudio.MasterVolumeLevel = sfxVolume * masterVolume;

            PlayerPrefs.SetFloat("7", sfxVolume);
        }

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
