using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/**
 * Service that takes care of all things relating to the fixtures in the game. This will 
 * encapsulate the fixtures functionality and provide an API interface so that other services can retrieve 
 * information about the current status of the fixtures and if necessary update these statuses.
 */
public class FixturesService : Singleton<FixturesService>, IService, IFixturesService
{

    private const int startingMonth = 8;


    //resources from the systems core
    private IGameService gameService;
    private IFixturesService fixturesService;
    private ILeaguesService leaguesService;
    private IMatchService matchService;
    private IPlayerService playerService;
    private ILeagueService leagueService;
    private INavigationService navigationService;
    private IStaticDataService staticDataService;
    private IFinanceService financeService;
    private IFanService fanService;
    private IPersonnelService personnelService;

    //fixtures properties
    private SeasonSummaryDetails seasonSummaryDetails_Property;
    public SeasonSummaryDetails seasonSummaryDetails
    {
        get
        {
            return seasonSummaryDetails_Property;
        }
        private set
        {
            this.seasonSummaryDetails_Property = value;
        }
    }

    //object variables
    private String[] teamNames;
    private float[] teamWeights;
    private float[] weightedGoalBounds;

    public void initialiseServices(){

        gameService = ServiceFactory.getInstance<IGameService>();
        matchService = ServiceFactory.getInstance<IMatchService>();
        fixturesService = ServiceFactory.getInstance<IFixturesService>();
        playerService = ServiceFactory.getInstance<IPlayerService>();
        staticDataService = ServiceFactory.getInstance<IStaticDataService>();
        leagueService = ServiceFactory.getInstance<ILeagueService>();
        leaguesService = ServiceFactory.getInstance<ILeaguesService>();
        navigationService = ServiceFactory.getInstance<INavigationService>();
        financeService = ServiceFactory.getInstance<IFinanceService>();
        fanService = ServiceFactory.getInstance<IFanService>();
        personnelService = ServiceFactory.getInstance<IPersonnelService>();

    }


    public void initialisePublicVariables()
    {

        this.seasonSummaryDetails = staticDataService.getStaticDataObject<SeasonSummaryDetails>("SeasonEndSummaryDetails", false);
    }

    public void initialisePrivateVariables()
    {
        this.weightedGoalBounds = new float[] { 7f,16f,23f,27f,30f,36f,40f };
        
    }

    void Start()
    {

       this.initialiseServices();
       this.initialisePublicVariables();
       this.initialisePrivateVariables();
    }

    /**
     * Will retrieve the game service and identify the current season and fixture.
     * It will then provide the fixture where our club is the away or home club and return 
     * null if the fixture could not be found.
     */
    public Fixture getOurClubFixtureForCurrentWeek()
    {

        Club club = this.gameService.progress.club;

        List<Fixture> fixtures = club.seasons[club.season_id].fixtures;
        Fixture fixture = fixtures.Find(x => x.weekNumber == club.week && (x.awayTeam_id == club.team_id || x.homeTeam_id == club.team_id));

        return fixture;
    }

    /**
     * Will create and initialise all the fixtures for the game
     * This will cycle through the fixture list staticdata objects and give each fixture
     * the start date of its week.
     * 
     * @return  List<Fixture>  returns a list of the generated fixture objects
     */
    public List<Fixture> createFixtures(int yearStart)
    {
        return addCalendarDates(getFixturesStaticDataList(), yearStart);
    }


    public List<Fixture> addCalendarDates(List<Fixture> fixtureList, int yearStart)
    {

        foreach (Fixture fixture in fixtureList)
        {
            DateTime newDate = new DateTime(yearStart, startingMonth, 1).Next(DayOfWeek.Monday).AddDays(fixture.weekNumber * 7);
            fixture.weekDateStart = newDate;
        }

        return fixtureList;
    }

    public bool isTransitioningToOffSeason(int weekNumber, List<Fixture> fixtureList)
    {
        return fixtureList.Max(x => x.weekNumber) == weekNumber - 1;
    }

    public bool isInOffSeason(int weekNumber, List<Fixture> fixtureList)
    {
        int yearLength = fixtureList.Max(x => x.weekNumber) + 1;
        return yearLength <= weekNumber; 
    }

    public bool isEndOfOffSeason(int weekNumber)
    {
        return weekNumber == getYearLengthInWeeks();
    }

    /**
     * Will check the current week of the gameProgress and check to see if this
     * weeks number exists in the set of fixtures
     * 
     * @return  bool  Response indicating if the week exists in the fixture list
     */
    public bool isEndofSeason()
    {

        Fixture fixture = gameService.progress.club.seasons[gameService.progress.club.season_id].fixtures.Find(x => x.weekNumber == gameService.progress.club.week && (x.awayTeam_id == gameService.progress.club.team_id || x.homeTeam_id == gameService.progress.club.team_id));
        if (fixture != null)
        {
            return true;
        }

        return false;
    }

    public int getYearLengthInWeeks()
    {
        return 51;
    }

