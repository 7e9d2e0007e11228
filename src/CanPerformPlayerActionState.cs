/// <summary>
/// Names for the answers of canPerformPlayerAction.
/// </summary>
public static class CanPerformPlayerActionState
{
    /// <summary>
    /// Not enough time or energy left for the action, even by rearranging the player's time.
    /// </summary>
    public const PerformActionOptions NotEnoughEnergy = PerformActionOptions.NotPossible;
}
