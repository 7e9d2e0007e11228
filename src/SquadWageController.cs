/*
 * Lets the player set the club's squad wage with a slider. Start resolves the services and creates
 * the slider, bounded by wages the squad service derives from the league's budget-max and min
 * skills. It shows the current total and per-player wage, then subscribes to the slider's confirm
 * and cancel events. Confirming a different value opens a price-change alert; accepting it charges
 * money and energy through the player service, and only then is the new wage written to club
 * progress. prevPrice holds the last committed wage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SquadWageController : MonoBehaviour
{
  private IGameService gameService;
  private IPlayerService playerService;
  private IFinanceService financeService;
  private INavigationService navigationService;
  private IFacilitiesService facilitiesService;
  private ISquadService squadService;
  private IStaticDataService staticDataService;

  public SliderWithLabelView sliderWithLabelPrefab;

  public GameObject sliderContainer;
  public Text comparisonText;

  private GameObject canvas;
  private GameObject scrollViewContent;
  private GameObject mainContent;
  private GameObject spaces;
  private GameObject foodDrinkPrice;
  private GameObject changeButtonContainer;

  private Slider slider;
  private float price;
  private float prevPrice;
  private int currentCapacity;

  public Text squadWage;
  public Text squadWagePerPlayer;
  public SliderWithLabelView sliderWithLabel;

#region UnityMethods

  // Use this for initialization
  void Start()
  {
    this.gameService = ServiceFactory.getInstance<IGameService>();
    this.navigationService = ServiceFactory.getInstance<INavigationService>();
    this.financeService = ServiceFactory.getInstance<IFinanceService>();
    this.facilitiesService = ServiceFactory.getInstance<IFacilitiesService>();
    this.playerService = ServiceFactory.getInstance<IPlayerService>();
    this.staticDataService = ServiceFactory.getInstance<IStaticDataService>();
    this.squadService = ServiceFactory.getInstance<ISquadService>();
    this.navigationService.title = "Squad Wages";
    this.prevPrice = this.gameService.progress.club.squadWage;

    League currentlyCompetingLeague = this.gameService.progress.club.seasons[gameService.progress.club.season_id].leagueData;

    this.sliderWithLabel = Instantiate(this.sliderWithLabelPrefab);
    // initialise receives the current wage, then the wage for the league's budget-max skill, then
    // the wage for its min skill.
    this.sliderWithLabel.initialise(this.gameService.progress.club.squadWage, squadService.calculateWageFromSkill(currentlyCompetingLeague.squadWageBudgetMaxSkill), squadService.calculateWageFromSkill(currentlyCompetingLeague.squadWageMinSkill));
    this.sliderWithLabel.transform.SetParent(this.sliderContainer.transform, false);
    this.squadWage.text = CurrencyUtils.convertDefault(this.gameService.progress.club.squadWage);
    // The per-player figure divides the total by a fixed 20.
    this.squadWagePerPlayer.text = CurrencyUtils.convertDefault(this.gameService.progress.club.squadWage / 20);

    this.setComparisonText();
    this.sliderWithLabel.Click += setSquadWageValue;
    this.sliderWithLabel.ClickCancel += revertSquadWageValue;
  }

#endregion UnityMethods

#region Controller methods

  private void setComparisonText()
  {
    this.comparisonText.text = this.getComparisonTextFromPercentile();
  }

  private string getComparisonTextFromPercentile()
  {
    League currentlyCompetingLeague = this.gameService.progress.club.seasons[gameService.progress.club.season_id].leagueData;
    // Gives the slider position as a percentage of its range, capped at 100 and rounded. For
    // example, min 1000, max 5000 and value 2000 give 25. The summary item whose inclusive range
    // holds that percentage supplies the text.
    float valueAboveMin = this.sliderWithLabel.slider.value - this.sliderWithLabel.slider.minValue;
    float valueRange = this.sliderWithLabel.slider.maxValue - this.sliderWithLabel.slider.minValue;
    float percentile = Mathf.RoundToInt(Mathf.Min(100, 100 * (valueAboveMin / valueRange)));

    return currentlyCompetingLeague.squadWageSummaryItems.Find(x => {
      return (x.rangeStart <= percentile && x.rangeEnd >= percentile);
    }).text;
  }

  private void setSquadWageValue(float value)
  {
    this.price = value;
    string confirmationDetails;
    // An unchanged value just hides the confirm buttons. A changed one picks the decrease or
    // increase text and asks for confirmation.
    if (this.price != this.prevPrice)
    {
      if (this.price < this.prevPrice)
      {
        confirmationDetails = staticDataService.content["squadWagePriceDecrease"];
      } else
      {
        confirmationDetails = staticDataService.content["squadWagePriceIncrease"];
      }

      // The money cost scales with league_id+1; for example, a base of 500 with league_id 2 costs
      // 1500. onPriceChangeConfirm repeats this calculation.
      float priceChangeMoneyCost = staticDataService.values["squadWagePriceChangeMoneyCost"] * (this.gameService.progress.club.seasons[this.gameService.progress.club.season_id].league_id + 1);

      var alertView = AlertUtils.DisplayPriceChangeConfirmation(priceChangeMoneyCost, Mathf.RoundToInt(this.financeService.valueSettings["squadWagePriceChangeEnergyCost"]), confirmationDetails);
      // Nothing is committed here; the wage changes only when the alert is accepted.
      alertView.Click += () => onPriceChangeConfirm();
    } else
    {
      this.sliderWithLabel.hideConfirmationButtonsPanel();
    }
  }

  private void revertSquadWageValue()
  {
    // Cancel resets the slider to the stored club wage, which is the last committed value.
    this.sliderWithLabel.slider.value = this.gameService.progress.club.squadWage;
  }

  private void onPriceChangeConfirm()
  {

    float priceChangeMoneyCost = staticDataService.values["squadWagePriceChangeMoneyCost"] * (this.gameService.progress.club.seasons[this.gameService.progress.club.season_id].league_id + 1);
    Dictionary<string, float> financeValueSettings = this.financeService.valueSettings;

    // This method passes itself as the callback argument. The change is committed only when the
    // call returns true.
    if (this.playerService.canPlayerCompleteAction(null, Mathf.RoundToInt( financeValueSettings["squadWagePriceChangeEnergyCost"]), priceChangeMoneyCost, onPriceChangeConfirm,false,false))
    {
      // prevPrice is updated first, so later slider moves are compared against the newly committed
      // wage.
      this.prevPrice = this.price;

      this.gameService.progress.club.squadWage = this.price;

      this.squadWage.text = CurrencyUtils.convertDefault(this.gameService.progress.club.squadWage);
      this.squadWagePerPlayer.text = CurrencyUtils.convertDefault(this.gameService.progress.club.squadWage / 20);

      this.setComparisonText();
      this.sliderWithLabel.hideConfirmationButtonsPanel();

      // The cost is shown as a negative money consequence and then recorded as a one-off purchase.
      ConsequenceUtils.displayConsequences(0, -priceChangeMoneyCost, 0, 0, 0, 0).display(ScoreSingleTon.ScoreType.Club);
      this.financeService.oneOffPurchase("Squad Wage Change", priceChangeMoneyCost);
    }
  }

#endregion Controller methods
  
}
