using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The commentary lines of the match screen: for each MatchEventType, the content texts whose keys
/// start with "matchEvent_&lt;type&gt;_text_" (e.g. matchEvent_Goal_text_1).
/// </summary>
public static class MatchPlayHelperUtils
{
    /// <summary>
    /// For each event type, whether it has any lines.
    /// </summary>
    public static Dictionary<MatchEventType, bool> getDescriptionTextStatus()
    {
        return Enum.GetValues<MatchEventType>().ToDictionary(type => type, type => StringHelperUtils.findEligibleStrings(keyPrefix(type)).Count > 0);
    }

    /// <summary>
    /// For each event type, its lines.
    /// </summary>
    public static Dictionary<MatchEventType, List<string>> getDescriptionTexts()
    {
        return Enum.GetValues<MatchEventType>().ToDictionary(type => type, type => StringHelperUtils.findEligibleStrings(keyPrefix(type)));
    }

    /// <summary>
    /// Puts the event type's lines back into a list that has used them up.
    /// </summary>
    public static void populateDescriptionTexts(MatchEventType type, List<string> texts)
    {
        texts.AddRange(StringHelperUtils.findEligibleStrings(keyPrefix(type)));
    }

    private static string keyPrefix(MatchEventType type)
    {
        return "matchEvent_" + type + "_text_";
    }
}
