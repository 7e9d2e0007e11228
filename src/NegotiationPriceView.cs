/*
 * Fills the negotiation price screen from a sponsorship item and passes the player's choice out
 * through two events: MakeOffer with the slider's amount, or RequestOrAcceptOffer.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The offers made so far, a slider to choose our offer, and buttons to make it or to request
/// (or accept) the sponsor's offer.
/// </summary>
public class NegotiationPriceView : MonoBehaviour
{
    public Text companyText;
    public Text offersText;
    public Text offerText;
    public Slider offerSlider;
    public Button makeOfferButton;
    public Button requestOrAcceptButton;
    public Text requestOrAcceptText;

    public event Action<float> MakeOffer;

    public event Action RequestOrAcceptOffer;

    public void renderView(SponsorshipItem activeSponsorShipItemForNegotiation, float initialOffer)
    {
        SponsorshipItem item = activeSponsorShipItemForNegotiation;
        companyText.text = item.company.companyName;
        // Each offer becomes one line: our struck offer of 5000 reads "You: ", then 5000
        // converted, then " (rejected)". A null or empty details list gives the placeholder
        // instead.
        offersText.text = item.details == null || item.details.Count == 0 ? "No offers yet." : string.Join("\n", item.details.Select(x => (x.party == MatchEventOppositionType.OurClub ? "You: " : "Them: ") + CurrencyUtils.convertDefault(x.price) + (x.isStrike ? " (rejected)" : string.Empty)));
        // Only the label changes with the service's answer; the one RequestOrAcceptOffer event
        // serves both cases.
        requestOrAcceptText.text = Singleton<SponsorshipService>.Instance.isLastOfferByCounterParty(item) ? "Accept Offer" : "Request Offer";

        offerSlider.onValueChanged.AddListener((float value) => offerText.text = CurrencyUtils.convertDefault(value));
        // Max and min are set before the value so that initialOffer is clamped into the item's
        // range. The label is also written below, since onValueChanged fires only when the value
        // actually changes.
        offerSlider.maxValue = item.maxOffer;
        offerSlider.minValue = item.minOffer;
        offerSlider.value = initialOffer;
        offerText.text = CurrencyUtils.convertDefault(offerSlider.value);

        // The slider is read when the button is clicked, not when the view is rendered.
        makeOfferButton.onClick.AddListener(() => MakeOffer?.Invoke(offerSlider.value));
        requestOrAcceptButton.onClick.AddListener(() => RequestOrAcceptOffer?.Invoke());
    }
}
