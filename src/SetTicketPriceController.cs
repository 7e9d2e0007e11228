/*
 * Runs the ticket price screen: a table of the current price, average home attendance and average
 * home gate revenue, a slider for choosing a new price and, outside the tutorial, a line graph of
 * recent home weeks. Start fills the table from the home weeks (matchType 1) of the current
 * season, sets up the slider and subscribes to its apply and cancel events. It also keeps the last
 * five home weeks that loadGraph later plots. Applying a different price opens a confirmation
 * alert. Confirming checks the player's energy and money, charges a cost scaled by league, sets
 * the week's price and records it as the new baseline. Cancelling puts the slider back to the
 * season's stored default price.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System;

public class SetTicketPriceController : MonoBehaviour
{
    public GameObject graphPrefab;
    public WMG_Axis_Graph graph;
    public bool performTests = false;
    public bool noTestDelay = false;
    /// <summary>
    /// Delay loadGraph waits before plotting, unless noTestDelay is set.
    /// </summary>
    public float testInterval;
    public Ease easeType;
    public GameObject realTimePrefab;
    /// <summary>
    /// loadGraph writes these at indices 4 down to 0 whenever there is a home week, so each list
    /// needs at least five entries.
    /// </summary>
    public List<Vector2> series2Data;
    public List<Vector2> series3Data;
    GameObject setPriceScreenPanel;
    GameObject buttonContainer;
    GameObject changeButtonContainer;
    /// <summary>
    /// The newest home weeks, up to five, that loadGraph plots.
    /// </summary>
    List<Finances> graphDataList;
    public SliderWithLabelView sliderWithLabel;
    IGameService gameService;
    INavigationService navigationService;
    IFinanceService financeService;
    IPlayerService playerService;
    IFacilitiesService facilitiesService;
    GameObject realTimeObj;
    float animDuration;
    WaitForSeconds waitTime;
    /// <summary>
    /// price holds the latest applied value; prevPrice is the last confirmed price, used to tell
    /// whether an apply is a real change.
    /// </summary>
    float price;
    float prevPrice;
    GameObject viewTableSetPrice;
    public float testGroupInterval = 2f;
    public GameObject graphPanel;


    void Start()
    {
        // services
        gameService = ServiceFactory.getInstance<IGameService>();
        navigationService = ServiceFactory.getInstance<INavigationService>();
        financeService = ServiceFactory.getInstance<IFinanceService>();
        playerService = ServiceFactory.getInstance<IPlayerService>();
        facilitiesService = ServiceFactory.getInstance<IFacilitiesService>();

        if (navigationService.isOnTutorialRoute())
        {
            // On the tutorial route, entering this screen advances the period, and the profile
            // icon is disabled.
            playerService.progressPeriod();
            navigationService.title = navigationService.getCurrentNode().Title;
            navigationService.subTitle = "Set Ticket Price";
            navigationService.displaySubTitle = true;
            navigationService.profileIconInteractable = false;
        }
        else
        {
            navigationService.title = "Set Ticket Price";
        }

        // The panel is found by name, and the table cells further down are reached by child-name
        // paths from it.
        setPriceScreenPanel = GameObject.Find("SetPriceScreenPanel");

        if (!navigationService.isOnTutorialRoute())
        {
            graphPanel.gameObject.SetActive(true);
            GameObject graphObj = Instantiate(graphPrefab);
            graph = graphObj.GetComponent<WMG_Axis_Graph>();
            graph.changeSpriteParent(graphObj, this.gameObject);
            graph.changeSpritePositionTo(graphObj, Vector3.zero);
            graph.graphTitleOffset = new Vector2(0f, 60f);
            // waitTime must exist before loadGraph starts, since the coroutine yields on it.
            waitTime = new WaitForSeconds(testInterval);

            if (animDuration < 0f)
            {
                animDuration = 0f;
            }

            graphObj.transform.SetParent(graphPanel.transform, false);
            // With noTestDelay false the coroutine first waits testInterval, by which time Start
            // has filled graphDataList further down.
            StartCoroutine(loadGraph());
        }
        // games progress data
        Text headerCurrWeek = setPriceScreenPanel.transform.FindChild("Title").GetComponent<Text>();
        // Stored week is shown one higher, so week 0 displays as "Week 1".
        headerCurrWeek.text = "Week " + (gameService.progress.club.week + 1);

        // setup view
        viewTableSetPrice = setPriceScreenPanel.transform.FindChild("Table").gameObject;
        // ticket price
        Text ticketPriceTitle = viewTableSetPrice.transform.FindChild("TicketPrice").FindChild("TitlePanel").FindChild("Title").GetComponent<Text>();
        ticketPriceTitle.text = "Ticket Price";
        Text ticketPriceValue = viewTableSetPrice.transform.FindChild("TicketPrice").FindChild("ValuePanel").FindChild("Value").GetComponent<Text>();
        ticketPriceValue.text = CurrencyUtils.convertDefault(gameService.progress.club.seasons[gameService.progress.club.season_id].defaultWeekStats.metaData["ticketPrice"]);
        // attendance
        IEnumerable<Finances> filteredData = from y in gameService.progress.club.seasons[gameService.progress.club.season_id].weekStats
                                      where y.metaData["matchType"] == 1f
                                      select y;
        Text gateAttendanceTitle = viewTableSetPrice.transform.FindChild("GateAttendance").transform.FindChild("TitlePanel").FindChild("Title").GetComponent<Text>();
        gateAttendanceTitle.text = "Avg. Home Attendance";
        Text gateAttendanceValue = viewTableSetPrice.transform.FindChild("GateAttendance").transform.FindChild("ValuePanel").FindChild("Value").GetComponent<Text>();
        // gate
        Text gateRevenueTitle = viewTableSetPrice.transform.FindChild("GateRevenue").transform.FindChild("TitlePanel").FindChild("Title").GetComponent<Text>();
        gateRevenueTitle.text = "Avg. Home Revenue";
        Text gateRevenueValue = viewTableSetPrice.transform.FindChild("GateRevenue").transform.FindChild("ValuePanel").FindChild("Value").GetComponent<Text>();

        if (filteredData.Count() > 0)
        {
            float averageRevenue = 0f;
            float totalAverageAttendance = 0f;
            float sumRevenue = 0f;
            float sumAttendance = 0f;

            // All is used as a loop: the lambda always returns true, so every home week is visited
            // and adds its attendance and TicketSales revenue.
            filteredData.All(stats =>
            {
                sumAttendance += stats.metaData["attendance"];

                sumRevenue += stats.revenue.Where(x => x.Key == "TicketSales").Sum(e => e.Value);
          
                return true;
            });

            // E.g. 30000 total attendance over 3 home weeks gives 10000, shown as "10000/"
            // followed by the stadium capacity.
            averageRevenue = sumRevenue / filteredData.Count();
            totalAverageAttendance = sumAttendance / filteredData.Count();
            gateRevenueValue.text = CurrencyUtils.convertDefault(averageRevenue);
            gateAttendanceValue.text = string.Format("{0}/{1}", Mathf.RoundToInt(totalAverageAttendance).ToString(), facilitiesService.getStadiumCapacity());
        }
        else
        {
            // no current season data for first period of season
            gateRevenueValue.text = "N/A";
            gateAttendanceValue.text = "N/A";
        }

        // slider with label pass in current ticket price and max ticket price allowed
        sliderWithLabel.initialise(gameService.progress.club.seasons[gameService.progress.club.season_id].defaultWeekStats.metaData["ticketPrice"], gameService.progress.club.seasons[gameService.progress.club.season_id].leagueData.maxTicketPrice, 0);
        // Baseline for detecting a change is read back from the slider after initialise.
        prevPrice = sliderWithLabel.slider.value;
        changeButtonContainer = sliderWithLabel.confirmationButtonsPanel;

        if (navigationService.isOnTutorialRoute())
        {
            // Tutorial demo: slides to the maximum over one second, then back to the stored price
            // over another second.
            sliderWithLabel.slider.DOValue(sliderWithLabel.slider.maxValue, 1.0f)
            .SetEase(Ease.InOutQuad)
            .SetLoops(1).Play().OnComplete(
            () => sliderWithLabel.slider.DOValue(gameService.progress.club.seasons[gameService.progress.club.season_id].defaultWeekStats.metaData["ticketPrice"], 1.0f)
            .SetEase(Ease.InOutQuad)
            .SetLoops(1).Play());
        }


        this.graphDataList = new List<Finances>();
        // Keeps the last five home weeks, e.g. 8 home weeks skips 3, while 3 home weeks skips
        // none.
        int homeMatchCount = gameService.progress.club.seasons[gameService.progress.club.season_id].weekStats.Where(y => y.metaData["matchType"] == 1f).Count();
        this.graphDataList = gameService.progress.club.seasons[gameService.progress.club.season_id].weekStats.Where(y => y.metaData["matchType"] == 1f).Skip(Math.Max(0, homeMatchCount - 5)).ToList<Finances>();


        // ticket price event handler
        sliderWithLabel.Click += new SliderWithLabelView.ClickHandler(onTicketPriceChangeApply);
        sliderWithLabel.ClickCancel += new SliderWithLabelView.ClickHandlerCancel(onTicketPriceChangeCancel);
    }

    IEnumerator loadGraph()
    {
        // Series 0 is given the scaled revenue points and series 1 the ticket prices at the end of
        // loadGraph.
        WMG_Series s1 = graph.lineSeries[0].GetComponent<WMG_Series>();
        WMG_Series s2 = graph.lineSeries[1].GetComponent<WMG_Series>();
        graph.autoAnimationsEnabled = false;
        graph.graphType = WMG_Axis_Graph.graphTypes.line;

        if (!noTestDelay)
        {
            yield return waitTime;
        }

        // Slots fill from the rightmost index 4 leftwards, so the newest week is drawn last on the
        // axis.
        int j = 4;

        // Labels are blanked first so slots without data show nothing.
        for (int n = 0; n < graph.xAxis.axisLabels.Count; n++)
        {
            graph.xAxis.axisLabels[n] = "";
        }

        // Default of 24 makes the scale factor 1 when no week has positive revenue.
        float max = 24;

        if (this.graphDataList.Count > 0)
        {
            if (this.graphDataList.Max(e => e.revenue.Sum(y => y.Value)) > 0)
            {
                max = this.graphDataList.Max(e => e.revenue.Sum(y => y.Value));
            }
        }

        // Walks graphDataList from its newest entry backwards, pairing each with the next slot to
        // the left.
        for (int i = this.graphDataList.Count; i > 0; i--)
        {
            series2Data[j] = new Vector2(j, this.graphDataList[i - 1].metaData["ticketPrice"]);
            // Revenue is scaled so the highest week maps to 24, e.g. max 48000 plots a 24000 week
            // at 12.
            series3Data[j] = new Vector2(j, this.graphDataList[i - 1].revenue.Sum(e => e.Value) / (max / 24));
            int weekNumber = Mathf.RoundToInt(this.graphDataList[i - 1].metaData["weekNumber"]);

            // The label for slot j goes to axisLabels[j - 1]; the check skips it once j reaches 0.
            if (j - 1 >= 0)
            {
                graph.xAxis.axisLabels[j - 1] = string.Format("Week {0}", weekNumber);
            }

            j--;
        }

        // Slides the x-axis labels down to -60 over 0.2 seconds.
        graph.gameObject.transform.FindChild("Background").FindChild("XAxisLabels").GetComponent<RectTransform>().DOLocalMoveY(-60f, 0.2f);
        s2.pointValues.SetList(this.series2Data);
        s1.pointValues.SetList(this.series3Data);
    }

    // event handlers

    // available to child controller (SliderWithLabel)
    public void onTicketPriceChange(float price)
    {
        // Sets the slider and shows the confirm and cancel buttons.
        sliderWithLabel.slider.value = price;
        this.price = price;
        changeButtonContainer.SetActive(true);
    }

    public void onTicketPriceChangeApply(float price)
    {
        Dictionary<string, float> staticData = financeService.valueSettings;
        int leagueId = gameService.progress.club.seasons[gameService.progress.club.season_id].league_id;
        this.price = price;
        // create and show alert view
        if (price != prevPrice)
        {
            string updateTypeDescription = price < prevPrice ? Singleton<StaticDataService>.Instance.content["ticketPriceDecrease"] : Singleton<StaticDataService>.Instance.content["ticketPriceIncrease"];
            // Money cost grows with league_id + 1, e.g. a base of 100 at league_id 2 costs 300;
            // energy cost is rounded to an int.
            AlertView alertView = AlertUtils.DisplayPriceChangeConfirmation((staticData["ticketPriceChangeMoneyCost"]) * (leagueId + 1), Mathf.RoundToInt(staticData["ticketPriceChangeEnergyCost"]), updateTypeDescription);
            // The alert's confirm runs onTicketPriceChangeConfirm, which uses the price stored
            // just above.
            alertView.Click += new AlertView.ClickHandler(onTicketPriceChangeConfirm);
        }
        else
        {
            sliderWithLabel.hideConfirmationButtonsPanel();
        }
    }

    public void onTicketPriceChangeConfirm()
    {
        Dictionary<string, float> staticData = financeService.valueSettings;
        int leagueId = gameService.progress.club.seasons[gameService.progress.club.season_id].league_id;

        // The check is given this same method as its deferred action handler, with the same energy
        // and scaled money cost shown in the alert.
        if (playerService.canPlayerCompleteAction(null, Mathf.RoundToInt(staticData["ticketPriceChangeEnergyCost"]), (staticData["ticketPriceChangeMoneyCost"]) * (leagueId + 1), new DeferredPlayerActionHandler(onTicketPriceChangeConfirm), false, false))
        {
            // Charges the one-off cost, sets the week's price, then makes it the new baseline for
            // later applies.
            financeService.oneOffPurchase("Ticket Price Change",financeService.valueSettings["ticketPriceChangeMoneyCost"] * (leagueId + 1));
            financeService.setPriceForCurrentWeek(this.price);
            prevPrice = this.price;

            if (navigationService.isOnTutorialRoute())
            {
                // On the tutorial route a confirmed change lets the tutorial continue.
                navigationService.allowTutorialContinue();
            }

            // Here price is the field set in onTicketPriceChangeApply.
            viewTableSetPrice.transform.FindChild("TicketPrice").FindChild("ValuePanel").FindChild("Value").GetComponent<Text>().text = CurrencyUtils.convertDefault(price);

            sliderWithLabel.hideConfirmationButtonsPanel();
            // The money cost is passed negated so the consequence shows a loss.
            Consequences changeConsequences = ConsequenceUtils.displayConsequences(0, -financeService.valueSettings["ticketPriceChangeMoneyCost"] * (leagueId + 1), 0, 0, 0, 0);
            changeConsequences.display(ScoreSingleTon.ScoreType.Club);
        }
    }

    public void onTicketPriceChangeCancel()
    {
        // Resets to the season's stored default price rather than to prevPrice.
        sliderWithLabel.slider.value = gameService.progress.club.seasons[gameService.progress.club.season_id].defaultWeekStats.metaData["ticketPrice"];
    }
}
