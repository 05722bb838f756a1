/*
 * Four game lengths valued 0 to 3, with Easy to Extreme naming the same values in order.
 */
namespace Types
{
	public enum DifficultyType
	{
		Short,
		Medium,
		Long,
		Marathon,

		Easy = Short,
		Normal = Medium,
		Hard = Long,
		Extreme = Marathon
	}
}
