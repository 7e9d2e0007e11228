using System;
using System.Globalization;

/// <summary>
/// Money as the game shows it, in pounds: "£1,500", "-£250", "£0.35".
/// </summary>
public static class CurrencyUtils
{
    /// <summary>
    /// Whole pounds.
    /// </summary>
    public static string convertDefault(float amount)
    {
        return convertWithDecimal(amount, false, 0, false);
    }

    public static string convertDefaultWeekly(int amount)
    {
        return convertDefault(amount) + " per week";
    }

    /// <summary>
    /// Whole pounds, green when nothing is lost, red for a loss.
    /// </summary>
    public static string convertDefaultWithColouredRichText(float amount)
    {
        return convertWithDecimal(amount, true, 0, false);
    }

    /// <summary>
    /// The amount with decimalPlaces decimals ("£0.35"); hideZeroDecimals leaves them out of a
    /// whole amount ("£2"); colouredRichText wraps it in a green or, for a loss, red colour tag.
    /// </summary>
    public static string convertWithDecimal(float amount, bool colouredRichText, int decimalPlaces, bool hideZeroDecimals)
    {
        double rounded = Math.Round((double)amount, decimalPlaces, MidpointRounding.AwayFromZero);
        string format = decimalPlaces > 0 && !(hideZeroDecimals && rounded == Math.Truncate(rounded)) ? "#,0." + new string('0', decimalPlaces) : "#,0";
        string text = (rounded < 0 ? "-£" : "£") + Math.Abs(rounded).ToString(format, CultureInfo.InvariantCulture);
        if (colouredRichText)
        {
            text = string.Format("<color=#{0}>{1}</color>", rounded < 0 ? "F75E5E" : "55CF45", text);
        }
        return text;
    }
}
