/*
 * Holds settings constants in four groups: option indices counted from zero, the values stored for
 * those options, default settings, and string keys for each setting.
 */
namespace Menus
{
	public static class SettingsConstants
	{
		public const int Fullscreen = 0;
		public const int Windowed = 1;

		public const int Fps30 = 0;
		public const int Fps60 = 1;
		public const int FpsUnlimited = 2;

		public const int LowQuality = 0;
		public const int HighQuality = 1;


		public const int English = 0;
		public const int Icelandic = 1;

		/// <summary>
		/// Stored values differ from the indices: Fullscreen index 0 pairs with 100 and Windowed
		/// index 1 with 200, and quality and language follow the same 100/200 pattern.
		/// </summary>
		public const int FullScreenValue = 100;
		public const int WindowedValue = 200;
		public const int Fps30Value = 30;
		public const int Fps60Value = 60;
		/// <summary>
		/// An unlimited frame rate is stored as -1 instead of a frame count.
		/// </summary>
		public const int FpsUnlimitedValue = -1;
		public const int LowQualityValue = 100;
		public const int HighQualityValue = 200;
		public const int EnglishValue = 100;
		public const int IcelandicValue = 200;

		public const bool DefaultVolumeToggle = false;
		public const float DefaultMasterVolume = 1.0f;
		public const float DefaultVolume = 0.8f;
		/// <summary>
		/// Defaults are stored values, not indices: DefaultScreen 100 equals FullScreenValue,
		/// DefaultGraphicsQuality 200 equals HighQualityValue and DefaultLanguage 100 equals
		/// EnglishValue.
		/// </summary>
		public const int DefaultFps = 60;
		public const int DefaultScreen = 100;
		public const bool DefaultCharacterAnimation = true;
		public const bool DefaultBuildingAnimation = true;
		public const int DefaultGraphicsQuality = 200;
		public const bool DefaultTutorial = true;
		public const bool DefaultOnlineEmojis = true;
		public const int DefaultLanguage = 100;

		public const string EnglishName = "English";
		public const string IcelandicName = "Icelandic";

		/// <summary>
		/// Keys are distinct numeric strings from "0" to "16".
		/// </summary>
		public const string MasterVolumeMutedKey = "0";
		public const string MusicVolumeMutedKey = "1";
		public const string AmbienceVolumeMutedKey = "2";
		public const string SfxVolumeMutedKey = "3";
		public const string MasterVolumeKey = "4";
		public const string MusicVolumeKey = "5";
		public const string AmbienceVolumeKey = "6";
		public const string SfxVolumeKey = "7";
		public const string FpsValueKey = "8";
		public const string ScreenStateKey = "9";
		public const string GraphicsQualityKey = "10";
		public const string CharacterAnimationKey = "11";
		public const string BuildingAnimationKey = "12";
		public const string TutorialKey = "13";
		public const string LanguageKey = "14";
		public const string LargeCursorKey = "15";
		public const string OnlineEmojisKey = "16";
	}
}
