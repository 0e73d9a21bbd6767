using System.Globalization;

/// <summary>
/// How ruby amounts are written on screen.
/// </summary>
public static class RubyFormat
{
	/// <summary>
	/// Groups thousands with commas whatever the device's language: 12345 is "12,345".
	/// </summary>
	public static string GetRubyFormat(int value)
	{
		return value.ToString("#,0", CultureInfo.InvariantCulture);
	}
}
