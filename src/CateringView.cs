/*
 * Builds the catering facility panel when Start runs. It shows two progress bars, one for current
 * capacity and one for last match demand, plus a price slider. The slider's Click and ClickCancel
 * events drive a two-step price change. Apply compares the new price with prevPrice and, if it
 * differs, opens a paid confirmation alert. Confirming checks the player can afford the energy and
 * money, charges them, stores the price and updates prevPrice. Every call to RenderView
 * instantiates fresh views and subscribes its handlers again.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Graphical represenatation of the Catering Facility, which is added to the facilities view.
/// </summary>
public class CateringView : MonoBehaviour {
	
	private IGameService gameService;
	private IFacilitiesService facilitiesService;
	private IPlayerService playerService;
	private INavigationService navigationService;
	private IFinanceService financeService;
	private IStaticDataService staticDataService;
	
	public GameObject capacityContainer;
	public GameObject foodDrinkPriceContainer;
	public ProgressView progressViewPrefab;
	public SliderWithLabelView sliderWithLabel;

	private SliderWithLabelView sliderWithLabelView;
	private float prevPrice;
	private float price;
	
	void Start () {
		gameService = ServiceFactory.getInstance<IGameService>();
		facilitiesService = ServiceFactory.getInstance<IFacilitiesService>();
		financeService = ServiceFactory.getInstance<IFinanceService>();
		playerService = ServiceFactory.getInstance<IPlayerService>();
		navigationService = ServiceFactory.getInstance<INavigationService>();
		staticDataService = ServiceFactory.getInstance<IStaticDataService>();

		RenderView();
	}
	public void RenderView() {
		float capacityPercent, previousCapacityPercent;
		float previousCapacity = 0f;
		float maxCapacity = 0f;
		float currentCapacity = 0f;

		ProgressView totalCapacityView = Instantiate(progressViewPrefab);
		ProgressView previousCapacityView = Instantiate(progressViewPrefab);
		totalCapacityView.RenderProgressBar();
		previousCapacityView.RenderProgressBar();
		totalCapacityView.label = "Total Capacity";
		previousCapacityView.label = "Last Match Demand";
		totalCapacityView.transform.SetParent(capacityContainer.transform, false);
		previousCapacityView.transform.SetParent(capacityContainer.transform, false);

		sliderWithLabelView = Instantiate(sliderWithLabel);
		// The slider is seeded from the current season's default-week cateringPrice.
		sliderWithLabelView.initialise (gameService.progress.club.seasons[gameService.progress.club.season_id].defaultWeekStats.metaData["cateringPrice"], 20f, 0f);
		// prevPrice holds the last accepted price, so the first Apply can tell whether the value
		// actually changed.
		prevPrice = sliderWithLabelView.slider.value;

		// On the tutorial route, the slider animates to its maximum over 1.5 seconds and then back
		// to the stored price.
		if (navigationService.isOnTutorialRoute()) {
			sliderWithLabelView.slider.DOValue(sliderWithLabel.slider.maxValue, 1.5f).SetEase(Ease.InOutQuad).SetLoops(1).Play().OnComplete(() => {
				sliderWithLabelView.slider.DOValue(gameService.progress.club.seasons[gameService.progress.club.season_id].defaultWeekStats.metaData["cateringPrice"], 1.5f).SetEase(Ease.InOutQuad).SetLoops (1).Play();
			});
		}

		sliderWithLabelView.transform.SetParent(foodDrinkPriceContainer.transform, false);
		sliderWithLabelView.transform.SetSiblingIndex(1);

		// The most recent week stat with matchType 1 is the previous match. If there is none,
		// previousCapacity stays 0 and the demand bar shows "N/A".
		Finances previousMatch = gameService.progress.club.seasons[gameService.progress.club.season_id].weekStats.Where(x => x.metaData["matchType"] == 1f).LastOrDefault();
		if (previousMatch != null) {
			previousCapacity = previousMatch.metaData["cateringDemand"];
		}

		maxCapacity = facilitiesService.getFacilitiesMaxCapacity("Catering");
		currentCapacity = facilitiesService.getFacilitiesCurrentCapacity("Catering");

		// Guards the divisions below. With no capacity, both ratios become 0 and both bars show
		// "N/A".
		if( maxCapacity == 0f ) {
			capacityPercent = 0f;
			previousCapacityPercent = 0f;
		} else {
			capacityPercent =  currentCapacity / maxCapacity;
			previousCapacityPercent =  previousCapacity / maxCapacity;
		}

		if (previousCapacityPercent == 0f) {
			previousCapacityView.displayedStatistic = "N/A";
		} else {
			// Mathf.RoundToInt rounds halves to even, so the text turns red only from a ratio of
			// 1.5. For example, a demand of 160 against a maximum of 100 is red, while 140 is not.
			if (Mathf.RoundToInt (previousCapacityPercent) > 1) {
				previousCapacityView.displayedStatisticText.GetComponent<Text> ().color = ColorUtils.HexToColor ("f53a4b");
			}
			previousCapacityView.displayedStatistic = Mathf.RoundToInt(previousCapacity).ToString() + "/" + maxCapacity.ToString();
		}

		if (capacityPercent == 0f) {
			totalCapacityView.displayedStatistic = "N/A";
		} else {
			if (Mathf.RoundToInt(capacityPercent) > 1) {
				totalCapacityView.displayedStatisticText.GetComponent<Text>().color = ColorUtils.HexToColor("f53a4b");
			}
			totalCapacityView.displayedStatistic = Mathf.RoundToInt(currentCapacity).ToString() + "/" + maxCapacity.ToString();
		}

		// The raw ratio is passed on and can exceed 1 when demand is over capacity.
		totalCapacityView.progress = capacityPercent;
		previousCapacityView.progress = previousCapacityPercent;

		sliderWithLabelView.Click += new SliderWithLabelView.ClickHandler(onPriceChangeApply);
		sliderWithLabelView.ClickCancel += new SliderWithLabelView.ClickHandlerCancel(onPriceChangeCancel);
	}

	/// <summary>
	/// Cancel resets the slider to the season's default-week cateringPrice, not to prevPrice.
	/// </summary>
	public void onPriceChangeCancel () {
		sliderWithLabelView.slider.value = gameService.progress.club.seasons[gameService.progress.club.season_id].defaultWeekStats.metaData["cateringPrice"];
	}

	public void onPriceChangeApply (float price) {
		// The price is kept in a field because the confirmation callback receives no arguments.
		this.price = price;
		if ( price != prevPrice ) {
			Dictionary<string, float> valueSettings = financeService.valueSettings;
			int leagueId = gameService.progress.club.seasons[gameService.progress.club.season_id].league_id;
			// The alert text depends on direction: a lower price uses the decrease message, and a
			// higher one uses the increase message.
			string content = price < prevPrice ? staticDataService.content["cateringPriceDecrease"] : staticDataService.content["cateringPriceIncrease"];
			// The money cost scales with league_id + 1. For example, a base of 100 in league 2
			// costs 300. The energy cost is rounded to an int.
			AlertView alertView = AlertUtils.DisplayPriceChangeConfirmation (valueSettings["cateringPriceChangeMoneyCost"] * (leagueId + 1), Mathf.RoundToInt (financeService.valueSettings["cateringPriceChangeEnergyCost"]), content);
			alertView.Click += new AlertView.ClickHandler (onCateringPriceChangeConfirm);
		} else {
			// An unchanged price costs nothing and only closes the confirm/cancel panel.
			sliderWithLabelView.hideConfirmationButtonsPanel();
		}
	}
	void onCateringPriceChangeConfirm () {
		Dictionary<string, float> valueSettings = financeService.valueSettings;
		int leagueId = gameService.progress.club.seasons[gameService.progress.club.season_id].league_id;
		// Changes are applied only when this check passes. This method passes itself as the final
		// argument.
		if (playerService.canPlayerCompleteAction(null, Mathf.RoundToInt(valueSettings["cateringPriceChangeEnergyCost"]), valueSettings["cateringPriceChangeMoneyCost"] * (leagueId + 1), onCateringPriceChangeConfirm)) {
			financeService.oneOffPurchase("Catering Price Change", financeService.valueSettings["cateringPriceChangeMoneyCost"] * (leagueId + 1));
			financeService.setFoodPriceForCurrentWeek (price);
			// Updating prevPrice makes later Apply calls compare against the newly accepted price.
			prevPrice = price;
			sliderWithLabelView.hideConfirmationButtonsPanel();
			if (navigationService.isOnTutorialRoute()) {
				navigationService.allowTutorialContinue();
			}
		}
	}
}
