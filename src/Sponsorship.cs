using System;
using System.Collections.Generic;

[Serializable]
public class Sponsorship
{
    public float id;
    public string areaName;
    // indexed by league id, then (for reasonings) by attempt count
    public List<List<SponsorshipCompany>> companies;
    public List<List<Dictionary<NegotiationReasoningType, List<string>>>> reasonings;
    public List<SponsorshipItem> sponsorshipItems;
}
