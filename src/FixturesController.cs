/*
 * Shows the current week's fixtures and, once results exist, runs that week's finance
 * calculations. Start gets the services, filters the season's fixtures to the current week and
 * calls DisplayFixturesForCurrentWeek. That method runs the finance step first and then creates
 * one item view per fixture. onNextWeek disables continue and routes to the league table.
 * filteredFixtureList must be set before the display method runs.
 */
using System.Collections.Generic;
using System.Linq;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

public class FixturesController : MonoBehaviour
{
    private IFixturesService fixtureService;
    private IGameService gameService;
    private INavigationService navigationService;
    private IFinanceService financeService;
    private IMatchService matchService;
    private IFutureEventsService futureEventsService;
    private IPlayerService playerService;

    public Text title;
    public GameObject nextButton;
    public FixtureItemView fixturePrefab;
    public GameObject container;
    public Button continueBtn;

    private List<Fixture> filteredFixtureList;

    // Use this for initialization
    void Start()
    {

        financeService = ServiceFactory.getInstance<IFinanceService>();
        fixtureService = ServiceFactory.getInstance<IFixturesService>();
        navigationService = ServiceFactory.getInstance<INavigationService>();
        gameService = ServiceFactory.getInstance<IGameService>();
        matchService = ServiceFactory.getInstance<IMatchService>();
        playerService = ServiceFactory.getInstance<IPlayerService>();
        futureEventsService = ServiceFactory.getInstance<IFutureEventsService>();


        navigationService.title = "Match Results";
        // Weeks are stored from 0 but shown from 1, so week 0 displays as "Week 1".
        title.text = "Week " + (gameService.progress.club.week + 1);

        // Keeps only the fixtures whose weekNumber equals the club's current week; both the
        // finance step and the rendering use this list.
        filteredFixtureList = gameService.progress.club.seasons[gameService.progress.club.season_id].fixtures.FindAll(x => x.weekNumber == gameService.progress.club.week);
        DisplayFixturesForCurrentWeek();

        //Make sure the user cannot press continue before fixtures are rendered.
        continueBtn.interactable = true;
    }

    private void DisplayFixturesForCurrentWeek()
    {

        //Try find take 1 home team match for the player in that list
        var playerHomeFixture = filteredFixtureList.FindAll(x => x.homeTeam_id == gameService.progress.club.team_id).Take(1).FirstOrDefault();
        // teamData is indexed by team id when names and shields are looked up below.
        var teamList = gameService.progress.club.seasons[gameService.progress.club.season_id].leagueData.teamData;


        //We have at least one fixture and it has scores - Meaning match results have been calculated
        if (filteredFixtureList.Count > 0 && filteredFixtureList.First().matchScores != null)
        {

            //Then calculate the home or away finances
            if (playerHomeFixture != null)
            {
                // Home finances run when the club has a home fixture this week. Otherwise away
                // finances run, including a week with no club fixture. Results are judged present
                // by looking only at the first fixture's matchScores.
                financeService.calculateHomeFinances();
            }
            else
            {
                financeService.calculateAwayFinances();
            }

            


            //If we're in or moving into an offseason
            Club club = gameService.progress.club;
			// Off-season finances run in addition to, and after, the home or away calculation.
			bool isInOffSeason = fixtureService.isInOffSeason(club.week, club.seasons[club.season_id].fixtures);
            bool isTransitioningToOffSeason = fixtureService.isTransitioningToOffSeason(club.week, club.seasons[club.season_id].fixtures);
           

            if (isInOffSeason || isTransitioningToOffSeason)
            {
                //Calculate offseason finances
                financeService.calculateOffSeasonFinances();

            }

            //Hold the animation until Club Finances Model complete.
            financeService.matchresultAnimationShouldPlay = true;
        }


        // All is used only as a loop: the lambda always returns true, so every fixture gets a
        // view.
        filteredFixtureList.All(fixture =>
        {

            var fixtureItem = Instantiate(fixturePrefab);
            // The club's own fixture, home or away, is highlighted with a background colour and a
            // heavier font on all four texts.
            var isPlayerFixture = (fixture.awayTeam_id == gameService.progress.club.team_id ||fixture.homeTeam_id ==gameService.progress.club.team_id);


            if(isPlayerFixture)
            {
                
                fixtureItem.GetComponent<Image>().color = ColorUtils.HexToColor("3BC6EF");
                 
                var font = Resources.Load<Font>("Fonts/Avenir-Heavy");
                fixtureItem.awayScore.GetComponent<Text>().font =font;
                fixtureItem.homeScore.GetComponent<Text>().font =font;
                fixtureItem.homeTeam.GetComponent<Text>().font =font;
                fixtureItem.awayTeam.GetComponent<Text>().font =font;
                 
             }


            // Team ids index straight into teamData.
            fixtureItem.homeTeamName = teamList[fixture.homeTeam_id].name;
            fixtureItem.awayTeamName = teamList[fixture.awayTeam_id].name;

            // Before results are calculated, scores are left as the prefab sets them.
            if (fixture.matchScores != null)
            {
                fixtureItem.awayTeamScore = fixture.matchScores.awayScore;
                fixtureItem.homeTeamScore = fixture.matchScores.homeScore;
            }

            fixtureItem.awayShieldSprite = Resources.Load<Sprite>(teamList[fixture.awayTeam_id].shieldImageAsset);
            fixtureItem.homeShieldSprite = Resources.Load<Sprite>(teamList[fixture.homeTeam_id].shieldImageAsset);

            // Passing false keeps the item's local layout when it is added to the container.
            fixtureItem.transform.SetParent(container.transform, false);
            return true;
        });



}


    /// <summary>
    /// The button is re-enabled only when a fixtures scene runs Start again.
    /// </summary>
    public void onNextWeek()
    {
        //Prevent premature pressing of continue button
        continueBtn.interactable = false;

        //List For Compatbile scenes after leaving fixtures view is the LeagueTable
        navigationService.provideOrphanRouteToScene("LeagueTable");
    }



}