    /**
     * Will identify the current season end and from this we will use the current
     * leagues teams information to determine the teams for the next season
     * (promotion and relegation etc.)
     */
    public Season addNextSeason()
    {

        Club club = gameService.progress.club;
        Season nextSeason = new Season();
        club.seasons.Add(club.season_id + 1, nextSeason);
        nextSeason.weekStats = new List<Finances>();

        //determine the positions of the teams
        List<LeagueStats> rankings = leagueService.getLeagueInfoForPeriod(club.seasons[club.season_id].fixtures).ToList<LeagueStats>();

        //set our season and week state to the new season we are creating at the first week
        club.season_id++;
        club.week = 0;

        Season currentSeason = club.seasons[club.season_id - 1];

        nextSeason.defaultWeekStats = currentSeason.defaultWeekStats;
        nextSeason.yearEnd = currentSeason.yearEnd + 1;
        nextSeason.yearStart = currentSeason.yearStart + 1;

        //create and initialise the fixtures
        List<Fixture> fixtures = fixturesService.createFixtures(nextSeason.yearStart);
        nextSeason.fixtures = fixtures;

        List<League> leagues = club.leagues;

        int leaguePosition = rankings.FindIndex(x => x.teamId == gameService.progress.club.team_id) + 1;
        if (fanService.fanBaseSizeChangesTable.ContainsKey(leaguePosition)
            && fanService.fanBaseSizeChangesTable[leaguePosition].ContainsKey(currentSeason.league_id))
        {
            int fanBaseSizeIncrease = ( Mathf.RoundToInt(gameService.progress.club.fanBaseSize * (fanService.fanBaseSizeChangesTable[leaguePosition][currentSeason.league_id] / 100f)));
            gameService.progress.club.fanBaseSize += fanBaseSizeIncrease;
        }

        /*
         * calculate the next league change as promotion will mean swapping the relegation 
         * IFF there is a league above or below of course
         */

        //handle team promotion to league above
        Dictionary<int, Team> teamsPromotedFromLeagueAbove = new Dictionary<int, Team>();
        foreach (LeagueStats stats in rankings.GetRange(0, 3))
        {
            //get the original season data to look up the teams original position
            teamsPromotedFromLeagueAbove.Add(
                currentSeason.leagueData.teamData.FindIndex(x => x == stats.team),
                stats.team);
        }

        //handle team relegation to league below
        Dictionary<int, Team> teamsRelegatedFromLeagueBelow = new Dictionary<int, Team>();
        foreach (LeagueStats stats in rankings.GetRange(rankings.Count() - 3, 3))
        {
            //get the original season data to look up the teams original position
            teamsRelegatedFromLeagueBelow.Add(
                currentSeason.leagueData.teamData.FindIndex(x => x == stats.team),
                stats.team);
        }

        /* 
         * Calculate the teams in the mix for relegation or promotion from the
         * leagues around the one we are in
         */
        List<Team> teamsRelegatedFromLeagueAbove;
        if (leagues.Count() - 1 != currentSeason.league_id) {
            teamsRelegatedFromLeagueAbove = leagues[currentSeason.league_id + 1].teamData.OrderBy(x => x.weight).Take<Team>(3).ToList<Team>();
        } else {
            //no relagation of teams in our league
            teamsRelegatedFromLeagueAbove = new List<Team>();
        }

        List<Team> teamsPromotedFromLeagueBelow;
        if (currentSeason.league_id != 0) {
            teamsPromotedFromLeagueBelow = leagues[currentSeason.league_id - 1].teamData.OrderByDescending(x => x.weight).Take<Team>(3).ToList<Team>();
        } else {
            //no promotion of teams for our league
            teamsPromotedFromLeagueBelow = new List<Team>();
        }

        int index = 0;
        for (int i = 0; i < teamsPromotedFromLeagueBelow.Count; i++)
        {
            int leagueIndex = leagues[currentSeason.league_id - 1].teamData.FindIndex(x => x == teamsPromotedFromLeagueBelow[index]);

            Team teamDemotedFromLeagueBelow = teamsRelegatedFromLeagueBelow.ElementAt(index).Value;
            int originalTeamPosition = teamsRelegatedFromLeagueBelow.ElementAt(index).Key;

            leagues[currentSeason.league_id - 1].teamData[leagueIndex] = teamDemotedFromLeagueBelow;
            leagues[currentSeason.league_id].teamData[originalTeamPosition] = teamsPromotedFromLeagueBelow[index];

            index++;
        }

        index = 0;
        for (int i = 0; i < teamsRelegatedFromLeagueAbove.Count; i++)
        {
            int leagueIndex = leagues[currentSeason.league_id + 1].teamData.FindIndex(x => x == teamsRelegatedFromLeagueAbove[index]);

            Team teamPromotedFromLeagueAbove = teamsPromotedFromLeagueAbove.ElementAt(index).Value;
            int originalTeamPosition = teamsPromotedFromLeagueAbove.ElementAt(index).Key;

            leagues[currentSeason.league_id + 1].teamData[leagueIndex] = teamPromotedFromLeagueAbove;
            leagues[currentSeason.league_id].teamData[originalTeamPosition] = teamsRelegatedFromLeagueAbove[index];

            index++;
        }
        
        nextSeason.league_id = currentSeason.league_id;
        nextSeason.leagueData = leagues[nextSeason.league_id];

        //if our team is promoted from our league then we should take the team to the new league
        if (teamsPromotedFromLeagueAbove.ContainsKey(club.team_id) && currentSeason.league_id != (leagues.Count() - 1))
        {
            nextSeason.league_id = currentSeason.league_id + 1;
            nextSeason.leagueData = leagues[nextSeason.league_id];

            if (rankings[0].teamId == club.team_id)
            {
                financeService.addBonusSalaryWin(currentSeason.leagueData.name);
            }

            FullPageAlertView leaguePromotionAlert = AlertUtils.DisplayLeaguePromotionAlert(nextSeason.league_id);

            //update the player objective for managers to notify that a promotion has occurred
            playerService.updateObjective("promotionsObjective", nextSeason.league_id,true,false);
            financeService.addBonusSalaryPlays(nextSeason.leagueData.name);

            personnelService.unlockPositions();
        }


        //if our team is relegated from our league then we should take the team to the new league
        if (teamsRelegatedFromLeagueBelow.ContainsKey(club.team_id) && currentSeason.league_id != 0)
        {
            nextSeason.league_id = currentSeason.league_id - 1;
            nextSeason.leagueData = leagues[nextSeason.league_id];

            FullPageAlertView leagueRelegationAlert = AlertUtils.DisplayLeagueRelegationAlert(nextSeason.league_id);

            financeService.removeBonusSalaryPlays(currentSeason.leagueData.name);
        }

        //determine the teamid from the new league
        club.team_id = nextSeason.leagueData.teamData.FindIndex(x => x.name == club.Name);

        // keep only the previous and the new season to limit the size of the save game
        if (this.gameService.progress.club.seasons.Count >= 2)
        {
            Season previousSeason = this.gameService.progress.club.seasons[this.gameService.progress.club.season_id - 1];
            Season newSeason = this.gameService.progress.club.seasons[this.gameService.progress.club.season_id];
            this.gameService.progress.club.seasons = new Dictionary<int, Season>();
            this.gameService.progress.club.seasons[this.gameService.progress.club.season_id] = newSeason;
            this.gameService.progress.club.seasons[this.gameService.progress.club.season_id - 1] = previousSeason;
        }

        return nextSeason;
    }


