using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A game run as a person runs it: booted through play/'s host, driven by its commands. Each run
/// gets its own data folder; the statics of the last run (the Messenger's listeners) are cleared, as
/// a new start of the program would.
/// </summary>
public class GameRun
{
    public readonly string DataDir = Path.Combine(Path.GetTempPath(), "ceo-tests-" + Guid.NewGuid().ToString("N"));

    public GameRun(string dataDir = null)
    {
        if (dataDir != null) DataDir = dataDir;
        Directory.CreateDirectory(DataDir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        ((IDictionary)typeof(Messenger).GetField("eventTable", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        Host.Boot();
    }

    /// <summary>Runs the commands, one a line, and gives back what they print.</summary>
    public string Do(params string[] commands)
    {
        var output = new StringWriter();
        foreach (string command in commands) Host.Execute(command, output);
        return output.ToString();
    }

    public string Show() => Do("show");

    public string Scene => Application.loadedLevelName;

    /// <summary>A new game made as a person makes it (Splash, GPGS, WhoIsViability, EnterDetails), with the first shield taken.</summary>
    public static GameRun NewGame(string first = "Alex", string last = "Morgan", string club = "Riverside Town") => new GameRun().NewCareer(first, last, club);

    /// <summary>The same from the Splash of this run.</summary>
    public GameRun NewCareer(string first = "Alex", string last = "Morgan", string club = "Riverside Town")
    {
        Do("call SplashScreenController.onContinue", "call GPGSController.onContinue",
            "call NavigationController.goToScene EnterDetails",
            "type firstNameInput " + first, "type lastNameInput " + last, "type clubNameInput " + club,
            "call EnterDetailsScreenView.onContinue");
        return this;
    }

    /// <summary>A new game taken on to the Dashboard (shield, Introduction, Welcome).</summary>
    public static GameRun OnDashboard()
    {
        GameRun run = NewGame();
        run.Do("click shieldItemPrefab(Clone)", "call IntroControler.onContinue", "call NavigationController.goToSceneWithTabAndProfile Dashboard");
        return run;
    }

    public static T Service<T>() => ServiceFactory.getInstance<T>();

    public GameProgress Progress => Service<IGameService>().progress;
}
