/*
 * Serializable fixture of a week: team ids, score, duration and match events keyed by minute, in
 * which GetFirstUnusedKeyHole finds free room.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Fixture
{
    public int weekNumber;
    public DateTime weekDateStart;
    public int homeTeam_id;
    public int awayTeam_id;
    public Match matchScores;
    public int matchDuration;
    public SortedDictionary<int, MatchEventNode> matchEventDetails;
}
