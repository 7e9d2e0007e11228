/*
 * Drives a freshly booted game, started on the Dashboard, through text commands on the facilities
 * screens: navigation calls, clicks, toggles and slides. Each test then checks both the printed
 * screen dump and the saved progress model. PlayWeek walks one whole match week so that build
 * times can run out. Week reaches the running week's finances, where funds, prices and one-off
 * expenses are read and written. Stand looks a stand up by type. Tests that change funds do so
 * before navigating, so that the screens and purchase checks opened afterwards see the new value.
 */
using System.Linq;
using Xunit;

/// <summary>Facilities: the stadium and its stands, concessions, clubrooms and their staff.</summary>
public class FacilitiesTests
{
    /// <summary>
    /// The command that opens the Facilities scene; most tests send it first so they begin from the
    /// same menu.
    /// </summary>
    const string Facilities = "call NavigationController.goToSceneWithProfile Facilities";

    /// <summary>A match week as the Dashboard's Next runs it, through to Accounts Continue.</summary>
    static void PlayWeek(GameRun run) => run.Do("call NavigationController.goToSceneWithTabAndProfile Dashboard",
        "call DashBoardController.goToNextMatch", "call MatchScreenController.onContinue",
        "call MatchScreenController.skipGamePlayToEnd", "wait 5", "call MatchScreenController.continueToFixtures",
        "call FixturesController.onNextWeek", "call LeagueScreenController.onNextWeek", "call AccountsController.OnNextScene");

    /// <summary>
    /// The running week's stats of the current season (indexed by season_id), not a booked entry of
    /// weekStats; tests both set availableFunds here and read oneOffExpenses back from here.
    /// </summary>
    static Finances Week(GameRun run) => run.Progress.club.seasons[run.Progress.club.season_id].defaultWeekStats;

    /// <summary>
    /// List.Find gives null when no stand has that type, so a missing stand fails the test at the
    /// first member read.
    /// </summary>
    static Stand Stand(GameRun run, StandType type) => run.Progress.club.stadium.stands.Find(s => s.type == type);

    /// <summary>
    /// Three cases: confirming with 50,000 buys level 2 (800 seats) for 7,500; cancelling keeps
    /// level 1; confirming with 7,000, below the 7,500 cost, shows the refusal and keeps level 1.
    /// </summary>
    [Theory]
    [InlineData("confirmBtn", 50000f, 2, "Level 2: 800 seats")]
    [InlineData("cancelBtn", 50000f, 1, "Level 1: 500 seats")]
    [InlineData("confirmBtn", 7000f, 1, "titleText: \"Not Enough Money\"")]
    public void AStandChosenOnTheStadiumIsBoughtOnceConfirmed(string button, float funds, int level, string shown)
    {
        GameRun run = GameRun.OnDashboard();
        // Funds are set before the screen opens so the upgrade's affordability check sees them.
        Week(run).metaData["availableFunds"] = funds;
        run.Do(Facilities, "click stadiumMenuItem", "toggle eastStandSelectToggle on");
        Assert.Contains("\"East Stand: level 1, 500 seats\"", run.Show());
        Assert.Contains("nameText: \"East Stand\"", run.Show());
        // The stadium total (2600) is shown beside the selected stand's own 500 seats.
        Assert.Contains("stadiumCapacity: \"2600\"", run.Show());

        run.Do("click manageButton", "click upgradeButton");
        Assert.Contains("newCapacityText: \"800\"\n        costText: \"£7,500\"", run.Show());
        run.Do("click " + button);

        Assert.Equal("StandManagement", run.Scene);
        Assert.Equal(level, Stand(run, StandType.East).level);
        // Worked case: a confirmed upgrade from 50,000 leaves 50,000 - 7,500 = 42,500; otherwise
        // the funds are unchanged.
        Assert.Equal(level == 2 ? funds - 7500 : funds, Week(run).metaData["availableFunds"]);
        // The upgrade cost is booked under the key EastStandUpgrade only when the purchase went
        // through.
        Assert.Equal(level == 2, Week(run).oneOffExpenses.ContainsKey("EastStandUpgrade"));
        Assert.Contains(shown, run.Show());
    }

