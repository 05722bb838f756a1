namespace Types
{
	public enum InputMenuMode
	{
        Hidden,
        Menu,
        Settings,
        Freeze,
        ScoreScreen
	}
}
