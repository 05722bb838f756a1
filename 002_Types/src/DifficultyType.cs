namespace Types
{
	public enum DifficultyType
	{
		Short,
		Medium,
		Long,
		Marathon
	}
}
