using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewGameIsCreatedFromTheTypedDetailsAndOpensShieldSelection()
    {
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
        Assert.Null(run.Progress);
        Assert.Contains("Required or Incorrect Fields", run.Show());
    }

    [Fact]
    public void TheLoadGamePanelShowsOnlyWhenASaveExists()
    {
        var run = new GameRun();
        Assert.DoesNotContain("loadGamePanel", run.Show());
        File.WriteAllText(Path.Combine(run.DataDir, "main.data"), "not a save");
        Assert.DoesNotContain("loadGamePanel", new GameRun(run.DataDir).Show());
    }
}
