using System.Security.Cryptography;

/// <summary>
/// Random numbers from the system's cryptographic generator.
/// </summary>
public class CryptoRandom
{
    /// <summary>
    /// A number from minValue up to maxValue.
    /// </summary>
    public float Next(float minValue, float maxValue)
    {
        double sample = (double)RandomNumberGenerator.GetInt32(int.MaxValue) / int.MaxValue;
        return (float)(minValue + (maxValue - minValue) * sample);
    }

    /// <summary>
    /// A whole number from minValue up to but not including maxValue, as System.Random gives;
    /// minValue when maxValue is not above it.
    /// </summary>
    public int Next(int minValue, int maxValue)
    {
        return maxValue > minValue ? RandomNumberGenerator.GetInt32(minValue, maxValue) : minValue;
    }
}
