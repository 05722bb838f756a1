/*
 * Menu-level input states valued 0 to 7, with the lower block naming the same values.
 */
namespace Types
{
	public enum InputMenuMode
	{
        Hidden,
        Menu,
        Settings,
        Freeze,
        ScoreScreen,
        MouseFree,
        RealPlayerControl,
        OnlineOnly,

        None = Hidden,
        InGame = Hidden,
        Ingame = Hidden,
        InGameMenu = Menu,
        SettingsWindow = Settings,
        /// <summary>
        /// Loading, NoInput, Closing and ForcedOneShot all equal Freeze (3), so they cannot be told
        /// apart at run time.
        /// </summary>
        Loading = Freeze,
        NoInput = Freeze,
        Closing = Freeze,
        ForcedOneShot = Freeze
	}
}
