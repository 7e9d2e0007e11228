/*
 * One season: its years, league, fixtures, and the weekly finances, with a default week.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Season
{
    public int yearStart;
    public int yearEnd;
    public int league_id;
    public League leagueData;
    public List<Fixture> fixtures;
    public List<Finances> weekStats;
    public Finances defaultWeekStats;
}