    /**
     * Will check to see if the match is a home or away match for
     * our club
     * 
     * @param  Fixture  fixture  The fixture to check
     * 
     * @return  bool  Response indicating if our club is the home team of the fixture
     */
    public bool isFixtureHome(Fixture fixture)
    {
        return fixture.homeTeam_id == this.gameService.progress.club.team_id;
    }

    public void generateMatchesForFixtureList(List<Fixture> fixtureList)
    {
      

        List<Team> teamList = this.gameService.progress.club.seasons[this.gameService.progress.club.season_id].leagueData.teamData;

        for (int i = 0; i < fixtureList.Count; i++)
        {

            float homeTeamWeight = teamList[fixtureList[i].homeTeam_id].weight;
            float awayTeamWeight = teamList[fixtureList[i].awayTeam_id].weight;

            homeTeamWeight = (homeTeamWeight - awayTeamWeight) / 2;            
            awayTeamWeight = (awayTeamWeight - teamList[fixtureList[i].homeTeam_id].weight) / 2;

            fixtureList[i].matchScores = this.generateMatchScore(homeTeamWeight, awayTeamWeight, 1.10f, 0.9f);

        }

    }

    private List<Fixture> getFixturesStaticDataList()
    {
      return staticDataService.getStaticData<Fixture>("fixtures", false);
    }

    public List<Team> getTeamList() {

       Club club = this.gameService.progress.club;
       club.seasons[club.season_id].leagueData.teamData[club.team_id].name = club.Name;

       List<Team> teamList = club.seasons[club.season_id].leagueData.teamData;
       return teamList; 
    }

    private Match generateMatchScore(float weightHome, float weightAway, float homeModifier, float awayModifier)
    {

        int homeScore = this.generateScore(weightHome, homeModifier);
        int awayScore = this.generateScore(weightAway, awayModifier);

        return new Match(homeScore, awayScore);
    }

    private int generateScore(float weight, float modifier)
    {
        int randNumber = Singleton<RandomNumberService>.Instance.Range(0, 100);
        return this.boundsMapping((1f * weight + 0.26f * randNumber) * modifier, this.weightedGoalBounds);
    }

    public int boundsMapping(float result, float[] bounds)
    {
        if (result < bounds[0])
        {
            return 0;
        }
        else if (result < bounds[1])
        {
            return 1;
        }
        else if (result < bounds[2])
        {
            return 2;
        }
        else if (result < bounds[3])
        {
            return 3;
        }
        else if (result < bounds[4])
        {
            return 4;
        }
        else if (result < bounds[5])
        {
            return 5;
        }
        else if (result < bounds[6])
        {
            return 6;
        }
        else
        {
            return 7;
        }
    }

}
