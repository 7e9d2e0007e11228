/*
 * Start gets the four services from ServiceFactory, titles the screen after the active stand,
 * wires the upgrade button and then renders. render and onUpgrade both ask the facilities service
 * for the data of the level after the stand's current one. A null answer means the stand is fully
 * upgraded, and render then disables the button. When the alert's Click fires, the price is
 * charged as a one-off purchase, and only if that succeeds is the stand upgraded and the screen
 * drawn again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manages the stand chosen on the Stadium screen (facilitiesService.activeStand): shows its next
/// level and buys the upgrade once the player confirms.
/// </summary>
public class StandManagementController : MonoBehaviour
{
	private IGameService gameService;
	private INavigationService navigationService;
	private IFacilitiesService facilitiesService;
	private IFinanceService financeService;

	public Text standLevel;
	public Text nextLevel;
	public Button upgradeButton;

	private void Start()
	{
		this.gameService = ServiceFactory.getInstance<IGameService> ();
		this.navigationService = ServiceFactory.getInstance<INavigationService> ();
		this.facilitiesService = ServiceFactory.getInstance<IFacilitiesService> ();
		this.financeService = ServiceFactory.getInstance<IFinanceService> ();
		this.navigationService.title = string.Format ("{0} Stand", this.facilitiesService.activeStand.type);
		this.upgradeButton.onClick.AddListener (this.onUpgrade);
		this.render ();
	}

	private void render()
	{
		Stand stand = this.facilitiesService.activeStand;
		StadiumUpgradeData next = this.facilitiesService.getStandNextLevelData (stand.type, stand.level);
		this.standLevel.text = string.Format ("Level {0}: {1} seats", stand.level, stand.levelData.capacity);
		this.nextLevel.text = next == null ? "Fully upgraded" : string.Format ("Level {0}: {1} seats, {2} per crowd member", next.stadiumLevel, next.capacity, CurrencyUtils.convertWithDecimal (next.costPerMember, false, 2, false));
		this.upgradeButton.interactable = next != null;
	}

	public void onUpgrade()
	{
		Stand stand = this.facilitiesService.activeStand;
		StadiumUpgradeData next = this.facilitiesService.getStandNextLevelData (stand.type, stand.level);
		// These funds come from the current season's defaultWeekStats metadata under
		// "availableFunds" and are only shown; whether the charge goes through is decided by
		// oneOffPurchase.
		float availableFunds = this.gameService.progress.club.seasons [this.gameService.progress.club.season_id].defaultWeekStats.metaData ["availableFunds"];
		AlertViewTwoButton alert = AlertUtils.DisplayStadiumPurchaseAlert (next.capacity.ToString (), CurrencyUtils.convertDefault (next.price), CurrencyUtils.convertDefault (availableFunds));
		alert.Click += () => {
			// The purchase is named after the stand, e.g. North gives "NorthStandUpgrade"; next
			// was captured when the alert opened.
			if (!this.financeService.oneOffPurchase (stand.type + "StandUpgrade", next.price)) {
				AlertUtils.DisplayMoneyAlert ();
				return;
			}
			this.facilitiesService.upgradeStand (stand.type);
			this.render ();
		};
	}
}
