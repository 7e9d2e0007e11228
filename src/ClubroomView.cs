/*
 * Builds the clubroom price slider when Start runs. It follows the same apply, confirm and charge
 * flow as the catering panel, but uses the clubroomPrice settings. Apply compares the new price
 * with prevPrice and opens a confirmation alert whose money cost scales with league_id + 1.
 * Confirming charges the player and stores the new clubroom price.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Graphical representation of Clubroom, which is added to General Section.
/// </summary>
public class ClubroomView : MonoBehaviour {
	
	private IGameService gameService;
	private IPlayerService playerService;
	private INavigationService navigationService;
	private IFinanceService financeService;
	private IStaticDataService staticDataService;
	
	public GameObject clubRoomViewContainer;
	public SliderWithLabelView sliderWithLabel;
	
	private float price;
	private float prevPrice;
	
	void Start () {
		gameService = ServiceFactory.getInstance<IGameService>();
		financeService = ServiceFactory.getInstance<IFinanceService>();
		playerService = ServiceFactory.getInstance<IPlayerService>();
		navigationService = ServiceFactory.getInstance<INavigationService>();
		staticDataService = ServiceFactory.getInstance<IStaticDataService>();
		
		RenderView();
	}
	public void RenderView() {
		// The prefab field is overwritten with the created instance, so later code in this class
		// works on the live slider.
		sliderWithLabel = Instantiate(sliderWithLabel);
		// The slider is seeded from the current season's default-week clubroomPrice.
		sliderWithLabel.initialise(gameService.progress.club.seasons[gameService.progress.club.season_id].defaultWeekStats.metaData["clubroomPrice"], 50f, 0f);
		// Records the starting value so Apply can detect a real change.
		prevPrice = sliderWithLabel.slider.value;
		
		sliderWithLabel.Click += new SliderWithLabelView.ClickHandler (onPriceChangeApply);
		sliderWithLabel.ClickCancel += new SliderWithLabelView.ClickHandlerCancel(onPriceChangeCancel);
		sliderWithLabel.transform.SetParent (clubRoomViewContainer.transform, false);
		sliderWithLabel.transform.SetSiblingIndex (1);
	}
	/// <summary>
	/// Cancel resets to the season's default-week clubroomPrice rather than to prevPrice.
	/// </summary>
	public void onPriceChangeCancel () {
		sliderWithLabel.slider.value = gameService.progress.club.seasons[gameService.progress.club.season_id].defaultWeekStats.metaData["clubroomPrice"];
	}
	void onPriceChangeApply (float price) {
		
		this.price = price;
		// An unchanged price only hides the confirmation panel, with no charge.
		if (price != prevPrice) {
			int leagueId = gameService.progress.club.seasons[gameService.progress.club.season_id].league_id;
			string content = price < prevPrice ? staticDataService.content["clubroomPriceDecrease"] : staticDataService.content["clubroomPriceIncrease"];
			// For example, a base cost of 50 in league 1 gives 50 × 2 = 100. The energy cost is
			// rounded to an int.
			AlertView alertView = AlertUtils.DisplayPriceChangeConfirmation(financeService.valueSettings["clubroomPriceChangeMoneyCost"] * (leagueId + 1), Mathf.RoundToInt(financeService.valueSettings["clubroomPriceChangeEnergyCost"]), content);
			alertView.Click += new AlertView.ClickHandler(onClubroomPriceChangeConfirm);
		} else {
			sliderWithLabel.hideConfirmationButtonsPanel();
		}
	}
	void onClubroomPriceChangeConfirm() {
		Dictionary<string, float> valueSettings = financeService.valueSettings;
		int leagueId = gameService.progress.club.seasons[gameService.progress.club.season_id].league_id;
		// Unlike the catering panel, this passes null as the final argument. The purchase, price
		// update and prevPrice update happen only when the check returns true.
		if (playerService.canPlayerCompleteAction(null, Mathf.RoundToInt(valueSettings["clubroomPriceChangeEnergyCost"]), valueSettings["clubroomPriceChangeMoneyCost"] * (leagueId + 1), null)) {
			financeService.oneOffPurchase("Clubroom Price Change", financeService.valueSettings["clubroomPriceChangeMoneyCost"] * (leagueId + 1));
			financeService.setClubroomPriceForCurrentWeek(price);
			// Keeps later comparisons against the newly accepted price.
			prevPrice = price;
			sliderWithLabel.hideConfirmationButtonsPanel();
			if (navigationService.isOnTutorialRoute()) {
				navigationService.allowTutorialContinue();
			}
		}
	}
}
