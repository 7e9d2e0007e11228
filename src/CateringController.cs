/*
 * Drives the stadium catering screen. Once services are fetched from ServiceFactory and the title
 * is set, it builds one FacilitySpacesView per stadium stand. Each view lists the stand's built
 * facilities, the facilities with a pending purchase event and the empty spaces left. Three
 * toggles choose which store panel appears in customStoreViewContainer and which static facilities
 * the purchase alert offers. A confirmed purchase passes playerService's energy and price check,
 * is requested from facilitiesService, and the stand list is rebuilt; filling a closed position
 * through the hire dialog also rebuilds it. On the tutorial route the toggles are locked to the
 * current node's screen mode.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;

public class CateringController : MonoBehaviour, IController
{
    private IGameService gameService;
    private IPlayerService playerService;
    private IFinanceService financeService;
    private INavigationService navigationService;
    private IFacilitiesService facilitiesService;
    private IStaticDataService staticDataService;
    private IPersonnelService personnelService;

    public SliderWithLabelView priceSlider;
    public GameObject content;
    public FacilitySpacesView facilitySpacesPrefab;

    public Toggle cateringStore;
    public Toggle merchandiseStore;
    public Toggle allngStores;

    public GameObject customStoreViewContainer;

    public void initialiseServices()
    {
        gameService = ServiceFactory.getInstance<IGameService>();
        navigationService = ServiceFactory.getInstance<INavigationService>();
        financeService = ServiceFactory.getInstance<IFinanceService>();
        facilitiesService = ServiceFactory.getInstance<IFacilitiesService>();
        playerService = ServiceFactory.getInstance<IPlayerService>();
        staticDataService = ServiceFactory.getInstance<IStaticDataService>();
        personnelService = ServiceFactory.getInstance<IPersonnelService>();
    }

    public void initialisePrivateVariables()
    {
    }

    public void setTitle()
    {
        // The screen title is read from the static content table under the titleCateringController
        // key.
        navigationService.title = staticDataService.content["titleCateringController"];
    }

    // Use this for initialization
    void Start()
    {
        // Services must be fetched first, because setTitle and the tutorial check both read
        // navigationService and staticDataService.
        initialiseServices();
        setTitle();
        tutorialRouteVariations();
    }

    private void tutorialRouteVariations()
    {
        // On the tutorial route the node's title becomes the main title and the usual screen title
        // moves to the subtitle. Screen mode 0 forces the catering toggle on and mode 2 the
        // merchandise toggle on, and either mode locks all three toggles; other modes leave them
        // free.
        if(navigationService.isOnTutorialRoute())
        {
            navigationService.title = navigationService.getCurrentNode().Title;
            navigationService.subTitle = staticDataService.content["titleCateringController"];
            navigationService.displaySubTitle = true;
            switch(navigationService.getCurrentNode().screenMode)
            {
                case 0:
                    cateringStore.isOn = true;
                    merchandiseStore.interactable = false;
                    allngStores.interactable = false;
                    cateringStore.interactable = false;
                break;
                case 2:
                    merchandiseStore.isOn = true;
                    merchandiseStore.interactable = false;
                    allngStores.interactable = false;
                    cateringStore.interactable = false;
                break;
            }
        }

        // The stand list is built outside the tutorial or in tutorial mode 2; in mode 0 and any
        // other tutorial mode, content stays empty at start.
        if (!navigationService.isOnTutorialRoute() || navigationService.getCurrentNode().screenMode == 2)
        {
            RenderView();
        }
    }

    /* handler for the all stores toggle 
    clears the custom store panel */
    public void onAllSelected(bool isOn)
    {
        // Picking all stores shows no store panel; onAddFacility offers every facility only while
        // both store toggles are off.
        GameObjectUtils.DestroyAllChildren(customStoreViewContainer);
    }

    /* renders merch stores panel 
    uses Resources.Load to load prefab */
    private void RenderMerchandiseStore()
    {
        var merchandiseViewPrefab = Resources.Load<MerchandiseView>("Prefabs/MerchandiseView");
        var parent = customStoreViewContainer.transform;
        MerchandiseView merchandiseView = Instantiate(merchandiseViewPrefab);
        // Passing false to SetParent keeps the prefab's local layout under the container instead
        // of its world position.
        merchandiseView.transform.SetParent(parent, false);
    }

    /* renders catering stores panel
    uses Resources.Load to load prefab */
    private void RenderCateringStore()
    {
        var cateringViewPrefab = Resources.Load<CateringView>("Prefabs/CateringView");
        var parent = customStoreViewContainer.transform;
        CateringView cateringView = Instantiate(cateringViewPrefab);
        cateringView.transform.SetParent(parent, false);
    }

    /* trigger when merchandise toggle button is pressed 
    @isOn to render view or not*/
    public void onMerchandiseStoreSelected(bool isOn)
    {
        // The container is cleared whatever isOn is, so turning a toggle off empties the panel and
        // turning one on never stacks two panels.
        GameObjectUtils.DestroyAllChildren(customStoreViewContainer);
        // In tutorial mode 2 the merchandise panel is not rendered even though this toggle is on.
        if (isOn && navigationService.getCurrentNode().screenMode != 2)
        {
            RenderMerchandiseStore();
        }
    }

    /* trigger when catering toggle button is pressed 
    @isOn to render view or not*/
    public void onCateringStoreSelected(bool isOn)
    {
        GameObjectUtils.DestroyAllChildren(customStoreViewContainer);
        if (isOn)
        {
            RenderCateringStore();
        }
    }

    public void onClosedPositionClicked(List<Facility> facilities, int id)
    {        
        // Here id is treated as one-based: id 1 opens the hire dialog for facilities[0]'s manager.
        // When the dialog's callback runs, the stand list is rebuilt so the filled position shows.
        personnelService.openHireDialog(facilities[id - 1].manager, delegate
            {
                RerenderView();
            });
    }

    /* renders facilites(stores) per stand on the panel,
    adding facilities with a pending purchase event
    and the remaining empty spaces of each stand */
    private void RenderView()
    {
        // Go through stands and add facility spaces
        gameService.progress.club.stadium.stands.All(stand =>
        {
            // Enumerable.All is used as a loop: every lambda returns true, so it never stops early
            // and each stand gets its own spaces view.
            FacilitySpacesView facilitySpacesObject = Instantiate(facilitySpacesPrefab);
            facilitySpacesObject.title = stand.type.ToString() + " Stand";

            var newFacilities = new List<Facility>();

            // Check if incidents are relating to this stand
            var standEvent = "facilityPurchase" + stand.type.ToString();
            // Unactioned future events named facilityPurchase plus the stand type count as
            // purchases still pending for this stand; each event's value is the id of a static
            // facility.
            gameService.progress.futureEvents
                .Where(x => x.incidentEvent == standEvent && !x.actioned)
                .All(x =>
                {
                    var newFacility = ObjectCopier.Clone(facilitiesService.getFacilitiesFromStatic().Find(y => y.id == ((FutureValueEvent)x).value));
                    // Weeks until ready assume 52 weeks per season. An event in week 3 of season
                    // 2, seen in week 50 of season 1, gives 3 - 50 + 52 = 5.
                    newFacility.availableInWeeks = x.incidentWeek - gameService.progress.club.week + (x.incidentSeason - gameService.progress.club.season_id) * 52;
                    newFacilities.Add(newFacility);
                    return true;
                });

            // Pending purchases already take a space: with standNumber 4, one built facility and
            // one pending, 2 empty spaces are rendered.
            var spacesAvailable = stand.levelData.standNumber - stand.facilities.Count() - newFacilities.Count;

            facilitySpacesObject.Hire += delegate(List<Facility> facilities, int id)
            {
                onClosedPositionClicked(facilities, id);
            };

            // Built facilities are listed before pending ones.
            facilitySpacesObject.RenderFacilities(stand.facilities.Concat(newFacilities).ToList<Facility>(), spacesAvailable);

            facilitySpacesObject.transform.SetParent(content.transform, false);
            // The closure captures this stand, so clicking a view opens the purchase alert for
            // that stand's type.
            facilitySpacesObject.Click += delegate
            {
                onAddFacility(stand.type);
            };

            return true;
        });
    }

    /* Used to reload facilities view when new one loaded */
    private void RerenderView()
    {
        // Old stand views are removed before rendering; otherwise every rebuild would append a
        // second full set. On the tutorial route a rebuild lets the tutorial continue.
        GameObjectUtils.DestroyAllChildren(content);
        RenderView();

        if (navigationService.isOnTutorialRoute())
        {
            navigationService.allowTutorialContinue();
        }
    }

    private void onAddFacility(StandType type)
    {

        // If both toggles are off show all facilities
        if (!cateringStore.isOn && !merchandiseStore.isOn)
        {
            AlertUtils.DisplayFacilityPurchaseAlert(facilitiesService.getFacilitiesFromStatic(), onFacilityPurchase, type);
        }
        else if (cateringStore.isOn)
        {
            // Catering is checked before merchandise, so if both toggles were on, the catering
            // list would be offered.
            AlertUtils.DisplayFacilityPurchaseAlert(facilitiesService.getFacilitiesFromStatic("Catering"), onFacilityPurchase, type);
        }
        else if (merchandiseStore.isOn)
        {
            AlertUtils.DisplayFacilityPurchaseAlert(facilitiesService.getFacilitiesFromStatic("Merchandise"), onFacilityPurchase, type);
        }                    
    }

    /* Facilitates purchase of new stladium facility
    Getting call from Alert Utils 
    corresponding methods is DisplayFacilityPurchaseAlert*/
    private void onFacilityPurchase(List<Facility> facilities, int facilityNum, StandType type)
    {
        var purchasedFacility = facilities[facilityNum];
        var valueSettings = financeService.valueSettings;

        // The energy cost is the cateringBuildEnergyCost setting rounded to an int, and the money
        // cost is the facility price. The delegate repeats this same call with the same arguments.
        // The purchase, the rebuild and the consequence display happen only when the check returns
        // true.
        if (playerService.canPlayerCompleteAction(null, Mathf.RoundToInt(valueSettings["cateringBuildEnergyCost"]), purchasedFacility.price, delegate { onFacilityPurchase(facilities, facilityNum, type); }))
        {
            facilitiesService.requestFacilityPurchase(purchasedFacility, type);
            RerenderView();

            // The price goes in as a negative second argument and is shown against the club score.
            var consequences = ConsequenceUtils.displayConsequences(0, -purchasedFacility.price, 0, 0, 0, 0);
            consequences.display(ScoreSingleTon.ScoreType.Club);
        }
    }
    
    public void goToPersonnel()
    {
        navigationService.provideForwardRouteToScene("Personnel");
    }
}
