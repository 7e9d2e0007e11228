/*
 * These tests walk the first tutorial group by clicking the tutorial Continue button and doing
 * each screen's required action, such as confirming a price, adding a facility or reading every
 * message. Message reads the current tutorial text from the screen dump. Progress is checked
 * through tutorialGroup and tutorialRoutes. Later tests check that the next group waits for player
 * level 1, that a profile button stays locked until its level, and that the tab bar, Back and a
 * long press move between screens.
 */
using Xunit;

/// <summary>The tutorial, locked components and moving between screens.</summary>
public class TutorialTests
{
    const string Continue = "click TutorialContinueButton(Clone)";

    /// <summary>A match week as the Dashboard's Next runs it, through to Accounts Continue.</summary>
    static void PlayWeek(GameRun run) => run.Do("call DashBoardController.goToNextMatch", "call MatchScreenController.onContinue",
        "call MatchScreenController.skipGamePlayToEnd", "wait 5", "call MatchScreenController.continueToFixtures",
        "call FixturesController.onNextWeek", "call LeagueScreenController.onNextWeek", "call AccountsController.OnNextScene");

    /// <summary>
    /// The dump is split at the tutorial message: element 1 is everything after it, and the third
    /// line of that part, index 2, holds the text. Trim removes the indentation and any carriage
    /// return.
    /// </summary>
    static string Message(GameRun run) => run.Show().Split("TutorialMessage(Clone)")[1].Split('\n')[2].Trim();

    [Fact]
    public void TheFirstObjectivesAlertStartsTheTutorialWhoseContinueTakesTheGroupToTheDashboard()
    {
        GameRun run = GameRun.OnDashboard();
        Assert.Contains("Take charge of the club", run.Show());
        // Closing the first objectives alert starts the tutorial.
        run.Do("click buttonNext");
        string shown = run.Show();
        Assert.Contains("== Dashboard — Welcome", shown);
        Assert.Contains("Subtitle: \"Riverside Town\"", shown);
        Assert.Contains("Text: \"Welcome to Riverside Town, Alex!", Message(run));
        Assert.Contains("availableBalancePanel: button (disabled)", shown);
        Assert.DoesNotContain("nextMatchPanel", shown);

        run.Do(Continue);
        Assert.Contains("== SetTicketPrice — Ticket Prices", run.Show());
        Assert.Contains("no Button named", run.Do(Continue));    // Continue shows once the price is confirmed
        // A price of 20 is confirmed and the confirmation alert is closed.
        run.Do("slide slider 20", "click ConfirmButton", "click continueBtn");
        Assert.Contains("Well done.", Message(run));
        // After a 2-second wait, the Catering slider is set to 7 and confirmed the same way.
        run.Do(Continue, "wait 2", "slide slider 7", "click ConfirmButton", "click continueBtn");
        Assert.Contains("== Catering — Food and Drink", run.Show());
        Assert.Contains("Good. Cheap food", Message(run));    // each screen moves on to its own second text
        run.Do(Continue);
        Assert.Contains("merchandiseStore: toggle on (disabled)", run.Show());
        run.Do("click spaceAvailablePrefab(Clone)", "toggle newFacilitySpacesPrefab(Clone) on", "click confirmBtn", Continue);
        Assert.Contains("== Inbox — Messages", run.Show());
        Assert.DoesNotContain("TutorialContinueButton", run.Show());    // until every message is read
        while (run.Show().Contains("InboxMessagePrefab(Clone)")) run.Do("click InboxMessagePrefab(Clone)", "click Back");
        run.Do(Continue);
        Assert.Contains("== FanBase — Fan Chat", run.Show());
        run.Do(Continue);

        shown = run.Show();
        Assert.Contains("== Dashboard — Riverside Town", shown);
        Assert.DoesNotContain("TutorialMessage", shown);
        Assert.DoesNotContain("Back: button; LongPress", shown);
        // The first group is finished: group 1 is current, route 0 is marked shown and route 1 is
        // not.
        Assert.Equal(1, run.Progress.tutorialGroup);
        Assert.True(run.Progress.tutorialRoutes[0].shown);
        Assert.False(run.Progress.tutorialRoutes[1].shown);
    }

