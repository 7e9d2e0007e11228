/// <summary>
/// Whose scores a consequence touches.
/// </summary>
public class ScoreSingleTon
{
    public enum ScoreType
    {
        /// <summary>The club's (the default).</summary>
        Club,
        /// <summary>The player's own, as the club's controller: his bank balance pays.</summary>
        Controller
    }
}
