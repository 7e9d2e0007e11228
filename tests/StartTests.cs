/*
 * These tests cover the start of a game: creating a club from typed details, rejecting bad
 * details, autosave and loading from a GameRun's DataDir, and sign-in and photo picking. Sign-in
 * and photo picking are steered by the environment variables PLAY_GAMES_USER and
 * IMAGE_PICKER_FILE. Tests that set a variable clear it in finally, because environment variables
 * are shared by the whole process. The last tests follow the shield choice and the introduction
 * story to Welcome, or to RejectedJobOffer and back to Splash.
 */
using System;
using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewGameIsCreatedFromTheTypedDetailsAndOpensShieldSelection()
    {
        // A new game stops at shield selection with a progress already built: the team entry named
        // after the club, fixtures, stands, departments and three leagues.
        GameRun run = GameRun.NewGame();
        Assert.Equal("ShieldSelection", run.Scene);
        GameProgress progress = run.Progress;
        Assert.Equal("Riverside Town", progress.club.Name);
        Assert.Equal("Alex", progress.player.FirstName);
        Assert.Equal("Riverside Town", progress.club.seasons[0].leagueData.teamData[progress.club.team_id].name);
        Assert.NotEmpty(progress.club.seasons[0].fixtures);
        Assert.NotEmpty(progress.club.stadium.stands);
        Assert.NotEmpty(progress.club.departments);
        Assert.Equal(3, progress.club.leagues.Count);
    }

    [Theory]
    [InlineData("")]
    [InlineData("A club name of more than twenty letters")]
    public void MissingOrTooLongDetailsShowTheAlertAndMakeNoGame(string club)
    {
        GameRun run = GameRun.NewGame(club: club);
        Assert.Equal("EnterDetails", run.Scene);
        // Both an empty club name and one longer than twenty letters leave the player on
        // EnterDetails, and no progress is created.
        Assert.Null(run.Progress);
        Assert.Contains("Required or Incorrect Fields", run.Show());
    }

    [Fact]
    public void AutosaveKeepsTheGameAndLoadGameOpensItsDashboard()
    {
        GameRun first = GameRun.OnDashboard();
        // Reaching the dashboard is enough to autosave main.data into the run's data directory.
        Assert.True(File.Exists(Path.Combine(first.DataDir, "main.data")));
        var again = new GameRun(first.DataDir);
        Assert.Contains("loadGamePanel", again.Show());
        // A new GameRun on the same directory has loaded the progress before Load Game is pressed.
        Assert.Equal("Riverside Town", again.Progress.club.Name);
        again.Do("call SplashScreenController.onLoadGame");
        Assert.Equal("Dashboard", again.Scene);
        Assert.Contains("— Riverside Town", again.Show());
        Assert.Equal("Alex", again.Progress.player.FirstName);
    }

    [Fact]
    public void ABrokenSaveOffersNoLoadGame()
    {
        var run = new GameRun();
        Assert.DoesNotContain("loadGamePanel", run.Show());
        // A file that cannot be read as a save is treated like having no save, so no load panel
        // appears.
        File.WriteAllText(Path.Combine(run.DataDir, "main.data"), "not a save");
        Assert.DoesNotContain("loadGamePanel", new GameRun(run.DataDir).Show());
    }

    [Theory]
    [InlineData("Sam Carter", "onContinueButton: button; \"Continue\"", "input \"Carter\"")]
    [InlineData(null, "Login Error", "input \"\"")]
    public void SignInChangesTheButtonsAndFillsTheNameOrShowsTheLoginError(string user, string shown, string lastName)
    {
        Environment.SetEnvironmentVariable("PLAY_GAMES_USER", user);
        try
        {
            var run = new GameRun();
            string splash = run.Do("call SplashScreenController.onGPGSLogin", "show");
            // Sign-out only appears when a user is signed in.
            Assert.Equal(user != null, splash.Contains("Google Play Sign out"));
            string gpgs = run.Do("call SplashScreenController.onContinue", "call GPGSController.onGPGSLogin", "show");
            Assert.Contains(shown, gpgs);
            Assert.Equal(user == null, gpgs.Contains("gpgsButton"));
            run.Do("call GPGSController.onContinue");
            Assert.Equal("WhoIsViability", run.Scene);
            // A signed-in user's surname is filled into the last-name input; without a user the
            // input is empty.
            Assert.Contains("lastNameInput: " + lastName, run.Do("call NavigationController.goToScene EnterDetails", "show"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("PLAY_GAMES_USER", null);
        }
    }

    [Fact]
    public void ThePickedPhotoBecomesTheProfilePhoto()
    {
        // The picker is pointed at a shield image copied beside the test binaries, and the full
        // path is what the profile stores.
        string photo = Path.Combine(AppContext.BaseDirectory, "Resources", "Shields", "red.png");
        Environment.SetEnvironmentVariable("IMAGE_PICKER_FILE", photo);
        try
        {
            var run = new GameRun();
            run.Do("call SplashScreenController.onContinue", "call GPGSController.onContinue", "call NavigationController.goToScene EnterDetails",
                "call EnterDetailsScreenView.onAddProfilePhoto");
            Assert.Contains("profilePhoto: image", run.Show());
            run.Do("type firstNameInput Alex", "type lastNameInput Morgan", "type clubNameInput Riverside", "call EnterDetailsScreenView.onContinue");
            Assert.Equal(photo, run.Progress.player.imageFileName);
        }
        finally
        {
            Environment.SetEnvironmentVariable("IMAGE_PICKER_FILE", null);
        }
    }

    [Fact]
    public void TheChosenShieldIsStoredAndTheStoryLeadsToWelcome()
    {
        GameRun run = GameRun.NewGame();
        run.Do("click shieldItemPrefab(Clone)#2");
        GameProgress progress = run.Progress;
        // The shield item marked #2 stores the Shields/claret asset on our team's entry.
        Assert.Equal("Shields/claret", progress.club.seasons[0].leagueData.teamData[progress.club.team_id].shieldImageAsset);
        string intro = run.Show();
        Assert.Contains("== Introduction — Scandal at Riverside Town!", intro);
        Assert.Contains("The board of Riverside Town", intro);
        run.Do("call IntroControler.onContinue");
        Assert.Equal("Welcome", run.Scene);
    }

    [Fact]
    public void DecliningTheJobEndsOnRejectedJobOfferWhoseContinueReturnsToTheStart()
    {
        GameRun run = GameRun.NewGame();
        // The rejected-offer scene is reached by direct navigation, and its Continue leads back to
        // the splash screen.
        run.Do("click shieldItemPrefab(Clone)", "call IntroControler.onContinue", "call NavigationController.goToScene RejectedJobOffer");
        Assert.Contains("== RejectedJobOffer — Game Over", run.Show());
        run.Do("call RejectedJobOfferController.onContinue");
        Assert.Equal("Splash", run.Scene);
    }
}