    [Fact]
    public void AStandAtItsTopLevelOffersNoUpgrade()
    {
        GameRun run = GameRun.OnDashboard();
        // The Stadium scene is opened directly; the assertions below read the North stand, the one
        // selected on arrival.
        run.Do("call NavigationController.goToSceneWithProfile Stadium", "click manageButton");
        // Three confirmed upgrades from the opening level and the default funds reach the top
        // level.
        for (int i = 0; i < 3; i++) run.Do("click upgradeButton", "click confirmBtn");

        Assert.Contains("\"Fully upgraded\"", run.Show());
        // Once fully upgraded, the upgrade button no longer responds and the run reports it as not
        // interactable.
        Assert.Contains("not interactable", run.Do("click upgradeButton"));
        Assert.Equal(2600, Stand(run, StandType.North).levelData.capacity);
        Assert.Equal(5, Stand(run, StandType.North).levelData.standNumber);
    }

    /// <summary>
    /// Each case picks a menu, an optional store toggle and the numbered empty-space option, and
    /// states the fee and build weeks the game should apply. In the clubroom case the toggle
    /// command is empty.
    /// </summary>
    [Theory]
    [InlineData("cateringMenuItem", "toggle cateringStore on", 2, "Pie Stand", 8000f, 3)]
    [InlineData("cateringMenuItem", "toggle merchandiseStore on", 1, "Scarf Stall", 4000f, 2)]
    [InlineData("clubroomsMenuItem", "", 1, "Clubroom", 15000f, 4)]
    public void AFacilityBuiltInAnEmptySpaceOpensClosedAfterItsBuildWeeks(string menu, string toggle, int choice, string name, float fee, int weeks)
    {
        GameRun run = GameRun.OnDashboard();
        run.Do(Facilities, "click " + menu, toggle, "click spaceAvailablePrefab(Clone)", "toggle newFacilitySpacesPrefab(Clone)#" + choice + " on", "click confirmBtn");

        // The fee is booked under the facility name followed by PurchaseNorthStand, so these
        // purchases land on the North stand.
        Assert.Equal(fee, Week(run).oneOffExpenses[name + "PurchaseNorthStand"]);
        Assert.Contains("\"" + weeks + " weeks until available.\"", run.Show());
        // Plays exactly as many match weeks as the screen promised before the facility was ready.
        for (int i = 0; i < weeks; i++) PlayWeek(run);
        run.Do(Facilities, "click " + menu);

        // The new facility is appended, so it is the last in the North stand's list, and it starts
        // with no manager.
        Facility built = Stand(run, StandType.North).facilities.Last();
        Assert.Equal(name, built.name);
        Assert.Null(built.manager.employee);
        Assert.DoesNotContain("weeks until available.", run.Show());
        // Split on closedPanel gives one more piece than there are occurrences, so this counts the
        // closed panels in the dump: two are expected.
        Assert.Equal(2, run.Show().Split("closedPanel").Length - 1);
    }

    // A staffed banquet hall is rented about one week in five at the opening clubroom price (50): 1 - 0.02 * (50 - 1000) = 20%.
    [Fact]
    public void AStaffedBanquetHallIsRentedAtItsFullChance()
    {
        GameRun run = GameRun.OnDashboard();
        var facilities = GameRun.Service<IFacilitiesService>();
        // The hall is taken from the static clubroom data, given the player as its manager and
        // added to the North stand, so it is both present and staffed.
        Facility hall = ObjectCopier.Clone(facilities.getFacilitiesFromStatic("Clubroom").Find(f => f.name == "Banquet Hall"));
        hall.manager.employee = run.Progress.player;
        Stand(run, StandType.North).facilities.Add(hall);
        // 400 independent calls; at the 20% chance that is about 80 rentals, and the range 50 to
        // 120 leaves room for random spread.
        int rented = Enumerable.Range(0, 400).Count(_ => facilities.getRentedRooms().Contains(hall));
        Assert.InRange(rented, 50, 120);
    }

