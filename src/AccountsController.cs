/*
 * Builds the club's income statement screen. On start it fetches services from ServiceFactory,
 * caches the club and off-season flags, sets titles and renders the latest week of finances. The
 * show methods take the most recent weekStats entries by weekNumber and pass them to
 * displayCumulativeStatsForList. That method destroys earlier rows, sums each category by key, and
 * rebuilds the income and expense accordions, the totals and the profit or loss. Continuing, by
 * button or by tutorial event, runs endWeek to advance the week, and OnNextScene then routes to
 * the season-end scene or back to the previous scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Text.RegularExpressions;
using System;
using DG.Tweening;

public class AccountsController : MonoBehaviour, IController
{
	private INavigationService navigationService;
	private ISquadService squadService;
	private IGameService gameService;
	private IFixturesService fixturesService;
	private IFinanceService financeService;
	private IFutureEventsService futureEventsService;
	private IPlayerService playerService;
	private IStaticDataService staticDataService;

	public Text profitLoss;
	public Text profitLossLabel;
	public Text incomeTotal;
	public Text expensesTotal;
	public GameObject continueBtn;
	public GameObject scrollContent;
	public GameObject incomeAccordion;
	public GameObject expensesAccordion;

	/// <summary>
	/// Every row and footnote spawned into the accordions, kept so the next redraw can destroy them
	/// before building new ones.
	/// </summary>
	private List<GameObject> trackedItems;
	private Club club;
	private bool isInOffSeason;
	private bool isInTransition;

	public void initialiseServices()
	{
		gameService = ServiceFactory.getInstance<IGameService> ();
		this.navigationService = ServiceFactory.getInstance<INavigationService>();
		this.fixturesService = ServiceFactory.getInstance<IFixturesService>();
		this.financeService = ServiceFactory.getInstance<IFinanceService>();
		this.futureEventsService = ServiceFactory.getInstance<IFutureEventsService>();
		this.playerService = ServiceFactory.getInstance<IPlayerService>();
		this.staticDataService = ServiceFactory.getInstance<IStaticDataService>();
		this.squadService = ServiceFactory.getInstance<ISquadService> ();
	}

	/// <summary>
	/// Needs initialiseServices to have run first, since it reads gameService and fixturesService;
	/// the cached club is what every later summary reads from.
	/// </summary>
	public void initialisePrivateVariables()
	{
		this.club = gameService.progress.club;
		this.trackedItems = new List<GameObject>();
		this.isInOffSeason = this.fixturesService.isInOffSeason(club.week, club.seasons[club.season_id].fixtures);
		this.isInTransition = this.fixturesService.isTransitioningToOffSeason(club.week, club.seasons[club.season_id].fixtures);
	}

	public void setTitle()
	{
		this.navigationService.title = staticDataService.content["titleAccountsController"];
	}

	private void Start ()
	{
		// Order matters here: services must exist before variables are read, and
		// tutorialRouteVariations runs after setTitle so its tutorial title replaces the default
		// one.
		this.initialiseServices ();
		this.initialisePrivateVariables ();
		this.setTitle ();

		this.tutorialRouteVariations ();
		this.showWeekly ();

		// Without a main route to return to, the continue button is hidden rather than left to be
		// pressed.
		if(!this.navigationService.isAbleToReturnToMainRoute()) {
			this.continueBtn.SetActive(false);
		}

		this.continueBtn.GetComponent<Button> ().interactable = true;
	}

	private void tutorialRouteVariations()
	{
		if(this.navigationService.isOnTutorialRoute()) {
			this.navigationService.title = this.navigationService.getCurrentNode().Title;
			this.navigationService.subTitle = "Income Statement";
			this.navigationService.displaySubTitle = true;
			this.navigationService.allowTutorialContinue();
			// On the tutorial route the week is advanced through this event, which calls endWeek
			// directly instead of going through OnNextScene.
			this.navigationService.tutorialContinue += endWeek;

		}
	}

	public void showWeekly()
	{
		// Sorting by weekNumber descending and taking one keeps only the most recent week's entry;
		// an empty weekStats gives an empty list, and every total is then computed as zero.
		List<Finances> weekStats = club.seasons[club.season_id].weekStats.OrderByDescending(x => x.metaData["weekNumber"]).Take(1).ToList();
		this.displayCumulativeStatsForList (weekStats);

		List<Fixture> fixtures = gameService.progress.club.seasons[gameService.progress.club.season_id].fixtures;
		// Finds this week's match in which the club plays, whether at home or away.
		Fixture currentFixture = fixtures.Find(x => x.weekNumber == gameService.progress.club.week && (x.awayTeam_id == gameService.progress.club.team_id || x.homeTeam_id == gameService.progress.club.team_id));

		// The note is added only in season, on an away week and when a main route exists. It is
		// tracked after the redraw, so the next view switch destroys it along with the rows.
		if(!this.isInOffSeason && currentFixture.awayTeam_id == gameService.progress.club.team_id && this.navigationService.isAbleToReturnToMainRoute()) {
			GameObject footnoteView = Instantiate (Resources.Load<GameObject> ("Prefabs/NoteItem"));
			this.trackedItems.Add (footnoteView);
			Text description = footnoteView.transform.FindChild ("Description").FindChild ("DescriptionText").GetComponent<Text> ();
			description.text = "You only get ticket income at home matches";
			footnoteView.transform.SetParent (this.incomeAccordion.transform, false);
		}
	}

	public void showMonthly()
	{
		// Same selection as showWeekly but keeps up to the four latest entries; when fewer exist,
		// Take stops at what is there, and no away-match note is added.
		List<Finances> weekStats = club.seasons[club.season_id].weekStats.OrderByDescending(x => x.metaData["weekNumber"]).Take(4).ToList();
		this.displayCumulativeStatsForList (weekStats);
	}

	public void showSeason()
	{
		// Keeps up to the 38 latest entries, summed the same way.
		List<Finances> weekStats = club.seasons[club.season_id].weekStats.OrderByDescending(x => x.metaData["weekNumber"]).Take(38).ToList();
		this.displayCumulativeStatsForList (weekStats);
	}

	public void showYearly()
	{
		List<Finances> weekStats = club.seasons[club.season_id].weekStats.OrderByDescending(x => x.metaData["weekNumber"]).Take(52).ToList();
		this.displayCumulativeStatsForList (weekStats);
	}

	private void displayCumulativeStatsForList(List<Finances> weekStats)
	{
		// Removes rows from any earlier redraw so switching between weekly, monthly, season and
		// yearly views does not stack rows.
		foreach(GameObject item in this.trackedItems) {
			GameObject.DestroyImmediate (item);
		}

		Dictionary<string, float> revenueSummary = new Dictionary<string, float> ();
		Dictionary<string, float> expenseSummary = new Dictionary<string, float> ();
		Dictionary<string, float> oneOffExpenses = new Dictionary<string, float> ();
		Dictionary<string, float> oneOffRevenue = new Dictionary<string, float> ();

		// To Cumulate
		foreach (Finances weekStat in weekStats) {
			// Each category is summed per key across the selected weeks: two weeks with
			// TicketSales of 500 and 300 give one TicketSales entry of 800.
			foreach (string revenueKey in weekStat.revenue.Keys) {
				if (revenueSummary.ContainsKey (revenueKey)) {
					revenueSummary [revenueKey] += weekStat.revenue [revenueKey];
				} else {
					revenueSummary [revenueKey] = weekStat.revenue [revenueKey];
				}
			}

			foreach (string expenseKey in weekStat.expenses.Keys) {
				if (expenseSummary.ContainsKey (expenseKey)) {
					expenseSummary [expenseKey] += weekStat.expenses [expenseKey];
				} else {
					expenseSummary [expenseKey] = weekStat.expenses [expenseKey];
				}
			}

			foreach (string oneOffKey in weekStat.oneOffExpenses.Keys) {
				if (oneOffExpenses.ContainsKey (oneOffKey)) {
					oneOffExpenses [oneOffKey] += weekStat.oneOffExpenses [oneOffKey];
				} else {
					oneOffExpenses [oneOffKey] = weekStat.oneOffExpenses [oneOffKey];
				}
			}

			foreach (string oneOffKey in weekStat.oneOffRevenue.Keys) {
				if (oneOffRevenue.ContainsKey (oneOffKey)) {
					oneOffRevenue [oneOffKey] += weekStat.oneOffRevenue [oneOffKey];
				} else {
					oneOffRevenue [oneOffKey] = weekStat.oneOffRevenue [oneOffKey];
				}
			}
		}

		// One-off revenue rows are placed before regular revenue rows in the income accordion; a
		// key whose summed value is zero or negative gets no row.
		foreach (string oneOffKey in oneOffRevenue.Keys) {
			if (oneOffRevenue [oneOffKey] > 0) {
				GameObject revenue = (GameObject)Instantiate (Resources.Load ("Prefabs/FinanceItem"));
				this.trackedItems.Add (revenue);
				Text itemDescription = revenue.transform.FindChild ("Description").FindChild ("DescriptionText").GetComponent<Text> ();
				Text itemAmount = revenue.transform.FindChild ("Amount").FindChild ("DescriptionAmount").GetComponent<Text> ();

				// The regex puts a space before each capital letter that does not start a word, so
				// a key such as PrizeMoney is shown as One Off: Prize Money.
				itemDescription.text = "One Off: " + Regex.Replace (oneOffKey, "(\\B[A-Z])", " $1");
				itemAmount.text = CurrencyUtils.convertDefault (oneOffRevenue [oneOffKey]);
				revenue.transform.SetParent (this.incomeAccordion.transform, false);
			}
		}
			
		foreach (string revenueKey in revenueSummary.Keys) {
			if (revenueSummary [revenueKey] > 0) {
				GameObject revenue = (GameObject)Instantiate (Resources.Load ("Prefabs/FinanceItem"));
				this.trackedItems.Add (revenue);
				Text itemDescription = revenue.transform.FindChild ("Description").FindChild ("DescriptionText").GetComponent<Text> ();
				Text itemAmount = revenue.transform.FindChild ("Amount").FindChild ("DescriptionAmount").GetComponent<Text> ();

				itemDescription.text = Regex.Replace (revenueKey, "(\\B[A-Z])", " $1");
				itemAmount.text = CurrencyUtils.convertDefault (revenueSummary [revenueKey]);
				revenue.transform.SetParent (this.incomeAccordion.transform, false);
			}
		}

		// The total adds every summed value, including any that produced no row, together with the
		// one-off revenue.
		this.incomeTotal.text = CurrencyUtils.convertDefault(revenueSummary.Sum (e => e.Value) + oneOffRevenue.Sum(e => e.Value));

		foreach (string oneOffKey in oneOffExpenses.Keys) {
			if (oneOffExpenses [oneOffKey] > 0) {
				GameObject expense = (GameObject)Instantiate (Resources.Load ("Prefabs/FinanceItem"));
				this.trackedItems.Add (expense);
				Text itemDescription = expense.transform.FindChild ("Description").FindChild ("DescriptionText").GetComponent<Text> ();
				Text itemAmount = expense.transform.FindChild ("Amount").FindChild ("DescriptionAmount").GetComponent<Text> ();

				// Any one-off expense whose key contains fireworks, in any letter case, is drawn
				// in red.
				if (oneOffKey.ToLower().Contains ("fireworks")) {
					itemDescription.color = Color.red;
					itemAmount.color = Color.red;
				}

				itemDescription.text = "One Off: " + Regex.Replace (oneOffKey, "(\\B[A-Z])", " $1");
				itemAmount.text = CurrencyUtils.convertDefault (oneOffExpenses [oneOffKey]);
				expense.transform.SetParent (this.expensesAccordion.transform, false);
			}
		}

		foreach (string expenseKey in expenseSummary.Keys) {
			if (expenseSummary [expenseKey] > 0) {
				GameObject expense = (GameObject)Instantiate (Resources.Load ("Prefabs/FinanceItem"));
				this.trackedItems.Add (expense);
				Text itemDescription = expense.transform.FindChild ("Description").FindChild ("DescriptionText").GetComponent<Text> ();
				Text itemAmount = expense.transform.FindChild ("Amount").FindChild ("DescriptionAmount").GetComponent<Text> ();

				itemDescription.text = Regex.Replace (expenseKey, "(\\B[A-Z])", " $1");
				itemAmount.text = CurrencyUtils.convertDefault (expenseSummary [expenseKey]);
				expense.transform.SetParent (this.expensesAccordion.transform, false);
			}
		}

		this.expensesTotal.text = CurrencyUtils.convertDefault(expenseSummary.Sum (e => e.Value) + oneOffExpenses.Sum(e => e.Value));
		// Income minus expenses, both including one-offs: revenue 1000 plus one-off 200 against
		// expenses 900 plus one-off 400 gives -100, labelled Loss.
		float balance = revenueSummary.Sum (e => e.Value) + 
			oneOffRevenue.Sum (e => e.Value) - 
			(expenseSummary.Sum (e => e.Value) +
				oneOffExpenses.Sum (e => e.Value));

		// A balance of exactly zero is labelled Profit.
		if (balance >= 0) {
			this.profitLossLabel.text = "Profit";
		} else {
			this.profitLossLabel.text = "Loss";
		}

		this.profitLoss.text = CurrencyUtils.convertDefaultWithColouredRichText (balance);
	}

	private void endWeek()
	{
		// The broadcast carries the week being ended, before the increment; checkAndActionEvents
		// runs afterwards and so sees the new week number.
		Messenger<KeyValuePair<string,float>>.Broadcast("event", new KeyValuePair<string,float>("weekEnding", gameService.progress.club.week));
		this.gameService.progress.club.week++;
		this.futureEventsService.checkAndActionEvents();
	}

	public void OnNextScene()
	{
		// Disabled first so further clicks cannot end another week while the scene is changing.
		this.continueBtn.GetComponent<Button> ().interactable = false;
		this.endWeek ();

		// Checked against the already advanced week, so the answer concerns the week just entered.
		bool newOffSeason = fixturesService.isTransitioningToOffSeason (this.club.week, this.club.seasons[this.club.season_id].fixtures); 

		if (newOffSeason == true) {
			this.navigationService.provideOrphanRouteToScene ("SeasonEnd", false, false, false, false);
		} else {
			// For an ordinary week, team skill is adjusted before returning to the previous scene.
			this.squadService.adjustTeamSkill ();
			this.navigationService.goBackToPreviousScene();
		}
	}
}
