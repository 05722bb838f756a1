using DarkTonic.MasterAudio;
using I2.Loc;
using UnityEngine;
using static Menus.SettingsConstants;

namespace Settings
{
    /// <summary>
    /// Contains the current game settings
    /// </summary>
    public class CurrentSettings
    {
        public static CurrentSettings Instance;

        private const float RefResolution = 9f / 16f;

        public bool EnableCharacterAnimations;
        public bool EnableBuildingAnimations;
        public bool EnableHighQualityGraphics;
        public bool EnableTutorial;
        public bool EnabledOnlineEmojis;

        public CurrentSettings()
        {
            Instance = this;
        }


        public static void LoadAudioSettings()
        {
            PreSetupVolume(MasterVolumeKey, MasterVolumeMutedKey, out var masterVolume,
                out var isMasterMuted);

            PreSetupVolume(AmbienceVolumeKey, AmbienceVolumeMutedKey, out var ambiVolume,
                out var isAmbiMuted);
            MasterAudio.FadePlaylistToVolume("Playlist Ambience Inside", ambiVolume * masterVolume, 0);
            MasterAudio.FadePlaylistToVolume("Playlist Ambience Outside", ambiVolume * masterVolume, 0);

            if (isAmbiMuted)
            {
                MasterAudio.MutePlaylist("Playlist Ambience Inside");
                MasterAudio.MutePlaylist("Playlist Ambience Outside");
            }
            else
            {
                MasterAudio.UnmutePlaylist("Playlist Ambience Inside");
                MasterAudio.UnmutePlaylist("Playlist Ambience Outside");
            }

            PreSetupVolume(MusicVolumeKey, MusicVolumeMutedKey, out var musicVolume,
                out var isMusicMuted);
            MasterAudio.FadePlaylistToVolume("Playlist Music", musicVolume * masterVolume, 0);

            if (isMusicMuted)
            {
                MasterAudio.MutePlaylist("Playlist Music");
            }
            else
            {
                MasterAudio.UnmutePlaylist("Playlist Music");
            }

            PreSetupVolume(SfxVolumeKey, SfxVolumeMutedKey, out var sfxVolume,
                out var isSfxMuted);
            MasterAudio.MasterVolumeLevel = sfxVolume * masterVolume;

            if (isSfxMuted)
            {
                MasterAudio.MuteBus("SFX");
            }
            else
            {
                MasterAudio.UnmuteBus("SFX", true);
            }

            if (isMasterMuted)
            {
                MasterAudio.MuteEverything();
            }
        }

        private static void PreSetupVolume(string sliderKey, string toggleKey, out float volume, out bool isMuted)
        {
            if (PlayerPrefs.HasKey(sliderKey))
            {
                volume = PlayerPrefs.GetFloat(sliderKey);
            }
            else
            {
                volume = DefaultVolume;
            }

            if (PlayerPrefs.HasKey(toggleKey))
            {
                isMuted = PlayerPrefs.GetInt(toggleKey) == 1;
            }
            else
            {
                isMuted = false;
            }
        }

        // This makes sure that the Resolution is 16:9, because otherwise some images get stretched across the screen
        public void ForceResolution()
        {
            float width = Screen.width;
            float height = Screen.height;
            float screenRatio = height / width;

            if (screenRatio == RefResolution) return;

            // If width is smaller than height - force the height
            if (width < height)
            {
                Screen.SetResolution((int) (height / RefResolution), (int) height, Screen.fullScreen);
            }
            // If height is smaller than width - force the width
            else
            {
                Screen.SetResolution((int) width, (int) (width * RefResolution), Screen.fullScreen);
            }
        }

        public void LoadSettings()
        {
            ForceResolution();
            LoadAudioSettings();
        
            if (PlayerPrefs.HasKey(CharacterAnimationKey))
            {
                EnableCharacterAnimations = PlayerPrefs.GetInt(CharacterAnimationKey) == 1;
            }
            else
            {
                EnableCharacterAnimations = DefaultCharacterAnimation;
            }

            if (PlayerPrefs.HasKey(BuildingAnimationKey))
            {
                EnableBuildingAnimations = PlayerPrefs.GetInt(BuildingAnimationKey) == 1;
            }
            else
            {
                EnableBuildingAnimations = DefaultBuildingAnimation;
            }

            if (PlayerPrefs.HasKey(TutorialKey))
            {
                EnableTutorial = PlayerPrefs.GetInt(TutorialKey) == 1;
            }
            else
            {
                EnableTutorial = DefaultTutorial;
            }

            if (PlayerPrefs.HasKey(OnlineEmojisKey))
            {
                EnabledOnlineEmojis = PlayerPrefs.GetInt(OnlineEmojisKey) == 1;
            }
            else
            {
                EnabledOnlineEmojis = DefaultOnlineEmojis;
            }

            int frameRate;
            if (PlayerPrefs.HasKey(FpsValueKey))
            {
                frameRate = PlayerPrefs.GetInt(FpsValueKey);

                if (frameRate != FpsUnlimitedValue && frameRate != Fps30Value && frameRate != Fps60Value)
                {
                    frameRate = DefaultFps;
                }
            }
            else
            {
                frameRate = DefaultFps;
            }


            Application.targetFrameRate = frameRate;

            if (PlayerPrefs.HasKey(GraphicsQualityKey))
            {
                switch (PlayerPrefs.GetInt(GraphicsQualityKey))
                {
                    case LowQualityValue:
                        EnableHighQualityGraphics = false;
                        break;
                    case HighQualityValue:
                    default:
                        EnableHighQualityGraphics = true;
                        break;
                }
            }
            else
            {
                EnableHighQualityGraphics = true;
            }

            if (PlayerPrefs.HasKey(LanguageKey))
            {
                switch (PlayerPrefs.GetInt(LanguageKey))
                {
                    case IcelandicValue:
                        LocalizationManager.CurrentLanguage = IcelandicName;
                        break;
                    default:
                        LocalizationManager.CurrentLanguage = EnglishName;
                        break;
                }
            }
        }
    }
}
