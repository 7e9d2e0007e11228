using UnityEngine;

/// <summary>
/// The merchandise store panel: the capacity of the merchandise facilities that have a manager,
/// against the capacity of all of them, and the merchandise price slider (confirm sets it, cancel
/// puts the stored price back).
/// </summary>
public class MerchandiseView : MonoBehaviour
{
    public GameObject capacityContainer;
    public ProgressView progressViewPrefab;
    public GameObject merchandisePriceContainer;
    public SliderWithLabelView sliderWithLabelPrefab;

    void Start()
    {
        IFacilitiesService facilitiesService = ServiceFactory.getInstance<IFacilitiesService>();
        IGameService gameService = ServiceFactory.getInstance<IGameService>();
        IFinanceService financeService = ServiceFactory.getInstance<IFinanceService>();
        float maxCapacity = facilitiesService.getFacilitiesMaxCapacity("Merchandise");
        float currentCapacity = facilitiesService.getFacilitiesCurrentCapacity("Merchandise");

        ProgressView totalCapacityView = Instantiate(progressViewPrefab);
        totalCapacityView.RenderProgressBar();
        totalCapacityView.label = "Total Capacity";
        if (maxCapacity == 0f)
        {
            totalCapacityView.displayedStatistic = "N/A";
            totalCapacityView.progress = 0f;
        }
        else
        {
            totalCapacityView.displayedStatistic = Mathf.RoundToInt(currentCapacity).ToString() + "/" + maxCapacity.ToString();
            totalCapacityView.progress = currentCapacity / maxCapacity;
        }
        totalCapacityView.transform.SetParent(capacityContainer.transform, false);

        // Demand falls by 2% of its base per pound, so none is sold from 50 up.
        var prices = gameService.progress.club.seasons[gameService.progress.club.season_id].defaultWeekStats.metaData;
        SliderWithLabelView priceView = Instantiate(sliderWithLabelPrefab);
        priceView.initialise(prices["merchandisePrice"], 50f, 0f);
        priceView.Click += price =>
        {
            financeService.setMerchandiseItemPriceForCurrentWeek(price);
            priceView.hideConfirmationButtonsPanel();
        };
        priceView.ClickCancel += () => priceView.slider.value = prices["merchandisePrice"];
        priceView.transform.SetParent(merchandisePriceContainer.transform, false);
    }
}
