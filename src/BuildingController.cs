/*
 * Drives the stadium screen: Start fetches services, sets the title, fills in the stadium name,
 * capacity and cost labels, and renders the stadium view. Each stand can be picked either on the
 * stadium view or on a separate select toggle. Both controls share one handler per stand, which
 * syncs the pair and rebuilds the stand data sheet. The sheet's manage action stores the chosen
 * stand on the facilities service and moves forward to the stand management scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingController : MonoBehaviour
{
	// Services
	private IGameService gameService;
	private IFinanceService financeService;
	private INavigationService navigationService;
	private IFacilitiesService facilitiesService;
	private IPlayerService playerService;

	// UI attributes
	public Text stadiumName;
	public Text stadiumCapacity;
	public Text weeklyFixedCost;
	public Text costPerMember;
	public Toggle northStandSelectToggle;
	public Toggle southStandSelectToggle;
	public Toggle westStandSelectToggle;
	public Toggle eastStandSelectToggle;
	public StadiumView stadiumView;
	public GameObject standContainer;
	public StandView standPrefab;

	/**
	 * Called before first frame
	 **/
	private void Start()
	{
		this.gameService = ServiceFactory.getInstance<IGameService> ();
		this.navigationService = ServiceFactory.getInstance<INavigationService> ();
		this.financeService = ServiceFactory.getInstance<IFinanceService>();
		this.facilitiesService = ServiceFactory.getInstance<IFacilitiesService>();
		this.playerService = ServiceFactory.getInstance<IPlayerService>();
		this.setTitle ();

		this.DisplayData();
	}

	private void setTitle()
	{
		this.navigationService.title = "Stadium";
	}

	/**
	 * Select the north stand on both toggles and show its data sheet
	 **/
	private void northStandActivation (bool isOn)
	{
		// Only the switch-on event acts. Listeners are removed before setting isOn on both
		// toggles, because setting isOn raises onValueChanged and would re-enter this handler;
		// they are attached again once the sheet is shown.
		if (isOn) {
			this.clearAllStandListeners ();
			this.stadiumView.northStand.isOn = true;
			this.northStandSelectToggle.isOn = true;
			this.showStand (StandType.North);
			this.attachAllStandListeners ();
		}
	}

	private void southStandActivation (bool isOn)
	{
		// Same pattern as northStandActivation, for the south stand.
		if (isOn) {
			this.clearAllStandListeners ();
			this.stadiumView.southStand.isOn = true;
			this.southStandSelectToggle.isOn = true;
			this.showStand (StandType.South);
			this.attachAllStandListeners ();
		}
	}

	private void eastStandActivation (bool isOn)
	{
		// Same pattern, for the east stand.
		if (isOn) {
			this.clearAllStandListeners ();
			this.stadiumView.eastStand.isOn = true;
			this.eastStandSelectToggle.isOn = true;
			this.showStand (StandType.East);
			this.attachAllStandListeners ();
		}
	}

	private void westStandActivation (bool isOn)
	{
		// Same pattern, for the west stand.
		if (isOn) {
			this.clearAllStandListeners ();
			this.stadiumView.westStand.isOn = true;
			this.westStandSelectToggle.isOn = true;
			this.showStand (StandType.West);
			this.attachAllStandListeners ();
		}
	}

	/**
	 * Generate stand data sheet
	 **/
	private void showStand(StandType type)
	{
		// Only one sheet is shown at a time: the previous one is destroyed before the new one is
		// built.
		GameObjectUtils.DestroyAllChildren(this.standContainer);
		StandView view = Instantiate (this.standPrefab);
		// The stand of the requested type in the club's stadium; its level selects the next-level
		// data passed to render.
		Stand stand = this.gameService.progress.club.stadium.stands.Find(x => x.type == type);

		// Add manage listener
		view.Manage += () => onClickManageStand(type);
		// The manage lambda captures type, so the sheet's manage action opens management for the
		// stand it displays.
		view.render (stand, this.facilitiesService.getStandNextLevelData (type, stand.level));
		// Passing false keeps the prefab's local layout instead of preserving its world position.
		view.transform.SetParent (this.standContainer.transform, false);
	}

	/**
	 * Remove all current listeners
	 **/
	private void clearAllStandListeners()
	{
		// All eight toggles are cleared so the activation handlers can set isOn without triggering
		// one another.
		this.stadiumView.northStand.onValueChanged.RemoveAllListeners ();
		this.stadiumView.southStand.onValueChanged.RemoveAllListeners ();
		this.stadiumView.eastStand.onValueChanged.RemoveAllListeners ();
		this.stadiumView.westStand.onValueChanged.RemoveAllListeners ();
		this.northStandSelectToggle.onValueChanged.RemoveAllListeners ();
		this.southStandSelectToggle.onValueChanged.RemoveAllListeners ();
		this.westStandSelectToggle.onValueChanged.RemoveAllListeners ();
		this.eastStandSelectToggle.onValueChanged.RemoveAllListeners ();
	}

	/**
	 * Add stand toggle listeners
	 **/
	private void attachAllStandListeners()
	{
		// The stadium toggle and the select toggle for the same stand call the same handler, so
		// either control selects that stand.
		this.stadiumView.northStand.onValueChanged.AddListener (this.northStandActivation);
		this.stadiumView.southStand.onValueChanged.AddListener (this.southStandActivation);
		this.stadiumView.eastStand.onValueChanged.AddListener (this.eastStandActivation);
		this.stadiumView.westStand.onValueChanged.AddListener (this.westStandActivation);

		this.northStandSelectToggle.onValueChanged.AddListener (this.northStandActivation);
		this.southStandSelectToggle.onValueChanged.AddListener (this.southStandActivation);
		this.westStandSelectToggle.onValueChanged.AddListener (this.westStandActivation);
		this.eastStandSelectToggle.onValueChanged.AddListener (this.eastStandActivation);
	}

	// Shows all relevant data based on the game progress
	private void DisplayData()
	{
		this.stadiumName.text = gameService.progress.club.stadium.Name;
		this.stadiumCapacity.text = this.facilitiesService.getStadiumCapacity().ToString();

		var fixtures = gameService.progress.club.seasons[gameService.progress.club.season_id].fixtures;
		Fixture currentFixture = fixtures.Find(x => x.weekNumber == gameService.progress.club.week && (x.awayTeam_id == gameService.progress.club.team_id || x.homeTeam_id == gameService.progress.club.team_id));

		// The per-crowd-member cost is formatted through convertWithDecimal, with 2 among its
		// arguments.
		this.costPerMember.text = CurrencyUtils.convertWithDecimal(this.financeService.getStadiumCostPerCrowdMember(), false, 2, false);
		// The fixed weekly cost is shown only when the club has a fixture in the current week;
		// otherwise the label reads N/A.
		if(currentFixture != null) {
			this.weeklyFixedCost.text = CurrencyUtils.convertDefault(this.financeService.calculateStadiumOperatingCostFixed(false));
		} else {
			this.weeklyFixedCost.text = "N/A";
		}

		// Stadium now manages all stands
		this.stadiumView.renderStadium (gameService.progress.club.stadium);
		// Listeners are attached before the default selection below, so turning the north select
		// toggle on runs northStandActivation and shows that stand's sheet.
		this.attachAllStandListeners ();

		// Set default by displaying view
		this.northStandSelectToggle.isOn = true;
	}

	/**
	 * Handle managing selection
	 **/
	private void onClickManageStand(StandType type)
	{
		// The chosen stand is stored on the shared facilities service before the route change to
		// the management scene.
		this.facilitiesService.activeStand = gameService.progress.club.stadium.stands.Find (x => x.type == type);
		this.navigationService.provideForwardRouteToScene ("StandManagement", false, true);
	}
}
