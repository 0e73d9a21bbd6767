using System.Globalization;

/// <summary>
/// Short number labels for small UI texts.
/// </summary>
public static class StringHelper
{
    /// <summary>
    /// Below 1000 the number as it is; above, thousands or millions with one decimal cut (not
    /// rounded) and K or M: 1500 gives "1.5K", 12999 gives "12.9K", 2000000 gives "2M".
    /// </summary>
    public static string GetNumber(int number)
    {
        if (number < 1000)
        {
            return number.ToString(CultureInfo.InvariantCulture);
        }

        if (number < 1000000)
        {
            return Shorten(number / 100, "K");
        }

        return Shorten(number / 100000, "M");
    }

    static string Shorten(int tenths, string unit)
    {
        int whole = tenths / 10;
        int tenth = tenths % 10;
        if (tenth == 0)
        {
            return whole.ToString(CultureInfo.InvariantCulture) + unit;
        }
        return whole.ToString(CultureInfo.InvariantCulture) + "." + tenth.ToString(CultureInfo.InvariantCulture) + unit;
    }
}
