/// <summary>
/// Number helpers.
/// </summary>
public static class NumberUtils
{
    /// <summary>
    /// The English ordinal ending of a number: "st" for 1, "nd" for 2, "rd" for 3, "th" for 11 to 13 and the rest.
    /// </summary>
    public static string GetOrdinalSuffix(int number)
    {
        if (number % 100 >= 11 && number % 100 <= 13)
        {
            return "th";
        }
        switch (number % 10)
        {
            case 1:
                return "st";
            case 2:
                return "nd";
            case 3:
                return "rd";
            default:
                return "th";
        }
    }
}
