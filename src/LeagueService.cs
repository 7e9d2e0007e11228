using System;
using System.Collections.Generic;
using System.Linq;

/**
 * Service that takes care of all things relating to the leagues in the game. 
 * This will encapsulate the Leagues functionality and provide an API interface so that 
 * other services can retrieve information about the current status of the Leagues and if necessary
 * update these statuses.
 */
public class LeagueService : Singleton<LeagueService>, IService, ILeagueService
{

    //resources from the systems core
    private IFixturesService fixtureService;
    private IGameService gameService;

    public void initialiseServices()
    {

       this.fixtureService = ServiceFactory.getInstance<IFixturesService>();
       this.gameService = ServiceFactory.getInstance<IGameService>();
    }

    void Start()
    {

       this.initialiseServices();
    }


    /**
     * Will identify the teams of interest from the fixture and calculate the 
     * points for each team based on the team outcome from the fixture.
     * 
     * @param  List<LeagueStats>  stats     The standings for the league of interest that we want to calculate
     * @param  int   homeId     the home teams Id 
     * @param  int   awayId     the away teams Id 
     * @param  int   homeScore  the home teams score 
     * @param  int   awayScore  the away teams score 
     */
    public void increasePoints(List<LeagueStats> stats, int homeId, int awayId, int homeScore, int awayScore)
    {
        //find the home teams info from the league
        stats[homeId].goalsFor += homeScore;
        stats[homeId].goalsAgainst += awayScore;
        stats[homeId].goalDifference = stats[homeId].goalsFor - stats[homeId].goalsAgainst;
        stats[homeId].matchesPlayed++;

        //find the away teams info from the league
        stats[awayId].goalsFor += awayScore;
        stats[awayId].goalsAgainst += homeScore;
        stats[awayId].goalDifference = stats[awayId].goalsFor - stats[awayId].goalsAgainst;
        stats[awayId].matchesPlayed++;

        if (homeScore == awayScore)
        {
            stats[homeId].draws++;
            stats[homeId].points += 1;
            stats[awayId].draws++;
            stats[awayId].points += 1;
        }

        if (homeScore > awayScore && homeScore > 0)
        {
            stats[homeId].wins++;
            stats[homeId].points += 3;
            stats[awayId].loses++;
        }

        if (awayScore > homeScore && awayScore > 0)
        {
            stats[awayId].wins++;
            stats[awayId].points += 3;
            stats[homeId].loses++;
        }
    }

    /**
     * Will take the list of stats for the specified current league, and order them in descending
     * order for points gained currently from the fixtures, teams with equal points will 
     * then tiebreak on goal difference then they will tiebreak on alphabetical order
     * 
     * @param  List<LeagueStats>  list     The standings for the league of interest
     * 
     * @return List<LeagueStats>  The list ordered by ranking.
     */
    public List<LeagueStats> getListOrderByRankings(List<LeagueStats> list)
    {

        Club club = this.gameService.progress.club;
        List<LeagueStats> output = new List<LeagueStats>();
        output = list.OrderByDescending(p=> p.points)
                .ThenByDescending(d => d.goalDifference)
                .ThenBy(n => n.team.name).ToList<LeagueStats>();

        foreach (LeagueStats stats in output) {

            stats.team = club.seasons[club.season_id].leagueData.teamData[stats.teamId];
        }

        return output;
    }

    /**
     * Will take the staticdata teams for the season and assign the list of teams
     * to a new array of LeagueStats for each team. 
     * 
     * @return List<LeagueStats>  The Leaguestats matched to the respective teams for the league.
     */
    private List<LeagueStats> initialiseLeagueStats()
    {
        List<LeagueStats> stats = new List<LeagueStats>();
     

        //for each team in the list of teams, assign a leaguestats to it
        for (int i = 0; i < this.gameService.progress.club.seasons[this.gameService.progress.club.season_id].leagueData.teamData.Count; i++)
        {

            LeagueStats leagueStats = new LeagueStats()
            {
                points = 0,
                matchesPlayed = 0,
                goalsFor = 0,
                goalsAgainst = 0,
                wins = 0,
                draws = 0,
                loses = 0,
                teamId = i,
                team = this.gameService.progress.club.seasons[this.gameService.progress.club.season_id].leagueData.teamData[i]
            };

            stats.Add(leagueStats);
        }

        return stats;
    }


    /**
     * Will identify what league we should take the club to after the season end.
     * @return int   the league id of the league were we as a club should move to
     */
    public int getNextLeagueId()
    {
        List<LeagueStats> currentStandings = this.getLeagueInfoForPeriod(this.gameService.progress.club.seasons[this.gameService.progress.club.season_id].fixtures);
        LeagueStats stats = currentStandings.Where(x => x.teamId == this.gameService.progress.club.team_id).FirstOrDefault<LeagueStats>();
        int currentLeague = this.gameService.progress.club.seasons[this.gameService.progress.club.season_id].league_id;

        int nextLeagueId = currentLeague;
        //work out where the club ranks in the table - sorted by ranking.
        int position = currentStandings.FindIndex(standing => standing.team == stats.team);
        if (position >= 0 && position < 3)
        {
            //move up a league
            nextLeagueId++;
            nextLeagueId = Math.Min(nextLeagueId, this.gameService.progress.club.leagues.Count - 1);

        }
        else if (position <= currentStandings.Count - 1 && position > currentStandings.Count - 4)
        {
            //move down league
            nextLeagueId--;
            nextLeagueId = Math.Max(nextLeagueId, 0);
        }

        return nextLeagueId;
    }

    /**
     * Ordered historical data for the clubs weeks in the league. This will give the 
     * scores and league standings for the specified period in the season.
     * 
     * @param  List<Fixture>  fixtures     The fixtures of the period of interest
     * 
     * @return List<LeagueStats>  The standings ordered by ranking.
     */
    public List<LeagueStats> getLeagueInfoForPeriod(List<Fixture> fixtures)
    {

        //initialise our leaguestats object for updating the information
        List<LeagueStats> leagueStats = this.initialiseLeagueStats();
     
        //cycle through the fixtures for the weeks specified
        for (int i = 0; i < fixtures.Count; i++)
        {
            int homeTeamId = fixtures[i].homeTeam_id;
            int awayTeamId = fixtures[i].awayTeam_id;

            if (fixtures[i].matchScores != null)
            {
                //update the league stats for the team where the score was for the home and away team
                int homeScore = fixtures[i].matchScores.homeScore;
                int awayScore = fixtures[i].matchScores.awayScore;

                this.increasePoints(leagueStats, homeTeamId, awayTeamId, homeScore, awayScore);

            }
        }

        return this.getListOrderByRankings(leagueStats);
    }
}
