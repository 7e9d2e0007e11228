/*
 * Serializable league table row of a team; goalDifference is a stored field here, not computed
 * from goalsFor and goalsAgainst.
 */
using System;

[Serializable]
public class LeagueStats
{
    public int teamId;
    public Team team;
    public int matchesPlayed;
    public int wins;
    public int draws;
    public int loses;
    public int goalsFor;
    public int goalsAgainst;
    public int goalDifference;
    public int points;
}
