/*
 * Runs the sponsorship negotiation loop for the club: it proposes sponsors, trades offers, and
 * signs or drops deals. checkAndAddPotentialSponsors rolls for new candidate companies per static
 * area and prices each one from calculateFairPrice. Offers accumulate in each SponsorshipItem's
 * details list and are judged by calculateCounterPartyResponse, which either signs through
 * agreeDeal, counters, or adds a strike that can end in decline. A signed Sponsorship moves from
 * proposedSponsors to activeSponsors with its item at index 0. agreeDeal then schedules the
 * "markSponsorShipExpiring" and "markSponsorShipExpired" events that Start subscribes to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SponsorshipService : Singleton<SponsorshipService>, IService, ISponsorshipService
{
	/// <summary>
	/// Collaborators resolved in initialiseServices; nearly every method reads club progress
	/// through gameService, so these must be set before any other call.
	/// </summary>
	private IGameService gameService;
	private IFutureEventsService futureEventsService;
	private IStaticDataService staticDataService;
	private ITransferService transferService;
	private IFanService fanService;
	private ILeagueService leagueService;

	#region Interface Implementation
	/// <summary>
	/// Cached static areas, filled lazily by getSponsorShipStaticData; candidate areas are built
	/// from these entries.
	/// </summary>
	public List<Sponsorship> sponsorshipData { get; set; }
	public SponsorshipItem activeSponsorShipItemForNegotiation { get; set; }

	public void initialiseServices()
	{
		this.gameService = ServiceFactory.getInstance<IGameService>();
		this.staticDataService = ServiceFactory.getInstance<IStaticDataService>();
		this.futureEventsService = ServiceFactory.getInstance<IFutureEventsService>();
		this.transferService = ServiceFactory.getInstance<ITransferService>();
		this.fanService = ServiceFactory.getInstance<IFanService>();
		this.leagueService = ServiceFactory.getInstance<ILeagueService>();
	}
	public void initialisePublicVariables()
	{
		// Depends on staticDataService when the cache is empty, so initialiseServices has to run
		// first, as Start does.
		this.sponsorshipData = this.getSponsorShipStaticData();
	}

	void Start()
	{
		this.initialiseServices();
		this.initialisePublicVariables();

		// The sponsorship id arrives as a float because these are Messenger<float> events;
		// agreeDeal schedules events under these same names.
		Messenger<float>.AddListener("markSponsorShipExpiring", markAsExpiring);
		Messenger<float>.AddListener("markSponsorShipExpired", markAsExpired);
	}

	public float calculateFairPrice()
	{
		League nextLeague = this.gameService.progress.club.leagues[this.leagueService.getNextLeagueId()];
		// Sums the next league's reservation price, maximum crowd times shirtSponsorFB, player
		// level times shirtSponsorCEO, and half of shirtSponsorFS.
		return nextLeague.shirtSponsorReservationPrice + (this.fanService.calculateMaximumCrowd() * nextLeague.shirtSponsorFB) + (this.gameService.progress.player.level * nextLeague.shirtSponsorCEO) + 0.5f * nextLeague.shirtSponsorFS;
	}
	public float calculateWeeklySponsorShipAmount()
	{
		float weeklySponsorShipAmount = 0.0f;
		// The lambda always returns true, so All visits every active sponsor. Each sponsor adds
		// its last signed price divided by contract weeks; 5200 over 52 weeks adds 100.
		this.gameService.progress.club.activeSponsors.All(Sponsorship =>
		{
			SponsorshipItem detail = Sponsorship.sponsorshipItems[0];
			// Last() throws on an active sponsor whose item[0] has no signed detail, so items must
			// be signed before they become active.
			SponsorshipItemDetail lastDetail = detail.details.Where(x => x.isSigned).Last();


			weeklySponsorShipAmount = weeklySponsorShipAmount + (lastDetail.price / detail.contractDurationInWeeks);
			return true;
		});
		return weeklySponsorShipAmount;
	}
	/// <summary>
	/// Ids are rounded, so 3.0 matches sponsor 3; an id with no active sponsor is ignored.
	/// </summary>
	public void markAsExpiring(float id)
	{
		if (this.gameService.progress.club.activeSponsors.Find(x => x.id == Mathf.RoundToInt(id)) != null)
		{
			this.gameService.progress.club.activeSponsors.Find(x => x.id == Mathf.RoundToInt(id)).sponsorshipItems[0].isComingUpForExpiry = true;
		}
	}
	public void markAsExpired(float id)
	{
		// Removal happens only if the sponsor was already flagged as expiring, which ties this to
		// the expiring event agreeDeal schedules five weeks earlier.
		if (this.gameService.progress.club.activeSponsors.Find(x => x.id == Mathf.RoundToInt(id)) != null && this.gameService.progress.club.activeSponsors.Find(x => x.id == Mathf.RoundToInt(id)).sponsorshipItems[0].isComingUpForExpiry == true)
		{
			this.gameService.progress.club.activeSponsors.Remove(this.gameService.progress.club.activeSponsors.Find(x => x.id == Mathf.RoundToInt(id)));
		}
	}
	public float calculateReferencePriceByStandardDeviationPercent(float price, int percent)
	{
		// Draws from a symmetric band around price; price 100 with percent 10 gives a value
		// between 90 and 110.
		return Singleton<RandomNumberService>.Instance.Range(price + ((-1.0f) * price * ((float)percent / 100.0f)), price + ((price) * ((float)percent / 100.0f)));
	}

	public void addSponsorShipDetail(SponsorshipItem item, MatchEventOppositionType party, int price)
	{
		if (item.details == null)
		{
			item.details = new List<SponsorshipItemDetail>();
		}
		var detail = new SponsorshipItemDetail { party = party, price = price };
		item.details.Add(detail);
		// Counts offers per side to decide which maximum formula applies.
		int counterPartyAttemptCount = item.details.Where(x => x.party == MatchEventOppositionType.OpponentClub).Count();
		int ourAttemptCount = item.details.Where(x => x.party == MatchEventOppositionType.OurClub).Count();
		// While each side has made at most one offer, the initial maximum is redrawn on every
		// call. After that it is recomputed once, and maxPriceUpdated freezes it.
		if (counterPartyAttemptCount <= 1 && ourAttemptCount <= 1)
		{
			item.maxPrice = this.calculateInitialMaximum(item);
		}
		else if (!item.maxPriceUpdated)
		{
			item.maxPrice = this.calculatePostInitialMaximum(item);
			item.maxPriceUpdated = true;
		}
	}

	public void checkAndAddPotentialSponsors()
	{
		// Areas whose id is already active are skipped. Every other area gets one roll, and only a
		// roll of 5 or less proposes a company.
		foreach (Sponsorship SponsorShipArea in this.getSponsorShipStaticData())
		{

			if (this.gameService.progress.club.activeSponsors.Exists(x => x.id == SponsorShipArea.id))
			{
				continue;
			}
			else
			{
				int dice = Singleton<RandomNumberService>.Instance.Range(0, 100);

				if (dice <= 5)
				{
					// Candidate companies are keyed by the league of the current season.
					int leagueId = this.gameService.progress.club.seasons[this.gameService.progress.club.season_id].league_id;
					Sponsorship proposedSponsorArea = this.gameService.progress.club.proposedSponsors.Find(x => x.id == SponsorShipArea.id);
					// ToList builds a new list, so the removals below do not touch the static
					// companies collection.
					List<SponsorshipCompany> companies = SponsorShipArea.companies[leagueId].ToList();
					if (proposedSponsorArea != null)
					{
						for (var i = 0; i < companies.Count; i++)
						{
							SponsorshipCompany Scompany = companies[i];
							if (proposedSponsorArea.sponsorshipItems.Exists(x => x.company.id == Scompany.id))
							{
								companies.Remove(Scompany);
								// Stepping back after Remove keeps the loop on the element that
								// shifted into index i.
								i--;
							}
						}
					}
					// Every company in this league already has an item in this area, so nothing
					// new is offered.
					if (companies.Count == 0)
					{
						continue;
					}
					SponsorshipCompany company = companies[Singleton<RandomNumberService>.Instance.Range(0, companies.Count)];
					if (!this.gameService.progress.club.proposedSponsors.Exists(x => x.id == SponsorShipArea.id))
					{
						this.gameService.progress.club.proposedSponsors.Add(ObjectCopier.Clone(SponsorShipArea));
						// Re-fetched after adding so that the new item is attached to the entry
						// stored in proposedSponsors.
						proposedSponsorArea = this.gameService.progress.club.proposedSponsors.Find(x => x.id == SponsorShipArea.id);
					}
					if (proposedSponsorArea.sponsorshipItems == null)
					{
						proposedSponsorArea.sponsorshipItems = new List<SponsorshipItem>();
					}
					// With fairPrice 10000, the reference is drawn around 8000 with the company's
					// deviation percent, minOffer is 5500 and maxOffer is 12000.
					float fairPrice = this.calculateFairPrice();
					float referencePrice = this.calculateReferencePriceByStandardDeviationPercent(fairPrice * 0.8f, company.deviationPercentage);
					float minOffer = fairPrice * 0.55f;
					float maxOffer = fairPrice * 1.20f;
					var sponsorShipItem = new SponsorshipItem { company = company, fairPrice = fairPrice, referencePrice = referencePrice, minOffer = minOffer, maxOffer = maxOffer, contractDurationInWeeks = company.contractDurationInWeeks };
					// Runs before the item is added, so the item may already carry the sponsor's
					// opening offer when it appears.
					this.decideAndAddInitialOfferByCounterParty(sponsorShipItem);
					proposedSponsorArea.sponsorshipItems.Add(sponsorShipItem);
				}
			}

		}
	}

	private void decideAndAddInitialOfferByCounterParty(SponsorshipItem sponsorShipItem)
	{
		int dice = Singleton<RandomNumberService>.Instance.Range(0, 100);

		// A roll of 50 or less makes the sponsor open. Otherwise details stays null and our club
		// is expected to make the first offer.
		if (dice <= 50)
		{
			this.addInitialOfferByCounterParty(sponsorShipItem);
		}
	}

	public bool isReadyToProvideReasoning(SponsorshipItem sponsorShipItem)
	{
		if (sponsorShipItem.details == null)
		{
			return false;
		}
		// Picks our most recent offer that has no reasoning answer yet.
		SponsorshipItemDetail ourLastUnansweredOffer = sponsorShipItem.details.Where(x => x.party == MatchEventOppositionType.OurClub && x.questionAnswer == NegotiationReasoningType.NOTANSWERED).LastOrDefault();

		// Reasoning is requested only when that unanswered offer is the latest detail, meaning the
		// sponsor has not replied to it.
		if (ourLastUnansweredOffer != null && ourLastUnansweredOffer == sponsorShipItem.details[(sponsorShipItem.details.Count - 1)])
		{
			return true;
		}
		return false;
	}
	public void calculateCounterPartyResponse(SponsorshipItem sponsorShipItem)
	{
		if (sponsorShipItem.details == null)
		{
			return;
		}
		// Nothing to answer when the sponsor spoke last.
		if (sponsorShipItem.details[(sponsorShipItem.details.Count - 1)].party == MatchEventOppositionType.OpponentClub)
		{
			return;
		}
		SponsorshipItemDetail lastOffer = sponsorShipItem.details.Where(x => x.party == MatchEventOppositionType.OurClub).LastOrDefault();
		if (lastOffer == null)
		{
			return;
		}
		//First Offer of Opposition
		var counterPartyOffer = sponsorShipItem.details.Where(x => x.party == MatchEventOppositionType.OpponentClub).LastOrDefault();
		// If our club opened, the sponsor's opening offer is added now, which also sets maxPrice
		// before the acceptance check reads it.
		if (counterPartyOffer == null)
		{
			this.addInitialOfferByCounterParty(sponsorShipItem);
		}
		//Check Accepted

		var lastOppositionOffer = sponsorShipItem.details.Where(x => x.party == MatchEventOppositionType.OpponentClub).Last().price;
		var lastClubOffer = sponsorShipItem.details.Where(x => x.party == MatchEventOppositionType.OurClub).Last().price;
		// A 5% tolerance: with the sponsor at 1000, any club ask up to 1050 is accepted.
		float accepted = lastOppositionOffer + (lastOppositionOffer * 0.05f);

		if (lastClubOffer <= accepted)
		{
			// The latest detail here is our offer, so our price is what gets signed.
			sponsorShipItem.details.Last().isSigned = true;
			this.agreeDeal(sponsorShipItem);
			return;
		}
		else
		{
			// Both branches apply the same test. An ask between the sponsor's last offer and
			// maxPrice earns a counter; any other ask puts a strike on our last offer.
			if (sponsorShipItem.fairPrice < sponsorShipItem.maxPrice)
			{
				if (lastClubOffer >= lastOppositionOffer && lastClubOffer <= sponsorShipItem.maxPrice)
				{
					// The counter step comes from the reasoning answer stored on our last offer by
					// addReasoningToLastOffer.
					this.addCounterPartyOfferByReasoning(sponsorShipItem, sponsorShipItem.details.Where(x => x.party == MatchEventOppositionType.OurClub).Last().questionAnswer);
				}
				else
				{
					sponsorShipItem.details.Where(x => x.party == MatchEventOppositionType.OurClub).Last().isStrike = true;
				}
			}
			else if (lastClubOffer >= lastOppositionOffer && lastClubOffer <= sponsorShipItem.maxPrice)
			{
				this.addCounterPartyOfferByReasoning(sponsorShipItem, sponsorShipItem.details.Where(x => x.party == MatchEventOppositionType.OurClub).Last().questionAnswer);
			}
			else
			{
				sponsorShipItem.details.Where(x => x.party == MatchEventOppositionType.OurClub).Last().isStrike = true;
			}
		}
		//Decline Deal
		if (this.isDealDeclined(sponsorShipItem))
		{
			// A declined item is dropped from every proposed area that contains it.
			List<Sponsorship> proposedSponsors = this.gameService.progress.club.proposedSponsors;
			for (int h = 0; h < proposedSponsors.Count; h++)
			{
				List<SponsorshipItem> sponsorshipItems = proposedSponsors[h].sponsorshipItems;
				for (int i = 0; i < sponsorshipItems.Count; i++)
				{
					SponsorshipItem current = sponsorshipItems[i];
					if (current == sponsorShipItem)
					{
						sponsorshipItems.Remove(current);
					}
				}
			}

			// In active sponsors, the whole Sponsorship holding the declined item is removed, not
			// just the item.
			List<Sponsorship> activeSponsors = this.gameService.progress.club.activeSponsors;
			for (int j = 0; j < activeSponsors.Count; j++)
			{
				List<SponsorshipItem> sponsorshipItems = activeSponsors[j].sponsorshipItems;
				for (int i = 0; i < sponsorshipItems.Count; i++)
				{
					SponsorshipItem current = sponsorshipItems[i];
					if (current == sponsorShipItem)
					{
						activeSponsors.Remove(activeSponsors[j]);
					}
				}
			}
		}
	}

	/// <summary>
	/// Finds the item's parent among proposed areas, moves it to activeSponsors, and leaves the
	/// agreed item alone at index 0. If no proposed parent is found, the item is looked up among
	/// active sponsors, as happens when an existing deal is renegotiated.
	/// </summary>
	public void agreeDeal(SponsorshipItem sponsorShipItem)
	{
		Sponsorship agreedSponsorship = null;
		List<Sponsorship> proposedSponsors = this.gameService.progress.club.proposedSponsors;
		for (int h = 0; h < proposedSponsors.Count; h++)
		{
			List<SponsorshipItem> sponsorshipItems = proposedSponsors[h].sponsorshipItems;
			for (int i = 0; i < sponsorshipItems.Count; i++)
			{
				SponsorshipItem current = sponsorshipItems[i];
				if (current == sponsorShipItem)
				{
					agreedSponsorship = proposedSponsors[h];
				}
			}
		}
		if (agreedSponsorship != null)
		{
			this.gameService.progress.club.proposedSponsors.Remove(agreedSponsorship);
			agreedSponsorship.sponsorshipItems.Clear();
			agreedSponsorship.sponsorshipItems.Add(sponsorShipItem);

			this.gameService.progress.club.activeSponsors.Add(agreedSponsorship);
		}
		else
		{
			this.gameService.progress.club.activeSponsors.All(sponsor =>
				{
					sponsor.sponsorshipItems.All(item =>
					{
						if (item == sponsorShipItem)
						{
							agreedSponsorship = sponsor;
						}
						return true;
					});
					return true;
				});
		}
		// Clearing the flag lets isDealAgreed report true again and resets the expiry cycle.
		agreedSponsorship.sponsorshipItems[0].isComingUpForExpiry = false;
		// For a 52-week contract, the expiring mark fires at week 47 and removal at week 52,
		// relative to when futureEventsService counts from.
		this.futureEventsService.addFutureValueEvent("markSponsorShipExpiring", agreedSponsorship.sponsorshipItems[0].contractDurationInWeeks - 5, agreedSponsorship.id);
		this.futureEventsService.addFutureValueEvent("markSponsorShipExpired", agreedSponsorship.sponsorshipItems[0].contractDurationInWeeks, agreedSponsorship.id);
	}
	public bool isDealAgreed(SponsorshipItem sponsorShipItem)
	{
		// A deal counts as agreed only while its latest detail is signed and it is not flagged as
		// expiring.
		if (sponsorShipItem.details != null && sponsorShipItem.details[sponsorShipItem.details.Count - 1].isSigned && !sponsorShipItem.isComingUpForExpiry)
		{
			return true;
		}
		return false;
	}
	public bool isDealDeclined(SponsorshipItem sponsorShipItem)
	{
		if (sponsorShipItem.details == null)
		{
			return false;
		}
		// Three strikes decline a deal: a count of 3 gives 3 % 5 = 3, below 4, so true. A count of
		// 4 gives false, and a count of 5 gives 0, so true.
		var strikeCount = sponsorShipItem.details.Count(x => x.isStrike == true);

		var renegecount = sponsorShipItem.details.Count(x => x.isStrike == true) % 5;

		if (sponsorShipItem.details != null && strikeCount > 2 && renegecount < 4)
		{
			return true;
		}
		return false;

	}
	public void addCounterPartyOfferByReasoning(SponsorshipItem sponsorShipItem, NegotiationReasoningType reasoning)
	{
		var lastCounterPartyOffer = sponsorShipItem.details.Where(x => x.party == MatchEventOppositionType.OpponentClub).Last().price;
		var lastClubOffer = sponsorShipItem.details.Where(x => x.party == MatchEventOppositionType.OurClub).Last().price;

		// With the sponsor at 1000 and our club at 1200, OK counters at 1050, GOOD at 1100, and
		// BAD repeats 1000. Any other answer adds no detail.
		switch (reasoning)
		{
			case NegotiationReasoningType.OK:
				var okCounterOffer = new SponsorshipItemDetail { party = MatchEventOppositionType.OpponentClub, price = lastCounterPartyOffer + ((lastClubOffer - lastCounterPartyOffer) * (0.25f)) };
				sponsorShipItem.details.Add(okCounterOffer);
				break;
			case NegotiationReasoningType.GOOD:
				var goodCounterOffer = new SponsorshipItemDetail { party = MatchEventOppositionType.OpponentClub, price = lastCounterPartyOffer + ((lastClubOffer - lastCounterPartyOffer) * (0.50f)) };
				sponsorShipItem.details.Add(goodCounterOffer);
				break;
			case NegotiationReasoningType.BAD:
				var badCounterOffer = new SponsorshipItemDetail { party = MatchEventOppositionType.OpponentClub, price = lastCounterPartyOffer };
				sponsorShipItem.details.Add(badCounterOffer);
				break;
		}
	}
	public float calculatePostInitialMaximum(SponsorshipItem sponsorShipItem)
	{
		var lastCounterPartyOffer = sponsorShipItem.details.Where(x => x.party == MatchEventOppositionType.OpponentClub).Last().price;
		var lastClubOffer = sponsorShipItem.details.Where(x => x.party == MatchEventOppositionType.OurClub).Last().price;

		// The gap factor is drawn between 0.735 and 0.765; with the sponsor at 1000 and our club
		// at 1200, maxPrice comes out near 1150.
		var maxPrice = lastCounterPartyOffer + ((lastClubOffer - lastCounterPartyOffer) * (this.calculateReferencePriceByStandardDeviationPercent(0.75f, 2)));

		return maxPrice;
	}

	public float calculateInitialMaximum(SponsorshipItem sponsorShipItem)
	{
		// Whoever opened sets the margin. If our club opened, reference 1000 yields a maximum near
		// 1450; if the sponsor opened, it is near 1550.
		if (sponsorShipItem.details.First().party == MatchEventOppositionType.OurClub)
		{
			return sponsorShipItem.referencePrice * (1.0f + calculateReferencePriceByStandardDeviationPercent(.45f, 1));
		}
		return sponsorShipItem.referencePrice * (1.0f + calculateReferencePriceByStandardDeviationPercent(.55f, 1));
	}

	public void addReasoningToLastOffer(SponsorshipItem item, NegotiationReasoningType questionAnswer)
	{
		// The answer must be stored before the response runs, because
		// calculateCounterPartyResponse reads questionAnswer from our last offer.
		item.details.Last().questionAnswer = questionAnswer;
		this.calculateCounterPartyResponse(item);
	}
	public SortedDictionary<NegotiationReasoningType, string> getReasoningQuestions(SponsorshipItem sponsorShipItem)
	{
		Sponsorship sponsorShipParent = null;
		// The lambda always returns true, so the scan covers every proposed and active area, and
		// the last area containing the item becomes the parent.
		this.gameService.progress.club.proposedSponsors.Concat(gameService.progress.club.activeSponsors).All(sponsorArea =>
			{
				if (sponsorArea.sponsorshipItems.Contains(sponsorShipItem))
				{
					sponsorShipParent = sponsorArea;
					return true;
				}
				return true;
			});
		var ourAttemptCount = sponsorShipItem.details != null ? sponsorShipItem.details.Count(x => x.isStrike == true) : 0;
		// Strikes cycle through tiers: 5 strikes give 5 % 4 = 1, so tier 1, and 3 strikes are
		// capped to tier 2.
		ourAttemptCount = ourAttemptCount % 4;
		//calculating what attempts balloon is being used in the parent sponsorship item
		int attemptCount = Math.Min(ourAttemptCount, 2);
		int leagueId = this.gameService.progress.club.seasons[this.gameService.progress.club.season_id].league_id;


		var finalReasons = new SortedDictionary<NegotiationReasoningType, string>();
		// Each reasoning type in the chosen tier contributes one randomly picked text.
		foreach (NegotiationReasoningType optionKey in sponsorShipParent.reasonings[leagueId][attemptCount].Keys)
		{
			List<string> options = sponsorShipParent.reasonings[leagueId][attemptCount][optionKey];

			finalReasons.Add(optionKey, options[Singleton<RandomNumberService>.Instance.Range(0, options.Count - 1)]);
		}
		return finalReasons;
	}

	public void acceptCounterPartyOffer(SponsorshipItem sponsorShipItem)
	{
		// The latest detail must be the sponsor's offer for this to sign their price.
		sponsorShipItem.details[(sponsorShipItem.details.Count - 1)].isSigned = true;
		this.agreeDeal(sponsorShipItem);
	}
	public SponsorshipItemDetail getLastOfferByCounterPartyType(SponsorshipItem sponsorShipItem, MatchEventOppositionType type)
	{
		if (sponsorShipItem.details == null)
		{
			return null;
		}
		return sponsorShipItem.details.Where(y => y.party == type).LastOrDefault();

	}
	public bool isLastOfferByCounterParty(SponsorshipItem sponsorShipItem)
	{
		if (sponsorShipItem.details == null)
		{
			return false;
		}
		// True when our club is not waiting on the sponsor: either the sponsor spoke last, or our
		// last offer already carries an answer.
		return ((sponsorShipItem.details[(sponsorShipItem.details.Count - 1)].party == MatchEventOppositionType.OpponentClub) || (sponsorShipItem.details[(sponsorShipItem.details.Count - 1)].party == MatchEventOppositionType.OurClub && sponsorShipItem.details[(sponsorShipItem.details.Count - 1)].questionAnswer != NegotiationReasoningType.NOTANSWERED));
	}

	public void addInitialOfferByCounterParty(SponsorshipItem sponsorShipItem)
	{
		if (sponsorShipItem.details == null)
		{
			sponsorShipItem.details = new List<SponsorshipItemDetail>();
		}
		// The sponsor always opens at the item's referencePrice, and the initial maximum is set
		// right after.
		var counterPartyOffer = new SponsorshipItemDetail { price = sponsorShipItem.referencePrice, party = MatchEventOppositionType.OpponentClub };
		sponsorShipItem.details.Add(counterPartyOffer);
		sponsorShipItem.maxPrice = this.calculateInitialMaximum(sponsorShipItem);
	}

	public List<Sponsorship> getSponsorShipStaticData()
	{
		if (this.sponsorshipData != null)
		{
			return this.sponsorshipData;
		}
		// Loaded once from static data under "SponsorShip", then reused from the cache.
		this.sponsorshipData = this.staticDataService.getStaticData<Sponsorship>("SponsorShip", false);
		return this.sponsorshipData;
	}
	#endregion
}
