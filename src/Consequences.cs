/// <summary>
/// A popup of consequences built by ConsequenceUtils.displayConsequences, shown by display.
/// </summary>
public class Consequences
{
    public ConsequenceView view;
    public ConsequenceItemView fundsItem;

    /// <summary>
    /// Shows the consequences one by one; the money line names whose money it is.
    /// </summary>
    public void display(ScoreSingleTon.ScoreType type)
    {
        if (fundsItem != null)
        {
            fundsItem.description = type == ScoreSingleTon.ScoreType.Controller ? "Bank Balance" : "Club Funds";
        }
        view.display();
    }
}
