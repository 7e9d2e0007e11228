using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene table: what the root object of each scene holds (scenes and prefabs are not written:
/// each scene is its controller, if the code has one, and the NavigationController its buttons call).
/// </summary>
public static class SceneTable
{
    public const string FirstScene = "Splash";

    public static void Fill()
    {
        FillPrefabs();
        Engine.Scenes.Clear();
        Engine.Scenes["Splash"] = new[] { typeof(ServiceFactory), typeof(SplashScreenController), typeof(NavigationController) };
        Add("GPGS", typeof(GPGSController));
        Add("WhoIsViability", null);
        Add("EnterDetails", typeof(EnterDetailsScreenView));
        Add("ShieldSelection", typeof(ShieldSelectionController));
        Add("Introduction", typeof(IntroControler));
        Add("Welcome", null);
        Add("RejectedJobOffer", typeof(RejectedJobOfferController));
        Add("Dashboard", typeof(DashBoardController));
        Add("MatchScreen", typeof(MatchScreenController));
        Add("FixturesScene", typeof(FixturesController));
        Add("LeagueTable", typeof(LeagueScreenController));
        Add("Accounts", typeof(AccountsController));
        Add("SeasonEnd", typeof(SeasonEndController));
        Add("GameOver", typeof(GameOverController));
        Add("Objectives", typeof(ObjectivesController));
        Add("UserProfile", typeof(ProfileController));
        Add("Property", typeof(PropertyController));
        Add("Inbox", typeof(InboxController));
        Add("Messages", typeof(MessagesController));
        Add("Personnel", typeof(PersonnelController));
        Add("Catering", typeof(CateringController));
        Add("Clubrooms", typeof(ClubroomsController));
        Add("Community", typeof(CommunityController));
        Add("FanBase", typeof(FanBaseController));
        Add("Finances", typeof(FinancesLandingController));
        Add("SetTicketPrice", typeof(SetTicketPriceController));
        Add("Loan", typeof(LoanController));
        Add("Sponsorship", typeof(SponsorshipController));
        Add("Negotiation", typeof(NegotiationController));
        Add("Facilities", typeof(FacilitiesLandingController));
        Add("Stadium", typeof(BuildingController));
        Add("StandManagement", typeof(StandManagementController));
        Add("OnField", typeof(OnFieldController));
        Add("Squad", typeof(SquadController));
        Add("SquadWages", typeof(SquadWageController));
        Add("Fixtures", typeof(FixturesListController));
    }

    /// <summary>What the scenes and prefabs hold that a blank placeholder does not.</summary>
    static void FillPrefabs()
    {
        Engine.Prefabs.Clear();
        Engine.Prefabs["NavBar"] = navBar =>
        {
            new GameObject("Back").AddComponent<Button>().transform.SetParent(navBar.transform, false);
            new GameObject("Profile").AddComponent<Button>().transform.SetParent(navBar.transform, false);
        };
        Engine.SceneContents.Clear();
        Engine.SceneContents["Introduction"] = scene =>
            Text(scene, "Welcome Text", "The board of {0} has been rocked by scandal: the last CEO is gone, the club is in debt and the fans are restless. The board wants you to take charge.");
        Engine.SceneContents["Dashboard"] = scene =>
        {
            Transform form = scene.transform.Find("form");
            for (int i = 1; i <= 11; i++)
            {
                var result = new GameObject("Result" + i);
                result.AddComponent<Image>();
                result.transform.SetParent(form, false);
                Text(result, "Text", "");
            }
        };
        Engine.Prefabs["Prefabs/NewFacilitySpaces"] = spaces => spaces.AddComponent<FacilitySpacesView>().titleText = spaces.AddComponent<Text>();
        Engine.Serialized.Clear();
        // the title of a list of spaces to choose from sits beside the list: the list's children are its items only
        Engine.Serialized[typeof(InitiativeSpacesView)] = c => ((InitiativeSpacesView)c).titleText = c.gameObject.AddComponent<Text>();
        Engine.Serialized[typeof(CVView)] = c => ((CVView)c).cvPointsTextList = Enumerable.Range(1, 3).Select(i =>
        {
            var point = new GameObject("Point" + i);
            point.transform.SetParent(c.transform, false);
            return point.AddComponent<Text>();
        }).ToList();
        Engine.Serialized[typeof(SetTicketPriceController)] = c =>
        {
            var controller = (SetTicketPriceController)c;
            controller.series2Data = Enumerable.Repeat(new Vector2(0f, 0f), 5).ToList();
            controller.series3Data = Enumerable.Repeat(new Vector2(0f, 0f), 5).ToList();
        };
    }

    static void Text(GameObject parent, string name, string text)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        child.AddComponent<Text>().text = text;
    }

    static void Add(string scene, Type controller)
    {
        Engine.Scenes[scene] = controller == null
            ? new[] { typeof(NavigationController) }
            : new[] { controller, typeof(NavigationController) };
    }
}
