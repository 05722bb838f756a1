namespace Types
{
	public enum NetworkMenuType
	{
		GameBrowser,
		HostOptions,
        HostOrJoin,
        Lobby,
        None,
        StatusMessage
	}
}
