namespace Root
{
	public interface IABTestService
	{
		/// <summary>
		/// The player's group for the test key, 0 or 1; the same on every call.
		/// </summary>
		int GetValue(string key);
	}
}
