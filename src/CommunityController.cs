/*
 * Drives the community screen, which shows one concern at a time: health, safety or happiness.
 * Each toggle handler clears the headline and initiatives containers. It then renders the
 * concern's summary (progress slider, newspaper headline, funding level) and its initiative
 * section, and records the active concern in three flags. Those flags steer later actions. Adding
 * an initiative offers static initiatives of the active concern that the club doesn't own yet. A
 * confirmed purchase passes the energy check and rebuilds the whole screen, while a filled hire
 * position rebuilds only the initiative section. Start shows health first.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;

public class CommunityController : MonoBehaviour, IController
{
    private IGameService gameService;
    private IPlayerService playerService;
    private IFinanceService financeService;
    private INavigationService navigationService;
    private IFacilitiesService facilitiesService;
    private IStaticDataService staticDataService;
    private ICommunityService communityService;
    private IPersonnelService personnelService;

    public GameObject headlineContainer;
    public GameObject initiativesContainer;
    public InitiativeSpacesView initiativeSpacesPrefab;

    /// <summary>
    /// At most one of these is true once a toggle has turned on. Turning a toggle off clears the
    /// screen but leaves the flags as they were.
    /// </summary>
    bool healthOn,safetyOn,happinessOn;

    public void initialiseServices()
    {
        gameService = ServiceFactory.getInstance<IGameService>();
        navigationService = ServiceFactory.getInstance<INavigationService>();
        financeService = ServiceFactory.getInstance<IFinanceService>();
        playerService = ServiceFactory.getInstance<IPlayerService>();
        staticDataService = ServiceFactory.getInstance<IStaticDataService>();
        communityService = ServiceFactory.getInstance<ICommunityService>();
        personnelService = ServiceFactory.getInstance<IPersonnelService>();
    }

    public void initialisePrivateVariables()
    {
        ;
    }

    public void setTitle()
    {
        navigationService.title = staticDataService.content["titleCommunityController"];
    }

    // Use this for initialization
    void Start()
    {
        initialiseServices();
        setTitle();

        // Health is the default concern and is rendered without waiting for a toggle event.
        healthIsOn(true);
    }

    private void reRenderConcernSpaces(CommunityConcern concern)
    {
        GameObjectUtils.DestroyAllChildren(initiativesContainer);
        // The concern is looked up again by name in the club's list, so current data is rendered.
        // Only the initiatives container is cleared; the summary stays.
        renderConcernSpaces(gameService.progress.club.communityConcerns.Find(x => x.name.Equals(concern.name)) );
    }

    private void renderConcernSpaces(CommunityConcern concern)
    {

        // Builds a Section resource whose header shows the concern name in the current culture's
        // title case plus Initiatives; for example, health becomes Health Initiatives. Its
        // Accordion child later receives the spaces view.
        GameObject section = (GameObject)Instantiate(Resources.Load("Section"));
        var sectionHeader = section.transform.FindChild("SectionHeader");
        var headerText = sectionHeader.FindChild("Text").GetComponent<Text>();
        headerText.text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(concern.name) + " Initiatives";
        GameObject sectionAccordion = section.transform.FindChild("Accordion").gameObject;

        section.transform.SetParent(initiativesContainer.transform, false);

        var comInits = gameService.progress.club.communityInitiatives.Where(x => x.type.Equals(concern.name)).ToList(); //sorts initiatives into given concern as custom initiatives are in the same list (club.comInits) and need filtering

        // Go through pending initiative purchases and set when they become available
        InitiativeSpacesView initiativeSpacesObject = Instantiate(initiativeSpacesPrefab);
        gameService.progress.futureEvents
            .Where(x => x.incidentEvent == "initiativePurchase" && !x.actioned)
            .All(x =>
            {
                // Each pending initiativePurchase event's value is an initiative id. Only ids
                // found among this concern's static initiatives get availableInWeeks; events for
                // other concerns find nothing and are skipped.
                var initiative = communityService.getInitiatives().FindAll(y => y.type.Equals(concern.name)).ToList().Find(y => y.id == ((FutureValueEvent)x).value);
                if (initiative != null)
                {
                    // Weeks remaining count 52 per season. For example, week 4 of season 3 seen in
                    // week 48 of season 2 gives 4 - 48 + 52 = 8.
                    initiative.availableInWeeks = x.incidentWeek - gameService.progress.club.week + (x.incidentSeason - gameService.progress.club.season_id) * 52;
                }
                return true;
            });

        // Each club initiative of this concern fills a space: initiativeSpaces 3 with 1 owned
        // leaves 2 empty.
        var spacesAvailable = concern.initiativeSpaces - comInits.Count();

        var initiatives = gameService.progress.club.communityInitiatives;

        initiatives = initiatives.Where(x => x.type.Equals(concern.name)).ToList();

        initiativeSpacesObject.Hire += delegate(List<Initiative> hireInitiatives, int id)
        {
            onClosedPositionClicked(hireInitiatives, id);
        };

        initiativeSpacesObject.RenderInitiatives(initiatives, spacesAvailable);

        initiativeSpacesObject.transform.SetParent(sectionAccordion.transform, false);
        // Click is bound to onAddInitiative directly, which reads the concern flags rather than a
        // captured concern.
        initiativeSpacesObject.Click += onAddInitiative;


    }

    /* Opens the hire dialog for an initiative position and reloads when it is filled */
    public void onClosedPositionClicked(List<Initiative> initiatives, int id)
    {      
        // Here id is a zero-based index into initiatives. Once the position is filled, only the
        // initiative section of the active concern is redrawn.
        personnelService.openHireDialog(initiatives[id].position, delegate
        {
            positionFilled();
        });
    }

    private void positionFilled()
    {
        // The first true flag decides which concern is redrawn; with none set, nothing is
        // rendered.
        if (healthOn)
        {
            reRenderConcernSpaces(gameService.progress.club.communityConcerns.Find(x => x.name.Equals("health")));
        }
        else if (safetyOn)
        {
            reRenderConcernSpaces(gameService.progress.club.communityConcerns.Find(x => x.name.Equals("safety")));
        }
        else if (happinessOn)
        {
            reRenderConcernSpaces(gameService.progress.club.communityConcerns.Find(x => x.name.Equals("happiness")));
        }
    }

    private void renderCommunitySummary(CommunityConcern concern)
    {
        communityService.noInitiativeSpacesLeft();
        // Summary parts are parented in turn, so the container shows the progress slider, then the
        // headline, then the funding level.
        ModularProgressSliderView initiativeProgress = Instantiate(Resources.Load<ModularProgressSliderView>("Prefabs/InitiativeProgress"));
        initiativeProgress.fill(concern.progressPoints);
        initiativeProgress.transform.SetParent(headlineContainer.transform, false);

        var newspaperHeadlinePrefab = Resources.Load<HeadlineView>("Prefabs/NewspaperHeadline");
        var parent = headlineContainer.transform;
        HeadlineView headlineView = Instantiate(newspaperHeadlinePrefab);
        headlineView.transform.SetParent(parent, false);

        string fundingLevel = string.Empty;
        //get headline according to concern
        var headline = communityService.getHeadline(concern);
        // Every TeamName occurrence in the headline text is replaced by the club's name.
        var headlineText = headline.text.Replace("TeamName", gameService.progress.club.Name);
        headlineView.headlineTextLabel = headlineText;

        headlineView.headlineImageSprite = headline.image;

        fundingLevel = concern.fundingLevel;

        var fundingViewPrefab = Resources.Load<GameObject>("Prefabs/FundingLevel");
        GameObject fundingView = Instantiate(fundingViewPrefab);
        Text fundingValueLabel = fundingView.transform.FindChild("Right").FindChild("FundingValue").GetComponent<Text>();
        fundingValueLabel.text = fundingLevel;
        fundingView.transform.SetParent(headlineContainer.transform, false);
    }

    /* Filter the headlines and customInitiatives based on the community concern 
    toggle has been flicked to. These fall under health/safety/happiness heading */
    public void healthIsOn(bool isOn)
    {
        // Both containers are cleared even when isOn is false, so a toggle turning off leaves the
        // area empty until another one turns on.
        GameObjectUtils.DestroyAllChildren(headlineContainer);
        GameObjectUtils.DestroyAllChildren(initiativesContainer);
        if (isOn)
        {
            renderCommunitySummary(gameService.progress.club.communityConcerns.Find(x => x.name.Equals("health")));
            renderConcernSpaces(gameService.progress.club.communityConcerns.Find(x => x.name.Equals("health")));
            healthOn = true;
            safetyOn = false;
            happinessOn = false;
        }
    }

    public void safetyIsOn(bool isOn)
    {
        // Works like healthIsOn, for the safety concern.
        GameObjectUtils.DestroyAllChildren(headlineContainer);
        GameObjectUtils.DestroyAllChildren(initiativesContainer);
        if (isOn)
        {
            renderCommunitySummary(gameService.progress.club.communityConcerns.Find(x => x.name.Equals("safety")));
            renderConcernSpaces(gameService.progress.club.communityConcerns.Find(x => x.name.Equals("safety")));
            healthOn = false;
            safetyOn = true;
            happinessOn = false;
        }
    }

    public void happinessIsOn(bool isOn)
    {
        // Works like healthIsOn, for the happiness concern.
        GameObjectUtils.DestroyAllChildren(headlineContainer);
        GameObjectUtils.DestroyAllChildren(initiativesContainer);
        if (isOn)
        {
            renderCommunitySummary(gameService.progress.club.communityConcerns.Find(x => x.name.Equals("happiness")));
            renderConcernSpaces(gameService.progress.club.communityConcerns.Find(x => x.name.Equals("happiness")));
            healthOn = false;
            safetyOn = false;
            happinessOn = true;
        }
    }

    /* Handler to deliver expected initiatives according to Community Concern
     where it goes list of initiatives one from static that match current initiative category
     remove the ones that are available and passing the list plus the Initiative Purchase Handler
     onInitiativePurchase handler*/
    private void onAddInitiative()
    {
        List<Initiative> initiatives = new List<Initiative>();
        if (healthOn)
        {
            initiatives = communityService.getInitiatives().FindAll(y => y.type.Equals("health")).ToList();
        }
        else if (safetyOn)
        {
            initiatives = communityService.getInitiatives().FindAll(y => y.type.Equals("safety")).ToList();
        }
        else if (happinessOn)
        {
            initiatives = communityService.getInitiatives().FindAll(y => y.type.Equals("happiness")).ToList();
        }

        // Static initiatives whose id the club already owns are dropped. If the list is then
        // empty, including when no flag is set, the no-more-options alert shows instead of the
        // purchase alert.
        initiatives.RemoveAll(x => gameService.progress.club.communityInitiatives.Any(y => x.id == y.id));

        if (initiatives.Count > 0)
        {
            AlertUtils.DisplayInitiativePurchaseAlert(initiatives, onInitiativePurchase);                        
        }
        else
        {
            AlertUtils.DisplayNoMoreInitiativeOptions();
        }            
    }

    /* re-renders initiative view after new or custom is added */
    private void rerenderView()
    {
        // Calling the active concern's handler with true clears and rebuilds both the summary and
        // the initiatives, unlike positionFilled, which rebuilds only initiatives.
        if(healthOn)
        {
            healthIsOn(healthOn);
        }
        else if(safetyOn)
        {
            safetyIsOn(safetyOn);
        }
        else if (happinessOn)
        {
            happinessIsOn(happinessOn);
        }
    }
    /* facilitate purchase/ "hiring" of initiative
       for the community concern currently shown,
       if the player has the energy for it, then re-renders the view */
    private void onInitiativePurchase(List<Initiative> initiatives, int initiativeNum)
    {
        var purchasedInitiative = initiatives[initiativeNum];
        var valueSettings = financeService.valueSettings;

        // The energy cost is initiativeBuildEnergyCost rounded to an int, and the money cost is 0.
        // The delegate repeats this call unchanged. The purchase and the rebuild happen only when
        // the check returns true.
        if (playerService.canPlayerCompleteAction(null, Mathf.RoundToInt(valueSettings["initiativeBuildEnergyCost"]), 0,
            delegate { onInitiativePurchase(initiatives, initiativeNum); }))
        {

            communityService.requestInitiativePurchase(purchasedInitiative);
            rerenderView();
        }
    }
}
