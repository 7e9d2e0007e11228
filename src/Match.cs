/*
 * Serializable score of a match; the empty constructor leaves both scores at zero.
 */
using System;

[Serializable]
public class Match
{
    public int homeScore;
    public int awayScore;

    public Match()
    {
    }

    public Match(int homeScore, int awayScore)
    {
        this.homeScore = homeScore;
        this.awayScore = awayScore;
    }
}
