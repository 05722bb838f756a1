namespace GameSparks.Platforms
{
	/// <summary>
	/// Entry point for Platform to add additional timer functionality.
	/// </summary>
	public interface IControlledTimer : IGameSparksTimer
	{
		/// <summary>
		/// Update timers with specified amount of delta time.
		/// </summary>
		/// <param name="ticks">Delta time in ticks which will be used to update resend timeouts and connect timeouts.</param>
		void Update(long ticks);
	}
}
