/*
 * Tests the weekly loop through GameRun commands, and reaches into live Unity objects to read
 * controller state and call alert handlers directly. Week and ToAccounts take a week from the
 * Dashboard through results and the league table, generating the week's scores with the fixtures
 * service instead of playing the match. SkipTo jumps the club's week forward after scoring the
 * skipped fixtures, and can force our score to steer promotion or relegation. StaffMandatoryPosts
 * and CloseHireDialog remove what would otherwise block or cover the Dashboard. Several tests
 * change the shared content "version" or the running week's stats between commands, so that the
 * next scene reads the new values. Random outcomes are handled with bounded loops and ranges.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The weekly loop: Dashboard, match, results, league table, accounts, season end, next season, game over.</summary>
public class LoopTests
{
    static Club Club(GameRun run) => run.Progress.club;

    /// <summary>
    /// The running week's stats of the current season; tests set funds here between the accounts
    /// and the next scene.
    /// </summary>
    static Finances Running(GameRun run) => Club(run).seasons[Club(run).season_id].defaultWeekStats;

    /// <summary>
    /// Looked up on each access, so it follows scene loads; FindObjectOfType gives null when no
    /// match screen is loaded.
    /// </summary>
    static MatchScreenController Match => UnityEngine.Object.FindObjectOfType<MatchScreenController>();

    /// <summary>
    /// Full time is read from the continue button's label, which reads "Continue" then.
    /// </summary>
    static bool FullTime => Match.continueButtonText.text == "Continue";

    /// <summary>The alert of that title on the screen (T: FullPageAlertView, FullPageAlertViewWithContent or AlertView); its
    /// onNext and onBack are what its prefab's Next and Back buttons call.</summary>
    static T Alert<T>(string title) where T : Component =>
        GameObject.Find("Canvas").GetComponentsInChildren<T>().Single(a => ((dynamic)a).title == title);

    /// <summary>Staffs the mandatory posts, as the Personnel screen would, so that the warnings no longer block.</summary>
    static void StaffMandatoryPosts()
    {
        IPersonnelService personnel = GameRun.Service<IPersonnelService>();
        // CVs are handed out in list order; with fewer available CVs than open mandatory posts the
        // indexing throws.
        List<EmployeeCV> cvs = personnel.getAvailableEmployees();
        int next = 0;
        // Only mandatory posts with no employee are filled, so already staffed posts keep their
        // staff.
        foreach (Position post in personnel.getAllPositions().Where(p => p.isMandatory && p.employee == null)) post.employee = cvs[next++];
    }

    /// <summary>A message may open the hire dialog on the Dashboard: a person closes it (nav-bar Back) before going on.</summary>
    static void CloseHireDialog(GameRun run)
    {
        // With no dialog open it does nothing, so it can be called before every week.
        if (UnityEngine.Object.FindObjectOfType<HirePersonnelView>() == null) return;
        run.Do("click Back");
        // Checks that Back really closed the dialog rather than leaving it behind.
        Assert.Null(UnityEngine.Object.FindObjectOfType<HirePersonnelView>());
    }

    /// <summary>From the Dashboard to Accounts as the warnings' Next leads, the match's scores made by the kick-off's own call.</summary>
    static void ToAccounts(GameRun run)
    {
        // The dialog is closed first, as a person would close it before leaving the Dashboard.
        CloseHireDialog(run);
        run.Do("call DashBoardController.goToNextMatch");
        // The current week's fixtures are scored directly, so the match screen is left without
        // playing and the results that follow have scores.
        GameRun.Service<IFixturesService>().generateMatchesForFixtureList(Club(run).seasons[Club(run).season_id].fixtures.FindAll(f => f.weekNumber == Club(run).week));
        run.Do("call MatchScreenController.continueToFixtures", "call FixturesController.onNextWeek", "call LeagueScreenController.onNextWeek");
    }

    /// <summary>
    /// One whole week: the accounts' next scene moves the club on a week, so that three calls
    /// followed by one walked week leave the club at week 4.
    /// </summary>
    static void Week(GameRun run)
    {
        ToAccounts(run);
        run.Do("call AccountsController.OnNextScene");
    }

    /// <summary>Plays the fixtures before that week by the kick-off's call, and moves the club to it.</summary>
    static void SkipTo(GameRun run, int week, int ourGoals = -1)
    {
        // Covers the fixtures from the current week up to, but not including, the target; for
        // example SkipTo(run, 37) from week 0 scores weeks 0 to 36.
        List<Fixture> fixtures = Club(run).seasons[Club(run).season_id].fixtures.FindAll(f => f.weekNumber >= Club(run).week && f.weekNumber < week);
        GameRun.Service<IFixturesService>().generateMatchesForFixtureList(fixtures);
        // With ourGoals set, every fixture of ours is overwritten against a single goal: 3 gives
        // 3–1 wins, 0 gives 0–1 losses. Away fixtures put our goals second.
        if (ourGoals >= 0)
            foreach (Fixture f in fixtures.Where(f => f.homeTeam_id == Club(run).team_id || f.awayTeam_id == Club(run).team_id))
                f.matchScores = f.homeTeam_id == Club(run).team_id ? new Match(ourGoals, 1) : new Match(1, ourGoals);
        // The week is set directly, so no week stats are booked for the skipped weeks.
        Club(run).week = week;
    }

    [Fact]
    public void TheDashboardShowsTheNextMatchTheFormAndTheFinances()
    {
        GameRun run = GameRun.OnDashboard();
        // The dump follows a wait of 2, so the Dashboard has filled in its figures.
        string first = run.Do("wait 2", "show");
        Assert.Contains("- Week 1 \"", first);
        Assert.Matches("Match Type: \"(Home|Away) match in the National League\"", first);
        Assert.Contains("Position: \"National League\"", first);
        // The opening funds, debt and core revenue of a new career.
        Assert.Contains("AvailableFundsFigure: \"£50,000\"", first);
        Assert.Contains("DebtFigure: \"-£100,000\"", first);
        Assert.Contains("CoreRevenueFigure: \"£16,000\"", first);
        Assert.DoesNotContain("Off Season", first);

        // After one week the Dashboard shows week 2, a league position and a form result.
        Week(run);
        string second = run.Do("wait 2", "show");
        Assert.Equal("Dashboard", run.Scene);
        Assert.Contains("- Week 2 \"", second);
        Assert.Matches("Position: \"\\d+(st|nd|rd|th) in National League\"", second);
        Assert.Matches("Result11: colour #\\w+\\s+Text: \"[WDL]\"", second);
        // Funds are shown rounded to whole pounds in the default currency format.
        Assert.Contains("AvailableFundsFigure: \"" + CurrencyUtils.convertDefault(Mathf.RoundToInt(Running(run).metaData["availableFunds"])) + "\"", second);
        // Core revenue is the average of the booked weeks' revenue totals; after one week that is
        // simply the first week's total.
        float revenue = Club(run).seasons[0].weekStats.Average(w => w.revenue.Sum(e => e.Value));
        Assert.Contains("CoreRevenueFigure: \"" + CurrencyUtils.convertDefault(revenue) + "\"", second);
    }

    [Fact]
    public void NextMatchWarnsOfUnstaffedPostsAndGoesOnToTheMatchOnceNothingBlocks()
    {
        GameRun run = GameRun.OnDashboard();
        // With mandatory posts unstaffed, the Warnings alert hides its Next button, so the only
        // way out is Back.
        run.Do("call DashBoardController.onNextMatch");
        var warnings = Alert<FullPageAlertViewWithContent>("Warnings");
        Assert.Contains("Unstaffed Mandatory Positions", run.Show());
        Assert.False(warnings.buttonNext.gameObject.activeSelf);
        // onBack is called on the view itself, as its prefab's Back button would call it.
        warnings.onBack();
        Assert.Equal("Dashboard", run.Scene);
        Assert.DoesNotContain("Unstaffed Mandatory Positions", run.Show());

        StaffMandatoryPosts();
        run.Do("call DashBoardController.onNextMatch");
        warnings = Alert<FullPageAlertViewWithContent>("Warnings");
        // With the posts staffed nothing blocks, and Next reads "Continue to Match".
        Assert.Equal("Continue to Match", warnings.nextText);
        warnings.onNext();
        // A short wait lets the match scene load before it is checked.
        run.Do("wait 0.2");
        Assert.Equal("MatchScreen", run.Scene);
        Assert.Contains("== MatchScreen — Match Day", run.Show());
    }

    [Fact]
    public void ACvListThatAMessageOpensOnTheRouteRootClosesWithBack()
    {
        // A second run shares the first run's data folder; its constructor clears the Messenger
        // listeners and boots again, so loading reads the first run's save.
        var run = new GameRun(GameRun.OnDashboard().DataDir);
        run.Do("call SplashScreenController.onLoadGame");    // the Dashboard as the route root, as after the tutorial
        // Two weeks in, a message has opened the volunteer CV list on the Dashboard.
        Week(run);
        Week(run);
        Assert.Contains("== Dashboard — Volunteer CVs", run.Show());
        CloseHireDialog(run);
        string shown = run.Show();
        Assert.Contains("== Dashboard — Riverside Town", shown);
        // With the Dashboard as the route root, the nav bar shows no Back button after the list
        // closes.
        Assert.DoesNotContain("Back: button; LongPress", shown);
        run.Do("call DashBoardController.goToNextMatch");
        Assert.Equal("MatchScreen", run.Scene);
    }

    [Fact]
    public void TheMatchPlaysMinuteByMinuteWithMiniGamesAndSkipsToFullTime()
    {
        GameRun run = GameRun.OnDashboard();
        MiniGameView game = null;
        // a mini-game comes with a free kick, corner or penalty, and then only 3 times in 5: some matches have none
        for (int match = 0; game == null; match++)
        {
            // Eight matches are allowed to find one with a mini-game; more than that fails the
            // test.
            Assert.True(match < 8, "no mini-game in 8 matches");
            CloseHireDialog(run);
            run.Do("call DashBoardController.goToNextMatch", "call MatchScreenController.onContinue");
            Assert.Contains("\"Kick Off\"", run.Show());
            // Half-second steps until a mini-game opens or the match reaches full time.
            while (game == null && !FullTime)
            {
                run.Do("wait 0.5");
                game = UnityEngine.Object.FindObjectOfType<MiniGameView>();
            }
            // A match without a mini-game is finished and the week is completed, so that the next
            // loop pass starts a new match.
            if (game == null) run.Do("call MatchScreenController.onContinue", "call FixturesController.onNextWeek", "call LeagueScreenController.onNextWeek", "call AccountsController.OnNextScene");
        }
        // While a mini-game runs the match cannot be continued, and the clock has moved past the
        // kick-off minute.
        Assert.False(Match.continueButton.interactable);
        Assert.NotEqual("0'", Match.matchGamePlayStatisticsView.GetComponentsInChildren<UnityEngine.UI.Text>().First(t => t.name == "timeElapsedText").text);
        float points = run.Progress.player.levelProgress.ceoPoints;
        // The tap count and the CEO point reward are read before tapping, since the view is gone
        // once the game ends.
        int taps = game.tapNumber;
        var reward = game.consequences.First(c => c.Key == GameConsequenceType.CEOPoints).Value;
        for (int i = 0; i < taps; i++) run.Do("click tapButton");
        // the game ends when its time is up (waited in steps, so that the match does not run on into another)
        for (int step = 0; step <= game.timeLimit * 10 && UnityEngine.Object.FindObjectOfType<MiniGameView>() != null; step++) run.Do("wait 0.1");
        Assert.Null(UnityEngine.Object.FindObjectOfType<MiniGameView>());
        // Completing the taps adds exactly the game's CEO point reward.
        Assert.Equal(points + reward, run.Progress.player.levelProgress.ceoPoints);
        // The mini-game's consequence is listed in the match feed.
        Assert.NotNull(Match.scrollContent.GetComponentsInChildren<ConsequenceItemView>().FirstOrDefault());
        Assert.True(Match.continueButton.interactable);

        // Continuing resumes the match; a wait of 6 lets it run on to full time.
        run.Do("call MatchScreenController.onContinue", "wait 6");
        Assert.True(FullTime);
        Assert.Contains("\"Full Time\"", run.Show());
        run.Do("call MatchScreenController.onContinue");
        Assert.Equal("FixturesScene", run.Scene);
    }

    [Fact]
    public void SkippingRightAfterAnEventShowsEachEventAndGoalOnce()
    {
        GameRun run = GameRun.OnDashboard();
        run.Do("call DashBoardController.goToNextMatch", "call MatchScreenController.onContinue");
        // Counts the event views listed in the match feed so far.
        int Shown() => Match.scrollContent.GetComponentsInChildren<MatchGamePlayEventView>().Length;
        // Waits out any mini-game, then waits in small steps for one more event to appear. This
        // repeats while a mini-game is open, so that the skip comes just after an event is shown.
        do
        {
            while (UnityEngine.Object.FindObjectOfType<MiniGameView>() != null) run.Do("wait 1");
            int before = Shown();
            while (Shown() == before) run.Do("wait 0.05");
        } while (UnityEngine.Object.FindObjectOfType<MiniGameView>() != null);
        run.Do("call MatchScreenController.skipGamePlayToEnd", "wait 6");
        Assert.True(FullTime);
        Fixture fixture = GameRun.Service<IFixturesService>().getOurClubFixtureForCurrentWeek();
        // After the skip, each real event (type other than None) has exactly one view: none is
        // missing or shown twice.
        Assert.Equal(fixture.matchEventDetails.Values.Count(e => e.type != MatchEventType.None), Shown());
        // The score shown matches the fixture's booked score, in home–away order.
        Assert.Equal(fixture.matchScores.homeScore + " - " + fixture.matchScores.awayScore, Match.matchGamePlayStatisticsView.homeTeamScore + " - " + Match.matchGamePlayStatisticsView.awayTeamScore);
    }

    [Theory]
    [InlineData(1, 4, 2)]
    [InlineData(-1, 2, 4)]
    public void AForcedResultIsTheOneShownAndBooked(int result, int ours, int theirs)
    {
        GameRun run = GameRun.OnDashboard();
        // The result passed to onContinue forces the outcome: 1 gives us 4–2, -1 gives us 2–4.
        run.Do("call DashBoardController.goToNextMatch", "call MatchScreenController.onContinue " + result);
        while (UnityEngine.Object.FindObjectOfType<MiniGameView>() != null) run.Do("wait 1");
        run.Do("call MatchScreenController.onContinue", "wait 6");
        Fixture fixture = GameRun.Service<IFixturesService>().getOurClubFixtureForCurrentWeek();
        bool home = fixture.homeTeam_id == Club(run).team_id;
        // The expected score is written home first, so when we play away our goals come second.
        string score = home ? ours + " - " + theirs : theirs + " - " + ours;
        Assert.Equal(score, fixture.matchScores.homeScore + " - " + fixture.matchScores.awayScore);
        Assert.Contains("scoreText: \"" + score + "\"", run.Show());
        run.Do("call MatchScreenController.onContinue");
        // One week is booked; matchType is 1 for a home match and 0 for an away match.
        Assert.Single(Club(run).seasons[0].weekStats);
        Assert.Equal(home ? 1 : 0, Club(run).seasons[0].weekStats[0].metaData["matchType"]);
    }

    // Against an equal side the fans take a draw at 50, a loss at 25 less the goal difference.
    [Theory]
    [InlineData(1, 50f)]
    [InlineData(0, 24f)]
    public void TheFansRankADrawAboveALoss(int ourGoals, float sentiment)
    {
        GameRun run = GameRun.OnDashboard();
        CloseHireDialog(run);
        run.Do("call DashBoardController.goToNextMatch");
        Fixture ours = GameRun.Service<IFixturesService>().getOurClubFixtureForCurrentWeek();
        // The other week 0 fixtures are scored, then ours is overwritten against a single goal.
        GameRun.Service<IFixturesService>().generateMatchesForFixtureList(Club(run).seasons[0].fixtures.FindAll(f => f.weekNumber == 0));
        ours.matchScores = ours.homeTeam_id == Club(run).team_id ? new Match(ourGoals, 1) : new Match(1, ourGoals);
        // Every team is given the same weight, so the sides are equal.
        Club(run).seasons[0].leagueData.teamData.ForEach(t => t.weight = 30f);
        run.Do("call MatchScreenController.continueToFixtures");
        // Worked case: 0–1 is a goal difference of 1, so 25 - 1 = 24; the 1–1 draw gives 50.
        Assert.Equal(sentiment, Club(run).seasons[0].weekStats[0].metaData["matchSentiment"]);
    }

    // Over 20 goalless matches the home side has mini-games too (not only cards, which go against the side that fouled),
    // and over 20 at 1-1 either side may score first.
    [Fact]
    public void BothSidesShareTheMiniGamesAndTheFirstGoal()
    {
        // Booting a run without a career makes the match service available for direct calls.
        new GameRun();
        List<MatchEventNode> goalless = new List<MatchEventNode>();
        List<MatchEventHolderType> firstScorers = new List<MatchEventHolderType>();
        for (int i = 0; i < 20; i++)
        {
            // A fixture with a preset score is handed to the service, which builds its event tree
            // to fit that score.
            Fixture fixture = new Fixture { matchScores = new Match(0, 0) };
            Singleton<MatchService>.Instance.createMatchGamePlayForFixture(fixture);
            goalless.AddRange(fixture.matchEventDetails.Values);
            fixture = new Fixture { matchScores = new Match(1, 1) };
            Singleton<MatchService>.Instance.createMatchGamePlayForFixture(fixture);
            // Records which side scored the first goal in each 1–1 match.
            firstScorers.Add(fixture.matchEventDetails.Values.First(e => e.type == MatchEventType.Goal).holder);
        }
        Assert.Contains(goalless, e => e.holder == MatchEventHolderType.Home && e.type != MatchEventType.None && e.type != MatchEventType.RedCard && e.type != MatchEventType.YellowCard);
        // Across the 20 draws both Home and Away scored first at least once.
        Assert.Equal(2, firstScorers.Distinct().Count());
    }

    // A match event's branch is drawn by its own probability, whatever the order of the children in the data.
    [Fact]
    public void AMatchEventsBranchIsDrawnByItsOwnProbability()
    {
        new GameRun();
        MatchService match = Singleton<MatchService>.Instance;
        MatchEventNode tree = match.getNoGoalDecisionTree();
        // The children are reversed, so a draw that depended on their order would change.
        tree.children.Reverse();
        // 100 draws from the no-goal tree for the home side; the type of the first child is kept.
        List<MatchEventType> drawn = Enumerable.Range(0, 100).Select(_ => match.determineTreeDecision(tree, MatchEventHolderType.Home, false).children[0].type).ToList();
        // Miss must come up more often than RedCard, whatever the order of the children.
        Assert.True(drawn.Count(t => t == MatchEventType.Miss) > drawn.Count(t => t == MatchEventType.RedCard));
    }

    [Fact]
    public void TheResultsOfAWeekNotYetPlayedListItsFixturesWithoutScores()
    {
        GameRun run = GameRun.OnDashboard();
        // Results are shown straight after the kick-off call, without any scores generated.
        string results = run.Do("call DashBoardController.goToNextMatch", "call MatchScreenController.continueToFixtures", "show");
        Assert.Equal("FixturesScene", run.Scene);
        Assert.DoesNotContain("error", results);
        // Each of week 0's fixtures is listed once, and the dump reports no error.
        Assert.Equal(Club(run).seasons[0].fixtures.Count(f => f.weekNumber == 0), Regex.Matches(results, "fixturePrefab\\(Clone\\)").Count);
    }

    [Fact]
    public void AWeekEndsWithTheResultsTheLeagueTableAndTheAccounts()
    {
        GameRun run = GameRun.OnDashboard();
        // Three weeks played leave the club at index 3, the fourth week.
        for (int i = 0; i < 3; i++) Week(run);
        run.Do("call DashBoardController.goToNextMatch");
        List<Fixture> fixtures = Club(run).seasons[0].fixtures.FindAll(f => f.weekNumber == 3);
        GameRun.Service<IFixturesService>().generateMatchesForFixtureList(fixtures);
        string results = run.Do("call MatchScreenController.continueToFixtures", "show");
        Assert.Contains("== FixturesScene — Match Results", results);
        // The results title numbers weeks from 1, so index 3 is titled Week 4.
        Assert.Contains("title: \"Week 4\"", results);
        Assert.Equal(fixtures.Count, Regex.Matches(results, "fixturePrefab\\(Clone\\)").Count);
        Assert.Contains("homeScore: \"" + fixtures[0].matchScores.homeScore + "\"", results);
        // The week is booked by the results step, so four weeks are booked before the accounts.
        Assert.Equal(4, Club(run).seasons[0].weekStats.Count);

        string table = run.Do("call FixturesController.onNextWeek", "show");
        Assert.Contains("== LeagueTable — League Table", table);
        // The league table lists 20 teams, and our club has played 4 matches.
        Assert.Equal(20, Regex.Matches(table, "leaguePrefab\\(Clone\\)").Count);
        Assert.Matches("teamNameText: \"Riverside Town\"\\s+matchesCountText: \"4\"", table);

        string weekly = run.Do("call LeagueScreenController.onNextWeek", "show");
        List<Finances> weeks = Club(run).seasons[0].weekStats;
        Assert.Contains("== Accounts — Accounts", weekly);
        Assert.Contains("continueBtn: button", weekly);
        Assert.Contains("DescriptionText: \"Player Wages\"", weekly);
        Assert.Contains("expensesTotal: \"" + CurrencyUtils.convertDefault(weeks[3].expenses.Sum(e => e.Value)) + "\"", weekly);
        bool away = fixtures.Any(f => f.awayTeam_id == Club(run).team_id);
        // The note on ticket income appears only when our match was away.
        Assert.Equal(away, weekly.Contains("You only get ticket income at home matches"));
        // All four weeks fall in one month, season and year here, so every period's totals equal
        // the sums over all four weeks, and the away note is not shown.
        foreach (string period in new[] { "showMonthly", "showSeason", "showYearly" })
        {
            string shown = run.Do("call AccountsController." + period, "show");
            Assert.Contains("expensesTotal: \"" + CurrencyUtils.convertDefault(weeks.Sum(w => w.expenses.Sum(e => e.Value))) + "\"", shown);
            Assert.Contains("incomeTotal: \"" + CurrencyUtils.convertDefault(weeks.Sum(w => w.revenue.Sum(e => e.Value))) + "\"", shown);
            Assert.DoesNotContain("You only get ticket income", shown);
        }

        run.Do("call AccountsController.OnNextScene");
        Assert.Equal("Dashboard", run.Scene);
        // The accounts' next scene returns to the Dashboard with the club at week 4.
        Assert.Equal(4, Club(run).week);
    }

    [Fact]
    public void TheChallengeEndsWithTheSeasonSummaryAndGameOverLeadsBackToTheStart()
    {
        GameRun run = GameRun.OnDashboard();
        // Scoring weeks 0 to 36 and then walking week 37 ends the season.
        SkipTo(run, 37);
        Week(run);
        string summary = run.Show();
        // Our season figures are recomputed by the league service from every fixture, to compare
        // with the summary.
        LeagueStats ours = GameRun.Service<ILeagueService>().getLeagueInfoForPeriod(Club(run).seasons[0].fixtures).Single(s => s.teamId == Club(run).team_id);
        Assert.Contains("== SeasonEnd — Season Summary", summary);
        Assert.Contains("Subtitle: \"National League\"", summary);
        Assert.Contains("seasonWins: \"" + ours.wins + "\"", summary);
        Assert.Contains("seasonGoalsAgainst: \"" + ours.goalsAgainst + "\"", summary);
        Assert.Contains("LEAGUE POSITION", summary);
        Assert.Matches("onfieldSummary: \"Riverside Town \\w", summary);
        Assert.Matches("financialSummary: \"Riverside Town \\w", summary);
        Assert.Contains("messageText: \"Well done, Alex!", summary);
        Assert.Contains("continueBtnText: \"Restart Challenge\"", summary);
        // At the summary the save file is still present; game over removes it.
        Assert.True(File.Exists(Path.Combine(run.DataDir, "main.data")));

        string over = run.Do("call SeasonEndController.onContinue", "show");
        Assert.Contains("== GameOver — Game Over", over);
        Assert.Contains(Singleton<StaticDataService>.Instance.content["gameOverChallenge"], over);
        // After game over there is no progress and no save file, so the Splash offers no game to
        // load.
        Assert.Null(run.Progress);
        Assert.False(File.Exists(Path.Combine(run.DataDir, "main.data")));
        run.Do("call GameOverController.onContinue");
        Assert.Equal("Splash", run.Scene);
        Assert.DoesNotContain("loadGamePanel", run.Show());
    }

    [Fact]
    public void InTheOtherEditionTheSeasonBonusIsPaidAndOffSeasonWeeksCountDown()
    {
        GameRun run = GameRun.OnDashboard();
        // The "Full" version changes what follows the season end: a bonus and an off-season
        // instead of a restart.
        Singleton<StaticDataService>.Instance.content["version"] = "Full";
        SkipTo(run, 37);
        Week(run);
        Assert.DoesNotContain("Restart Challenge", run.Show());
        CEOPlayer ceo = run.Progress.player;
        // The expected balance adds 20% of the annual salary; for example a salary of 50,000 adds
        // 10,000.
        float bonus = ceo.bankBalance + ceo.annualSalary / 100 * 20;
        string offSeason = run.Do("call SeasonEndController.onContinue", "show");
        Assert.Equal(bonus, ceo.bankBalance);
        Assert.Equal("Dashboard", run.Scene);
        // The off-season counts down 14 weeks and offers no next match.
        Assert.Contains("weeksLeftToGo: \"14 weeks until the new season\"", offSeason);
        Assert.Matches("weekTitle: \"\\d+(st|nd|rd|th) in National League\"", offSeason);
        Assert.DoesNotContain("Next Match", offSeason);

        StaffMandatoryPosts();
        int weeks = Club(run).seasons[0].weekStats.Count;
        // With the posts staffed, the off-season's Warnings offer "Continue to Off-Season".
        run.Do("call DashBoardController.onOffSeasonNextPeriod");
        var warnings = Alert<FullPageAlertViewWithContent>("Warnings");
        Assert.Equal("Continue to Off-Season", warnings.nextText);
        warnings.onNext();
        string accounts = run.Do("wait 0.2", "show");
        Assert.Contains("== Accounts — Accounts", accounts);
        // An off-season week is booked with matchType -1, and its accounts list no ticket sales.
        Assert.Equal(weeks + 1, Club(run).seasons[0].weekStats.Count);
        Assert.Equal(-1, Club(run).seasons[0].weekStats.Last().metaData["matchType"]);
        Assert.DoesNotContain("Ticket Sales", accounts);
        string next = run.Do("call AccountsController.OnNextScene", "show");
        // The next scene moves the club to week 39 and the countdown to 13.
        Assert.Equal(39, Club(run).week);
        Assert.Contains("weeksLeftToGo: \"13 weeks until the new season\"", next);
    }

    [Fact]
    public void AtWeek52TheNextSeasonBeginsWithPromotionThenRelegation()
    {
        GameRun run = GameRun.OnDashboard();
        Dictionary<string, string> content = Singleton<StaticDataService>.Instance.content;
        int fans = Club(run).fanBaseSize;
        float salary = run.Progress.player.annualSalary;
        // Winning every match of the season (3–1) is meant to bring promotion.
        SkipTo(run, 51, ourGoals: 3);
        // Going on from week 51 and through the accounts starts the next season at week 0.
        string promoted = run.Do("call DashBoardController.goToOffSeasonNextPeriod", "call AccountsController.OnNextScene", "show");
        Assert.Equal(1, Club(run).season_id);
        Assert.Equal(0, Club(run).week);
        Assert.Equal(1, Club(run).seasons[1].league_id);
        // Our club keeps its name in the new league's team data, indexed by its team id.
        Assert.Equal("Riverside Town", Club(run).seasons[1].leagueData.teamData[Club(run).team_id].name);
        Assert.Contains("titleObject: \"" + content["leaguePromotionAlertTitle_1"] + "\"", promoted);
        Assert.Matches("Match Type: \"(Home|Away) match in the First Division\"", promoted);
        // The fan base grows by the percentage in row 1, column 0 of the change table, rounded;
        // for example 1,000 fans at 10 gives 1,100.
        Assert.Equal(fans + Mathf.RoundToInt(fans * GameRun.Service<IFanService>().fanBaseSizeChangesTable[1][0] / 100f), Club(run).fanBaseSize);
        Assert.True(run.Progress.player.annualSalary > salary);
        // Promotion to league 1 unlocks positions that have leagueUnlock 1.
        Assert.Contains(GameRun.Service<IPersonnelService>().getAllPositions(), p => p.leagueUnlock == 1);

        // Losing every match of the next season brings relegation back to league 0.
        SkipTo(run, 51, ourGoals: 0);
        string relegated = run.Do("call DashBoardController.goToOffSeasonNextPeriod", "call AccountsController.OnNextScene", "show");
        Assert.Equal(2, Club(run).season_id);
        Assert.Equal(0, Club(run).seasons[2].league_id);
        // Only seasons 1 and 2 remain in the dictionary, so season 0 has been dropped.
        Assert.Equal(new[] { 1, 2 }, Club(run).seasons.Keys.OrderBy(k => k));
        Assert.Equal("Riverside Town", Club(run).seasons[2].leagueData.teamData[Club(run).team_id].name);
        Assert.Contains("titleObject: \"" + content["leagueRelegationAlertTitle_0"] + "\"", relegated);
        Assert.Matches("Match Type: \"(Home|Away) match in the National League\"", relegated);
    }

    // Last season's place weighs on the fans: the first season's (bottom of 20, 0%) counts in the second,
    // and the weight has run out by the last of the 38 weeks.
    [Fact]
    public void LastSeasonsPlaceWeighsOnTheFansUntilTheSeasonsLastWeek()
    {
        GameRun run = GameRun.OnDashboard();
        for (int season = 1; season <= 2; season++)
        {
            // Each season is lost outright, so the club finishes bottom and its league percentile
            // is 0.
            SkipTo(run, 51, ourGoals: 0);
            run.Do("call DashBoardController.goToOffSeasonNextPeriod", "call AccountsController.OnNextScene");
            Assert.Equal(season, Club(run).season_id);
            Assert.Equal(0.0, GameRun.Service<IFanService>().calculateLeaguePercentile(season - 1));
        }
        SkipTo(run, 37);
        // By week 37 of the third season the last season's weight has run out, to 6 decimal
        // places.
        Assert.Equal(0.0, Singleton<FanService>.Instance.calculateLastLeagueWeight(), 6);
    }

    [Theory]
    [InlineData("bankrupt", "Full")]
    [InlineData("fired", "Challenge")]
    public void BankruptcyOrTheBoardsStrikesEndTheGame(string cause, string version)
    {
        GameRun run = GameRun.OnDashboard();
        Dictionary<string, string> content = Singleton<StaticDataService>.Instance.content;
        content["version"] = version;
        // A large negative bank balance is set before the week, so the week's check raises the
        // strikes to the threshold.
        if (cause == "fired") run.Progress.player.bankBalance = -1000000;
        ToAccounts(run);
        // Funds are set after reaching the accounts and before the next scene, the point where
        // bankruptcy is checked.
        if (cause == "bankrupt") Running(run).metaData["availableFunds"] = -1;
        run.Do("call AccountsController.OnNextScene");
        Assert.Equal(cause == "fired", run.Progress.player.strikes >= run.Progress.player.strikeThreshold);
        string alert = content[cause == "bankrupt" ? "bankruptAlertTitle" : "CEOFiredAlertTitle"];
        Assert.Contains("titleObject: \"" + alert + "\"", run.Show());
        // The alert's onNext leads to Game Over, as its Next button would.
        Alert<FullPageAlertView>(alert).onNext();
        string over = run.Do("wait 0.2", "show");
        Assert.Contains("== GameOver — Game Over", over);
        // The game over text is looked up by the version, as in "gameOver" followed by the version
        // name.
        Assert.Contains(content["gameOver" + version], over);
        Assert.False(File.Exists(Path.Combine(run.DataDir, "main.data")));
        string splash = run.Do("call GameOverController.onContinue", "show");
        Assert.Equal("Splash", run.Scene);
        // The Splash after game over has no nav bar and no load panel.
        Assert.DoesNotContain("NavBar(Clone)", splash);
        Assert.DoesNotContain("loadGamePanel", splash);
        // the next career's declined offer returns to the start, not to a second GameOver
        run.NewCareer().Do("click shieldItemPrefab(Clone)", "call IntroControler.onContinue", "call NavigationController.goToScene RejectedJobOffer",
            "call RejectedJobOfferController.onContinue");
        Assert.Equal("Splash", run.Scene);
    }

    [Fact]
    public void AScheduledEventIsBroadcastOnTheGamesOwnThread()
    {
        GameRun run = GameRun.OnDashboard();
        int thread = -1;
        // The listener records the thread it runs on.
        Messenger<float>.AddListener("scheduledForTest", _ => thread = Environment.CurrentManagedThreadId);
        // The event is scheduled through the futures service and broadcast by the game under the
        // same name.
        GameRun.Service<IFutureEventsService>().addFutureValueEvent("scheduledForTest", 0, 1f);
        run.Do("wait 0.1");
        // The broadcast ran on the test's own thread, the one that drives the game.
        Assert.Equal(Environment.CurrentManagedThreadId, thread);
    }

    // What one career staffed, bought and was offered stays with it: the next career starts from the game's own data.
    [Fact]
    public void ANewCareerStartsWithNoneOfTheLastCareersStaffOrSponsors()
    {
        GameRun run = GameRun.OnDashboard();
        var community = GameRun.Service<ICommunityService>();
        var sponsorship = GameRun.Service<ISponsorshipService>();
        // Company counts per area are taken before the career changes anything, to compare after a
        // new career.
        int[] companies = sponsorship.getSponsorShipStaticData().Select(a => a.companies[0].Count).ToArray();
        // The career staffs a facility and an initiative and gathers sponsor proposals, so that
        // there is state that could leak into the next career.
        Club(run).stadium.stands.Find(s => s.type == StandType.North).facilities[0].manager.employee = run.Progress.player;
        community.requestInitiativePurchase(community.getInitiatives()[0]);
        Club(run).communityInitiatives[0].position.employee = run.Progress.player;
        // At most 1000 tries until some area has more than one proposed item.
        for (int i = 0; i < 1000 && !Club(run).proposedSponsors.Any(a => a.sponsorshipItems.Count > 1); i++) sponsorship.checkAndAddPotentialSponsors();

        // Game over is triggered directly; the wait lets the Game Over scene load before
        // continuing.
        GameRun.Service<IGameService>().gameOver();
        run.Do("wait 0.2", "call GameOverController.onContinue");
        run.NewCareer().Do("click shieldItemPrefab(Clone)", "call IntroControler.onContinue", "call NavigationController.goToSceneWithTabAndProfile Dashboard");
        // In the new career the facility is unstaffed again and a newly bought initiative has no
        // employee.
        Assert.Null(Club(run).stadium.stands.Find(s => s.type == StandType.North).facilities[0].manager.employee);
        community.requestInitiativePurchase(community.getInitiatives()[0]);
        Assert.Null(Club(run).communityInitiatives.Single().position.employee);
        for (int i = 0; i < 1000 && Club(run).proposedSponsors.Count == 0; i++) sponsorship.checkAndAddPotentialSponsors();
        // The first proposal of the new career carries a single item, and the static company
        // counts are unchanged.
        Assert.Single(Club(run).proposedSponsors[0].sponsorshipItems);
        Assert.Equal(companies, sponsorship.getSponsorShipStaticData().Select(a => a.companies[0].Count));
    }

    [Theory]
    [InlineData(0.5f, "severeBankruptcyWarningAlertTitle")]
    [InlineData(2f, "approachingBankruptcyAlertTitle")]
    public void LowFundsWarnOnceAWeekAndLeadToTheAccounts(float weeksOfFunds, string title)
    {
        GameRun run = GameRun.OnDashboard();
        ToAccounts(run);
        // Funds are set to a multiple of the week's expenses: with expenses of 10,000, 0.5 gives
        // 5,000 and 2 gives 20,000, which fall on either side of one week.
        Running(run).metaData["availableFunds"] = Running(run).expenses.Sum(e => e.Value) * weeksOfFunds;
        run.Do("call AccountsController.OnNextScene");
        string text = Singleton<StaticDataService>.Instance.content[title];
        Assert.Contains("\"" + text + "\"", run.Show());
        // The warning is recorded on the running week, so it is given only once in that week.
        Assert.True(Running(run).warnedAboutBankruptcy);
        // Below one week of funds the full-page alert leads on to the accounts; otherwise the
        // Dashboard's "View Accounts" button does.
        if (weeksOfFunds < 1) Alert<FullPageAlertViewWithContent>(text).onNext();
        else
        {
            Assert.Contains("continueBtnText: \"View Accounts\"", run.Show());
            run.Do("click continueBtn");
        }
        string accounts = run.Do("wait 0.2", "show");
        Assert.Contains("== Accounts — Accounts", accounts);
        // Accounts reached from the warning have no continue button, only the nav bar's Back.
        Assert.DoesNotContain("continueBtn", accounts);
        run.Do("click Back");
        Assert.Equal("Dashboard", run.Scene);
        // Back on the Dashboard the warning is no longer shown.
        Assert.DoesNotContain(text, run.Show());
    }

    [Theory]
    [InlineData("Challenge", 2)]
    [InlineData("Full", 0)]
    public void TheChallengeEditionShowsAnAdvertEveryAdFrequencyWeeks(string version, int adverts)
    {
        GameRun run = GameRun.OnDashboard();
        Singleton<StaticDataService>.Instance.content["version"] = version;
        // The test counts on an advert frequency of 3, checked here so the expected counts hold.
        Assert.Equal(3, Singleton<StaticDataService>.Instance.values["adFrequency"]);
        var log = new StringWriter();
        TextWriter error = Console.Error;
        // Adverts are logged to standard error, which is captured for the four weeks; the finally
        // block restores it even if a week throws.
        Console.SetError(log);
        try
        {
            for (int week = 0; week < 4; week++) Week(run);
        }
        finally
        {
            Console.SetError(error);
        }
        // Over four weeks the Challenge edition logs two adverts, and the Full edition logs none.
        Assert.Equal(adverts, Regex.Matches(log.ToString(), "Advert shown").Count);
    }

    [Theory]
    [InlineData("hospital", "In Hospital")]
    [InlineData("property", "Beach Hut Demolished")]
    public void TheWeeksHealthAndPropertyNewsShowOnTheDashboard(string news, string title)
    {
        GameRun run = GameRun.OnDashboard();
        ToAccounts(run);
        // The news is set between the accounts and the next scene, where the Dashboard picks it
        // up.
        if (news == "hospital") run.Progress.player.levelProgress.isHospitalised = true;
        else GameRun.Service<IPlayerService>().demolishedProperty.Add(new Property { Name = "Beach Hut", demolitionDescription = "The storm took it." });
        run.Do("call AccountsController.OnNextScene");
        Assert.Contains("\"" + title + "\"", run.Show());
        // Showing the demolition news empties the list of demolished property.
        Assert.Empty(GameRun.Service<IPlayerService>().demolishedProperty);
        run.Do("call DashBoardController.onShowProfile", "click Back");
        Assert.Equal("Dashboard", run.Scene);
        // After visiting the profile and coming back, the news is no longer on the Dashboard.
        Assert.DoesNotContain("\"" + title + "\"", run.Show());
    }
}
