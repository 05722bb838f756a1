using DarkTonic.MasterAudio;
using I2.Loc;
using UnityEngine;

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
            PreSetupVolume("4", "0", out var musicVolume,
                out var isMusicMuted);

            PreSetupVolume("6", "2", out var ambiVolume,
                out var isAmbiMuted);
            MasterAudio.FadePlaylistToVolume("Playlist Ambience Inside", ambiVolume * musicVolume, 0);
            MasterAudio.FadePlaylistToVolume("Playlist Ambience Outside", ambiVolume * musicVolume, 0);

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

            PreSetupVolume("5", "1", out var effectsVolume,
                out var isEffectsMuted);
            MasterAudio.FadePlaylistToVolume("Playlist Music", effectsVolume * musicVolume, 0);

            if (isEffectsMuted)
            {
                MasterAudio.MutePlaylist("Playlist Music");
            }
            else
            {
                MasterAudio.UnmutePlaylist("Playlist Music");
            }

            PreSetupVolume("7", "3", out var sfxVolume,
                out var isSfxMuted);
            MasterAudio.MasterVolumeLevel = sfxVolume * musicVolume;

            if (isSfxMuted)
            {
                MasterAudio.MuteBus("SFX");
            }
            else
            {
                MasterAudio.UnmuteBus("SFX", true);
            }

            if (isMusicMuted)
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
                volume = 0.8f;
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
        
            if (PlayerPrefs.HasKey("11"))
            {
                EnableCharacterAnimations = PlayerPrefs.GetInt("11") == 1;
            }
            else
            {
                EnableCharacterAnimations = true;
            }

            if (PlayerPrefs.HasKey("12"))
            {
                EnableBuildingAnimations = PlayerPrefs.GetInt("12") == 1;
            }
            else
            {
                EnableBuildingAnimations = true;
            }

            if (PlayerPrefs.HasKey("13"))
            {
                EnableTutorial = PlayerPrefs.GetInt("13") == 1;
            }
            else
            {
                EnableTutorial = true;
            }

            if (PlayerPrefs.HasKey("16"))
            {
                EnabledOnlineEmojis = PlayerPrefs.GetInt("16") == 1;
            }
            else
            {
                EnabledOnlineEmojis = true;
            }

            int frameRate;
            if (PlayerPrefs.HasKey("8"))
            {
                frameRate = PlayerPrefs.GetInt("8");

                if (frameRate != -1 && frameRate != 30 && frameRate != 60)
                {
                    frameRate = 60;
                }
            }
            else
            {
                frameRate = 60;
            }


            Application.targetFrameRate = frameRate;

            if (PlayerPrefs.HasKey("10"))
            {
                switch (PlayerPrefs.GetInt("10"))
                {
                    case 100:
                        EnableHighQualityGraphics = false;
                        break;
                    case 200:
                    default:
                        EnableHighQualityGraphics = true;
                        break;
                }
            }
            else
            {
                EnableHighQualityGraphics = true;
            }

            if (PlayerPrefs.HasKey("14"))
            {
                var language = PlayerPrefs.GetInt("14");
                switch (language)
                {
                    case 200:
                        LocalizationManager.CurrentLanguage = "Icelandic";
                        break;
                    default:
                        LocalizationManager.CurrentLanguage = "English";
                        break;
                }
            }
        }
    }
}
