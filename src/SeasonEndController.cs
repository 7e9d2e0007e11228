/*
 * Builds the end-of-season summary screen for the club's current season. Start resolves the
 * services, puts the league name in the navigation subtitle and builds the league table from the
 * season's fixtures, keeping the club's own row. It then calls RenderView, which fills every text
 * field. RenderView works out the record, card counts, revenue and expenses, and an
 * income-to-outgoings percentage and a league position that pick summary sentences from range
 * tables. When the static content's "version" is "Challenge", RenderView adds a closing message
 * and relabels the button, and onContinue ends the game instead of updating the bank balance and
 * going back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.Linq;
using System;
using TMPro;

public class SeasonEndController : MonoBehaviour
{
    /// <summary>
    /// Services are only set in Start, so RenderView and onContinue depend on Start having run
    /// first.
    /// </summary>
    IGameService gameService;
    INavigationService navigationService;
    ILeagueService leagueService;
    IFinanceService financeService;
    IFixturesService fixturesService;
    IStaticDataService staticDataService;
    /// <summary>
    /// The club's own row of the league table, matched on team_id in Start.
    /// </summary>
    LeagueStats leagueStats;
    /// <summary>
    /// Order of this list is the table order; RenderView turns the club's index in it into the
    /// league position.
    /// </summary>
    List<LeagueStats> leagueStatsList;

    public GameObject scrollViewContent;

    public MessageView senderMessagePrefab;
    public Text seasonWins;
    public Text seasonLosses;
    public Text seasonDraws;
    public Text seasonGoalsAchieved;
    public Text seasonGoalsAgainst;
    public Text seasonRedCards;
    public Text seasonYellowCards;
    public Text coreWeeklyRevenue;
    public Text coreWeeklyExpenses;
    public Text totalRevenue;
    public Text totalExpenses;
    public TextMeshProUGUI leaguePositionSummary;
    public Text onfieldSummary;
    public Text financialSummary;
    public Button continueBtn;
    public Text continueBtnText;

    void Start()
    {
        gameService = ServiceFactory.getInstance<IGameService>();
        navigationService = ServiceFactory.getInstance<INavigationService>();
        leagueService = ServiceFactory.getInstance<ILeagueService>();
        financeService = ServiceFactory.getInstance<IFinanceService>();
        fixturesService = ServiceFactory.getInstance<IFixturesService>();
        staticDataService = ServiceFactory.getInstance<IStaticDataService>();
        string leagueName = gameService.progress.club.seasons[gameService.progress.club.season_id].leagueData.name;

        // navigation
        navigationService.title = "Season Summary";
        navigationService.subTitle = leagueName;
        navigationService.displaySubTitle = true;

        // Table is built from all of the current season's fixtures, so its order reflects the
        // whole season.
        leagueStatsList = leagueService.getLeagueInfoForPeriod(gameService.progress.club.seasons[gameService.progress.club.season_id].fixtures);
        leagueStats = leagueStatsList.Where(x => x.teamId == gameService.progress.club.team_id).FirstOrDefault();

        RenderView();
    }

    void RenderView()
    {
        List<Finances> listOfFinancialTurnOvers = gameService.progress.club.seasons[gameService.progress.club.season_id].weekStats;
        // Only fixtures carrying match event details are kept; they are the source of the card
        // counts.
        List<Fixture> listOfFixtures = gameService.progress.club.seasons[gameService.progress.club.season_id].fixtures.Where(x => x.matchEventDetails != null).ToList();
        // Income adds recurring revenue and one-off revenue across every week of the season;
        // outgoings are summed the same way.
        float income = listOfFinancialTurnOvers.Sum(x => x.revenue.Sum(e => e.Value));
        income += listOfFinancialTurnOvers.Sum(x => x.oneOffRevenue.Sum(e => e.Value));
        float outgoings = listOfFinancialTurnOvers.Sum(x => x.expenses.Sum(e => e.Value));
        outgoings += listOfFinancialTurnOvers.Sum(x => x.oneOffExpenses.Sum(e => e.Value));

        // Stays 0 when there are no outgoings, which selects whichever financial summary range
        // contains 0.
        float totalAmountsPercentage = 0f; // default avoid no loss no gain
        // guard against divide by zero
        if (outgoings > 0)
        {
            // Income as a percentage of outgoings, e.g. 150000 income over 100000 outgoings gives
            // 150.
            totalAmountsPercentage = (income / outgoings) * 100;
        }

        // The percentage can only be negative here when summed income fell below zero while
        // outgoings were positive; the expenses total shown below then reads zero.
        if (totalAmountsPercentage < 0)
        {
            outgoings = 0;
        }

        // Cap is the rangeEnd of the last financial summary entry, e.g. 400 with a last range
        // ending at 200 becomes 200 and can still match that last entry.
        int financialSummaryGreatestRangeValue = fixturesService.seasonSummaryDetails.financialSummary[fixturesService.seasonSummaryDetails.financialSummary.Count - 1].rangeEnd;
        if (totalAmountsPercentage > financialSummaryGreatestRangeValue)
        {
            totalAmountsPercentage = financialSummaryGreatestRangeValue;
        }

        string leagueTitle = gameService.progress.club.seasons[gameService.progress.club.season_id].leagueData.name;
        // Position is the one-based index of the club's row, so the third row gives 3.
        int leaguePosition = leagueStatsList.FindIndex(league => league.team == leagueStats.team) + 1;
        // Picks the first entry whose inclusive range holds the percentage.
        SummaryItem financialSummaryText = fixturesService.seasonSummaryDetails.financialSummary.Where(summaryItem => summaryItem.rangeStart <= totalAmountsPercentage && summaryItem.rangeEnd >= totalAmountsPercentage).FirstOrDefault();
        // `!(rangeEnd < leaguePosition)` is the same inclusive check, rangeEnd >= leaguePosition.
        SummaryItem onFieldSummaryText = fixturesService.seasonSummaryDetails.onFieldSummary.Where(summaryItem => summaryItem.rangeStart <= leaguePosition && !(summaryItem.rangeEnd < leaguePosition)).FirstOrDefault();

        // season stats
        seasonWins.text = leagueStats.wins.ToString();
        seasonLosses.text = leagueStats.loses.ToString();
        seasonDraws.text = leagueStats.draws.ToString();
        seasonGoalsAchieved.text = leagueStats.goalsFor.ToString();
        seasonGoalsAgainst.text = leagueStats.goalsAgainst.ToString();
        // Counts red cards across the event dictionaries of every played fixture; yellow cards are
        // counted the same way below.
        seasonRedCards.text = listOfFixtures.Sum(x => x.matchEventDetails.Count(y => y.Value.type == MatchEventType.RedCard)).ToString();
        seasonYellowCards.text = listOfFixtures.Sum(x => x.matchEventDetails.Count(y => y.Value.type == MatchEventType.YellowCard)).ToString();

        // Weekly averages use recurring revenue and expenses only, leaving one-off items out; LINQ
        // Average throws on an empty weekStats list.
        coreWeeklyRevenue.text = CurrencyUtils.convertDefault(listOfFinancialTurnOvers.Average(x => x.revenue.Sum(e => e.Value)));
        coreWeeklyExpenses.text = CurrencyUtils.convertDefault(listOfFinancialTurnOvers.Average(x => x.expenses.Sum(e => e.Value)));
        totalRevenue.text = CurrencyUtils.convertDefault(income);
        totalExpenses.text = CurrencyUtils.convertDefault(outgoings);

        // The ordinal suffix is wrapped in a TextMeshPro sup tag so it renders as superscript
        // after the number.
        leaguePositionSummary.text = string.Format("LEAGUE POSITION\n{0}<sup>{1}</sup>", leaguePosition, NumberUtils.GetOrdinalSuffix(leaguePosition));
        // Summary texts are format templates that receive the club name as {0}.
        financialSummary.text = string.Format(financialSummaryText.text, gameService.progress.club.Name);
        onfieldSummary.text = string.Format(onFieldSummaryText.text, gameService.progress.club.Name);

        if (staticDataService.content["version"].Equals("Challenge"))
        {
            // sender message thanking player for play through
            MessageView senderItem = Instantiate(senderMessagePrefab);
            // Message text goes through replacePreDefinedStrings before display.
            senderItem.message = StringHelperUtils.replacePreDefinedStrings(staticDataService.content["kellyEndOfChallenge"]);
            senderItem.transform.SetParent(scrollViewContent.transform, false);
            // Moving it to the first sibling puts it at the top of the scroll content.
            senderItem.transform.SetAsFirstSibling();
            continueBtnText.text = "Restart Challenge";
        }
    }

    /// <summary>
    /// Runs the same version check as RenderView, so the button label and its action stay in step.
    /// </summary>
    public void onContinue()
    {
        if (staticDataService.content["version"].Equals("Challenge"))
        {
            gameService.gameOver();
        }
        else
        {
            // The bank balance update happens before leaving the scene.
            financeService.updateSeasonBankBalance();
            navigationService.goBackToPreviousScene();
        }
    }
}
