/*
 * Drives the clubrooms screen. At start it fetches its services and sets the fixed title. It then
 * places a ClubroomView with its price slider at the top of content, followed by one
 * FacilitySpacesView per stadium stand. Stand views list built facilities, pending purchases taken
 * from future events, and the empty spaces left; clicking a space offers only Clubroom facilities
 * for purchase. A confirmed purchase or a filled hire position rebuilds all of content, the
 * clubroom view included, through RerenderView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;

public class ClubroomsController : MonoBehaviour
{
    private const string title = "Clubrooms";
    private IGameService gameService;
    private IPlayerService playerService;
    private IFinanceService financeService;
    private INavigationService navigationService;
    private IPersonnelService personnelService;
    private IFacilitiesService facilitiesService;

    public GameObject content;
    public FacilitySpacesView facilitySpacesPrefab;
    public GameObject customStoreViewContainer;

    GameObject customStoreView;

    private float price, prevPrice, currentCapacity;

    void Start()
    {

        gameService = ServiceFactory.getInstance<IGameService>();
        navigationService = ServiceFactory.getInstance<INavigationService>();
        financeService = ServiceFactory.getInstance<IFinanceService>();
        facilitiesService = ServiceFactory.getInstance<IFacilitiesService>();
        playerService = ServiceFactory.getInstance<IPlayerService>();
        personnelService = ServiceFactory.getInstance<IPersonnelService>();

        navigationService.title = title;

        // The clubroom view is rendered first and pinned as first sibling, so it stays above the
        // stand views.
        RenderClubroom();
        RenderView();

    }

    private void DestroyAllChildren(GameObject content)
    {
        // Children are gathered into a list before any is destroyed, since destroying while
        // walking the transform would change the set being enumerated. DestroyImmediate removes
        // them at once, so a rebuild in the same frame starts from an empty container.
        var children = new List<GameObject>();
        foreach (Transform child in content.transform)
        {
            children.Add(child.gameObject);
        }
        children.ForEach(child => DestroyImmediate(child));
    }

    private void RenderView()
    {
        // Go through stands and add facility spaces
        gameService.progress.club.stadium.stands.All(stand =>
        {
            // Every lambda returns true, so All visits each stand and gives each one its own
            // spaces view.
            FacilitySpacesView facilitySpacesObject = Instantiate(facilitySpacesPrefab);
            facilitySpacesObject.title = stand.type.ToString() + " Stand";

            var newFacilities = new List<Facility>();

            // Check if incidents are relating to this stand
            var standEvent = "facilityPurchase" + stand.type.ToString();
            // Unactioned facilityPurchase events for this stand become pending facilities, and
            // their weeks remaining count 52 per season. For example, week 2 of next season seen
            // in week 51 gives 2 - 51 + 52 = 3.
            gameService.progress.futureEvents
                .Where(x => x.incidentEvent == standEvent && !x.actioned)
                .All(x =>
                {
                    var newFacility = ObjectCopier.Clone(facilitiesService.getFacilitiesFromStatic().Find(y => y.id == ((FutureValueEvent)x).value));
                    newFacility.availableInWeeks = x.incidentWeek - gameService.progress.club.week + (x.incidentSeason - gameService.progress.club.season_id) * 52;
                    newFacilities.Add(newFacility);
                    return true;
                });

            // Built and pending facilities both use the stand's standNumber spaces: 5 spaces, 2
            // built and 1 pending leave 2 empty.
            var spacesAvailable = stand.levelData.standNumber - stand.facilities.Count() - newFacilities.Count;

            facilitySpacesObject.Hire += delegate(List<Facility> facilities, int id)
            {
                onClosedPositionClicked(facilities, id);
            };

            facilitySpacesObject.RenderFacilities(stand.facilities.Concat(newFacilities).ToList<Facility>(), spacesAvailable);

            facilitySpacesObject.transform.SetParent(content.transform, false);
            facilitySpacesObject.Click += delegate
            {
                onAddFacility(stand.type);
            };

            return true;
        });
    }

    public void onClosedPositionClicked(List<Facility> facilities, int id)
    {
        // Here id is one-based: id 1 picks facilities[0]'s manager, and a filled position rebuilds
        // the whole screen.
        personnelService.openHireDialog(facilities[id - 1].manager, delegate
        {
            RerenderView();
        });
    }


    private void RenderClubroom()
    {
        var clubroomPrefab = Resources.Load<ClubroomView>("Prefabs/ClubroomView");
        var clubroomView = Instantiate(clubroomPrefab);
        // The slider starts at the clubroomPrice entry of the current season's default week stats.
        clubroomView.sliderWithLabel.slider.value = gameService.progress.club.seasons[gameService.progress.club.season_id].defaultWeekStats.metaData["clubroomPrice"];
        clubroomView.transform.SetParent(content.transform, false);
        clubroomView.transform.SetAsFirstSibling(); //put clubroom as top view
    }

    // Used to reload facilities view when new one loaded
    private void RerenderView()
    {
        // Both containers are cleared before the clubroom and stands are rebuilt. On the tutorial
        // route the step is then released.
        DestroyAllChildren(customStoreViewContainer);
        DestroyAllChildren(content);
        RenderClubroom();
        RenderView();

        if (navigationService.isOnTutorialRoute())
        {
            navigationService.allowTutorialContinue();
        }
    }

    private void onAddFacility(StandType type)
    {
        // Only static facilities in the Clubroom group are offered, whatever the stand type.
        AlertUtils.DisplayFacilityPurchaseAlert(facilitiesService.getFacilitiesFromStatic("Clubroom"), onFacilityPurchase, type);
    }

    private void onFacilityPurchase(List<Facility> facilities, int facilityNum, StandType type)
    {

        var purchasedFacility = facilities[facilityNum];
        var valueSettings = financeService.valueSettings;

        // The energy cost comes from the cateringBuildEnergyCost setting and the money cost from
        // the facility price. Nothing is bought unless the check passes, and the delegate repeats
        // this call unchanged.
        if (playerService.canPlayerCompleteAction(null, Mathf.RoundToInt(valueSettings["cateringBuildEnergyCost"]), purchasedFacility.price, delegate { onFacilityPurchase(facilities, facilityNum, type); }))
        {

            facilitiesService.requestFacilityPurchase(purchasedFacility, type);
            RerenderView();

            var consequences = ConsequenceUtils.displayConsequences(0, -purchasedFacility.price, 0, 0, 0, 0);
            consequences.display(ScoreSingleTon.ScoreType.Club);
        }
    }

}
