/*
 * Fills a container with UI items for facilities, properties and sponsors, and turns clicks on
 * those items into events that carry the source list and the clicked item's position. Each Render
 * method instantiates one prefab per list entry, sets its display fields and parents it under this
 * object; RenderFacilities and RenderProperty then append spacesAvailable empty-slot items that
 * raise Click. RenderNewFacilities and RenderNewProperty use this object's ToggleGroup and re-arm
 * a shared two-button modal so that its confirm raises ClickToPurchase or PropertyPurchase for the
 * item last toggled. No method removes earlier children, and handlers identify items by sibling
 * index, so the container must hold only the rendered items, in list order, from index zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class FacilitySpacesView : MonoBehaviour
{
	private ISponsorshipService sponsorShipService;
	public FacilityView facilitySpacesPrefab;
	public FacilityView propertySpacesPrefab;
	public NewFacilityView newFacilitySpacesPrefab;
	public NewFacilityView newPropertySpacesPrefab;
	public SponsorShipItemView sponsorShipItemPrefab;
	/// <summary>
	/// Instantiated once per free slot by RenderProperty and RenderFacilities; it must carry a
	/// Button, whose click raises Click.
	/// </summary>
	public GameObject spaceAvailablePrefab;
	public Text titleText;
	public string title
	{
		get
		{
			return this.titleText.text;
		}
		set
		{
			this.titleText.text = value;
		}
	}

	/// <summary>
	/// Checked for subscribers at click time, so handlers added after rendering still run.
	/// </summary>
	public event EmptySpaceHandler Click;

	/// <summary>
	/// Unlike Click, this is checked while rendering: a sponsor item gets a negotiation listener
	/// only if a handler is already subscribed when RenderSponsorItems runs.
	/// </summary>
	public event NegotiationHandler NegotiationClick;

    public event HireHandler Hire;

    public event PurchaseHandler ClickToPurchase;

    public event PropertyPurchaseHandler PropertyPurchase;

    public delegate void EmptySpaceHandler();

	public delegate void NegotiationHandler(List<SponsorshipItem> sponsorshipItems, int sponsorshipitemid);

    public delegate void HireHandler(List<Facility> facilities, int id);

    public delegate void PurchaseHandler(List<Facility> facilities, int id, StandType type);

    public delegate void PropertyPurchaseHandler(List<Property> properties, int id);

    public void RenderNewFacilities(List<Facility> facilities, AlertViewTwoButton modal, StandType type)
    {
        // With switch-off disabled, the selected toggle cannot be turned off by clicking it again;
        // this object must carry a ToggleGroup.
        this.gameObject.GetComponent<ToggleGroup>().allowSwitchOff = false;
        foreach (Facility facility in facilities)
        {
            var facilityPrefab = Instantiate(newFacilitySpacesPrefab);
            facilityPrefab.title = facility.storeName;
            facilityPrefab.capacity = facility.capacity.ToString();
            // E.g. buildTimeInWeeks 6 shows "6 weeks".
            facilityPrefab.buildInformation = String.Format("{0} weeks", facility.buildTimeInWeeks);
            facilityPrefab.buyInformation = CurrencyUtils.convertDefault(facility.price);
            facilityPrefab.facilitySprite = facility.imageAsset;
            facilityPrefab.description = string.Empty;
            
            // The listener ignores isOn: every firing clears the modal's confirm handlers and adds
            // one for this item, so confirm acts on the item whose toggle fired last, and it makes
            // the confirm button visible. facilityPrefab is declared inside the loop, so each
            // listener captures its own item.
            facilityPrefab.GetComponent<Toggle>().onValueChanged.AddListener((bool isOn) => {                

                modal.confirmBtn.gameObject.SetActive(true);
                modal.clearConfirmInvocationList();
                modal.Click += () => {
                    // The index is read when confirm is pressed, not when the listener was added.
                    ClickToPurchase(facilities, facilityPrefab.gameObject.transform.GetSiblingIndex(), type);
                };
            });

            facilityPrefab.GetComponent<Toggle>().group = this.gameObject.GetComponent<ToggleGroup>();
            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position.
            facilityPrefab.transform.SetParent(this.gameObject.transform, false);
        }
    }

    public void RenderNewProperty(List<Property> properties, AlertViewTwoButton modal)
    {
        this.gameObject.GetComponent<ToggleGroup>().allowSwitchOff = false;
        foreach (Property property in properties)
        {
            var facilityPrefab = Instantiate(newPropertySpacesPrefab);
            facilityPrefab.title = property.Name;
            facilityPrefab.buyInformation = CurrencyUtils.convertDefault(property.price);
            facilityPrefab.description = property.description;
            facilityPrefab.facilitySprite = property.imageAsset;
            // The capacity field shows the weekly maintenance cost here, formatted as currency.
            facilityPrefab.capacity = CurrencyUtils.convertDefault(property.weeklyMaintenanceCost);

            facilityPrefab.GetComponent<Toggle>().onValueChanged.AddListener((bool isOn) => {               
                modal.confirmBtn.gameObject.SetActive(true);                
                modal.clearConfirmInvocationList();
                modal.Click += () => {
                    PropertyPurchase(properties, facilityPrefab.gameObject.transform.GetSiblingIndex());
                };
            });

            facilityPrefab.GetComponent<Toggle>().group = this.gameObject.GetComponent<ToggleGroup>();
            facilityPrefab.transform.SetParent(this.gameObject.transform, false);
        }
    }

    /// <summary>
    /// Picks each item's labels from its details list, testing in order: any signed entry, no
    /// entries, a single opponent offer, a single offer of ours, and anything else.
    /// </summary>
    public void RenderSponsorItems(List<SponsorshipItem> sponsorShipItems)
    {
        foreach (SponsorshipItem sponsorShip in sponsorShipItems)
        {
            var sponsorShipItemView = Instantiate(sponsorShipItemPrefab);
            sponsorShipItemView.title = sponsorShip.company.companyName;

            if (NegotiationClick != null)
            {
                // The id is the item's sibling index at click time.
                sponsorShipItemView.negotiationButton.onClick.AddListener(() => NegotiationClick(sponsorShipItems, sponsorShipItemView.gameObject.transform.GetSiblingIndex()));
            }

            sponsorShipItemView.transform.SetParent(this.gameObject.transform, false);

            if (sponsorShip.details != null && sponsorShip.details.Exists(x => x.isSigned == true))
            {
                // A signed deal not near expiry loses its button, and the listener added above
                // with it, and shows the container's background image instead; near expiry the
                // button offers renegotiation.
                if (!sponsorShip.isComingUpForExpiry)
                {
                    DestroyImmediate(sponsorShipItemView.negotiationButton.gameObject);
                    sponsorShipItemView.buttonContainer.GetComponent<Image>().enabled = true;
                }
                else
                {
                    sponsorShipItemView.negotiationButtonText = "Renegotiate";
                }

                // Find returns the first signed entry; its price is the shown deal value.
                sponsorShipItemView.value = CurrencyUtils.convertDefault(sponsorShip.details.Find(x => x.isSigned == true).price);
                sponsorShipItemView.valueLabel = "Deal Value";
                sponsorShipItemView.contractPanel.SetActive(false);
                sponsorShipItemView.description = string.Format("Contract expiring in {0} weeks.", sponsorShip.expiringInWeeks);
            }
            else if (sponsorShip.details == null || (sponsorShip.details != null && sponsorShip.details.Count == 0))
            {
                sponsorShipItemView.negotiationButtonText = "Negotiate";
                sponsorShipItemView.isNewSponsor = true;
                sponsorShipItemView.hasDescription = false;
            }
            else if (sponsorShip.details.Count == 1  && sponsorShip.details[0].party == MatchEventOppositionType.OpponentClub)
            {
                sponsorShipItemView.negotiationButtonText = "Negotiate";
                sponsorShipItemView.isNewSponsor = true;
                sponsorShipItemView.hasDescription = true;                                                
                sponsorShipItemView.description = "Offering " + CurrencyUtils.convertDefault(sponsorShip.details[0].price) + " per year";
            }
            else if (sponsorShip.details.Count == 1 && sponsorShip.details[0].party == MatchEventOppositionType.OurClub)
            {
                sponsorShipItemView.negotiationButtonText = "Continue Negotiation";                
                sponsorShipItemView.isNewSponsor = true;
                sponsorShipItemView.hasDescription = false;
            }
            else
            {
                sponsorShipItemView.negotiationButtonText = "Continue Negotiation";
                sponsorShipItemView.valueLabel = "You";
                sponsorShipItemView.contractLabelText.text = "Them";
                sponsorShipItemView.hasDescription = false;

                var lastOurOfferForSponsorship = Singleton<SponsorshipService>.Instance.getLastOfferByCounterPartyType(sponsorShip, MatchEventOppositionType.OurClub);
                var lastOpponentOfferForSponsorship = Singleton<SponsorshipService>.Instance.getLastOfferByCounterPartyType(sponsorShip, MatchEventOppositionType.OpponentClub);

                if (lastOurOfferForSponsorship != null)
                {
                    sponsorShipItemView.value = CurrencyUtils.convertDefault(lastOurOfferForSponsorship.price);    
                }
                else
                {
                    // A side with no offer has its panel hidden rather than left blank.
                    sponsorShipItemView.valuePanel.SetActive(false);
                }

                if (lastOpponentOfferForSponsorship != null)
                {
                    sponsorShipItemView.contractText.text = CurrencyUtils.convertDefault(lastOpponentOfferForSponsorship.price);
                }
                else
                {
                    sponsorShipItemView.contractPanel.SetActive(false);
                }
            }
        }
    }
    
	/// <summary>
	/// Lists properties, then appends spacesAvailable empty slots after them; zero or a negative
	/// count adds none.
	/// </summary>
	public void RenderProperty(List<Property> properties, int spacesAvailable)
    {
        foreach (Property p in properties)
        {
            var facilityPrefab = Instantiate(propertySpacesPrefab);
            facilityPrefab.title = p.Name;
            facilityPrefab.titleSecondary = String.Empty;
            facilityPrefab.subtitlePrimary = "Maintenance Cost (Weekly):";
            facilityPrefab.subtitleSecondary = CurrencyUtils.convertDefault(p.weeklyMaintenanceCost);
            facilityPrefab.descriptionImageSprite = p.imageAsset;
            facilityPrefab.description = p.description;
            facilityPrefab.transform.SetParent(this.gameObject.transform, false);
        }

        for (var i = 0; i < spacesAvailable; i++)
        {
            GameObject emptySpace = Instantiate(spaceAvailablePrefab);
            emptySpace.transform.SetParent(this.gameObject.transform, false);
            emptySpace.GetComponent<Button>().onClick.AddListener(() =>
            {
                if (Click != null)
                {
                    Click();
                }
            });
        }
    }

    /// <summary>
    /// Returns the summed capacity of every facility passed, including ones not yet available; e.g.
    /// capacities 100 and 250 give 350.
    /// </summary>
    public float RenderFacilities(List<Facility> facilities, int spacesAvailable)
    {
        float totalCapacity = 0;

        foreach (Facility facility in facilities)
        {
            var facilityPrefab = Instantiate(facilitySpacesPrefab);
                       
            facilityPrefab.title = facility.storeName;
            facilityPrefab.titleSecondary = facility.name;

            facilityPrefab.descriptionImageSprite = facility.imageAsset;
            facilityPrefab.description = string.Empty;
            facilityPrefab.willBeAvailableInWeeksAmount = facility.availableInWeeks;

            // Only available facilities get subtitles and a closed state; for one still pending,
            // the prefab's own values stay. This branch reads manager.employee, so manager must
            // not be null.
            if (facility.availableInWeeks <= 0)
            {
                if (facility.manager.employee == null)
                {
                    // An available facility with no manager employee is shown as closed, and its
                    // closedPanel button raises Hire.
                    facilityPrefab.isClosed = true;
                    facilityPrefab.subtitlePrimary = string.Empty;
                    facilityPrefab.subtitleSecondary = string.Empty;
                }
                else
                {
                    facilityPrefab.subtitlePrimary = facility.manager.employee.FirstName + " " + facility.manager.employee.LastName;
                    facilityPrefab.subtitleSecondary = facility.manager.title;
                }
            }

            totalCapacity += facility.capacity;

            // Added for every facility, but it only receives clicks while closedPanel is active.
            facilityPrefab.closedPanel.GetComponent<Button>().onClick.AddListener(() =>
            {
                if (Hire != null)
                {
                    Hire(facilities, facilityPrefab.transform.GetSiblingIndex());                    
                }
            });
            
            facilityPrefab.transform.SetParent(this.gameObject.transform, false);
        }

        // Empty slots follow all facilities, so facility sibling indices stay 0 to n-1 when the
        // container started empty.
        for (var i = 0; i < spacesAvailable; i++)
        {
            GameObject emptySpace = Instantiate(spaceAvailablePrefab);            
            emptySpace.transform.SetParent(this.gameObject.transform, false);            
            emptySpace.GetComponent<Button>().onClick.AddListener(() =>
            {
                if (Click != null)
                {
                    Click();
                }
            });
        }

        return totalCapacity;
    }
}
