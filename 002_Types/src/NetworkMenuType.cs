/*
 * Network menu screens; Hidden and Main both equal None (4), while a default-initialised value is
 * GameBrowser (0).
 */
namespace Types
{
	public enum NetworkMenuType
	{
		GameBrowser,
		HostOptions,
        HostOrJoin,
        Lobby,
        None,
        StatusMessage,

        Hidden = None,
        Main = None,
        HostJoin = HostOrJoin,
        DisplayStatus = StatusMessage,
        DisplayInfo = StatusMessage,
        Loading = StatusMessage // the status menu, showing the connection's progress
	}
}
