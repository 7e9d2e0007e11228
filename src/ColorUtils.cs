using System.Globalization;
using UnityEngine;

/// <summary>
/// Colour helpers.
/// </summary>
public static class ColorUtils
{
    /// <summary>
    /// The colour of a hex code "RRGGBB" or "RRGGBBAA" (no alpha is opaque).
    /// </summary>
    public static Color HexToColor(string hex)
    {
        float[] channels = { 1f, 1f, 1f, 1f };
        for (int i = 0; i < hex.Length / 2; i++)
        {
            channels[i] = int.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber) / 255f;
        }
        return new Color(channels[0], channels[1], channels[2], channels[3]);
    }
}
