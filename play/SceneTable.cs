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
            var back = new GameObject("Back");
            back.AddComponent<Button>();
            back.AddComponent<LongPressEventTrigger>();
            back.transform.SetParent(navBar.transform, false);
            // the profile icon: the CEO's photo and the week's work bar; the activity indicator shows when an action takes hours
            var profile = new GameObject("Profile");
            profile.AddComponent<Button>();
            profile.transform.SetParent(navBar.transform.Find("ProfileContainer"), false);
            profile.transform.Find("TimeBg/Work").gameObject.AddComponent<Image>();
            profile.transform.Find("ActivityIndicator").gameObject.SetActive(false);
        };
        // the Messages tab's unread badge shows once there are unread messages
        Engine.Prefabs["TabBar"] = tabBar => tabBar.transform.Find("TabBarHorizontalLayout/Messages/Image/HasNewMessage").gameObject.SetActive(false);
        // the tutorial's Continue shows when the screen allows it (allowTutorialContinue)
        Engine.Prefabs["Prefabs/TutorialContinueButton"] = button => button.SetActive(false);
        Engine.SceneContents.Clear();
        Engine.SceneContents["Introduction"] = scene =>
            Text(scene, "Welcome Text", "The board of {0} has been rocked by scandal: the last CEO is gone, the club is in debt and the fans are restless. The board wants you to take charge.");
        // the job offer: accepting goes on to the Dashboard, declining to RejectedJobOffer (NavigationController's routes)
        Engine.SceneContents["Welcome"] = scene =>
            Text(scene, "Offer Text", "The board offers you the post of CEO. Accept to take charge of the club, or decline the offer.");
        Engine.SceneContents["Dashboard"] = scene =>
        {
            Transform form = scene.transform.Find("form");
            // the form guide sits in its own panel, which a tutorial Dashboard removes
            var formGuide = new GameObject("Form Guide");
            formGuide.transform.SetParent(scene.transform, false);
            form.SetParent(formGuide.transform, false);
            for (int i = 1; i <= 11; i++)
            {
                var result = new GameObject("Result" + i);
                result.AddComponent<Image>();
                result.transform.SetParent(form, false);
                Text(result, "Text", "");
            }
            // the next-match and off-season panels hold the texts the controller fills (so each hides with its panel;
            // the off-season one starts hidden), the financial summary its four figures
            var dashboard = scene.GetComponent<DashBoardController>();
            Transform panel = new GameObject("Canvas").transform.Find("DashBoardScreenPanel");
            Transform nextMatch = Panel(dashboard.nextMatchPanel, panel, "Next Match", dashboard.homeTeamName, dashboard.awayTeamName);
            foreach (string name in new[] { "UserName", "ClubName", "Week", "Position" }) Text(nextMatch.gameObject, name, "");
            Text(nextMatch.gameObject, "Match Type", "{0} match in the {1}");
            Panel(dashboard.offSeasonWeekPanel, panel, "Off Season", dashboard.weekTitle, dashboard.leaguePosition, dashboard.weeksLeftToGo);
            dashboard.weeksLeftToGo.text = "{0} weeks until the new season";
            dashboard.offSeasonWeekPanel.SetActive(false);
            foreach (string name in new[] { "CoreExpensesFigure", "CoreRevenueFigure" }) panel.Find("Financial Summary/" + name);
            // the CEO's profile button, locked until the level of the LockedComponents data
            var profileButton = new GameObject("profileButton");
            profileButton.transform.SetParent(scene.transform, false);
            profileButton.AddComponent<Button>().onClick.AddListener(scene.GetComponent<DashBoardController>().onShowProfile);
            Lock(profileButton, "UserProfile", "Reach level 2 to plan your week");
        };
        Engine.Prefabs["Prefabs/NewFacilitySpaces"] = spaces => spaces.AddComponent<FacilitySpacesView>().titleText = spaces.AddComponent<Text>();
        // the On Field menu items open the screens that have a controller (training and transfer budget have none)
        Engine.SceneContents["OnField"] = scene =>
        {
            foreach (var (item, target) in new[] { ("squadMenuItem", "Squad"), ("wagesMenuItem", "SquadWages") })
                scene.transform.Find(item).gameObject.AddComponent<Button>().onClick.AddListener(() => scene.GetComponent<NavigationController>().goToSceneWithProfile(target));
        };
        // the finance menu items open the finance screens
        Engine.SceneContents["Finances"] = scene =>
        {
            foreach (var (item, target) in new[] { ("accountsMenuItem", "Accounts"), ("ticketPriceMenuItem", "SetTicketPrice"), ("loanMenuItem", "Loan"), ("sponsorshipMenuItem", "Sponsorship") })
                scene.transform.Find(item).gameObject.AddComponent<Button>().onClick.AddListener(() => scene.GetComponent<NavigationController>().goToSceneWithProfile(target));
        };
        // the health sliders and the CEO level bar are set up for 0-100; the To Do toggle lists the objectives to do
        Engine.SceneContents["UserProfile"] = scene =>
        {
            var profile = scene.GetComponent<ProfileController>();
            foreach (var slider in new[] { profile.socialSlider, profile.healthSlider, profile.sleepSlider }) slider.maxValue = 100;
            // the hospital and counselling notes sit in their panel
            foreach (var note in new[] { profile.hospital, profile.counselling }) note.transform.SetParent(profile.hospitalAndCounselling.transform, false);
        };
        Engine.SceneContents["Objectives"] = scene =>
        {
            var objectives = scene.GetComponent<ObjectivesController>();
            objectives.ceoPointsObject.GetComponent<CEOPointsView>().progressBarObject.maxValue = 100;
            objectives.defaultToggle.onValueChanged.AddListener(on => { if (on) objectives.showToDo(); });
        };
        // the facilities menu items open the facility screens
        Engine.SceneContents["Facilities"] = scene =>
        {
            foreach (var (item, target) in new[] { ("stadiumMenuItem", "Stadium"), ("cateringMenuItem", "Catering"), ("clubroomsMenuItem", "Clubrooms"), ("communityMenuItem", "Community") })
                scene.transform.Find(item).gameObject.AddComponent<Button>().onClick.AddListener(() => scene.GetComponent<NavigationController>().goToSceneWithProfile(target));
            Lock(scene.transform.Find("communityMenuItem").gameObject, "communityLock", "Hire a Community Manager to start community initiatives");
        };
        // the concern toggles are one group, health on as the screen starts, each calling its handler
        Engine.SceneContents["Community"] = scene =>
        {
            var community = scene.GetComponent<CommunityController>();
            var group = scene.AddComponent<ToggleGroup>();
            foreach (var (name, handler) in new (string, UnityEngine.Events.UnityAction<bool>)[] { ("healthToggle", community.healthIsOn), ("safetyToggle", community.safetyIsOn), ("happinessToggle", community.happinessIsOn) })
            {
                var toggle = scene.transform.Find(name).gameObject.AddComponent<Toggle>();
                toggle.isOn = name == "healthToggle";
                toggle.group = group;
                toggle.onValueChanged.AddListener(handler);
            }
        };
        // the stand select list is one toggle group, as the stadium plan is
        Engine.SceneContents["Stadium"] = scene =>
        {
            var stadium = scene.GetComponent<BuildingController>();
            var group = scene.AddComponent<ToggleGroup>();
            foreach (var toggle in new[] { stadium.northStandSelectToggle, stadium.southStandSelectToggle, stadium.eastStandSelectToggle, stadium.westStandSelectToggle }) toggle.group = group;
        };
        // the store toggles are one group, each calling its handler
        Engine.SceneContents["Catering"] = scene =>
        {
            var catering = scene.GetComponent<CateringController>();
            var group = scene.AddComponent<ToggleGroup>();
            foreach (var toggle in new[] { catering.cateringStore, catering.merchandiseStore, catering.allngStores }) toggle.group = group;
            catering.cateringStore.onValueChanged.AddListener(catering.onCateringStoreSelected);
            catering.merchandiseStore.onValueChanged.AddListener(catering.onMerchandiseStoreSelected);
            catering.allngStores.onValueChanged.AddListener(catering.onAllSelected);
        };
        Engine.Serialized.Clear();
        // the full-page alert's Next and Back call the alert's onNext and onBack
        Engine.Serialized[typeof(FullPageAlertViewWithContent)] = c =>
        {
            var alert = (FullPageAlertViewWithContent)c;
            (alert.buttonNext = c.transform.Find("buttonNext").gameObject.AddComponent<Button>()).onClick.AddListener(alert.onNext);
            (alert.buttonBack = c.transform.Find("buttonBack").gameObject.AddComponent<Button>()).onClick.AddListener(alert.onBack);
        };
        // prefabs that the loan and sponsorship screens copy (no blank ones in the scene); a sponsor area's header is its first child
        Engine.Serialized[typeof(LoanController)] = c => ((LoanController)c).sliderWithLabel = Resources.Load<SliderWithLabelView>("Prefabs/SliderWithLabel");
        Engine.Serialized[typeof(SponsorshipController)] = c => ((SponsorshipController)c).componentWithHeader = Resources.Load<FacilitySpacesView>("Prefabs/ComponentWithHeader");
        // a sponsor row's Negotiate button carries the negotiations lock, so every copy of the row is locked outside the off-season
        Engine.Serialized[typeof(SponsorShipItemView)] = c =>
            Lock((((SponsorShipItemView)c).negotiationButton = c.transform.Find("negotiationButton").gameObject.AddComponent<Button>()).gameObject, "negotiationsLock", "Sponsors negotiate in the off-season");
        // the wage screen's sliderWithLabel holds the prefab until Start puts the copy there (no blank one in the scene)
        Engine.Serialized[typeof(SquadWageController)] = c =>
            ((SquadWageController)c).sliderWithLabel = ((SquadWageController)c).sliderWithLabelPrefab = Resources.Load<SliderWithLabelView>("Prefabs/SliderWithLabel");
        // the title of a list of spaces to choose from sits beside the list: the list's children are its items only
        Engine.Serialized[typeof(InitiativeSpacesView)] = c => ((InitiativeSpacesView)c).titleText = c.gameObject.AddComponent<Text>();
        // the price sliders of the concession and clubroom screens are prefabs the views copy (no blank ones in the scene)
        Engine.Serialized[typeof(CateringController)] = c => ((CateringController)c).priceSlider = Resources.Load<SliderWithLabelView>("Prefabs/SliderWithLabel");
        Engine.Serialized[typeof(CateringView)] = c => ((CateringView)c).sliderWithLabel = Resources.Load<SliderWithLabelView>("Prefabs/SliderWithLabel");
        Engine.Serialized[typeof(ClubroomView)] = c => ((ClubroomView)c).sliderWithLabel = Resources.Load<SliderWithLabelView>("Prefabs/SliderWithLabel");
        // a facility card's closed panel shows only when the card says so; its weeks text sits on the available panel
        Engine.Serialized[typeof(FacilityView)] = c =>
        {
            var card = (FacilityView)c;
            card.closedPanel = c.transform.Find("closedPanel").gameObject;
            card.closedPanel.SetActive(false);
            card.availablePanel = c.transform.Find("availablePanel").gameObject;
            card.availableText = card.availablePanel.transform.Find("availableText").GetComponent<Text>();
        };
        // an initiative card's weeks text sits on its available panel
        Engine.Serialized[typeof(InitiativeView)] = c =>
        {
            var card = (InitiativeView)c;
            card.availablePanel = c.transform.Find("availablePanel").gameObject;
            card.availableText = card.availablePanel.transform.Find("availableText").GetComponent<Text>();
        };
        // a chat bubble's input field shows only when one of its actions takes typed text
        Engine.Serialized[typeof(MessageView)] = c =>
        {
            var input = c.transform.Find("inputField").gameObject;
            input.SetActive(false);
            ((MessageView)c).inputField = input.AddComponent<InputField>();
        };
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

    /// <summary>Makes the control locked by that key (LockedComponents level or custom lock), with its lock view.</summary>
    static void Lock(GameObject control, string key, string description)
    {
        var view = new GameObject("lockedView").AddComponent<LockedComponentView>();
        view.transform.SetParent(control.transform, false);
        Text(view.gameObject, "lockDescriptionText", "");
        view.lockDescriptionText = view.transform.Find("lockDescriptionText").GetComponent<Text>();
        view.lockDescriptionText.gameObject.SetActive(false);
        var lockedComponent = control.AddComponent<LockedComponent>();
        lockedComponent.lockKey = key;
        lockedComponent.lockDescription = description;
        lockedComponent.lockedView = view;
    }

    /// <summary>Makes a panel of the controller's a child of the screen panel, holding the given parts.</summary>
    static Transform Panel(GameObject panel, Transform screen, string name, params Component[] parts)
    {
        panel.name = name;
        panel.transform.SetParent(screen, false);
        foreach (Component part in parts) part.transform.SetParent(panel.transform, false);
        return panel.transform;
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
