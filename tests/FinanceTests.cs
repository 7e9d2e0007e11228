/*
 * Tests the ticket price, loan repayment and sponsorship screens, and the finance and sponsorship
 * service sums behind them. Tests either drive a booted game with GameRun commands or call
 * services directly. They then compare funds, worked hours, stored prices and one-off expenses
 * against the values taken before. Week and WorkedHours read the running week's finances and the
 * CEO's worked hours. ToOffSeason puts the game into the off-season so that sponsor negotiation
 * unlocks. Sponsor proposals arrive at random, so tests call checkAndAddPotentialSponsors in loops
 * bounded by a fixed count to stay finite.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class FinanceTests
{
    /// <summary>
    /// The current season's running week stats, where prices, funds, loan figures and one-off
    /// expenses are stored.
    /// </summary>
    static Finances Week(GameRun run) => run.Progress.club.seasons[run.Progress.club.season_id].defaultWeekStats;

    /// <summary>
    /// The CEO's hours worked, read from the timeAllocation dictionary under workedHours; a price
    /// change should add to it, a loan change should not.
    /// </summary>
    static float WorkedHours(GameRun run) => run.Progress.player.levelProgress.timeAllocation["workedHours"];

    /// <summary>Sponsors negotiate in the off-season (the negotiations lock), which only the other edition reaches: week 38, after the last fixtures.</summary>
    static void ToOffSeason(GameRun run)
    {
        // This writes to the shared static content dictionary, not to the run, and the week is set
        // directly without playing the weeks before it.
        Singleton<StaticDataService>.Instance.content["version"] = "Full";
        run.Progress.club.week = 38;
    }

    [Fact]
    public void TheFinanceMenuSetsANewTicketPriceForItsFeeAndTime()
    {
        GameRun run = GameRun.OnDashboard();
        float funds = Week(run).metaData["availableFunds"], hours = WorkedHours(run);
        // Sliding to 20 and confirming opens a confirmation that shows the £200 fee before it is
        // accepted.
        run.Do("call NavigationController.goToSceneWithProfile Finances", "click ticketPriceMenuItem", "slide slider 20", "click ConfirmButton");
        Assert.Contains("\"£200\"", run.Show());
        run.Do("click continueBtn");
        Assert.Equal("SetTicketPrice", run.Scene);
        Assert.Contains("Value: \"£20\"", run.Show());
        Assert.Equal(20f, Week(run).metaData["ticketPrice"]);
        // The fee is booked as a one-off expense under "Ticket Price Change".
        Assert.Equal(200f, Week(run).oneOffExpenses["Ticket Price Change"]);
        // Worked case: funds drop by exactly the fee, for example 50,000 to 49,800.
        Assert.Equal(funds - 200f, Week(run).metaData["availableFunds"]);
        // A ticket price change costs 2 worked hours; the loan change tested below costs none.
        Assert.Equal(hours + 2, WorkedHours(run));
    }

    [Fact]
    public void APriceHandedToTheTicketScreenShowsItsConfirmButtons()
    {
        GameRun run = GameRun.OnDashboard();
        // The price is handed to the controller by call rather than by the slider, and the output
        // must not report an error.
        Assert.DoesNotContain("error", run.Do("call NavigationController.goToSceneWithProfile SetTicketPrice", "call SetTicketPriceController.onTicketPriceChange 22"));
        run.Do("click ConfirmButton");
        Assert.Contains("Change Confirmation", run.Show());
    }

    /// <summary>
    /// Four ways to leave the prices unchanged: cancel after sliding; confirm then close the
    /// confirmation; slide away and back to 15 before confirming; and slide the loan and cancel. In
    /// the second case the slider still shows 25, while the stored price stays at 15.
    /// </summary>
    [Theory]
    [InlineData("SetTicketPrice", "slider 15 [0..30]", "slide slider 25", "click CancelButton")]
    [InlineData("SetTicketPrice", "slider 25 [0..30]", "slide slider 25", "click ConfirmButton", "click closeBtn")]
    [InlineData("SetTicketPrice", "slider 15 [0..30]", "slide slider 25", "slide slider 15", "click ConfirmButton")]
    [InlineData("Loan", "slider 1000 [100..5000]", "slide slider 2000", "click CancelButton")]
    public void CancellingOrKeepingThePriceChangesNothing(string scene, string slider, params string[] commands)
    {
        GameRun run = GameRun.OnDashboard();
        run.Do("call NavigationController.goToSceneWithProfile " + scene);
        run.Do(commands);
        string shown = run.Show();
        // The slider dump carries its value and its range in brackets, so this checks both what is
        // shown and the bounds.
        Assert.Contains(slider, shown);
        Assert.DoesNotContain("Change Confirmation", shown);
        Assert.Equal(15f, Week(run).metaData["ticketPrice"]);
        Assert.Equal(1000f, Week(run).metaData["loanRepayment"]);
        // No case may book a one-off expense.
        Assert.Empty(Week(run).oneOffExpenses);
    }

    [Fact]
    public void TheTicketScreenAveragesTheHomeWeeksAndChartsTheLastFive()
    {
        GameRun run = GameRun.OnDashboard();
        // Booked weeks are added straight to the season's weekStats so that the ticket screen has
        // history to average and chart.
        List<Finances> weeks = run.Progress.club.seasons[run.Progress.club.season_id].weekStats;
        for (int n = 1; n <= 7; n++)
        {
            // Each added week starts as a clone of the running week's stats and then has its match
            // fields overwritten.
            var week = (Finances)ObjectCopier.Clone(Week(run));
            // Weeks 1 to 6 are home (matchType 1) and week 7 is away (0), so the away week should
            // drop out of both the average and the chart.
            week.metaData["matchType"] = n == 7 ? 0f : 1f;
            week.metaData["weekNumber"] = n;
            week.metaData["ticketPrice"] = 10 + n;
            week.metaData["attendance"] = 1000;
            // Ticket sales of 1000 times n; the home weeks give (1+2+3+4+5+6) × 1000 / 6 = 3,500,
            // the average asserted below.
            week.revenue = new Dictionary<string, float> { ["TicketSales"] = 1000f * n };
            weeks.Add(week);
        }
        // The dump is taken after a wait of 1, so what the scene fills in over time is included.
        run.Do("call NavigationController.goToSceneWithProfile SetTicketPrice", "wait 1");
        string shown = run.Show();
        // The attendance of 1000 is shown over the stadium capacity of 2600.
        Assert.Contains("\"1000/2600\"", shown);
        Assert.Contains("\"£3,500\"", shown);
        Assert.Contains("x labels Week 3 | Week 4 | Week 5 | Week 6 | ", shown);
        // The chart covers the last five home weeks only: prices 12 to 16 from n = 2 to 6, with
        // the away week 7 left out.
        Assert.Contains("Series2: points (0, 12) (1, 13) (2, 14) (3, 15) (4, 16)", shown);
        Assert.Contains("Series1: points (0, 8) (1, 12) (2, 16) (3, 20) (4, 24)", shown);
    }

    [Fact]
    public void ANewLoanRepaymentRecalculatesTheTermWithoutTakingTime()
    {
        GameRun run = GameRun.OnDashboard();
        float hours = WorkedHours(run);
        run.Do("call NavigationController.goToSceneWithProfile Finances", "click loanMenuItem");
        // At the opening repayment of 1000 the screen gives the term in years and weeks.
        Assert.Contains("\"2 years and 1 weeks\"", run.Show());
        run.Do("slide slider 2000", "click ConfirmButton", "click continueBtn");
        string shown = run.Show();
        Assert.Contains("repaymentAmount: \"£2,000\"", shown);
        // Doubling the repayment to 2000 shortens the term to 51 weeks, and the stored loanTerm
        // lies between 51 and 52.
        Assert.Contains("\"0 years and 51 weeks\"", shown);
        Assert.Equal(2000f, Week(run).metaData["loanRepayment"]);
        Assert.InRange(Week(run).metaData["loanTerm"], 51f, 52f);
        // A loan change takes no worked hours, unlike a ticket price change.
        Assert.Equal(hours, WorkedHours(run));
    }

    [Fact]
    public void ARepaymentBelowTheWeeklyInterestIsRefusedAndTheDebtKept()
    {
        GameRun run = GameRun.OnDashboard();
        // A larger debt is set so that a repayment of 100 cannot bring the term down.
        Week(run).metaData["debt"] = 200000f;
        run.Do("call NavigationController.goToSceneWithProfile Loan", "slide slider 100", "click ConfirmButton", "click continueBtn");
        // The refused change leaves the repayment at its opening 1000.
        Assert.Equal(1000f, Week(run).metaData["loanRepayment"]);
        // For these figures the service's term sum answers -1, the value the screen refuses.
        Assert.Equal(-1f, GameRun.Service<IFinanceService>().calculateLoanTerm(200000f, 0.05f, 100f));
    }

    [Fact]
    public void AHomeMatchPaysTheStandsHomeFixedCost()
    {
        GameRun.OnDashboard();
        var finance = GameRun.Service<IFinanceService>();
        // The home fixed cost equals the away cost × 0.6 / 0.5, that is 1.2 times; for example an
        // away cost of 1000 gives a home cost of 1200. The comparison is to 2 decimal places.
        Assert.Equal(finance.calculateStadiumOperatingCostFixed(false) * 0.6f / 0.5f, finance.calculateStadiumOperatingCostFixed(true), 2);
    }

    [Fact]
    public void EachCompanyOfAnAreaIsProposedOnceAndThenNoMore()
    {
        GameRun run = GameRun.OnDashboard();
        var sponsorship = GameRun.Service<ISponsorshipService>();
        // 1500 calls are enough for every company of an area to be proposed, if it is going to be.
        for (int i = 0; i < 1500; i++) sponsorship.checkAndAddPotentialSponsors();
        foreach (Sponsorship area in run.Progress.club.proposedSponsors)
            Assert.Equal(area.companies[0].Select(c => c.id).OrderBy(id => id), area.sponsorshipItems.Select(item => item.company.id).OrderBy(id => id));
    }

    [Fact]
    public void ALoanChangeThatFailsItsCheckSendsTheMessageAndKeepsTheRepayment()
    {
        GameRun run = GameRun.OnDashboard();
        // Negative funds make the loan change fail its check.
        Week(run).metaData["availableFunds"] = -1f;
        run.Do("call NavigationController.goToSceneWithProfile Loan", "slide slider 2000", "click ConfirmButton", "click continueBtn");
        Assert.Contains("Not Enough Money", run.Show());
        // The failed change also sends a message to the player, looked up by its id.
        Assert.Contains(run.Progress.player.receivedMessages, m => m.id == 99999f);
        Assert.Equal(1000f, Week(run).metaData["loanRepayment"]);
    }

    [Fact]
    public void APotentialSponsorIsNegotiatedIntoAWeeklyIncomeThatExpires()
    {
        GameRun run = GameRun.OnDashboard();
        ToOffSeason(run);
        var sponsorship = GameRun.Service<ISponsorshipService>();
        // At most 1000 tries, stopping at the first proposal that arrives.
        for (int i = 0; i < 1000 && run.Progress.club.proposedSponsors.Count == 0; i++) sponsorship.checkAndAddPotentialSponsors();
        Sponsorship area = run.Progress.club.proposedSponsors[0];
        // Single requires the proposed area to carry exactly one item.
        SponsorshipItem item = area.sponsorshipItems.Single();
        run.Do("call NavigationController.goToSceneWithProfile Finances", "click sponsorshipMenuItem");
        Assert.Contains(area.areaName, run.Show());
        Assert.Contains(item.company.companyName, run.Show());
        run.Do("click negotiationButton");
        // Negotiation may open either on a standing offer or with an offer still to request, so
        // the request is made only when the button asks for one.
        if (run.Show().Contains("Request Offer")) run.Do("click requestOrAcceptButton");
        Assert.Contains("Accept Offer", run.Show());
        run.Do("click requestOrAcceptButton");
        Assert.Contains("Deal Agreed", run.Show());
        // An accepted deal moves the area from the proposed list to the active list; Assert.Same
        // checks that it is the same object.
        Assert.Same(area, run.Progress.club.activeSponsors.Single());
        Assert.DoesNotContain(area, run.Progress.club.proposedSponsors);
        foreach (string expiry in new[] { "markSponsorShipExpiring", "markSponsorShipExpired" })
            Assert.Contains(run.Progress.futureEvents, e => e.incidentEvent == expiry && ((FutureValueEvent)e).value == area.id);
        // One off-season period is advanced and accounted, which books a week whose revenue
        // includes the sponsorship.
        run.Do("call NavigationController.goToSceneWithTabAndProfile Dashboard", "call DashBoardController.goToOffSeasonNextPeriod", "call AccountsController.OnNextScene");
        // Worked case: the weekly sponsorship income is the agreed price divided by the contract
        // weeks, for example 52,000 over 52 weeks is 1,000 a week.
        Assert.Equal(item.details.Last().price / item.contractDurationInWeeks, run.Progress.club.seasons[0].weekStats.Last().revenue["Sponsorship"], 2);
        run.Do("call NavigationController.goToSceneWithProfile Sponsorship");
        Assert.Contains("Deal Value", run.Show());
    }

    /// <summary>The sponsor opened at £10,000 (its hidden maximum is then about £15,500); we offer, then give a reason.</summary>
    [Theory]
    [InlineData(10400, NegotiationReasoningType.BAD, 1, "Deal Agreed")]
    [InlineData(14000, NegotiationReasoningType.GOOD, 1, "Them: £12,000")]
    [InlineData(14000, NegotiationReasoningType.OK, 1, "Them: £11,000")]
    [InlineData(14000, NegotiationReasoningType.BAD, 1, "You: £14,000\nThem: £10,000")]
    [InlineData(18000, NegotiationReasoningType.GOOD, 1, "You: £18,000 (rejected)")]
    [InlineData(18000, NegotiationReasoningType.GOOD, 3, "Deal Declined")]
    [InlineData(14000, NegotiationReasoningType.GOOD, 1, "Them: £12,000", 16000)]
    public void TheSponsorAnswersAnOfferByItsPriceAndReason(int offer, NegotiationReasoningType reason, int times, string shown, int fairPrice = 12500)
    {
        GameRun run = GameRun.OnDashboard();
        var sponsorship = GameRun.Service<ISponsorshipService>();
        Sponsorship area = sponsorship.getSponsorShipStaticData()[0];
        // The item is built by hand with fixed prices and offer bounds, so the sponsor's answers
        // are known in advance. Only fairPrice varies between cases.
        var item = new SponsorshipItem { company = area.companies[0][0], fairPrice = fairPrice, referencePrice = 10000, minOffer = 5000, maxOffer = 20000, contractDurationInWeeks = 52 };
        // The sponsor's opening offer is added before the item is attached to the area and the
        // area is proposed.
        sponsorship.addInitialOfferByCounterParty(item);
        area.sponsorshipItems = new List<SponsorshipItem> { item };
        run.Progress.club.proposedSponsors.Add(area);
        // The game is moved into the off-season after the area is proposed, so that the negotiate
        // button is unlocked when the screen opens.
        ToOffSeason(run);
        run.Do("call NavigationController.goToSceneWithProfile Sponsorship", "click negotiationButton");
        // An offer is made and answered with a reason as many times as the case asks; the 18,000
        // offer made three times ends in a decline.
        for (int i = 0; i < times; i++)
            run.Do("slide offerSlider " + offer, "click makeOfferButton", "click Answer" + (int)reason);
        Assert.Contains(shown, run.Show());
        // The item is removed from the area only when the deal was declined; in every other case
        // it stays.
        Assert.Equal(shown == "Deal Declined", !area.sponsorshipItems.Contains(item));
    }

    [Fact]
    public void InSeasonTheNegotiateButtonIsLockedWithItsDescription()
    {
        GameRun run = GameRun.OnDashboard();
        // The week is left in season and proposals are awaited with a bound of 1000 tries, so that
        // there is a sponsor to negotiate with.
        for (int i = 0; i < 1000 && run.Progress.club.proposedSponsors.Count == 0; i++) GameRun.Service<ISponsorshipService>().checkAndAddPotentialSponsors();
        // The dump is taken before the click so that the disabled button and its lock text can be
        // checked, and the click's own output is kept with it.
        string shown = run.Do("call NavigationController.goToSceneWithProfile Sponsorship", "show", "click negotiationButton");
        Assert.Contains("negotiationButton: button (disabled)", shown);
        Assert.Contains("lockDescriptionText: \"Sponsors negotiate in the off-season\"", shown);
        Assert.Contains("not interactable: negotiationButton", shown);
        // The locked button leaves the scene unchanged.
        Assert.Equal("Sponsorship", run.Scene);
    }
}
