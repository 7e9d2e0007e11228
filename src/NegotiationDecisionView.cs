/*
 * Fills the title and description of the negotiation's closing screen, either for a signed deal or
 * for a sponsor who has walked away.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The end of a sponsorship negotiation: the deal signed, or the sponsor walking away.
/// </summary>
public class NegotiationDecisionView : MonoBehaviour
{
    public Text titleText;
    public Text descriptionText;

    public void renderDealConfirmed(SponsorshipItem activeSponsorShipItemForNegotiation)
    {
        titleText.text = "Deal Agreed";
        // The agreed price is read from the last entry of details, so at least one offer must be
        // recorded; Last throws on an empty list.
        descriptionText.text = string.Format("{0} will sponsor the club for {1} over {2} weeks.", activeSponsorShipItemForNegotiation.company.companyName, CurrencyUtils.convertDefault(activeSponsorShipItemForNegotiation.details.Last().price), activeSponsorShipItemForNegotiation.contractDurationInWeeks);
    }

    public void renderDealDeclined(SponsorshipItem activeSponsorShipItemForNegotiation)
    {
        titleText.text = "Deal Declined";
        descriptionText.text = string.Format("{0} has walked away from the negotiation.", activeSponsorShipItemForNegotiation.company.companyName);
    }
}
