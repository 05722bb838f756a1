namespace Types 
{
	public enum DirectionType
	{
		Left,
		Right
	}
}
