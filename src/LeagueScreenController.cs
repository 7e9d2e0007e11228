/*
 * Shows the league table as it stood after the club's current week and lets the player move on to
 * the accounts screen. Start gets the services, reads the week, builds one row per team through
 * displayLeagueRankings, then changes the layout when there is no main route to return to;
 * onNextWeek leaves for the Accounts scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class LeagueScreenController : MonoBehaviour {
	
	IGameService gameService;
	
	INavigationService navigationService;
	int week;
	public LeagueView leaguePrefab;
	public GameObject leagueContainer;
	public GameObject leagueScreenPanel;
	public RectTransform scrollView;
	private ILeagueService leagueService;
	private IFixturesService fixturesService;

	public Button continueButton;

   	public Text title;
	
	// Use this for initialization
	void Start () {
		gameService = ServiceFactory.getInstance<IGameService> ();
		leagueService = ServiceFactory.getInstance<ILeagueService> ();	
		navigationService = ServiceFactory.getInstance<INavigationService> ();
		fixturesService = ServiceFactory.getInstance<IFixturesService> ();
		week = gameService.progress.club.week;
		displayLeagueRankings ();
		navigationService.title = "League Table";

        if (!navigationService.isAbleToReturnToMainRoute())
        {
            // With no route back to the main route, the scroll view's bottom edge is set to 50,
            // the panel's bottom padding is removed and the continue button is hidden, so the
            // table takes the space the button used.
            scrollView.offsetMin = new Vector2(scrollView.offsetMin.x, 50);

            (leagueScreenPanel.GetComponent<VerticalLayoutGroup>()).padding.bottom = 0;
            continueButton.gameObject.SetActive(false);
        }

        // The stored week is shown one higher, so stored week 0 reads as "Week 1".
        title.text = "Week " + (week + 1);


        continueButton.interactable = true;
	}

	private void displayLeagueRankings ()
	{
		// Only fixtures up to and including the current week feed the stats, so the table reflects
		// matches played so far; the returned list order is the ranking order.
		List<LeagueStats> leagueStats = leagueService.getLeagueInfoForPeriod(gameService.progress.club.seasons[gameService.progress.club.season_id].fixtures.Where(x => x.weekNumber <= week).ToList());
		int rank = 1;
		// All serves only as a loop: the lambda always returns true, so every team gets a row,
		// ranked 1, 2, 3 in list order, and the club's own row is marked through the third render
		// argument.
		leagueStats.All(teamStats => {
			LeagueView leagueView = Instantiate(leaguePrefab);
			leagueView.transform.SetParent(leagueContainer.transform, false);
			leagueView.render(rank, teamStats, teamStats.teamId == gameService.progress.club.team_id);
			rank++;
			return true;
		});
		// FindIndex gives -1 when the club is not in the stats; clamping to 0 snaps to the top row
		// instead.
		int currentRowIndex = System.Math.Max (0, leagueStats.FindIndex (x => x.teamId == gameService.progress.club.team_id));
		ScrollUtils.SnapTo (scrollView.GetComponent<ScrollRect>(), leagueContainer.GetComponent<RectTransform>(), leagueContainer.transform.GetChild(currentRowIndex).gameObject.GetComponent<RectTransform>());
	}

	public void onNextWeek()
	{
		// Disabled before routing so repeated taps cannot request the route twice.
		continueButton.interactable = false;
		navigationService.provideOrphanRouteToScene("Accounts",false,false, false, false);
	}

    
}
