namespace Root
{
	/// <summary>
	/// Key-value storage: strings kept as they are, objects kept as JSON under the same keys.
	/// </summary>
	public interface IDataService
	{
		/// <summary>
		/// Gets the string saved under key, or defaultValue when nothing is saved.
		/// </summary>
		string GetString(string key, string defaultValue);

		/// <summary>
		/// Saves value under key.
		/// </summary>
		void SetString(string key, string value);

		/// <summary>
		/// Gets the object saved under key, or defaultValue when nothing (readable) is saved.
		/// </summary>
		T GetObject<T>(string key, T defaultValue);

		/// <summary>
		/// Saves obj under key as JSON; a null obj removes the key.
		/// </summary>
		void SetObject(string key, object obj);
	}
}
