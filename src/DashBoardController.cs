/*
 * Builds the club dashboard when the scene starts and handles its buttons for moving to the next
 * match or the next off-season period. Start pulls shared services from ServiceFactory and reads
 * the current club, season and week from gameService.progress. It then fills either the next-match
 * panel or the off-season panel, animates the finance figures from their previous values, and
 * raises bankruptcy, health, transfer and property alerts. Several flags on the services (health,
 * transfer, bankruptcy warning and result animation) are per-week guards. Start clears or sets
 * some of them, and the two navigation methods reset them before the period advances.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using System.Globalization;

/// <summary>
/// Each visit to the dashboard builds its UI once in Start, and the buttons call the public
/// handlers below.
/// </summary>
public class DashBoardController : MonoBehaviour {


	/// <summary>
	/// Instances of required services
	/// </summary>
	private IGameService gameService;
	/// <summary>
	/// Every service field is assigned in Start from ServiceFactory, so none can be used before
	/// Start has run.
	/// </summary>
	private IFixturesService fixturesService;
	private IMatchService matchService;
	private ILeagueService leagueService;
	private IPersonnelService personnelService;
	private IFinanceService financeService;
	private IPlayerService playerService;
	private IFutureEventsService futureEventsService;
	private IStaticDataService staticDataService;
	private IMessagesService messagesService;
	private ITransferService transferService;
	private ISquadService squadService;
	private ICommunityService communityService;

	/// <summary>
	/// Assigned in Start by a scene-wide search for the DashBoardScreenPanel object. Its child Text
	/// objects are then matched by name.
	/// </summary>
	private GameObject dashboardScreenPanel = null;
	private int countTarget;

	/// <summary>
	/// Shared controls on header for animated sequences
	/// </summary>

	private Text ranking;
	/// <summary>
	/// Count-up widgets that receive both the previous stored value and the new value, so the
	/// figure can move from one to the other.
	/// </summary>
	private CountUpView coreExpenses;
	private CountUpView coreRevenue;

	private CountUpView debt;
	private CountUpView availableFunds;
	private INavigationService navigationService;

	/// <summary>
	/// Text children of the form strip, in hierarchy order. They are only fetched outside the
	/// tutorial, and UpdateMatchForm indexes them as slots 0 to 10.
	/// </summary>
	private Text[] formObjectArray;
	/// <summary>
	/// Result colours built from 0 to 255 RGB triples by hexColor in Start.
	/// </summary>
	private Color win;
	private Color loss;
	private Color draw;

	/// <summary>
	/// The form strip. Its Animation stays disabled until a match result is due to be animated.
	/// </summary>
	public GameObject form;
	public GameObject divider;
	public GameObject titleObject;

	/// <summary>
	/// TextMeshPro labels, so the &lt;sup&gt; tags added to the rank suffix are rendered as rich
	/// text.
	/// </summary>
	public TextMeshProUGUI homeTeamName;
    public TextMeshProUGUI awayTeamName;

    /// <summary>
    /// Shown instead of nextMatchPanel while the club has no fixture this week.
    /// </summary>
    public GameObject offSeasonWeekPanel;
	public GameObject nextMatchPanel;
	/// <summary>
	/// In the off season this label receives the league rank, while leaguePosition receives the
	/// week date.
	/// </summary>
	public Text weekTitle;
    public Text leaguePosition;
    /// <summary>
    /// Its existing text is used as a format string with one placeholder for the weeks left.
    /// </summary>
    public Text weeksLeftToGo;
	public GameObject availableBalancePanel;
	public GameObject debtPanel;
	public GameObject expensesPanel;
	public GameObject revenuePanel;

	/// <summary>
	/// One char per played result, oldest first: 'w', 'd' or 'l'. It is filled only by
	/// UpdateMatchForm.
	/// </summary>
	private List<char> formList = new List<char>();
    /// <summary>
    /// Set from the fixtures in Start and recomputed after a new season is added, or when the
    /// off-season period advances.
    /// </summary>
    private bool isInOffSeason;

    public LoadingView loadingViewPrefab;
    /// <summary>
    /// Instance created from the prefab when the player leaves for the match or accounts scene.
    /// </summary>
    private LoadingView loadingView;

    // Use this for initialization
    void Start () {
		
		// Start resolves all services first, because every later step reads progress or state from
		// them.
		gameService = ServiceFactory.getInstance<IGameService>();
		fixturesService = ServiceFactory.getInstance<IFixturesService>();
		navigationService = ServiceFactory.getInstance<INavigationService>();
		matchService = ServiceFactory.getInstance<IMatchService>();
		leagueService = ServiceFactory.getInstance<ILeagueService>();
		personnelService = ServiceFactory.getInstance<IPersonnelService>();
		financeService = ServiceFactory.getInstance<IFinanceService>();
		playerService = ServiceFactory.getInstance<IPlayerService>();
		futureEventsService = ServiceFactory.getInstance<IFutureEventsService>();
		messagesService = ServiceFactory.getInstance<IMessagesService>();
		transferService = ServiceFactory.getInstance<ITransferService>();
		staticDataService = ServiceFactory.getInstance<IStaticDataService>();
		squadService = ServiceFactory.getInstance<ISquadService>();
		communityService = ServiceFactory.getInstance<ICommunityService>();

		// Kept off until the result animation flag is checked later, so the form does not animate
		// on ordinary visits.
		form.GetComponent<Animation>().enabled = false;

		// GameObject.Find and FindChild look objects up by name. Renaming any of these objects in
		// the scene would make the lookups return null and break the rest of Start.
		GameObject Canvas = GameObject.Find("Canvas");
		GameObject DashBoardScreenPanel = Canvas.transform.FindChild ("DashBoardScreenPanel").gameObject;

		GameObject financialSummaryPanel = DashBoardScreenPanel.transform.FindChild ("Financial Summary").gameObject;
		coreExpenses = GameObject.Find ("CoreExpensesFigure").GetComponent<CountUpView> ();
		coreRevenue = GameObject.Find ("CoreRevenueFigure").GetComponent<CountUpView> ();

		ranking = GameObject.Find ("Position").GetComponent<Text> ();

		debt = financialSummaryPanel.transform.FindChild("Debt").FindChild("DebtFigure").GetComponent<CountUpView>();

		availableFunds = financialSummaryPanel.transform.FindChild("Available Funds").FindChild("AvailableFundsFigure").GetComponent<CountUpView>();

        dashboardScreenPanel = GameObject.Find ("DashBoardScreenPanel");

		// Called before the UI is filled and again near the end of Start, after objectives are
		// updated.
		playerService.updateLevelData ();

		// All Text components under the dashboard, picked out later by their object names in the
		// switch.
		Text[] textArray = dashboardScreenPanel.GetComponentsInChildren<Text>();

		// For example, hexColor(85, 207, 69) gives roughly (0.333, 0.812, 0.271), which is the
		// green used for wins.
		Vector3 winColor = DashBoardController.hexColor (85, 207, 69);
		Vector3 drawColor = DashBoardController.hexColor (240, 228, 30);
		Vector3 lossColor = DashBoardController.hexColor (247, 94, 94);


		win = new Color(winColor.x, winColor.y, winColor.z);
		draw = new Color(drawColor.x, drawColor.y, drawColor.z);
		loss = new Color(lossColor.x, lossColor.y, lossColor.z);

        // The form strip is only filled outside the tutorial. Inside the tutorial, formObjectArray
        // stays unset and formList stays empty.
        if (!navigationService.isOnTutorialRoute())
        {
            this.form.SetActive(true);
            this.formObjectArray = this.form.GetComponentsInChildren<Text>();
            this.UpdateMatchForm();
        }

        // The tutorial disables the four finance buttons and uses the tutorial node title, with
        // the club name as subtitle.
        if (navigationService.isOnTutorialRoute ()) {
			divider.SetActive (false);
			navigationService.allowTutorialContinue ();
			navigationService.title = navigationService.getCurrentNode ().Title;
			navigationService.subTitle = gameService.progress.club.Name;
			navigationService.displaySubTitle = true;
			availableBalancePanel.GetComponent<Button> ().interactable = false;
			debtPanel.GetComponent<Button> ().interactable = false;
			revenuePanel.GetComponent<Button> ().interactable = false;
			expensesPanel.GetComponent<Button> ().interactable = false;
		} else {
			navigationService.title = gameService.progress.club.Name;
		}

        // Fixtures of the current season. The stored week starts at zero, and a fixture belongs to
        // the club when either team id matches.
        List<Fixture> fixtures = gameService.progress.club.seasons[gameService.progress.club.season_id].fixtures;
        // Find returns null when the club has no fixture this week, which is how the off-season
        // weeks appear here.
        Fixture nextGame = fixtures.Find (x => x.weekNumber == gameService.progress.club.week && (x.awayTeam_id == gameService.progress.club.team_id || x.homeTeam_id == gameService.progress.club.team_id));
        Fixture lastGame = null;

        // Week 0 has no earlier week, so lastGame stays null. The Match Type case then falls back
        // to the next opponent.
        if (gameService.progress.club.week != 0){
			lastGame = fixtures.Find (x => x.weekNumber == gameService.progress.club.week - 1 && (x.awayTeam_id == gameService.progress.club.team_id || x.homeTeam_id == gameService.progress.club.team_id));
		}

        if (financeService.matchresultAnimationShouldPlay)
        {
            // Broadcast only on visits that follow a match, marked by the result animation flag.
            // The flag itself is cleared further down.
            Messenger<KeyValuePair<string, float>>.Broadcast("event", new KeyValuePair<string, float>("weekInitiate", (float)gameService.progress.club.week));
        }

        // Off-season state for the current week. It decides which panel is shown below.
        isInOffSeason = fixturesService.isInOffSeason (gameService.progress.club.week, fixtures);
        bool isBeforeOffSeason = fixturesService.isTransitioningToOffSeason (gameService.progress.club.week, fixtures); //Last game of the season.
        bool willBeBeforeOffSeason = fixturesService.isTransitioningToOffSeason (gameService.progress.club.week+1, fixtures); // Second last game of the season.
        bool nextIsInOffSeason = fixturesService.isInOffSeason (gameService.progress.club.week+1, fixtures);
        bool wasJustInOffSeason = fixturesService.isEndOfOffSeason (gameService.progress.club.week-1);

        // No fixture this week right after the off season ended means a new season must be
        // generated before the next match can be shown.
        if (nextGame == null && wasJustInOffSeason) {
			
            // final Week

			nextMatchPanel.SetActive (true);
			offSeasonWeekPanel.SetActive (false);

			// The seasonEnd event carries the current season_id as its value.
			Messenger<KeyValuePair<string, float>>.Broadcast("event", new KeyValuePair<string, float>("seasonEnd",(float)gameService.progress.club.season_id));

            // Get next season

            gameService.progress.club.seasons[gameService.progress.club.season_id] = fixturesService.addNextSeason ();

            // addNextSeason's result replaces the entry at the current season_id, since that index
            // is not changed here. The next game is then looked up again in the new fixtures.
            nextGame = gameService.progress.club.seasons[gameService.progress.club.season_id].fixtures.Find(x => x.weekNumber == gameService.progress.club.week && (x.awayTeam_id == gameService.progress.club.team_id || x.homeTeam_id == gameService.progress.club.team_id));
			// Recomputed against the new fixtures so the branch below picks the match panel when
			// the new season has a game this week.
			this.isInOffSeason = fixturesService.isInOffSeason(gameService.progress.club.week, gameService.progress.club.seasons[gameService.progress.club.season_id].fixtures);

        }

		// The match branch dereferences nextGame throughout, so it relies on a fixture existing
		// whenever the week is not off season.
		if (!isInOffSeason) {

            // Populate shield images

            UnityEngine.UI.Image homeShield = dashboardScreenPanel.transform.FindChild("Next Match").FindChild("Teams")
                .FindChild("Home Team Icon").GetComponent<UnityEngine.UI.Image>();
            // Team ids index teamData directly, so ids are expected to equal positions in that
            // list.
            homeShield.sprite = ShieldUtils.loadTeamShield(gameService.progress.club.seasons[gameService.progress.club.season_id].leagueData.teamData[nextGame.homeTeam_id]);
            UnityEngine.UI.Image awayShield = dashboardScreenPanel.transform.FindChild("Next Match").FindChild("Teams")
                .FindChild("Away Team Icon").GetComponent<UnityEngine.UI.Image>();
            awayShield.sprite = ShieldUtils.loadTeamShield(gameService.progress.club.seasons[gameService.progress.club.season_id].leagueData.teamData[nextGame.awayTeam_id]);


            int clubRank = 0;
            List<LeagueStats> leaguePositions = leagueService.getLeagueInfoForPeriod (gameService.progress.club.seasons[gameService.progress.club.season_id].fixtures);
            // League order comes from leagueService. FindIndex is zero-based, so adding 1 gives
            // the position, for example index 2 becomes 3rd. A team that is missing would show as
            // 0.
            clubRank = leaguePositions.FindIndex (x => x.teamId == gameService.progress.club.team_id) + 1;

            // First week is zero
            if (gameService.progress.club.week > 0) {
                // Ranks are hidden in week 0 because no games have been played yet. Only the
                // league name is shown then.
                ranking.text = clubRank.ToString () + NumberUtils.GetOrdinalSuffix (clubRank) + string.Format (" in {0}", gameService.progress.club.seasons[gameService.progress.club.season_id].leagueData.name);
            }
			else {

				ranking.text = string.Format ("{0}", gameService.progress.club.seasons[gameService.progress.club.season_id].leagueData.name);
			}

            List<Team> teamData = gameService.progress.club.seasons[gameService.progress.club.season_id].leagueData.teamData;

            // clubRank is reused for the home side's position, and again below for the away side.
            clubRank = leaguePositions.FindIndex(x => x.teamId == nextGame.homeTeam_id) + 1;
            // First week is zero

            if (gameService.progress.club.week > 0) {
                // For example, rank 4 gives "Name (4<sup>" plus the suffix and "</sup>)", so the
                // suffix is raised in the TMP label.
                homeTeamName.text = teamData[nextGame.homeTeam_id].name + " (" + clubRank.ToString() + "<sup>"+ NumberUtils.GetOrdinalSuffix(clubRank) + "</sup>)";
			}
			else {
				homeTeamName.text = teamData[nextGame.homeTeam_id].name;
			}

            clubRank = leaguePositions.FindIndex(x => x.teamId == nextGame.awayTeam_id) + 1;
            // First week is zero

            if (gameService.progress.club.week > 0) {
                awayTeamName.text = teamData[nextGame.awayTeam_id].name + " (" + clubRank.ToString() + "<sup>" + NumberUtils.GetOrdinalSuffix(clubRank) + "</sup>)";
			}
			else {
				awayTeamName.text = teamData[nextGame.awayTeam_id].name;
			}

            // Fills the legacy Text labels by object name. Labels whose names are not listed keep
            // their scene text.
            foreach (Text t in textArray){
				switch (t.name) {
				case "UserName": 
					t.text = (gameService.progress.player.FirstName + " " + gameService.progress.player.LastName);
					break;
				case "ClubName":
					t.text = (gameService.progress.club.Name);
					break;
				case "Week":
					// Date of the fixture week, for example " 7th Sep 2024 - Week 5 " when the
					// stored week is 4, since the displayed week is one-based.
					t.text = (string.Format (" {0}{1} {2} {3} - Week {4} ", nextGame.weekDateStart.Day, NumberUtils.GetOrdinalSuffix (nextGame.weekDateStart.Day), nextGame.weekDateStart.ToString ("MMM", CultureInfo.InvariantCulture), nextGame.weekDateStart.Year, (gameService.progress.club.week + 1).ToString())); 
					break;
				case "Away Team Name":
					// This plain Text version of the away name has no <sup> tags, because legacy
					// Text does not get them here.
					clubRank = leaguePositions.FindIndex(x => x.teamId == nextGame.awayTeam_id) + 1;

					// First week is zero
					if (gameService.progress.club.week > 0) {
						t.text = (teamData[nextGame.awayTeam_id].name + " (" + clubRank.ToString() + NumberUtils.GetOrdinalSuffix(clubRank) + ")");
					}
					else {
						t.text = teamData[nextGame.awayTeam_id].name;
					}
					break;
				case "Match Type":
					// The club plays away when its id is the away team. Every other fixture found
					// for the club counts as home.
					string homeAway = nextGame.awayTeam_id == gameService.progress.club.team_id ?  "Away" : "Home";

						// Set the saved name replacements for use in the alerts

						gameService.progress.stringReplacements["NextGameTeamName"] = nextGame.awayTeam_id == gameService.progress.club.team_id ? teamData[nextGame.homeTeam_id].name : teamData[nextGame.awayTeam_id].name;

						if (lastGame != null) {
							gameService.progress.stringReplacements["PreviousGameTeamName"] = lastGame.awayTeam_id == gameService.progress.club.team_id ? teamData[lastGame.homeTeam_id].name : teamData[lastGame.awayTeam_id].name;
						}

						else {
							// Without a previous game, the previous opponent is set to the next
							// opponent, so the key always has a value.
							gameService.progress.stringReplacements["PreviousGameTeamName"] = nextGame.awayTeam_id == gameService.progress.club.team_id ? teamData[nextGame.homeTeam_id].name : teamData[nextGame.awayTeam_id].name;
						}
						// The label's scene text is the format string: {0} gets Home or Away and
						// {1} the league name. After formatting, the placeholders are gone.
						t.text = string.Format(t.text, homeAway, gameService.progress.club.seasons[gameService.progress.club.season_id].leagueData.name);

					break;
				}
			}
		}
		else {
			// The off season has no match, so the off-season panel is shown with the rank and the
			// week date.
			nextMatchPanel.SetActive (false);
			offSeasonWeekPanel.SetActive (true);

            // Display league position in off season too.

            int clubRank = 0;
            List<LeagueStats> leaguePositions = leagueService.getLeagueInfoForPeriod(gameService.progress.club.seasons[gameService.progress.club.season_id].fixtures);
            clubRank = leaguePositions.FindIndex(x => x.teamId == gameService.progress.club.team_id) + 1;
            // The week date is the Monday that CalendarUtils.Next returns from 1 August of the
            // season's start year, plus (week - 1) weeks. For example, week 3 adds 14 days.
            DateTime weekDateStart = CalendarUtils.Next(new DateTime (gameService.progress.club.seasons [gameService.progress.club.season_id].yearStart, 8, 1), DayOfWeek.Monday).AddDays ((gameService.progress.club.week- 1) * 7);
            // Assumes a 52-week year. For example, week 40 shows 12 weeks left.
            weeksLeftToGo.text = string.Format(weeksLeftToGo.text, 52 - gameService.progress.club.week);

            // weekTitle gets the league rank here, and leaguePosition on the next line gets the
            // date label.
            weekTitle.text = clubRank.ToString () + NumberUtils.GetOrdinalSuffix (clubRank) + string.Format (" in {0}", gameService.progress.club.seasons [gameService.progress.club.season_id].leagueData.name);
            leaguePosition.text = string.Format(" {0}{1} {2} {3} - Week {4} ", weekDateStart.Day, NumberUtils.GetOrdinalSuffix (weekDateStart.Day), weekDateStart.ToString ("MMM", CultureInfo.InvariantCulture), weekDateStart.Year, (gameService.progress.club.week + 1).ToString());
		}

        if (navigationService.isOnTutorialRoute ()) {
            // There is no next match during the tutorial for you'll run into null pointer exception
            nextMatchPanel.SetActive (false);
            // Overrides the panel choice above, so neither panel is visible in the tutorial.
            offSeasonWeekPanel.SetActive (false);
		}

		// defaultWeekStats holds the current week's figures, and weekStats holds the history used
		// for the averages.
		Finances currentWeekData = gameService.progress.club.seasons [gameService.progress.club.season_id].defaultWeekStats;
		List<Finances> allPeriodData = gameService.progress.club.seasons [gameService.progress.club.season_id].weekStats;

		// The stored previous value is the start point and the rounded current funds are the
		// target. The states are overwritten with the targets further down.
		availableFunds.titleNumber (this.financeService.availableFundsState, Mathf.RoundToInt (currentWeekData.metaData ["availableFunds"]));

		// Both values are negated, so the widget counts a positive debt as a negative figure.
		debt.titleNumber (-this.financeService.debtState, -Mathf.RoundToInt(currentWeekData.metaData["debt"]));

		// Configured defaults, used when there is no weekly history yet.
		float averageCoreExpenses = financeService.valueSettings["averageCoreExpenses"];
		float averageCoreRevenue = financeService.valueSettings["averageCoreRevenue"];

		if (allPeriodData.Count > 0) {
			// Mean over weeks of each week's summed entries. For example, weeks with expense sums
			// of 100 and 300 average to 200.
			averageCoreExpenses = allPeriodData.Average(x => x.expenses.Sum(e => e.Value));
			averageCoreRevenue = allPeriodData.Average(x => x.revenue.Sum(e => e.Value));
		}

		coreExpenses.titleNumber(this.financeService.coreExpensesState, averageCoreExpenses);

		coreRevenue.titleNumber(this.financeService.coreRevenueState, averageCoreRevenue);

        // The states are saved after the widgets are fed, so the next visit counts up from today's
        // values.
        this.financeService.availableFundsState = Mathf.RoundToInt(currentWeekData.metaData["availableFunds"]);

        this.financeService.debtState = Mathf.RoundToInt(currentWeekData.metaData["debt"]);

		this.financeService.coreExpensesState = Mathf.RoundToInt(averageCoreExpenses);

		this.financeService.coreRevenueState = Mathf.RoundToInt(averageCoreRevenue);



        if (financeService.matchresultAnimationShouldPlay)
        {
            // Enabling the animation here and clearing the flag means the result animation runs
            // once per played match.
            this.form.GetComponent<Animation>().enabled = true;
            financeService.matchresultAnimationShouldPlay = false;
        }


        // Negative available funds end the game: clicking the bankruptcy alert calls
        // gameService.gameOver.
        if (currentWeekData.metaData ["availableFunds"] < 0) {
			FullPageAlertView bankruptAlert = AlertUtils.DisplayBankruptAlert ();
			bankruptAlert.description = StringHelperUtils.replacePreDefinedStrings (bankruptAlert.description);
			bankruptAlert.Click += new FullPageAlertView.ClickHandler (gameService.gameOver);
		}

        // formList is only non-empty when UpdateMatchForm ran and found scored games, so the
        // tutorial never plays this.
        if (this.formList.Count > 0)
        {
            form.GetComponent<Animation>().Play();
        }

		// runRate is this week's total expenses and bank is the available funds, both rounded to
		// ints.
		int runRate = Mathf.RoundToInt (currentWeekData.expenses.Sum (e => e.Value));
		int bank = Mathf.RoundToInt (currentWeekData.metaData ["availableFunds"]);

		// Warns at most once per week. The flag is reset by both navigation methods before the
		// period advances.
		if (!currentWeekData.warnedAboutBankruptcy) {
			// With runRate 100, a bank of 90 gives the severe warning and a bank of 250 gives the
			// approaching warning (300 > 250). A bank of 0 or less gets neither, because the
			// bankrupt alert above covers it.
			if (runRate > bank && bank > 0) {
				AlertUtils.DisplaySevereBankruptcyWarningAlert ().Click += new FullPageAlertViewWithContent.ClickHandler (goToAccounts);
				currentWeekData.warnedAboutBankruptcy = true;
			}
			else if (runRate*3 > bank && bank > 0) {
				AlertUtils.DisplayApproachingBankruptcyAlert ().Click += new AlertView.ClickHandler (goToAccounts);
				currentWeekData.warnedAboutBankruptcy = true;
			}
		}


        // This is a bit of functionality to trigger any notifications regarding health.
        if (!playerService.healthEvaluated)
        {
            // The hospital and counselling alerts fire on changes between last week and this week,
            // so an unchanged state shows nothing.
            playerService.weeklyHealthCheck();

            if (playerService.lastWeekInHospital && !playerService.thisWeekInHospital)
            {
                AlertUtils.DisplayOutOfHospitalAlert();
            }
            else if (!playerService.lastWeekInHospital && playerService.thisWeekInHospital)
            {
                AlertUtils.DisplayInHospitalAlert();
            }

            if (playerService.lastWeekInCounselling && !playerService.thisWeekInCounselling)
            {
                AlertUtils.DisplayOutOfCounsellingAlert();
            }
            else if (!playerService.lastWeekInCounselling && playerService.thisWeekInCounselling)
            {
                AlertUtils.DisplayInCounsellingAlert();
            }
        }

        // Evaluate transfers on the transfer market.

        if (!transferService.weekTransfersComplete)
        {
            transferService.checkForTransfers();
            // Marks the transfer check done for this week. It is cleared again when a period
            // advances.
            transferService.weekTransfersComplete = true; // This really should only evaluate once.
        }

        // This is for pushing alerts to the home page on the dashboard.

		if (playerService.demolishedProperty.Count > 0) {
			// All is used as a loop here: the lambda always returns true, so every item gets an
			// alert.
			playerService.demolishedProperty.All (x => {
				AlertUtils.DisplayDamagedItemAlert (x.Name, x.demolitionDescription);
				return true;
			});

			// Cleared so the same damaged items are not shown again on the next visit.
			playerService.demolishedProperty.Clear ();
		}

        playerService.updateDashboardObjectives ();
        playerService.updateLevelData ();

		if (navigationService.isOnTutorialRoute ()) {
			// In the tutorial the whole form container is destroyed, not just hidden.
			DestroyImmediate (form.transform.parent.gameObject);
		}

        // These run last, after all the week's state above has been updated.
        checkSpecialMessageTriggers();
        playerService.fireCEOIfNecessary();
    }

    /// <summary>
    /// Broadcasts squad events from the club grade: 0 gives failingSquad and 8 or more gives
    /// excellingSquad. Grades from 1 to 7 broadcast nothing, and the two events cannot both fire.
    /// </summary>
    public void checkSpecialMessageTriggers()
    {
        if (squadService.calculateClubGrade() == 0)
        {
            Messenger<KeyValuePair<string, float>>.Broadcast("event", new KeyValuePair<string, float>("failingSquad", 1.0f));
        }

        if (squadService.calculateClubGrade() >= 8)
        {
            Messenger<KeyValuePair<string, float>>.Broadcast("event", new KeyValuePair<string, float>("excellingSquad", 1.0f));
        }
    }

	/// <summary>
	/// Divides each 0 to 255 channel by 255. The Vector4 has w of 0 and converts implicitly to the
	/// Vector3 return type.
	/// </summary>
	public static Vector3 hexColor(float r, float g, float b){
		return new Vector4((r) / 255f, (g) / 255f, (b) / 255f);
	}

	/// <summary>
	/// Route flags are passed through as they stand, and their meaning lies in the navigation
	/// service.
	/// </summary>
	public void onShowProfile() {
		navigationService.provideForwardRouteToScene ("UserProfile", false, false);
	}

	/// <summary>
	/// Collects a warning for each unmet condition. Warnings come from static data looked up by
	/// exact title, so those titles must match the data.
	/// </summary>
	public void onNextMatch() {
		List<Warning> warnings = new List<Warning> ();

		if (!personnelService.hasManager ()) {
			warnings.Add(staticDataService.warnings.Find (x => x.title.Equals ("No Football Manager")));
		}
		if (personnelService.hasUnfilledMandatoryPositions ()) {
			warnings.Add(staticDataService.warnings.Find (x => x.title.Equals ("Unstaffed Mandatory Positions")));
		} 
		if (personnelService.getVacantFacilityPositions () >= 1) {
			warnings.Add(staticDataService.warnings.Find (x => x.title.Equals ("Unstaffed Concessions")));

		}
		if (messagesService.getMessageCount () >= 1) {
			warnings.Add(staticDataService.warnings.Find (x => x.title.Equals ("Unread Messages")));

		}

		if (communityService.unstaffedInitiatives ()) {
			warnings.Add(staticDataService.warnings.Find (x => x.title.Equals ("Unstaffed Community Initiatives")));
		} 

		// With warnings, the match starts only when the alert is clicked. Without warnings, it
		// starts at once. Either way, the warnings do not block the match.
		if (warnings.Count >= 1) {
			// The second argument is false here and true in the off-season version.
			FullPageAlertViewWithContent warningsAlert = AlertUtils.DisplayWarningsView (warnings, false);
			warningsAlert.Click += new FullPageAlertViewWithContent.ClickHandler (this.goToNextMatch);
		} else {
			this.goToNextMatch ();
		}
	}

	public void goToAccounts() {
		
		navigationService.provideForwardRouteToScene ("Accounts", false, true);
	}

	/// <summary>
	/// Resets the per-week guards so the next dashboard visit checks bankruptcy, health and
	/// transfers again. It then advances the period and moves to the match screen.
	/// </summary>
	public void goToNextMatch() {
        loadingView = Instantiate(loadingViewPrefab);
        loadingView.description = "Preparing your match...";

        gameService.progress.club.seasons[gameService.progress.club.season_id].defaultWeekStats.warnedAboutBankruptcy = false;
		this.playerService.healthEvaluated = false; // We want to make sure the next match screen triggers any alerts
		this.transferService.weekTransfersComplete = false;
		// progressPeriod runs before the community effects and the scene change.
		this.playerService.progressPeriod ();

		// Initiative effects apply only with a community manager. Each concern is looked up by its
		// name: health, safety and happiness.
		if (communityService.hasCommunityManager ()) {
			communityService.initiativeEffects (gameService.progress.club.communityConcerns.Find (x => x.name.Equals ("health")));

			communityService.initiativeEffects (gameService.progress.club.communityConcerns.Find (x => x.name.Equals ("safety")));

			communityService.initiativeEffects (gameService.progress.club.communityConcerns.Find (x => x.name.Equals ("happiness")));
		}

		// An orphan route to the match scene, with all four flags false.
		navigationService.provideOrphanRouteToScene ("MatchScreen", false, false, false, false);
	}

	/// <summary>
	/// The same warning checks as onNextMatch, but used for the off-season Next button. Confirming
	/// continues to goToOffSeasonNextPeriod.
	/// </summary>
	public void onOffSeasonNextPeriod() {
		
		List<Warning> warnings = new List<Warning> ();

		if (!personnelService.hasManager ()) {
			warnings.Add(staticDataService.warnings.Find (x => x.title.Equals ("No Football Manager")));
		}
		if (personnelService.hasUnfilledMandatoryPositions ()) {
			warnings.Add(staticDataService.warnings.Find (x => x.title.Equals ("Unstaffed Mandatory Positions")));
		} 
		if (personnelService.getVacantFacilityPositions () >= 1) {
			warnings.Add(staticDataService.warnings.Find (x => x.title.Equals ("Unstaffed Concessions")));

		}
		if (messagesService.getMessageCount () >= 1) {
			warnings.Add(staticDataService.warnings.Find (x => x.title.Equals ("Unread Messages")));

		}

		if (communityService.unstaffedInitiatives ()) {
			warnings.Add(staticDataService.warnings.Find (x => x.title.Equals ("Unstaffed Community Initiatives")));

		}

		if (warnings.Count >= 1) {
			FullPageAlertViewWithContent warningsAlert = AlertUtils.DisplayWarningsView (warnings, true);
			warningsAlert.Click += new FullPageAlertViewWithContent.ClickHandler (this.goToOffSeasonNextPeriod);
		} else {
			this.goToOffSeasonNextPeriod ();
		}

	}

	/// <summary>
	/// Off-season version of goToNextMatch. It resets the same guards, applies community effects,
	/// and goes to the Accounts scene.
	/// </summary>
	public void goToOffSeasonNextPeriod() {
        loadingView = Instantiate(loadingViewPrefab);
        loadingView.description = "Loading...";
        
        gameService.progress.club.seasons[gameService.progress.club.season_id].defaultWeekStats.warnedAboutBankruptcy = false;
		this.playerService.healthEvaluated = false; // We want to make sure the next match screen triggers any alerts
		this.transferService.weekTransfersComplete = false;

		if (communityService.hasCommunityManager ()) {
			communityService.initiativeEffects (gameService.progress.club.communityConcerns.Find (x => x.name.Equals ("health")));

			communityService.initiativeEffects (gameService.progress.club.communityConcerns.Find (x => x.name.Equals ("safety")));

			communityService.initiativeEffects (gameService.progress.club.communityConcerns.Find (x => x.name.Equals ("happiness")));
		}

        // Both checks use the week before progressPeriod runs, because that call comes last in
        // this method.
        this.isInOffSeason = fixturesService.isInOffSeason(gameService.progress.club.week, gameService.progress.club.seasons[gameService.progress.club.season_id].fixtures);
        bool isBeforeOffSeason = fixturesService.isTransitioningToOffSeason(gameService.progress.club.week, gameService.progress.club.seasons[gameService.progress.club.season_id].fixtures);
        // Off-season finances are calculated both during the off season and on the week that moves
        // into it.
        if (this.isInOffSeason || isBeforeOffSeason) {
            this.financeService.calculateOffSeasonFinances();
        }

        this.navigationService.provideOrphanRouteToScene("Accounts", false, false, false, false);
		// Here the navigation call comes before progressPeriod, which is the reverse of
		// goToNextMatch.
		this.playerService.progressPeriod ();
	}

	/// <summary>
	/// Fills the form strip's 11 slots from the club's most recent scored fixtures, greying out
	/// slots that have no result.
	/// </summary>
	private void UpdateMatchForm(){
		int ourClubId = gameService.progress.club.team_id;

		int gameIndex = gameService.progress.club.seasons[gameService.progress.club.season_id].fixtures.FindIndex (x => x.weekNumber == gameService.progress.club.week && (x.awayTeam_id == ourClubId || x.homeTeam_id == ourClubId));

		// Group the game list into form 10 games
		// Plus one game indicates the incoming.

		List<Fixture> games = gameService.progress.club.seasons[gameService.progress.club.season_id].fixtures
			                      .Where (x => x.awayTeam_id == ourClubId || x.homeTeam_id == ourClubId)
			                      .Where(x => x.matchScores != null)
			                      .OrderByDescending (x => x.weekNumber).Take (11).Reverse ().ToList ();

		// games holds the club's fixtures that have scores, sorted by descending week and cut to
		// 11, then reversed so the oldest comes first.
		games.All(matchItem => {
			// Equal scores give a draw. Otherwise the side with more goals wins, and the result is
			// a win only when that side is our club.
			if (matchItem.matchScores.homeScore == matchItem.matchScores.awayScore) {
				formList.Add('d');
			} 
			else if (matchItem.matchScores.homeScore > matchItem.matchScores.awayScore) {
				if (matchItem.homeTeam_id == ourClubId) {
					formList.Add('w');
				} else {
					formList.Add('l');
				}
			} 
			else {
				if (matchItem.awayTeam_id == ourClubId) {
					formList.Add('w');
				} 
				else {
					formList.Add('l');
				}
			}
			return true;
		});

        // Padding: with 4 results, 11 - 4 = 7, so slots 0 to 6 are blanked grey. Math.Max keeps
        // the count from going below zero.
        for (int i=0; i < Math.Max(0, 11 - formList.Count); i++){
			this.formObjectArray [i].text = string.Empty;
			this.formObjectArray [i].color = Color.grey;
            this.formObjectArray [i].gameObject.transform.parent.GetComponent<Image> ().color = Color.grey;
        }

        for (int f = 0; f < this.formList.Count; f++) {
            // Results follow the padding, so 4 results fill slots 7 to 10.
            int offsetIndex = Math.Max(0, 11 - formList.Count) + f;

            if (!financeService.matchresultAnimationShouldPlay)
            {
                // Without the result animation, each result moves one slot left, so 4 results fill
                // slots 6 to 9.
                offsetIndex -= 1;
            }

            // Clamping keeps the index at 0 or above. With 11 results and no animation, the first
            // two both map to slot 0, and the second one written stays.
            offsetIndex = Math.Max(0, offsetIndex);

            // Only 'w', 'd' and 'l' are added to formList in this method.
            switch (this.formList[f])
            {
                case 'w':
                    this.formObjectArray[offsetIndex].text = "W";
                    this.formObjectArray[offsetIndex].color = win;
                    this.formObjectArray[offsetIndex].gameObject.transform.parent.GetComponent<Image>().color = win;
                    break;
                case 'd':
                    this.formObjectArray[offsetIndex].text = "D";
                    this.formObjectArray[offsetIndex].color = draw;
                    this.formObjectArray[offsetIndex].gameObject.transform.parent.GetComponent<Image>().color = draw;
                    break;
                case 'l':
                    this.formObjectArray[offsetIndex].text = "L";
                    this.formObjectArray[offsetIndex].color = loss;
                    this.formObjectArray[offsetIndex].gameObject.transform.parent.GetComponent<Image>().color = loss;
                    break;
                case 'n':
                    this.formObjectArray[offsetIndex].text = string.Empty;
                    this.formObjectArray[offsetIndex].color = Color.grey;
                    this.formObjectArray[offsetIndex].gameObject.transform.parent.GetComponent<Image>().color = Color.grey;
                    break;
            }
        }
    }
}
