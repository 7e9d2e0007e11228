/*
 * One sponsor's deal or negotiation: its company and term, the offer history in details with the
 * latest offer last, and the bounds the offer slider uses.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SponsorshipItem
{
    public SponsorshipCompany company;
    public int contractDurationInWeeks;
    public List<SponsorshipItemDetail> details;
    public float fairPrice;
    public float referencePrice;
    public float minOffer;
    public float maxOffer;
    public float maxPrice;
    public bool maxPriceUpdated;
    public bool isComingUpForExpiry;
    public int expiringInWeeks;
}
