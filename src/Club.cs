/*
 * Serializable state of the club: its seasons, leagues, stadium, departments, community concerns
 * and initiatives, sponsors, fan base and budgets.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Club
{
    public string Name;
    public int week;
    public int season_id;
    public int team_id;
    /// <summary>
    /// Seasons by id; MerchandiseView reads seasons[season_id], so season_id must be one of its
    /// keys.
    /// </summary>
    public Dictionary<int, Season> seasons;
    public List<League> leagues;
    public Stadium stadium;
    public List<Department> departments;
    public List<CommunityConcern> communityConcerns;
    public List<Initiative> communityInitiatives;
    public List<Sponsorship> activeSponsors;
    public List<Sponsorship> proposedSponsors;
    public int fanBaseSize;
    public float squadWage;
    public float trainingBudget;
    public float transferBudget;
    public bool transferWindow;
    public string transferWindowType;
}
