/*
 * Builds the consequences popup: displayConsequences instantiates a ConsequenceView prefab from
 * Resources and adds a ConsequenceItemView line, made by item from another prefab, for each change
 * that is not zero. The funds line is also kept in the returned Consequences, so that its display
 * can relabel it as Bank Balance or Club Funds. Counts show their sign through the "+0;-0" format,
 * so 5 reads "+5" and -3 reads "-3".
 */
using UnityEngine;

/// <summary>
/// Builds the lines that show what an action changed.
/// </summary>
public static class ConsequenceUtils
{
    /// <summary>
    /// A consequences popup holding a line for each change that is not zero, in the order of the
    /// GameConsequenceType values.
    /// </summary>
    public static Consequences displayConsequences(int ceoPoints, float funds, int fanSentiment, int personnelSkill, int squadSkill, int fanBaseVolume)
    {
        Consequences consequences = new Consequences();
        consequences.view = Object.Instantiate(Resources.Load<ConsequenceView>("Prefabs/ConsequenceView"));
        // A zero change adds no line, so with every argument zero the popup has no lines.
        if (ceoPoints != 0)
        {
            consequences.view.addConsequence(ceoPointsConsequence(ceoPoints));
        }
        if (funds != 0)
        {
            // Funds are shown as whole pounds, e.g. -250 as "-£250".
            consequences.fundsItem = item(CurrencyUtils.convertDefault(funds), "Club Funds");
            consequences.view.addConsequence(consequences.fundsItem);
        }
        if (fanSentiment != 0)
        {
            consequences.view.addConsequence(fanBaseConsequence(fanSentiment));
        }
        if (personnelSkill != 0)
        {
            consequences.view.addConsequence(item(personnelSkill.ToString("+0;-0"), "Personnel Skill"));
        }
        if (squadSkill != 0)
        {
            consequences.view.addConsequence(item(squadSkill.ToString("+0;-0"), "Squad Skill"));
        }
        if (fanBaseVolume != 0)
        {
            consequences.view.addConsequence(item(fanBaseVolume.ToString("+0;-0"), "Fan Base"));
        }
        return consequences;
    }

    public static ConsequenceItemView ceoPointsConsequence(int points)
    {
        return item(points.ToString("+0;-0"), "CEO Points");
    }

    public static ConsequenceItemView fanBaseConsequence(float sentiment)
    {
        // One decimal only when needed: 2.5 reads "+2.5", 3 reads "+3", 2.56 reads "+2.6".
        return item(sentiment.ToString("+0.#;-0.#"), "Fan Sentiment");
    }

    /// <summary>
    /// Each line is a fresh instance of the ConsequenceItem prefab with its amount and description
    /// set.
    /// </summary>
    private static ConsequenceItemView item(string amount, string description)
    {
        ConsequenceItemView line = Object.Instantiate(Resources.Load<ConsequenceItemView>("Prefabs/ConsequenceItem"));
        line.setTxt = amount;
        line.description = description;
        return line;
    }
}
