using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Text helpers for content strings.
/// </summary>
public static class StringHelperUtils
{
    /// <summary>
    /// Puts the game's own words into a text: each key of the game's stringReplacements
    /// (PlayerFirstName, ClubName, StadiumName, ...) found in it is replaced by its value.
    /// Before a game exists the text is returned as it is.
    /// </summary>
    public static string replacePreDefinedStrings(string text)
    {
        GameProgress progress = Singleton<GameService>.Instance.progress;
        if (text == null || progress == null || progress.stringReplacements == null)
        {
            return text;
        }
        foreach (KeyValuePair<string, string> replacement in progress.stringReplacements)
        {
            text = text.Replace(replacement.Key, replacement.Value);
        }
        return text;
    }

    /// <summary>
    /// The content texts whose keys start with keyPrefix, e.g. "activity_Exercise_text_".
    /// </summary>
    public static List<string> findEligibleStrings(string keyPrefix)
    {
        return Singleton<StaticDataService>.Instance.content.Where(x => x.Key.StartsWith(keyPrefix)).Select(x => x.Value).ToList();
    }
}