    [Fact]
    public void AFacilityTheClubCannotAffordIsNotBuilt()
    {
        GameRun run = GameRun.OnDashboard();
        // Clubrooms is opened directly and option #3 is chosen with the opening funds, which do
        // not cover it.
        run.Do("call NavigationController.goToSceneWithProfile Clubrooms", "click spaceAvailablePrefab(Clone)", "toggle newFacilitySpacesPrefab(Clone)#3 on", "click confirmBtn");

        Assert.Contains("\"Not Enough Money\"", run.Show());
        // A refused purchase books no expense and schedules no facilityPurchaseNorth event, so
        // nothing completes later.
        Assert.Empty(Week(run).oneOffExpenses);
        Assert.DoesNotContain(run.Progress.futureEvents, e => e.incidentEvent == "facilityPurchaseNorth");
    }

    /// <summary>
    /// Cases: confirmed prices are stored with their fee (100 for catering and clubrooms, 0 for
    /// merchandise); a cancelled catering change keeps the stored 5 and books nothing.
    /// </summary>
    [Theory]
    [InlineData("cateringMenuItem", "toggle cateringStore on", 7, "ConfirmButton", "cateringPrice", 7f, 100f)]
    [InlineData("cateringMenuItem", "toggle cateringStore on", 7, "CancelButton", "cateringPrice", 5f, 0f)]
    [InlineData("clubroomsMenuItem", "", 40, "ConfirmButton", "clubroomPrice", 40f, 100f)]
    [InlineData("cateringMenuItem", "toggle merchandiseStore on", 25, "ConfirmButton", "merchandisePrice", 25f, 0f)]
    public void APriceSetOnItsSliderIsStoredOnceConfirmed(string menu, string toggle, int slid, string button, string key, float price, float fee)
    {
        GameRun run = GameRun.OnDashboard();
        // continueBtn closes the confirmation after Confirm or Cancel, so that the dump below
        // shows the price screen itself.
        run.Do(Facilities, "click " + menu, toggle, "slide slider " + slid, "click " + button, "click continueBtn");

        Assert.Equal(price, Week(run).metaData[key]);
        // Summing every one-off expense checks that the price change is the only cost booked.
        Assert.Equal(fee, Week(run).oneOffExpenses.Values.Sum());
        // The slider is redrawn with the stored price, in the dump's "slider value [" form.
        Assert.Contains("slider " + price + " [", run.Show());
        Assert.DoesNotContain("ConfirmButton", run.Show());
    }

    [Theory]
    [InlineData("cateringMenuItem")]
    [InlineData("clubroomsMenuItem")]
    public void AClosedFacilityOpensTheHireDialogAndIsShownStaffedOnceFilled(string menu)
    {
        GameRun run = GameRun.OnDashboard();
        // A facility without staff shows a closed panel; clicking it opens the hire dialog.
        run.Do(Facilities, "click " + menu, "click closedPanel");
        Assert.Contains("HirePersonnel(Clone)", run.Show());

        // Choosing to do it yourself staffs the facility with the CEO player.
        run.Do("click doItMyselfButton", "click continueBtn");

        // Assert.Same checks that the facility holds the player object itself, not an equal copy.
        Assert.Same(run.Progress.player, Stand(run, StandType.North).facilities[0].manager.employee);
        Assert.Contains("subtitlePrimaryText: \"Alex Morgan\"", run.Show());
        Assert.DoesNotContain("closedPanel", run.Show());
        // Only the clubrooms menu shows the clubroom view once staffed; the catering menu does
        // not.
        Assert.Equal(menu == "clubroomsMenuItem", run.Show().Contains("ClubroomView(Clone)"));
    }

    [Fact]
    public void ThePersonnelButtonOfTheConcessionsOpensPersonnel()
    {
        GameRun run = GameRun.OnDashboard();
        // The concessions controller's call moves straight to the Personnel scene.
        run.Do(Facilities, "click cateringMenuItem", "call CateringController.goToPersonnel");
        Assert.Equal("Personnel", run.Scene);
    }
}
