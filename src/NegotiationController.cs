/*
 * Runs the sponsorship negotiation screen as a small state machine, with all state held in the
 * sponsorship service's active negotiation item. Each render reads that state, picks one of three
 * prefabs, parents it under mainContent and subscribes this controller to the view's events. Each
 * event handler first changes the negotiation through the service and then calls ReRenderView.
 * ReRenderView clears mainContent and chooses the view again, so after each completed action the
 * screen shows the service's new state. Start must fetch the services before the first render,
 * because every render path reads sponsorshipService.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NegotiationController : MonoBehaviour {

  private IGameService gameService;
  private IPlayerService playerService;
  private IFinanceService financeService;
  private INavigationService navigationService;
  private IFacilitiesService facilitiesService;
  private IFanService fanService;
  private ISponsorshipService sponsorshipService;
  public GameObject mainContent;
  public NegotiationPriceView negotiationPriceViewPrefab;
  public NegotiationReasoningView negotiationReasoningViewPrefab;
  public NegotiationDecisionView negotiationDecisioningViewPrefab;


  void Start() {
    gameService = ServiceFactory.getInstance<IGameService>(); ;
    navigationService = ServiceFactory.getInstance<INavigationService>();
    financeService = ServiceFactory.getInstance<IFinanceService>();
    facilitiesService = ServiceFactory.getInstance<IFacilitiesService>();
    playerService = ServiceFactory.getInstance<IPlayerService>();
    fanService = ServiceFactory.getInstance<IFanService>();
    sponsorshipService = ServiceFactory.getInstance<ISponsorshipService>();
    navigationService.title = "Negotiation";

    DecideOnViewAndRender();

  }

  /// <summary>
  /// Clearing mainContent first keeps a single negotiation view under it; without this, every
  /// action would stack another view on top of the old one.
  /// </summary>
  private void ReRenderView() {
    GameObjectUtils.DestroyAllChildren(mainContent);
    DecideOnViewAndRender();
  }

  /// <summary>
  /// The order of checks matters. A finished deal, agreed or declined, wins over the reasoning
  /// step, and the price view is the fallback while neither applies. The agreed flag is queried
  /// again so the decision view knows which outcome to draw.
  /// </summary>
  private void DecideOnViewAndRender() {

    if (sponsorshipService.isDealAgreed(sponsorshipService.activeSponsorShipItemForNegotiation) || sponsorshipService.isDealDeclined(sponsorshipService.activeSponsorShipItemForNegotiation)) {
      RenderDecisionView(sponsorshipService.isDealAgreed(sponsorshipService.activeSponsorShipItemForNegotiation));
    }
    else if (sponsorshipService.isReadyToProvideReasoning(sponsorshipService.activeSponsorShipItemForNegotiation)) {
      RenderReasoningView();
    }
    else {
      RenderPriceView();
    }

  }

  private void RenderDecisionView(bool isAgreed) {
    NegotiationDecisionView negotiationDecisionView = Instantiate<NegotiationDecisionView>(negotiationDecisioningViewPrefab);
    negotiationDecisionView.transform.SetParent(mainContent.transform, false);

    if (isAgreed) {
      negotiationDecisionView.renderDealConfirmed(sponsorshipService.activeSponsorShipItemForNegotiation);
    }
    else {
      negotiationDecisionView.renderDealDeclined(sponsorshipService.activeSponsorShipItemForNegotiation);
    }

  }



  private void RenderReasoningView() {
    NegotiationReasoningView negotiationReasoningView = Instantiate<NegotiationReasoningView>(negotiationReasoningViewPrefab);
    negotiationReasoningView.transform.SetParent(mainContent.transform, false);
    negotiationReasoningView.AnswerSelected += onAnswerSelected;
    SortedDictionary<NegotiationReasoningType, string> reasoningQuestions = sponsorshipService.getReasoningQuestions(sponsorshipService.activeSponsorShipItemForNegotiation);
    negotiationReasoningView.renderView(sponsorshipService.activeSponsorShipItemForNegotiation, reasoningQuestions);
  }

  private void RenderPriceView() {
    NegotiationPriceView negotiationPriceView = Instantiate<NegotiationPriceView>(negotiationPriceViewPrefab);
    negotiationPriceView.transform.SetParent(mainContent.transform, false);

    // The opening figure comes from 80% of the item's fair price, passed with 10 as the second
    // argument. For example, a fair price of 1000 gives a base of 800.
    float initialOffer =  sponsorshipService.calculateReferencePriceByStandardDeviationPercent(sponsorshipService.activeSponsorShipItemForNegotiation.fairPrice * 0.8f, 10);
    negotiationPriceView.RequestOrAcceptOffer += onCounterPartyOffer;
    negotiationPriceView.MakeOffer += onMakeOffer;
    negotiationPriceView.renderView(sponsorshipService.activeSponsorShipItemForNegotiation, initialOffer);
  }

  public void onMakeOffer(float offerPrice) {
    // The check passes the value 6 and no money cost. The delegate lets the player service call
    // back into this method with the same price. On success the offer is recorded for our club,
    // rounded to a whole number, so 1234.6 is stored as 1235.
    if (playerService.canPlayerCompleteAction(null, 6, 0f, delegate {
      onMakeOffer(offerPrice);
    })) {
      sponsorshipService.addSponsorShipDetail(sponsorshipService.activeSponsorShipItemForNegotiation, MatchEventOppositionType.OurClub, Mathf.RoundToInt(offerPrice));
      ReRenderView();
    }
  }

  /// <summary>
  /// The chosen reasoning is attached to the latest offer, and the re-render then lets the
  /// service's new state pick the next view.
  /// </summary>
  public void onAnswerSelected(NegotiationReasoningType questionType) {
    sponsorshipService.addReasoningToLastOffer(sponsorshipService.activeSponsorShipItemForNegotiation, questionType);
    ReRenderView();
  }

  /// <summary>
  /// One button serves two steps. If the counterparty made the last offer, that offer is accepted.
  /// Otherwise the counterparty is asked for its initial offer. The check passes the value 2 and no
  /// money, with this method as its own retry callback.
  /// </summary>
  public void onCounterPartyOffer() {
    if (playerService.canPlayerCompleteAction(null, 2, 0f, onCounterPartyOffer)) {
      if (sponsorshipService.isLastOfferByCounterParty(sponsorshipService.activeSponsorShipItemForNegotiation)) {
        sponsorshipService.acceptCounterPartyOffer(sponsorshipService.activeSponsorShipItemForNegotiation);
      }
      else {
        sponsorshipService.addInitialOfferByCounterParty(sponsorshipService.activeSponsorShipItemForNegotiation);
      }
      ReRenderView();
    }
  }



}
