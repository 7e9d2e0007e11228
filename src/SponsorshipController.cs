/*
 * Builds the sponsorship list screen. Start resolves the services and sets the navigation title.
 * RenderItems then refreshes the expiry weeks on active sponsors from pending expiry events and
 * creates one row per proposed and active sponsor. Each row's NegotiationClick event calls
 * onNegotiate, which stores the chosen item on the sponsorship service before routing to the
 * Negotiation scene, so the next scene reads the selection from that service.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class SponsorshipController : MonoBehaviour
{
    private IGameService gameService;
    private IPlayerService playerService;
    private IFinanceService financeService;
    private INavigationService navigationService;
    private IFacilitiesService facilitiesService;
    private IFanService fanService;
    private ISponsorshipService sponsorshipService;

    public GameObject scrollViewContent;
    public FacilitySpacesView componentWithHeader;

    #region UnityMethods

    void Start ()
    {
        this.gameService = ServiceFactory.getInstance<IGameService>();
        this.navigationService = ServiceFactory.getInstance<INavigationService>();
        this.financeService = ServiceFactory.getInstance<IFinanceService>();
        this.facilitiesService = ServiceFactory.getInstance<IFacilitiesService>();
        this.playerService = ServiceFactory.getInstance<IPlayerService>();
        this.fanService = ServiceFactory.getInstance<IFanService>();
        this.sponsorshipService = ServiceFactory.getInstance<ISponsorshipService>();
        this.navigationService.title = "Sponsorship";
        RenderItems ();
    }

    #endregion UnityMethods

    #region UI Controls

    public void onNegotiate ( List<SponsorshipItem> sponsorshipItems, int sponsorShipItemId )
    {
        // The id is used as a 1-based position in the list: id 1 selects index 0. An id of 0, or
        // one above the list count, throws.
        this.sponsorshipService.activeSponsorShipItemForNegotiation = sponsorshipItems [ sponsorShipItemId - 1 ];
        this.navigationService.provideForwardRouteToScene("Negotiation", false, true);
    }

    private void RenderItems()
    {
        var sponsorShipStaticData = this.sponsorshipService.getSponsorShipStaticData ();
        // All is used only for its side effect; the lambda always returns true, so every
        // unactioned expiry event is visited. The event's value, rounded, is taken as the sponsor
        // id.
        this.gameService.progress.futureEvents.Where(x => x.incidentEvent == "markSponsorShipExpired" && !x.actioned).All(x => {
            if ( this.gameService.progress.club.activeSponsors.Find( y => y.id == Mathf.RoundToInt(((FutureValueEvent)x).value) ) != null )
            {
                // Weeks to expiry count 52 weeks per season. An event at week 10 of season 2, seen
                // in week 40 of season 1, gives (10-40)+(1*52)=22. Only the first sponsorship item
                // is updated.
                this.gameService.progress.club.activeSponsors.Find( y => y.id == Mathf.RoundToInt(((FutureValueEvent)x).value) ).sponsorshipItems[0].expiringInWeeks = (x.incidentWeek - this.gameService.progress.club.week) + ((x.incidentSeason - this.gameService.progress.club.season_id) * 52);
            }
            return true;
        });
         
        // Rows are built only when proposed sponsors exist; with null proposals, active sponsors
        // are not listed either.
        if ( this.gameService.progress.club.proposedSponsors != null )
        {
            // Proposed sponsors are listed first, then active ones.
            var sponsors = this.gameService.progress.club.proposedSponsors.Concat(this.gameService.progress.club.activeSponsors);
            foreach(Sponsorship sponsor in sponsors)
            {
                
                var itemRow = Instantiate(this.componentWithHeader);
                itemRow.title = sponsor.areaName;
                itemRow.NegotiationClick += this.onNegotiate;
                itemRow.RenderSponsorItems ( sponsor.sponsorshipItems );
                itemRow.transform.SetParent(this.scrollViewContent.transform, false );
            
            }
        }
    }

    #endregion UIControls
}
