/// <summary>
/// Random numbers for the game.
/// </summary>
public interface IRandomNumberService : IService
{
    /// <summary>
    /// A number from minValue up to maxValue.
    /// </summary>
    float Range(float minValue, float maxValue);

    /// <summary>
    /// A whole number from minValue up to but not including maxValue; minValue when maxValue is not above it.
    /// </summary>
    int Range(int minValue, int maxValue);
}
