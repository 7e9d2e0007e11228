/*
 * Most tests open the Personnel scene, click through the hire dialog, and check both the screen
 * dump and the club state. That state covers the post's employee, the default week's
 * availableFunds and oneOffExpenses, and the player's worked hours. Cv finds the 1-based place of
 * a matching CV view for the "hireButton#n" command. Employee walks the same Engine.Roots view
 * order to map that place back to the static EmployeeCV by full name. Hire chains the two helpers
 * to fill the first vacancy and closes the alert afterwards.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Personnel: the staff roster, the hire dialog, firing, training and the CV lists.</summary>
public class PersonnelTests
{
    static GameRun OnPersonnel()
    {
        GameRun run = GameRun.OnDashboard();
        run.Do("call NavigationController.goToSceneWithProfile Personnel");
        return run;
    }

    /// <summary>
    /// Titles are searched across every department and the first match wins.
    /// </summary>
    static Position Post(GameRun run, string title) => run.Progress.club.departments.SelectMany(d => d.positions).First(p => p.title == title);

    /// <summary>
    /// This is the season's default week stats, where hiring, firing and training charges are taken
    /// from availableFunds.
    /// </summary>
    static Finances Week(GameRun run) => run.Progress.club.seasons[run.Progress.club.season_id].defaultWeekStats;

    /// <summary>The place (1 = first) of the first CV on show that matches, for "click hireButton#n".</summary>
    static int Cv(Func<CVView, bool> match) =>
        Array.FindIndex(Engine.Roots.SelectMany(r => r.GetComponentsInChildren<CVView>()).ToArray(), cv => match(cv)) + 1;

    /// <summary>
    /// Matching is by first and last name joined with a space, so if two static CVs share a name,
    /// the earlier one is returned.
    /// </summary>
    static EmployeeCV Employee(int n) => GameRun.Service<IPersonnelService>().getEmployeeCVsFromStatic().First(e =>
        e.FirstName + " " + e.LastName == Engine.Roots.SelectMany(r => r.GetComponentsInChildren<CVView>()).ElementAt(n - 1).nameText.text);

    /// <summary>Opens the first vacancy (the Manager's) and hires a paid or volunteer CV, confirming; gives who was hired.</summary>
    static EmployeeCV Hire(GameRun run, bool paid)
    {
        run.Do("click employButton");
        int n = Cv(cv => (cv.salaryText.text != "Volunteer") == paid);
        EmployeeCV employee = Employee(n);
        // The continue button confirms the hire, and the wait lets the full-page alert appear
        // before onClose shuts it.
        run.Do("click hireButton#" + n, "click continueBtn", "wait 1", "call FullPageAlertViewWithContent.onClose");
        return employee;
    }

    [Fact]
    public void PersonnelShowsEveryPostOfTheLeagueAndTheCVsOnOffer()
    {
        GameRun run = OnPersonnel();
        string screen = run.Show();
        Assert.Contains("== Personnel — Personnel", screen);
        // These are the ten posts of the starting league; Physiotherapist only opens higher up.
        foreach (string title in new[] { "Manager", "Team Coach", "Kit Coordinator", "Facilities Manager", "Stadium Safety Officer", "Groundskeeper", "Accountant", "Ticket Office Manager", "Marketing Officer", "Snack Bar Manager" })
            Assert.Contains("titleText: \"" + title + "\"", screen);
        Assert.DoesNotContain("Physiotherapist", screen);
        Assert.Equal(10, Regex.Matches(screen, "Position Vacant").Count);
        Assert.Contains("24 Jobseeker CVs", screen);
        Assert.Contains("10 Volunteer CVs", screen);
    }

    [Theory]
    [InlineData(true, 2f)]
    [InlineData(false, 0f)]
    public void HiringFillsThePostPaysRecruitmentAndClosesTheDialog(bool paid, float salaries)
    {
        GameRun run = OnPersonnel();
        run.Do("click employButton");
        string dialog = run.Show();
        Assert.Contains("Title: \"Hire Personnel\"", dialog);
        Assert.Contains("newCVToggle: toggle on", dialog);
        int n = Cv(cv => (cv.salaryText.text != "Volunteer") == paid);
        EmployeeCV employee = Employee(n);
        float funds = Week(run).metaData["availableFunds"];
        float hours = run.Progress.player.levelProgress.timeAllocation["workedHours"];

        run.Do("click hireButton#" + n, "click continueBtn", "wait 1");

        Assert.Same(employee, Post(run, "Manager").employee);
        // A paid hire costs twice the salary and books Recruitment Costs; a volunteer costs
        // nothing and books no such entry.
        Assert.Equal(funds - salaries * employee.salary, Week(run).metaData["availableFunds"]);
        Assert.Equal(paid, Week(run).oneOffExpenses.ContainsKey("Recruitment Costs"));
        // Both kinds of hire add 4 worked hours to the player's week.
        Assert.Equal(hours + 4, run.Progress.player.levelProgress.timeAllocation["workedHours"]);
        string screen = run.Show();
        Assert.DoesNotContain("HirePersonnel(Clone)", screen);
        Assert.Contains("Title: \"Personnel\"", screen);
        Assert.Contains("nameText: \"" + employee.FirstName + " " + employee.LastName + "\"", screen);
    }

    [Fact]
    public void PromotionUnlocksTheNextLeaguesPosts()
    {
        GameRun run = GameRun.OnDashboard();
        // The season is moved to league 1 and unlockPositions is called directly, and only then is
        // the scene opened. The result is seventeen vacancies and new posts such as
        // Physiotherapist.
        run.Progress.club.seasons[run.Progress.club.season_id].league_id = 1;
        GameRun.Service<IPersonnelService>().unlockPositions();
        string screen = run.Do("call NavigationController.goToSceneWithProfile Personnel", "show");
        Assert.Contains("titleText: \"Physiotherapist\"", screen);
        Assert.Contains("titleText: \"Academy Director\"", screen);
        Assert.DoesNotContain("Youth Coach", screen);
        Assert.Equal(17, Regex.Matches(screen, "Position Vacant").Count);
    }

    [Theory]
    [InlineData(false, 10)]
    [InlineData(true, 0)]
    public void TheHireDialogOffersTheVolunteersThePanelCountsAndJobseekersUpToTwenty(bool noFans, int volunteers)
    {
        GameRun run = OnPersonnel();
        if (noFans) run.Progress.club.fanBaseSize = 0;
        run.Do("click employButton");
        CVView[] cvs = Engine.Roots.SelectMany(r => r.GetComponentsInChildren<CVView>()).ToArray();
        // The dialog always shows 20 CVs. With fans there are 10 volunteers and 10 jobseekers, and
        // with no fan base there are no volunteers and 20 jobseekers, taken from the 24 on offer.
        Assert.Equal(20, cvs.Length);
        Assert.Equal(volunteers, cvs.Count(cv => cv.salaryText.text == "Volunteer"));
    }

    [Fact]
    public void BackClosesTheHireDialogWithoutHiring()
    {
        GameRun run = OnPersonnel();
        run.Do("click employButton", "click Back");
        Assert.Equal("Personnel", run.Scene);
        Assert.DoesNotContain("HirePersonnel(Clone)", run.Show());
        Assert.Null(Post(run, "Manager").employee);
    }

    [Fact]
    public void AnEmployeeMovesToAnotherPost()
    {
        GameRun run = OnPersonnel();
        EmployeeCV employee = Hire(run, false);
        // With the Manager post filled, the first employ button opens the Team Coach vacancy, and
        // the existing-staff toggle offers current employees with a Change Role button.
        run.Do("click employButton", "toggle existingCVToggle on");
        Assert.Contains("\"Change Role\"", run.Show());
        run.Do("click hireButton", "click continueBtn", "wait 1");
        Assert.Null(Post(run, "Manager").employee);
        Assert.Same(employee, Post(run, "Team Coach").employee);
    }

    [Theory]
    [InlineData("Manager", 30)]
    [InlineData("Facilities Manager", 0)]
    public void TheCEODoesAJobAndGivesItTheHoursOfANonMandatoryPost(string title, int hours)
    {
        GameRun run = OnPersonnel();
        // The row is the post's 1-based place in the flattened department list, used as the
        // employButton index.
        int row = run.Progress.club.departments.SelectMany(d => d.positions).ToList().FindIndex(p => p.title == title) + 1;
        run.Do("click employButton#" + row, "click doItMyselfButton");
        Assert.Contains("takes " + Post(run, title).doItYourselfHours + " hours", run.Show());
        run.Do("click continueBtn");
        Assert.Same(run.Progress.player, Post(run, title).employee);
        // Worked hours end at 30 for Manager but at 0 for Facilities Manager, even though the
        // confirmation quotes each post's doItYourselfHours.
        Assert.Equal(hours, run.Progress.player.levelProgress.timeAllocation["workedHours"]);
        // The post now shows the player's own name.
        Assert.Contains("nameText: \"Alex Morgan\"", run.Show());
    }

    [Fact]
    public void TheCEOCannotTakeAFourthJob()
    {
        GameRun run = OnPersonnel();
        // The fourth attempt reaches Facilities Manager, the fourth vacancy, and is refused with
        // Too Many Jobs.
        for (int i = 0; i < 4; i++) run.Do("click employButton", "click doItMyselfButton", "click continueBtn");
        Assert.Contains("Too Many Jobs", run.Show());
        Assert.Null(Post(run, "Facilities Manager").employee);
    }

    [Theory]
    [InlineData(true, 4f)]
    [InlineData(false, 0f)]
    public void FiringPaysSeveranceEmptiesThePostAndBarsThePersonForAYear(bool paid, float salaries)
    {
        GameRun run = OnPersonnel();
        EmployeeCV employee = Hire(run, paid);
        float funds = Week(run).metaData["availableFunds"];
        run.Do("click fireButton", "click continueBtn");
        Assert.Null(Post(run, "Manager").employee);
        // Firing a paid employee costs four times the salary; a volunteer costs nothing.
        Assert.Equal(funds - salaries * employee.salary, Week(run).metaData["availableFunds"]);
        Assert.DoesNotContain(employee, GameRun.Service<IPersonnelService>().getAvailableEmployees());
        // The fired person leaves the available pool, and a firedProbationOver event keyed by
        // their id is queued for the next season.
        Assert.Contains(run.Progress.futureEvents.OfType<FutureValueEvent>(), e => e.incidentEvent == "firedProbationOver" && e.value == employee.id && e.incidentSeason == run.Progress.club.season_id + 1);
    }

    [Fact]
    public void TheCEOLeavesAPostForNothing()
    {
        GameRun run = OnPersonnel();
        run.Do("click employButton", "click doItMyselfButton", "click continueBtn");
        float funds = Week(run).metaData["availableFunds"];
        run.Do("click fireButton", "click continueBtn");
        Assert.Null(Post(run, "Manager").employee);
        Assert.Equal(funds, Week(run).metaData["availableFunds"]);
        // The player leaves the post without any payment, and all ten posts are vacant again.
        Assert.Equal(10, Regex.Matches(run.Show(), "Position Vacant").Count);
    }

    [Fact]
    public void TrainingCostsAFeeAndRaisesTheSkillAWeekLater()
    {
        GameRun run = OnPersonnel();
        EmployeeCV employee = Hire(run, false);
        // The fee is read before training starts, since the next price may depend on training
        // already taken.
        float fee = GameRun.Service<IPersonnelService>().calculateNextTrainingPrice(employee);
        float funds = Week(run).metaData["availableFunds"];
        run.Do("click trainingButton", "click continueBtn");
        Assert.Equal(funds - fee, Week(run).metaData["availableFunds"]);
        Assert.True(employee.onTraining);
        Assert.Contains("trainingButton: button (disabled)", run.Show());

        // This chain plays one full week, from the dashboard through the match, fixtures, league
        // and accounts, so the training can end.
        run.Do("click Back", "call DashBoardController.goToNextMatch", "call MatchScreenController.onContinue", "call MatchScreenController.skipGamePlayToEnd",
            "wait 2", "call MatchScreenController.continueToFixtures", "call FixturesController.onNextWeek", "call LeagueScreenController.onNextWeek",
            "call AccountsController.OnNextScene", "wait 1");

        Assert.False(employee.onTraining);
        // Finishing the course adds a Football training entry worth 5 skill and clears onTraining.
        Assert.Contains(employee.training, t => t.department == "Football" && t.addedSkill == 5);
    }

    [Fact]
    public void NoTrainingPastASkillOfAHundred()
    {
        GameRun run = OnPersonnel();
        EmployeeCV employee = Hire(run, false);
        // A skill above 100 blocks training: no fee is taken and onTraining stays false.
        employee.skillLevel = 101;
        float funds = Week(run).metaData["availableFunds"];
        run.Do("click trainingButton", "click continueBtn");
        Assert.Equal(funds, Week(run).metaData["availableFunds"]);
        Assert.False(employee.onTraining);
    }

    [Theory]
    [InlineData("volunteerButton", "Volunteer CVs", 10)]
    [InlineData("paidEmployeeButton", "Jobseeker CVs", 22)]
    public void TheCVListsAreForReadingOnly(string button, string title, int count)
    {
        GameRun run = OnPersonnel();
        run.Do("click " + button);
        string screen = run.Show();
        Assert.Contains("Title: \"" + title + "\"", screen);
        // The read-only lists show 10 volunteer and 22 jobseeker CVs without hire or do-it-myself
        // buttons.
        Assert.Equal(count, Regex.Matches(screen, @"cvViewPrefab\(Clone\)").Count);
        Assert.DoesNotContain("hireButton", screen);
        Assert.DoesNotContain("doItMyselfButton", screen);
        run.Do("click Back");
        // Back destroys the list view rather than hiding it.
        Assert.Null(UnityEngine.Object.FindObjectOfType<HirePersonnelView>());
        Assert.Contains("== Personnel — Personnel", run.Show());
    }

    [Theory]
    [InlineData(0f, false, false, "moneyAlertTitle")]
    [InlineData(100000f, true, false, "energyAlertTitleHospital")]
    [InlineData(100000f, false, true, "energyAlertTitle")]
    public void WithoutMoneyOrTimeAnAlertShowsAndNobodyIsHired(float funds, bool hospitalised, bool noTimeLeft, string alertTitle)
    {
        GameRun run = OnPersonnel();
        // Player level 1 is set in each case so that the check that fails is the one the case
        // targets.
        run.Progress.player.level = 1;
        Week(run).metaData["availableFunds"] = funds;
        run.Progress.player.levelProgress.isHospitalised = hospitalised;
        if (noTimeLeft)
        {
            // every hour worked, no exercise or social left, and sleep at its guarded minimum
            var time = run.Progress.player.levelProgress.timeAllocation;
            time["exercise"] = time["social"] = 0;
            time["sleep"] = GameRun.Service<IStaticDataService>().values["sleepGuardedAllocation"];
            // With sleep at its guarded minimum and no exercise or social hours, setting worked
            // hours to the maximum minus sleep leaves no time for the 4 hours a hire costs.
            time["workedHours"] = run.Progress.player.levelProgress.timeAllocationMax - time["sleep"];
        }
        run.Do("click employButton");
        run.Do("click hireButton#" + Cv(cv => cv.salaryText.text != "Volunteer"), "click continueBtn");
        // The expected alert title is read from static content by key, so the test follows the
        // text data.
        Assert.Contains(GameRun.Service<IStaticDataService>().content[alertTitle], run.Show());
        Assert.Null(Post(run, "Manager").employee);
        Assert.Equal(funds, Week(run).metaData["availableFunds"]);
    }

    [Fact]
    public void AMandatoryPostThatCannotBeFilledForTimeSendsTheOutOfTimeMessage()
    {
        GameRun run = OnPersonnel();
        run.Progress.player.level = 1;
        run.Progress.player.levelProgress.isHospitalised = true;
        // The fourth employ button is the Facilities Manager vacancy. When the hospitalised player
        // cannot fill it, the post stays empty and a message with id 99999 is received.
        run.Do("click employButton#4", "click hireButton", "click continueBtn");
        Assert.Null(Post(run, "Facilities Manager").employee);
        Assert.Contains(run.Progress.player.receivedMessages, m => m.id == 99999);
    }

    [Fact]
    public void OutOfTimeTheCEOGivesUpAnActivityAndTheJobIsDone()
    {
        GameRun run = OnPersonnel();
        run.Progress.player.level = 1;
        var time = run.Progress.player.levelProgress.timeAllocation;
        // 48 free hours: the Manager's 30 and the Team Coach's 15 leave 3, and the Kit Coordinator needs 4
        run.Do("click employButton", "click doItMyselfButton", "click continueBtn", "click employButton", "click doItMyselfButton", "click continueBtn");
        // The exercise and social hours are recorded before the third job, so the hour given up
        // can be measured.
        float activities = time["exercise"] + time["social"];
        run.Do("click employButton", "click doItMyselfButton", "click continueBtn");
        Assert.Contains("Out of Time", run.Show());
        Assert.Null(Post(run, "Kit Coordinator").employee);
        run.Do("click continueBtn");
        Assert.Same(run.Progress.player, Post(run, "Kit Coordinator").employee);
        Assert.Equal(activities - 1, time["exercise"] + time["social"]);
        // The hours add up as 30 + 15 + 4 = 49: the four hours needed were one more than the three
        // left, so one activity hour was given up to cover it.
        Assert.Equal(49, time["workedHours"]);
        Assert.DoesNotContain("HirePersonnel(Clone)", run.Show());
    }
}