    [Fact]
    public void TheNextGroupWaitsForItsLevelAndItsProfileScreensSimulateAndThenUndoIllHealth()
    {
        GameRun run = GameRun.OnDashboard();
        run.Progress.tutorialRoutes[0].shown = true;
        run.Progress.tutorialGroup = 1;
        var navigation = GameRun.Service<INavigationService>();
        // At level 0, continuing leaves the dashboard as it is, because the group waits for its
        // level.
        navigation.continueTutorial();
        Assert.Contains("== Dashboard — Riverside Town", run.Do("wait 0.1", "show"));

        run.Progress.player.level = 1;
        navigation.continueTutorial();
        Assert.Contains("== Dashboard — Your Time", run.Do("wait 0.1", "show"));
        Assert.Contains("== UserProfile — Your Week", run.Do(Continue, "show"));
        string shown = run.Do(Continue, "show");
        Assert.Contains("== UserProfile — Look After Yourself", shown);
        Assert.Contains("hospitalAndCounselling", shown);
        // The profile screens show hospital and counselling and a health of 10 as a simulation.
        Assert.Contains("healthSlider: slider 10 [0..100]", shown);

        run.Do(Continue);
        Assert.Equal("Dashboard", run.Scene);
        LevelProgress progress = run.Progress.player.levelProgress;
        // Leaving the tutorial clears the hospital and counselling flags and restores exercise and
        // social health to 60.
        Assert.False(progress.isHospitalised || progress.isInCounselling);
        Assert.Equal(new[] { 60f, 60f }, new[] { progress.health["exercise"], progress.health["social"] });
        Assert.Equal(2, run.Progress.tutorialGroup);
    }

    [Theory]
    [InlineData(0, "Dashboard")]
    [InlineData(1, "UserProfile")]
    public void TheDashboardsProfileButtonIsLockedWithItsDescriptionUntilItsLevel(int level, string scene)
    {
        GameRun run = GameRun.OnDashboard();
        run.Progress.player.level = level;
        string shown = run.Do("call NavigationController.goToSceneWithTabAndProfile Dashboard", "show");
        // At level 0 the button is disabled with its lock text, and clicking it stays on the
        // Dashboard; at level 1 it opens UserProfile.
        Assert.Equal(level == 0, shown.Contains("profileButton: button (disabled)"));
        Assert.Equal(level == 0, shown.Contains("lockDescriptionText: \"Reach level 2 to plan your week\""));
        run.Do("click profileButton");
        Assert.Equal(scene, run.Scene);
    }

    [Fact]
    public void TheNavBarTabBarBackAndLongPressMoveBetweenScreens()
    {
        GameRun first = GameRun.OnDashboard();
        // A new GameRun on the saved directory loads the game, so the dashboard is reached by Load
        // Game and not by the new-game route.
        var run = new GameRun(first.DataDir);
        run.Do("call SplashScreenController.onLoadGame");
        string shown = run.Show();
        Assert.Contains("Title: \"Riverside Town\"", shown);
        Assert.DoesNotContain("Back: button; LongPress", shown);    // the Dashboard is the route root
        // Carriage returns are removed so the badge's newline and indentation match the expected
        // text of two new messages.
        Assert.Contains("HasNewMessage\n            Text: \"2\"", shown.Replace("\r", ""));
        Assert.Contains("fanSentimentImage: colour #" + GameRun.Service<IFanService>().getFanSentimentColor(), shown);

        run.Progress.player.level = 1;
        // Setting a ticket price as a level-1 player costs 2 work hours.
        run.Do("call NavigationController.goToSceneWithProfile Finances", "click ticketPriceMenuItem", "slide slider 20", "click ConfirmButton", "click continueBtn");
        shown = run.Show();
        Assert.Contains("== SetTicketPrice — Set Ticket Price", shown);
        Assert.Contains("Back: button; LongPress", shown);
        Assert.Contains("Work: fill 0.96", shown);    // 2 of the week's 48 work hours spent
        Assert.Contains("ActivityAmount: \"-2\"", shown);

        run.Do("click Profile");
        Assert.Equal("UserProfile", run.Scene);
        run.Do("click Back");
        // Back returns to the screen the Profile tab was opened from.
        Assert.Equal("SetTicketPrice", run.Scene);
        run.Do("call LongPressEventTrigger.OnPointerDown", "wait 0.5", "call LongPressEventTrigger.OnPointerUp", "wait 1");
        Assert.Equal("SetTicketPrice", run.Scene);    // let go too early
        // Holding Back for 1.5 seconds goes to the Dashboard, while the 0.5-second press above did
        // not.
        run.Do("call LongPressEventTrigger.OnPointerDown", "wait 1.5");
        Assert.Equal("Dashboard", run.Scene);
    }
}
