/*
 * These tests drive the On Field screens from a game already on the dashboard. Each test sends
 * text commands through run.Do and checks the screen dump that "show" returns. Club state is read
 * and written directly through run.Progress. Tests set the team's weight, the manager's CV, the
 * budgets and the week history before navigating, so the scene reads those values when it opens.
 * Services taken from GameRun.Service turn skill values into budgets, and they also run the weekly
 * skill and finance steps that the screens do not trigger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OnFieldTests
{
    /// <summary>
    /// The current season is found by indexing seasons with season_id, so every helper below
    /// follows any change to that index.
    /// </summary>
    static Season SeasonOf(GameRun run) => run.Progress.club.seasons[run.Progress.club.season_id];

    /// <summary>
    /// Our club's entry in the current season's league table, found by team_id; the tests treat its
    /// weight as the squad's skill.
    /// </summary>
    static Team OurTeam(GameRun run) => SeasonOf(run).leagueData.teamData[run.Progress.club.team_id];

    /// <summary>
    /// First throws if the Football department or its Manager post is missing, so the tests depend
    /// on the starting club data having both.
    /// </summary>
    static Position Manager(GameRun run) => run.Progress.club.departments.First(d => d.name == "Football").positions.First(p => p.title == "Manager");

    /// <summary>
    /// The training list starts empty so a test can add course entries to it.
    /// </summary>
    static EmployeeCV Cv(int skill) => new EmployeeCV { FirstName = "Dana", LastName = "Shaw", skillLevel = skill, training = new List<Training>() };

    [Fact]
    public void OnFieldMenuOpensTheSquadReportsAndTheSquadWages()
    {
        GameRun run = GameRun.OnDashboard();
        string menu = run.Do("call NavigationController.goToSceneWithTabAndProfile OnField", "show");
        Assert.Contains("== OnField — On Field", menu);
        Assert.Contains("squadMenuItem: button", menu);
        Assert.Contains("== Squad — Squad", run.Do("click squadMenuItem", "show"));
        // Back leaves the Squad screen, which makes wagesMenuItem clickable on the On Field menu.
        Assert.Contains("== SquadWages — Squad Wages", run.Do("click Back", "click wagesMenuItem", "show"));
    }

    [Fact]
    public void SquadReportsAskForAManagerAndGiveTheCaptainsView()
    {
        // A fresh dashboard has no manager, so the manager's section shows the hiring prompt while
        // the captain's section still gives its comments and an emote.
        GameRun run = GameRun.OnDashboard();
        string squad = run.Do("call NavigationController.goToSceneWithProfile Squad", "show");
        Assert.Contains("\"You need to hire a manager to see a manager's report!\"", squad);
        Assert.Contains("positionText: \"Captain\"", squad);
        Assert.Contains("\"The team really needs a manager\"", squad);
        Assert.Contains("\"Training Comment\"", squad);
        Assert.Contains("\"Wages Comment\"", squad);
        Assert.Contains("emotePrefab(Clone): image ", squad);
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData(0, 0f, "about as well as it was")]
    [InlineData(12, 27f, "improved a lot")]
    [InlineData(12, 33f, "slipped a little")]
    public void ManagersReportGradesTheSquadForItsLeagueAndItsImprovementOverNineWeeks(int week, float oldSkill, string improvement)
    {
        GameRun run = GameRun.OnDashboard();
        Manager(run).employee = Cv(40);
        OurTeam(run).weight = 32f;
        // The week number and the count of stored weekStats are kept equal, so the report reads
        // exactly this many past weeks of teamSkill. With week 0 there is no history and the squad
        // counts as unchanged. With week 12, a past skill of 27 against today's weight of 32 reads
        // as a large rise, and 33 reads as a small drop.
        run.Progress.club.week = week;
        for (int i = 0; i < week; i++)
            SeasonOf(run).weekStats.Add(new Finances { metaData = new Dictionary<string, float> { ["teamSkill"] = oldSkill } });
        string squad = run.Do("call NavigationController.goToSceneWithProfile Squad", "show");
        Assert.Contains("nameText: \"Dana Shaw\"", squad);
        Assert.Contains("positionText: \"Manager\"", squad);
        Assert.Contains("\"The squad is about average for the National League. We can hold our own.\"", squad);
        Assert.Contains(improvement, squad);
        Assert.Contains("image signature", squad);
        // A weight of 32 falls in the C- grade band of this league.
        Assert.Contains("image C-", squad);
    }

    // Each of the manager's, training and wages grades is compared with the squad's (C- for skill 32), -2..+2.
    [Theory]
    [InlineData(70, 70, 70, "smile")]
    [InlineData(42, 32, 32, "satisfied")]
    [InlineData(32, 32, 32, "content")]
    [InlineData(5, 5, 5, "rage")]
    [InlineData(42, 32, 32, "satisfied", 5)]
    public void CaptainsSatisfactionSumsTheManagerTrainingAndWagesGrades(int manager, int training, int wages, string emote, int managersCourse = 0)
    {
        GameRun run = GameRun.OnDashboard();
        ISquadService squadService = GameRun.Service<ISquadService>();
        // The CV's own skill is lowered by the course amount and a Football course adds it back.
        // With 5, the manager's total is 42 again, and the last case expects the same "satisfied"
        // as 42 with no course, so course skill counts toward the grade.
        Manager(run).employee = Cv(manager - managersCourse);
        Manager(run).employee.training.Add(new Training { department = "Football", addedSkill = managersCourse });
        OurTeam(run).weight = 32f;
        // The budget and the wage are derived from skill values, so their grades come out at the
        // skills given in the case.
        run.Progress.club.trainingBudget = squadService.calculateTraining(training);
        run.Progress.club.squadWage = squadService.calculateWageFromSkill(wages);
        string squad = run.Do("call NavigationController.goToSceneWithProfile Squad", "show");
        // Carriage returns are stripped so the trailing newline matches on any platform, and that
        // newline makes sure the emote name ends there.
        Assert.Contains("emotePrefab(Clone): image " + emote + "\n", squad.Replace("\r", ""));
        // The expected text is looked up from data: first the league grade whose range holds the
        // manager's value, then the captain's manager comment for that grade.
        string managerComment = squadService.squadReportDetails.First(r => r.reportSection == "captain" && r.commentTopic == "manager")
            .comments.First(c => c.grade == SeasonOf(run).leagueData.grades.First(g => manager >= g.rangeStart && manager <= g.rangeEnd).grade).commentText;
        Assert.Contains("\"" + managerComment + "\"", squad);
    }

    [Fact]
    public void ConfirmedSquadWageIsChargedAndBookedAsThePlayerWages()
    {
        GameRun run = GameRun.OnDashboard();
        // The same Finances object is kept and checked after the change, so the charge must land
        // in this week's stats in place.
        Finances week = SeasonOf(run).defaultWeekStats;
        float funds = week.metaData["availableFunds"];
        string alert = run.Do("call NavigationController.goToSceneWithProfile SquadWages", "slide slider 10000", "click ConfirmButton", "show");
        Assert.Contains("\"Higher wages cost more each week", alert);
        string after = run.Do("click continueBtn", "show");
        Assert.Contains("squadWage: \"£10,000\"", after);
        // The per-player figure of £500 is a twentieth of the £10,000 wage, and 500 is also the
        // one-off charge asserted below.
        Assert.Contains("squadWagePerPlayer: \"£500\"", after);
        Assert.Contains("comparisonText: \"The wages are below what most clubs pay.", after);
        Assert.Equal(10000f, run.Progress.club.squadWage);
        Assert.Equal(funds - 500f, week.metaData["availableFunds"]);
        Assert.Equal(500f, week.oneOffExpenses["Squad Wage Change"]);
        IFixturesService fixtures = GameRun.Service<IFixturesService>();
        // The week-0 matches are generated and the home or away finance step is run so that the
        // week's PlayerWages expense is booked from the new wage.
        fixtures.generateMatchesForFixtureList(SeasonOf(run).fixtures.FindAll(f => f.weekNumber == 0));
        if (fixtures.isFixtureHome(fixtures.getOurClubFixtureForCurrentWeek())) GameRun.Service<IFinanceService>().calculateHomeFinances();
        else GameRun.Service<IFinanceService>().calculateAwayFinances();
        Assert.Equal(10000f, SeasonOf(run).weekStats.Last().expenses["PlayerWages"]);
    }

    // The week's skill step: 0.1 of the way to the wages' skill (plus staff and training terms that stay the same).
    [Fact]
    public void WeeklySkillStepFollowsTheSquadWage()
    {
        GameRun run = GameRun.OnDashboard();
        ISquadService squadService = GameRun.Service<ISquadService>();
        float Step(float wageSkill)
        {
            // Weight is reset to 30 on every call, so both steps start from the same skill and the
            // staff and training terms cancel in the difference: 0.1 × (50 − 30) − 0.1 × (15 − 30)
            // = 2 + 1.5 = 3.5.
            OurTeam(run).weight = 30f;
            run.Progress.club.squadWage = squadService.calculateWageFromSkill(wageSkill);
            squadService.adjustTeamSkill();
            return OurTeam(run).weight;
        }
        Assert.Equal(3.5f, Step(50f) - Step(15f), 2);
    }

    [Theory]
    [InlineData("slide slider 10000", "click CancelButton")]
    [InlineData("slide slider 10000", "click ConfirmButton", "click closeBtn")]
    [InlineData("slide slider 10000", "slide slider 6636.4287", "click ConfirmButton")]
    public void CancelledOrUnchangedSquadWageCostsNothing(params string[] commands)
    {
        GameRun run = GameRun.OnDashboard();
        float wage = run.Progress.club.squadWage;
        float funds = SeasonOf(run).defaultWeekStats.metaData["availableFunds"];
        run.Do("call NavigationController.goToSceneWithProfile SquadWages");
        string shown = run.Do(commands.Append("show").ToArray());
        Assert.Equal(wage, run.Progress.club.squadWage);
        Assert.Equal(funds, SeasonOf(run).defaultWeekStats.metaData["availableFunds"]);
        Assert.DoesNotContain("ValidationAlert", shown);
        // The starting wage of 6636.4287 is shown rounded to £6,636.
        Assert.Contains("squadWage: \"£6,636\"", shown);
    }

    [Fact]
    public void FixturesListShowsEveryWeekWithResultsOpenedAtTheCurrentWeek()
    {
        GameRun run = GameRun.OnDashboard();
        List<Fixture> firstWeek = SeasonOf(run).fixtures.FindAll(f => f.weekNumber == 0);
        GameRun.Service<IFixturesService>().generateMatchesForFixtureList(firstWeek);
        // Week 0's matches are played and the club is moved to week 1, so the first week has
        // scores to show.
        run.Progress.club.week = 1;
        string list = run.Do("call NavigationController.goToSceneWithProfile Fixtures", "show");
        Assert.Contains("== Fixtures — Fixtures " + SeasonOf(run).yearStart + "/" + SeasonOf(run).yearEnd, list);
        Assert.Contains("weekNumberText: \"Week 38\"", list);
        FixturesListController controller = UnityEngine.Object.FindObjectOfType<FixturesListController>();
        Assert.Equal(38, controller.scroller.GetComponentsInChildren<WeekFixturesView>().Length);
        Assert.Contains("homeScore: \"" + firstWeek[0].matchScores.homeScore + "\"", list);
        // A vertical normalized position of 1 is the top of a Unity ScrollRect, so one week down
        // out of 38 gives 1 − 1/38, which places week 1 at the top.
        Assert.Equal(1f - 1f / 38f, controller.scroll.verticalNormalizedPosition, 4);
        string club = run.Progress.club.Name;
        FixtureItemView[] items = controller.scroller.GetComponentsInChildren<FixtureItemView>();
        // Our club appears in exactly one fixture in each of the 38 weeks.
        Assert.Equal(38, items.Count(i => i.homeTeamName == club || i.awayTeamName == club));
        // Every fixture item has the highlight colour exactly when our club is the home or away
        // side.
        Assert.All(items, i => Assert.Equal(i.homeTeamName == club || i.awayTeamName == club, i.GetComponent<Image>().color.Equals(ColorUtils.HexToColor("3BC6EF"))));
    }
}
