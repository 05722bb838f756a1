namespace Utils.Console
{
	/// <summary>
	/// Exposes console printing method
	/// </summary>
	public interface IPorcelainConsoleReceiver
	{
		/// <summary>
		/// Prints line to console
		/// </summary>
		/// <param name="line">line to be printed</param>
		void PrintLine(string line);
	}
}
