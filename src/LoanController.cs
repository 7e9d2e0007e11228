/*
 * Lets the player change the club's weekly loan repayment with a slider and shows the resulting
 * loan figures. Loan state lives in the current season's defaultWeekStats.metaData under debt,
 * loanRepayment, loanInterestRate and loanTerm. Start reads that state, caps the slider and
 * subscribes to the slider's apply and cancel events. Applying a different value opens a
 * confirmation alert. Confirming goes through playerService.canPlayerCompleteAction with an energy
 * cost and, on success, writes the new repayment and recalculated term back to metaData and
 * refreshes the labels.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LoanController : MonoBehaviour {
	IGameService gameService;
	IPlayerService playerService;
	IFinanceService financeService;
	INavigationService navigationService;
	IFacilitiesService facilitiesService;
	IStaticDataService staticDataService;
	public GameObject sliderContainer;	

	public Text outstandingLoanAmount;
	public Text interestRate;
	public Text repaymentAmount;
	public Text loanTerm;

	public SliderWithLabelView sliderWithLabel;
	private SliderWithLabelView sliderWithLabelView;
	
	float debt;
	float initialDebt;
	float repaymentValue;
	float interestRateAmount;
	float loanTermValue;
	/// <summary>
	/// Slider value from the latest apply, held until the alert's confirm callback commits it.
	/// </summary>
	float price;
	/// <summary>
	/// Last committed repayment, compared with each applied value to skip unchanged values and to
	/// choose the increase or decrease message.
	/// </summary>
	float prevPrice;

	// Use this for initialization
	void Start () {
		gameService = ServiceFactory.getInstance<IGameService> ();
		navigationService = ServiceFactory.getInstance<INavigationService> ();
		financeService = ServiceFactory.getInstance<IFinanceService> ();
		facilitiesService = ServiceFactory.getInstance<IFacilitiesService> ();
		playerService = ServiceFactory.getInstance<IPlayerService>();
		staticDataService = ServiceFactory.getInstance<IStaticDataService>();
		debt = gameService.progress.club.seasons [gameService.progress.club.season_id].defaultWeekStats.metaData ["debt"];
		repaymentValue = gameService.progress.club.seasons [gameService.progress.club.season_id].defaultWeekStats.metaData ["loanRepayment"];
		interestRateAmount = gameService.progress.club.seasons [gameService.progress.club.season_id].defaultWeekStats.metaData ["loanInterestRate"];
		loanTermValue = gameService.progress.club.seasons [gameService.progress.club.season_id].defaultWeekStats.metaData ["loanTerm"];
		navigationService.title = "Loan Repayment";
		float maximumLoanRepayment = 0;
		// The slider maximum is the smaller of the outstanding debt and 5% of initialDebtAmount:
		// with an initial amount of 1,000,000 the cap is 50,000, or 30,000 when only 30,000 is
		// still owed.
		if(debt < (financeService.valueSettings ["initialDebtAmount"] * 0.05f))
		{
			maximumLoanRepayment = debt;
		}
		else
		{
			maximumLoanRepayment = (financeService.valueSettings ["initialDebtAmount"] * 0.05f);
		}

		sliderWithLabelView = Instantiate(sliderWithLabel);
		sliderWithLabelView.initialise( repaymentValue , maximumLoanRepayment, 100);
		sliderWithLabelView.transform.SetParent(sliderContainer.transform, false);

		// Starts as the slider's initial value, so the first apply is compared against the stored
		// repayment the slider was initialised with.
		prevPrice = sliderWithLabelView.slider.value;

		outstandingLoanAmount.text = CurrencyUtils.convertDefault(debt);
		interestRate.text = string.Format("{0:P}",interestRateAmount);
		repaymentAmount.text = CurrencyUtils.convertDefault(repaymentValue);

		// loanTerm is held in weeks and split into 52-week years: 110 weeks gives "2 years and 6
		// weeks". The plural "s" is dropped only for exactly one year.
		int loanTermYear = Mathf.RoundToInt(loanTermValue)/52;
		int loanTermWeek = Mathf.RoundToInt(loanTermValue)%52;
		loanTerm.text = string.Format("{0} year{1} and {2} weeks",loanTermYear,loanTermYear == 1 ? string.Empty : "s", loanTermWeek);
		// Click passes the chosen slider value to onPriceChangeApply; ClickCancel restores the
		// stored value.
		sliderWithLabelView.Click += new SliderWithLabelView.ClickHandler(onPriceChangeApply);
		sliderWithLabelView.ClickCancel += new SliderWithLabelView.ClickHandlerCancel (onPriceChangeCancel);
	}

	public void onPriceChangeCancel()
	{
		// Cancelling puts the slider back to the stored repayment, discarding a dragged but
		// unconfirmed value.
		sliderWithLabelView.slider.value =gameService.progress.club.seasons [gameService.progress.club.season_id].defaultWeekStats.metaData ["loanRepayment"];
	}

	public void onPriceChangeApply(float price)
	{
		this.price = price;

		// An unchanged value needs no confirmation, so only the confirm buttons are hidden.
		// Otherwise the alert's energy cost comes from loanPaymentChangeEnergyCost, and its text
		// depends on whether the repayment goes down or up.
		if (price != prevPrice) {
			string message = price < prevPrice ? staticDataService.content ["loanPaymentDecrease"] : staticDataService.content ["loanPaymentIncrease"];
			AlertView alertView = AlertUtils.DisplayPriceChangeConfirmation (0, Mathf.RoundToInt (financeService.valueSettings["loanPaymentChangeEnergyCost"]), message);
			alertView.Click += new AlertView.ClickHandler (onLoanPaymentChangeConfirm);
		} else {
						sliderWithLabelView.hideConfirmationButtonsPanel ();
				}		
	
	}

	private void onLoanPaymentChangeConfirm()
	{
		Dictionary<string,float> values = financeService.valueSettings;
		// The predicate rejects a repayment for which calculateLoanTerm returns a negative term.
		// The deferred handler re-enters this method, so the whole check runs again on a later
		// attempt.
		if (playerService.canPlayerCompleteAction (() => 
				{
					interestRateAmount = gameService.progress.club.seasons [gameService.progress.club.season_id].defaultWeekStats.metaData ["loanInterestRate"];
					debt = gameService.progress.club.seasons [gameService.progress.club.season_id].defaultWeekStats.metaData ["debt"];
					return financeService.calculateLoanTerm(debt, interestRateAmount, price) < 0 ? false : true;
				},
				Mathf.RoundToInt( values["loanPaymentChangeEnergyCost"]),
				0, 
				new DeferredPlayerActionHandler(onLoanPaymentChangeConfirm)
				)) 
		{
			// Debt and rate are re-read from metaData so the new term comes from the current
			// stored figures rather than values cached in Start.
			interestRateAmount = gameService.progress.club.seasons [gameService.progress.club.season_id].defaultWeekStats.metaData ["loanInterestRate"];
			debt = gameService.progress.club.seasons [gameService.progress.club.season_id].defaultWeekStats.metaData ["debt"];
			gameService.progress.club.seasons [gameService.progress.club.season_id].defaultWeekStats.metaData ["loanRepayment"] = price;
			gameService.progress.club.seasons [gameService.progress.club.season_id].defaultWeekStats.metaData ["loanTerm"] = financeService.calculateLoanTerm (debt, interestRateAmount, price);
			repaymentValue =gameService.progress.club.seasons [gameService.progress.club.season_id].defaultWeekStats.metaData ["loanRepayment"];
			loanTermValue = gameService.progress.club.seasons [gameService.progress.club.season_id].defaultWeekStats.metaData ["loanTerm"];

			outstandingLoanAmount.text = CurrencyUtils.convertDefault(debt);
			interestRate.text = string.Format("{0:P}",interestRateAmount);
			repaymentAmount.text = CurrencyUtils.convertDefault(repaymentValue);
			
			int loanTermYear = Mathf.RoundToInt(loanTermValue)/52;
			int loanTermWeek = Mathf.RoundToInt(loanTermValue)%52;
			loanTerm.text = string.Format("{0} year{1} and {2} weeks",loanTermYear,loanTermYear == 1 ? string.Empty : "s", loanTermWeek);	

			sliderWithLabelView.hideConfirmationButtonsPanel ();
			// Recording the committed value makes the next apply compare against it.
			prevPrice = price;
		}
		else
		{
			// A failed check broadcasts sendMessageById with a fixed id instead of applying the
			// change.
			Messenger<float>.Broadcast("sendMessageById",99999f);	
		}

	}
}
