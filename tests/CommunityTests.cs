/*
 * Plays the community side of a game through GameRun commands and the community service. The
 * Facilities screen's Community item opens once the Community Manager post is filled, and each
 * concern (health, safety) shows its own headline, funding level and initiative spaces. Starting
 * an initiative in a space costs CEO hours and creates a post to staff. Helpers build the starting
 * states: a first week played, the manager post taken by the CEO, or an initiative bought straight
 * through ICommunityService with the manager and staff set as fields. Weekly effects are read from
 * the club's concerns and fanBaseSize, after PlayWeek or a direct initiativeEffects call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Community: the three concerns, starting initiatives, staffing them and their weekly effects.</summary>
public class CommunityTests
{
    const string Facilities = "call NavigationController.goToSceneWithProfile Facilities", CommunityButton = "click communityMenuItem";

    /// <summary>A match week as the Dashboard's Next runs it, through to Accounts Continue.</summary>
    static void PlayWeek(GameRun run) => run.Do("call NavigationController.goToSceneWithTabAndProfile Dashboard",
        "call DashBoardController.goToNextMatch", "call MatchScreenController.onContinue",
        "call MatchScreenController.skipGamePlayToEnd", "wait 5", "call MatchScreenController.continueToFixtures",
        "call FixturesController.onNextWeek", "call LeagueScreenController.onNextWeek", "call AccountsController.OnNextScene");

    /// <summary>
    /// List.Find gives null when no concern has the name, so a wrong name surfaces as a
    /// NullReferenceException in the caller.
    /// </summary>
    static CommunityConcern Concern(GameRun run, string name) => run.Progress.club.communityConcerns.Find(c => c.name == name);

    /// <summary>The first week brings the board's message opening the Community Manager post; the CEO takes the post on Personnel.</summary>
    static GameRun WithCommunityManager() => HireCommunityManager(FirstWeekPlayed());

    static GameRun FirstWeekPlayed()
    {
        GameRun run = GameRun.OnDashboard();
        PlayWeek(run);
        return run;
    }

    static GameRun HireCommunityManager(GameRun run)
    {
        run.Do("call NavigationController.goToSceneWithProfile Personnel");
        // The Community Manager's place among every AvailablePositionView under the scene roots is
        // shifted by one to match the #n numbering that the click command takes.
        int post = Array.FindIndex(Engine.Roots.SelectMany(r => r.GetComponentsInChildren<AvailablePositionView>()).ToArray(), p => p.title == "Community Manager") + 1;
        run.Do("click employButton#" + post, "click doItMyselfButton", "click continueBtn");
        return run;
    }

    /// <summary>An initiative bought as the screen buys it (the concern's service list), with the Community Manager post open and filled or not.</summary>
    static GameRun WithInitiative(float id, bool managerWorking, bool staffed)
    {
        GameRun run = GameRun.OnDashboard();
        // The broadcast opens the Community Manager post at once, without playing the week whose
        // board message would open it.
        Messenger.Broadcast("openCommunityManagerPosition");
        var community = GameRun.Service<ICommunityService>();
        Initiative initiative = community.getInitiatives().Find(i => i.id == id);
        community.requestInitiativePurchase(initiative);
        // Filling the Community department's first position makes the manager count as working,
        // and filling the newest initiative's post staffs it; each employee gets skill 50 and an
        // empty training list.
        if (managerWorking) run.Progress.club.departments.Find(d => d.name == "Community").positions[0].employee = new EmployeeCV { skillLevel = 50, training = new List<Training>() };
        if (staffed) run.Progress.club.communityInitiatives.Last().position.employee = new EmployeeCV { skillLevel = 50, training = new List<Training>() };
        return run;
    }

    [Fact]
    public void TheCommunityScreenOpensOnceACommunityManagerIsInPostAndShowsEachConcern()
    {
        GameRun run = FirstWeekPlayed();
        run.Do(Facilities);
        Assert.Contains("communityMenuItem: button (disabled)", run.Show());
        // Before anyone holds the manager post, the Community item renders disabled and a click on
        // it is refused as not interactable.
        Assert.Contains("not interactable", run.Do(CommunityButton));

        HireCommunityManager(run).Do(Facilities, CommunityButton);
        string health = run.Show();
        Assert.Equal("Community", run.Scene);
        Assert.Contains("slider: slider 10 [0..100]", health);
        Assert.Contains("headlineText: \"Doctors worry about fitness in the streets around Riverside Town\"", health);
        Assert.Contains("FundingValue: \"Inadequate\"", health);
        Assert.Contains("Text: \"Health Initiatives\"", health);
        Assert.Equal(2, health.Split("spaceAvailablePrefab(Clone): button").Length - 1);

        // The safety toggle swaps the panel to the safety concern and turns the health toggle off.
        run.Do("toggle safetyToggle on");
        string safety = run.Show();
        Assert.Contains("headlineText: \"Crime on the rise around the Riverside Town ground\"", safety);
        Assert.Contains("Text: \"Safety Initiatives\"", safety);
        Assert.DoesNotContain("Health Initiatives", safety);
        Assert.Contains("healthToggle: toggle off", safety);
    }

    [Fact]
    public void AnInitiativeStartedInAnEmptySpaceTakesTimeAndCreatesItsPost()
    {
        GameRun run = WithCommunityManager();
        // An empty space offers four health initiatives, each staffed by a Health Officer.
        run.Do(Facilities, CommunityButton, "click spaceAvailablePrefab(Clone)");
        string offer = run.Show();
        Assert.Contains("titleText: \"Start an Initiative\"", offer);
        Assert.Equal(4, offer.Split("staffText: \"Health Officer\"").Length - 1);
        float hours = run.Progress.player.levelProgress.timeAllocation["workedHours"];

        // The second offer, Healthy Match Day Menu, takes 4 worked hours and leaves its post
        // vacant, so the closed panel for hiring shows and one of the two spaces stays empty.
        run.Do("toggle newInitiativePrefab(Clone)#2 on", "click confirmBtn");

        Assert.Equal(hours + 4, run.Progress.player.levelProgress.timeAllocation["workedHours"]);
        Assert.Equal("Healthy Match Day Menu", run.Progress.club.communityInitiatives.Single().initiativeName);
        string screen = run.Show();
        Assert.Contains("titleText: \"New Job Created\"", screen);
        Assert.Contains("initiaiveName: \"Healthy Match Day Menu\"", screen);
        Assert.Contains("staffName: \"Position Vacant\"", screen);
        Assert.Contains("closedPanel: button", screen);
        Assert.Single(screen.Split('\n'), l => l.Contains("spaceAvailablePrefab(Clone)"));
    }

    [Theory]
    [InlineData(3f, true, false)]
    [InlineData(1f, false, true)]
    public void ASecondInitiativeSharesThePostUnderTheStaffLimitElseNeedsAnAdditionalJob(float limit, bool shared, bool additionalJobAlert)
    {
        GameRun run = WithCommunityManager();
        // The static communityStaffLimit decides whether the second initiative reuses the first's
        // post: with 3 both hold the very same Position object, and with 1 the Additional Job
        // Needed alert appears instead.
        GameRun.Service<IStaticDataService>().values["communityStaffLimit"] = limit;
        run.Do(Facilities, CommunityButton, "click spaceAvailablePrefab(Clone)", "toggle newInitiativePrefab(Clone)#1 on", "click confirmBtn", "click closeBtn",
            "click spaceAvailablePrefab(Clone)", "toggle newInitiativePrefab(Clone)#1 on", "click confirmBtn");

        List<Initiative> owned = run.Progress.club.communityInitiatives;
        Assert.Equal(2, owned.Count);
        Assert.Equal(shared, ReferenceEquals(owned[0].position, owned[1].position));
        Assert.Equal(additionalJobAlert, run.Show().Contains("Additional Job Needed"));
    }

    [Fact]
    public void AnEmptySpaceWithEveryInitiativeOwnedShowsNoMoreOptions()
    {
        GameRun run = WithCommunityManager();
        // Every health initiative is added as owned and the spaces are raised to 5, so the empty
        // space has nothing left to offer.
        run.Progress.club.communityInitiatives.AddRange(GameRun.Service<ICommunityService>().getInitiatives().Where(i => i.type == "health"));
        Concern(run, "health").initiativeSpaces = 5;
        run.Do(Facilities, CommunityButton, "click spaceAvailablePrefab(Clone)");

        string screen = run.Show();
        Assert.Contains("titleText: \"No More Initiatives\"", screen);
        Assert.DoesNotContain("Start an Initiative", screen);
    }

    [Fact]
    public void AClosedInitiativeIsStaffedThroughTheHireDialogAndRaisesItsConcernWeekly()
    {
        GameRun run = WithCommunityManager();
        // The vacant post is reached through closedPanel, which opens the Hire Personnel dialog.
        run.Do(Facilities, CommunityButton, "click spaceAvailablePrefab(Clone)", "toggle newInitiativePrefab(Clone)#2 on", "click confirmBtn", "click closeBtn",
            "click closedPanel");
        Assert.Contains("Title: \"Hire Personnel\"", run.Show());

        run.Do("click hireButton#1", "click continueBtn", "wait 1");

        Position post = run.Progress.club.communityInitiatives.Single().position;
        Assert.NotNull(post.employee);
        string staffed = run.Show();
        Assert.Contains("staffName: \"" + post.employee.FirstName + " " + post.employee.LastName + "\"", staffed);
        Assert.DoesNotContain("closedPanel", staffed);

        PlayWeek(run);
        run.Do(Facilities, CommunityButton);
        string week = run.Show();
        Assert.Contains("FundingValue: \"Great\"", week);
        // After a staffed week, health rises above 10, while safety, which has no initiative, ends
        // at 9.
        Assert.True(Concern(run, "health").progressPoints > 10);
        Assert.Equal(9, Concern(run, "safety").progressPoints);
    }

    [Theory]
    [InlineData(2f, true, true, 30, "Great", 10200)]
    [InlineData(1f, true, true, 10, "Adequate", 10190)]
    [InlineData(2f, false, true, 9, "Inadequate", 9990)]
    [InlineData(2f, true, false, 9, "Inadequate", 9990)]
    public void OnlyStaffedManagedInitiativesMoveTheConcernAndTheFanBase(float id, bool managerWorking, bool staffed, int progress, string funding, int fans)
    {
        GameRun run = WithInitiative(id, managerWorking, staffed);
        run.Progress.club.fanBaseSize = 10000;

        // Runs one concern's weekly step directly: initiative 2 with a working manager and staff
        // lifts health to 30, Great, and fans from 10000 to 10200; initiative 1 gives 10, Adequate
        // and 10190; with the manager or the staff missing, the rows give 9, Inadequate and 9990.
        GameRun.Service<ICommunityService>().initiativeEffects(Concern(run, "health"));

        Assert.Equal(progress, Concern(run, "health").progressPoints);
        Assert.Equal(funding, Concern(run, "health").fundingLevel);
        Assert.Equal(fans, run.Progress.club.fanBaseSize);
    }
}
