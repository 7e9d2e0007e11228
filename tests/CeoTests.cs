/*
 * Drives a game through GameRun commands and direct calls to the player service to check the CEO's
 * side: weekly hours split between exercise, social, sleep and work, the health those hours move,
 * property bought from the CEO's bank balance, and CEO points that raise the level and salary.
 * Each case starts a new game on the Dashboard through GameRun.OnDashboard and sets fields on
 * run.Progress where play would take too long. It then drives screens by command, plays a full
 * week through PlayWeek or calls one service method. The result is read back from run.Progress or
 * from the text run.Show renders.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>The CEO: time and health (Profile), property, objectives and levels, and freeing time.</summary>
public class CeoTests
{
    /// <summary>
    /// Opens the UserProfile screen; the ProfileController calls and property clicks below are sent
    /// after it.
    /// </summary>
    const string Profile = "call NavigationController.goToSceneWithProfile UserProfile";

    /// <summary>A match week as the Dashboard's Next runs it, through to Accounts Continue.</summary>
    static void PlayWeek(GameRun run) => run.Do("call DashBoardController.goToNextMatch", "call MatchScreenController.onContinue",
        "call MatchScreenController.skipGamePlayToEnd", "wait 5", "call MatchScreenController.continueToFixtures",
        "call FixturesController.onNextWeek", "call LeagueScreenController.onNextWeek", "call AccountsController.OnNextScene");

    /// <summary>
    /// A property, so the service is fetched from the running game on each read and acts on the
    /// current run's progress.
    /// </summary>
    static IPlayerService Player => GameRun.Service<IPlayerService>();

    /// <summary>A new game on the Dashboard with the CEO at level 1 (reached in play by objectives), so that time counts.</summary>
    static GameRun AtLevelOne()
    {
        // At level 0 time is not counted (see the level-0 rows below), so the level is set
        // directly instead of being earned through objectives.
        GameRun run = GameRun.OnDashboard();
        run.Progress.player.level = 1;
        return run;
    }

    /// <summary>
    /// Each allocation call moves one hour, so the count is a number of hours.
    /// </summary>
    static void Do(GameRun run, string command, int times)
    {
        for (int i = 0; i < times; i++) run.Do(command);
    }

    [Fact]
    public void ProfileShowsTheWeekHealthAndBankAndMovesHours()
    {
        // From the defaults of 24 exercise and 40 social hours with 48 free, two exercise
        // increases give 26h and one social decrease gives 39h, so one hour more is taken than
        // given back and 47 remain for work.
        GameRun run = GameRun.OnDashboard();
        run.Do(Profile, "call ProfileController.onExerciseAllocationIncrease", "call ProfileController.onExerciseAllocationIncrease",
            "call ProfileController.onSocialAllocationDecrease");
        string shown = run.Show();
        Assert.Contains("== UserProfile — Profile", shown);
        Assert.Contains("HealthAdjustment\n              Number: \"26h\"", shown);
        Assert.Contains("SocialAdjustment\n              Number: \"39h\"", shown);
        Assert.Contains("healthSlider: slider 60 [0..100]", shown);
        Assert.Contains("sleepSlider: slider 100 [0..100]", shown);
        Assert.Contains("balanceText: \"£769\"", shown);
        Assert.Contains("salaryText: \"£40,000\"", shown);
        Assert.Contains("\"View Property (0)\"", shown);
        Assert.Equal(26, run.Progress.player.levelProgress.timeAllocation["exercise"]);
        Assert.Equal(48 - 1, Player.calculateAvailableWorkTime());
    }

    [Theory]
    [InlineData("onExerciseAllocationDecrease", 0, 0)]     // no hours below 0
    [InlineData("onExerciseAllocationIncrease", 72, 72)]   // no free hour left to take
    public void HoursStayWithinZeroAndTheFreeTime(string change, float exercise, float expected)
    {
        GameRun run = GameRun.OnDashboard();
        // 72 is the 24 default exercise hours plus all 48 free ones, so an increase finds no hour
        // to take, while 0 is the floor for a decrease.
        run.Progress.player.levelProgress.timeAllocation["exercise"] = exercise;
        run.Do(Profile, "call ProfileController." + change);
        Assert.Equal(expected, run.Progress.player.levelProgress.timeAllocation["exercise"]);
    }

    [Fact]
    public void AWeekOfTooLittleExerciseAndSocialTimeSendsTheCeoToHospitalAndCounselling()
    {
        GameRun run = AtLevelOne();
        // Health starts at 30 so that one short week drops it under 20: cutting exercise 14 hours
        // (24 to 10) and social 20 hours (40 to 20) lowers each health by the same amount, 30 to
        // 16 and 30 to 10.
        run.Progress.player.levelProgress.health["exercise"] = 30;
        run.Progress.player.levelProgress.health["social"] = 30;
        // (?m) makes ^ and $ match at each line, so this fails only if some line holds nothing but
        // one of the three status names.
        Assert.DoesNotMatch("(?m)^ *(hospitalAndCounselling|hospital|counselling)$", run.Do(Profile, "show"));
        Do(run, "call ProfileController.onExerciseAllocationDecrease", 14);
        Do(run, "call ProfileController.onSocialAllocationDecrease", 20);
        run.Do("click Back");
        PlayWeek(run);
        Assert.Equal("Dashboard", run.Scene);
        string shown = run.Show();
        Assert.Contains("\"In Hospital\"", shown);
        Assert.Contains("\"In Counselling\"", shown);
        LevelProgress progress = run.Progress.player.levelProgress;
        Assert.True(progress.isHospitalised && progress.isInCounselling);
        Assert.Equal(16, progress.health["exercise"]);
        Assert.Equal(10, progress.health["social"]);
        shown = run.Do(Profile, "show");
        Assert.Contains("hospitalAndCounselling\n    hospital\n    counselling\n", shown);
        Assert.Contains("healthSlider: slider 16 [0..100]", shown);

        // a week of rest brings both back
        run.Do("click Back");
        // The hours stay cut; recovery comes from being in hospital and counselling, which raises
        // health even at 0 hours (see the in-hospital row below).
        PlayWeek(run);
        shown = run.Show();
        Assert.Contains("\"Out of Hospital\"", shown);
        Assert.Contains("\"Out of Counselling\"", shown);
        Assert.False(progress.isHospitalised || progress.isInCounselling);
    }

    /// <summary>progressPeriod: health moves by the hours over or under the default allocation (sleep at or over it counts 5), only from level 1, recovers in hospital or counselling, stays in 0..100, and sets hospital (exercise under 20, sleep under 30) or counselling (social under 20).</summary>
    [Theory]
    [InlineData(1, 24, 40, 56, 60, 60, 90, false, 60, 60, 95, false, false)]
    [InlineData(1, 30, 50, 56, 95, 60, 100, false, 100, 70, 100, false, false)]
    [InlineData(1, 10, 40, 50, 60, 60, 35, false, 46, 60, 29, true, false)]
    [InlineData(1, 24, 25, 56, 60, 30, 90, false, 60, 15, 95, false, true)]
    [InlineData(0, 0, 0, 56, 60, 60, 90, false, 60, 60, 90, false, false)]
    [InlineData(1, 0, 40, 56, 10, 60, 90, true, 30, 60, 100, false, false)]
    public void PeriodHealthFollowsTheHours(int level, float exercise, float social, float sleep, float exerciseHealth, float socialHealth, float sleepHealth, bool inHospital,
        float expectedExercise, float expectedSocial, float expectedSleep, bool expectedHospital, bool expectedCounselling)
    {
        GameRun run = GameRun.OnDashboard();
        CEOPlayer player = run.Progress.player;
        player.level = level;
        player.levelProgress.timeAllocation["exercise"] = exercise;
        player.levelProgress.timeAllocation["social"] = social;
        player.levelProgress.timeAllocation["sleep"] = sleep;
        player.levelProgress.health["exercise"] = exerciseHealth;
        player.levelProgress.health["social"] = socialHealth;
        player.levelProgress.health["sleep"] = sleepHealth;
        player.levelProgress.isHospitalised = inHospital;
        // Rows traced against the defaults of 24 exercise, 40 social and 56 sleep hours: 10
        // exercise hours take 14 off 60, giving 46; 50 sleep hours take 6 off 35, giving 29, under
        // 30, so hospital; 25 social hours take 15 off 30, giving 15, under 20, so counselling; 30
        // exercise hours would add 6 to 95 but stop at 100; at level 0 nothing moves; in hospital,
        // exercise health goes from 10 to 30 at 0 hours and hospital ends.
        Player.progressPeriod();
        Assert.Equal(new[] { expectedExercise, expectedSocial, expectedSleep },
            new[] { player.levelProgress.health["exercise"], player.levelProgress.health["social"], player.levelProgress.health["sleep"] });
        Assert.Equal(expectedHospital, player.levelProgress.isHospitalised);
        Assert.Equal(expectedCounselling, player.levelProgress.isInCounselling);
    }

    [Fact]
    public void PropertyIsBoughtWithTheCeosMoneyChargedWeeklyAndDemolishedWithTheDashboardAlert()
    {
        GameRun run = GameRun.OnDashboard();
        CEOPlayer player = run.Progress.player;
        player.bankBalance = 2000;
        // The starting £769 is too little for a property (see the Not Enough Money row), so the
        // balance is raised to 2000 before the empty space is clicked.
        run.Do(Profile, "click actionButton", "click spaceAvailablePrefab(Clone)");
        Assert.Contains("titleText: \"Buy a Property\"", run.Show());
        run.Do("toggle newPropertySpacesPrefab(Clone) on", "click confirmBtn");
        string shown = run.Show();
        Assert.Contains("== Property — Property Management", shown);
        Assert.Contains("titleText: \"Allotment\"", shown);
        Assert.Contains("\"Maintenance Cost (Weekly):\"", shown);
        Assert.Equal("Allotment", Assert.Single(player.properties).Name);
        shown = run.Do("click Back", "show");
        Assert.Contains("balanceText: \"£500\"", shown);
        Assert.Contains("\"View Property (1)\"", shown);

        // the demolition is due after the property's weeks: bring it to the coming week
        FutureEvent demolition = run.Progress.futureEvents.Single(e => e.incidentEvent == "propertyDemolition");
        // The demolition is first set for the next season; moving it to the week after the current
        // one lets a single PlayWeek bring it due.
        Assert.Equal(run.Progress.club.season_id + 1, demolition.incidentSeason);
        demolition.incidentSeason = run.Progress.club.season_id;
        demolition.incidentWeek = run.Progress.club.week + 1;
        run.Do("call NavigationController.goToSceneWithTabAndProfile Dashboard");
        // Integer division gives the weekly pay added during the week: the balance becomes the
        // £500 left after the 1500 purchase, plus that pay, minus the Allotment's weekly
        // maintenance of 10.
        int salary = player.annualSalary / 52;
        PlayWeek(run);
        Assert.Equal(500 + salary - 10, player.bankBalance);
        shown = run.Show();
        Assert.Contains("titleText: \"Allotment Demolished\"", shown);
        Assert.Empty(player.properties);
    }

    [Theory]
    [InlineData(0, 769, false, "Not Enough Money")]
    [InlineData(1, 2000, true, "You're in Hospital")]
    [InlineData(1, 2000, false, "Not Enough Time")]    // too few hours even after cutting exercise, social and sleep
    public void APropertyIsNotBoughtWithoutTheMoneyOrTheTime(int level, float bank, bool inHospital, string alert)
    {
        GameRun run = GameRun.OnDashboard();
        CEOPlayer player = run.Progress.player;
        player.level = level;
        player.bankBalance = bank;
        player.levelProgress.isHospitalised = inHospital;
        // Only the Not Enough Time row rewrites the hours: 0 exercise, 0 social, 46 sleep and 122
        // worked make 168, so no hour is free and exercise and social have none to give up.
        if (!inHospital && level == 1)
        {
            player.levelProgress.timeAllocation = new Dictionary<string, float> { ["social"] = 0, ["exercise"] = 0, ["sleep"] = 46, ["workedHours"] = 122 };
        }
        run.Do(Profile, "click actionButton", "click spaceAvailablePrefab(Clone)", "toggle newPropertySpacesPrefab(Clone) on", "click confirmBtn");
        Assert.Contains("titleText: \"" + alert + "\"", run.Show());
        Assert.Empty(player.properties);
        Assert.Equal(bank, player.bankBalance);
    }

    [Fact]
    public void ObjectivesCompletedInPlayGiveCeoPointsAndALevelWithItsSalary()
    {
        GameRun run = GameRun.OnDashboard();
        string shown = run.Show();    // taking charge is the first objective (its alert's Next starts the tutorial)
        Assert.Contains("titleObject: \"Objectives Achieved\"", shown);
        Assert.Contains("\"Take charge of the club\"", shown);
        CEOPlayer player = run.Progress.player;
        // Taking charge is worth 10 points; raising them to 50 lets the first match's 20 points
        // pass the level 1 threshold of 60 (see CeoPointsRaiseTheLevelAndTheSalary).
        Assert.Equal(10, player.levelProgress.ceoPoints);
        player.levelProgress.ceoPoints = 50;
        PlayWeek(run);
        shown = run.Show();
        Assert.Contains("titleObject: \"Objectives Achieved\"", shown);
        Assert.Contains("\"Play your first match in charge\"", shown);
        Assert.True(player.level >= 1);    // a home match can bring more points than the first match's
        // The level shown is player.level plus one, and each level adds 6000 to the 40000 base
        // salary.
        Assert.Contains("subTitleObject: \"You have reached level " + (player.level + 1) + "\"", shown);
        Assert.Equal(40000 + 6000 * player.level, player.annualSalary);

        shown = run.Do("call NavigationController.goToSceneWithProfile Objectives", "show");
        Assert.Contains("levelObject: \"Level " + (player.level + 1) + "\"", shown);
        Assert.Contains("progressDisplayObject: \"" + player.levelProgress.ceoPoints + "/" + Player.calculateCurrentLevelThresholdSum() + "\"", shown);
        Assert.Contains("\"Complete your first season (0/1) +100 CEO points\"", shown);
        Assert.DoesNotContain("Play your first match in charge", shown);
        shown = run.Do("call ObjectivesController.showAchieved", "show");
        Assert.Contains("\"Play your first match in charge +20 CEO points\"", shown);
        Assert.Contains("\"Take charge of the club +10 CEO points\"", shown);
        Assert.DoesNotContain("Complete your first season", shown);
        shown = run.Do("call ObjectivesController.showAll", "show");
        Assert.Contains("\"Play your first match in charge (0/1) +20 CEO points\"", shown);
        Assert.Contains("\"Draw a crowd of 8,000 to a match (", shown);
    }

    /// <summary>A group's steps are reached by its value, several at once; a single objective by its value or by completing it; the alert names each once.</summary>
    [Theory]
    [InlineData("drawToAMatch", 3500, false, 40, "Draw a crowd of 3,000 to a match")]
    [InlineData("hireManager", 0, true, 20, "Hire a football manager")]
    [InlineData("hireManager", 0, false, 0, null)]
    public void ObjectivesAreAchievedByTheirValue(string name, float value, bool complete, float points, string line)
    {
        GameRun run = GameRun.OnDashboard();
        // Closing it keeps the first objective's lines out of the text read below, so only the
        // alert raised by this call is checked.
        run.Do("call FullPageAlertViewWithContent.onClose");    // the first objective's alert
        // The total is the 10 already held from taking charge plus what this call awards;
        // hireManager at value 0 awards its 20 only when marked complete.
        Player.updateObjective(name, value, true, complete);
        Assert.Equal(10 + points, run.Progress.player.levelProgress.ceoPoints);
        string shown = run.Show();
        if (line == null)
        {
            Assert.DoesNotContain("Objectives Achieved", shown);
            return;
        }
        // Assert.Single fails if the line appears twice, which checks that the alert names each
        // objective once.
        Assert.Single(shown.Split('\n'), l => l.Contains("\"" + line + "\""));
        Assert.DoesNotContain("Draw a crowd of 2,000", shown);
    }

    [Theory]
    [InlineData(59, 0, 40000)]
    [InlineData(60, 1, 46000)]
    [InlineData(140, 2, 52000)]
    public void CeoPointsRaiseTheLevelAndTheSalary(float points, int level, int salary)
    {
        GameRun run = GameRun.OnDashboard();
        run.Progress.player.levelProgress.ceoPoints = points;
        // 59 points stay at level 0 on 40000, 60 reach level 1 on 46000 and 140 reach level 2 on
        // 52000; the Level Up alert shows exactly when the level rises above 0.
        Player.updateLevelData();
        Assert.Equal((level, salary), (run.Progress.player.level, run.Progress.player.annualSalary));
        Assert.Equal(level > 0, run.Show().Contains("Level Up!"));
    }

    /// <summary>With no free hours, an action offers the out-of-time alert from level 1 (before it, time is not counted).</summary>
    [Theory]
    [InlineData(1, "continueBtn", true)]
    [InlineData(1, "closeBtn", false)]
    [InlineData(0, null, true)]
    public void AnActionWithoutFreeHoursOffersToMakeTime(int level, string button, bool bought)
    {
        GameRun run = GameRun.OnDashboard();
        CEOPlayer player = run.Progress.player;
        player.level = level;
        player.bankBalance = 2000;
        run.Do(Profile);
        // 48 increases move exercise from 24 to 72 and use every free hour, so the property's
        // hours can come only from cutting time.
        Do(run, "call ProfileController.onExerciseAllocationIncrease", 48);
        Assert.Equal(0, Player.calculateAvailableWorkTime());
        run.Do("click actionButton", "click spaceAvailablePrefab(Clone)", "toggle newPropertySpacesPrefab(Clone) on", "click confirmBtn");
        // At level 0 no Out of Time alert appears and the purchase goes through without the hours
        // being checked.
        if (button != null)
        {
            string shown = run.Show();
            Assert.Contains("titleText: \"Out of Time\"", shown);
            Assert.Contains("continueBtnText: \"Make Time\"", shown);
            run.Do("click " + button);
        }
        Dictionary<string, float> time = player.levelProgress.timeAllocation;
        Assert.Equal(bought, player.properties.Count == 1);
        // A bought property books 6 worked hours; at level 1 Make Time takes them from exercise
        // and social (112 to 106), at level 0 nothing is cut, and sleep stays at 56 either way.
        Assert.Equal(bought ? 6 : 0, time["workedHours"]);
        Assert.Equal(level == 1 && bought ? 106 : 112, time["exercise"] + time["social"]);
        Assert.Equal(56, time["sleep"]);
    }

    /// <summary>Making time cuts social when exercise is short, both in proportion when each is, and sleep when both are spent.</summary>
    [Theory]
    [InlineData(0, 10, 56, 4, 0, 8, 56)]
    [InlineData(3, 3, 56, 0, 0, 0, 56)]
    [InlineData(0, 0, 56, 0, 0, 0, 50)]
    public void MakingTimeCutsExerciseSocialOrSleep(float exercise, float social, float sleep, float free, float expectedExercise, float expectedSocial, float expectedSleep)
    {
        GameRun run = AtLevelOne();
        // workedHours fills the rest of the week's 168 hours, so exactly the free value is left
        // unallocated.
        run.Progress.player.levelProgress.timeAllocation = new Dictionary<string, float>
            { ["exercise"] = exercise, ["social"] = social, ["sleep"] = sleep, ["workedHours"] = 168 - exercise - social - sleep - free };
        // Asks for 6 hours: with 4 free and no exercise, the missing 2 come from social (10 to 8);
        // with 3 and 3 and none free, each gives 3; with both at 0 and none free, sleep goes from
        // 56 to 50.
        Player.canPlayerCompleteAction(null, 6, 0, null, false, true);
        Dictionary<string, float> time = run.Progress.player.levelProgress.timeAllocation;
        Assert.Equal((expectedExercise, expectedSocial, expectedSleep), (time["exercise"], time["social"], time["sleep"]));
    }
}
