namespace Root
{
	public interface IJsonService
	{
		/// <summary>
		/// Makes an object of type T from json.
		/// </summary>
		T FromJson<T>(string json);

		/// <summary>
		/// Writes the fields of obj as json.
		/// </summary>
		string ToJson(object obj);
	}
}
