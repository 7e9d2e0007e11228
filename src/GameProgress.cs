/*
 * Serializable saved game: the club, the CEO player, future events, string replacements and
 * tutorial progress.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GameProgress
{
    public string Name;
    public Club club;
    public CEOPlayer player;
    public List<FutureEvent> futureEvents;
    public Dictionary<string, string> stringReplacements;
    public int tutorialGroup;
    public List<Tutorial> tutorialRoutes;
}
