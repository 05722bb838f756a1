namespace Types 
{
	/// <summary>
	/// Clockwise shares Right's value (1), AntiClockwise shares Left's (0), and the default is
	/// Left.
	/// </summary>
	public enum DirectionType
	{
		Left,
		Right,

		Clockwise = Right, // the next node on the map, as the building to the right
		AntiClockwise = Left
	}
}
