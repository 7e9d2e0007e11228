/*
 * One offer in a negotiation: who made it, its price, the reason given, and whether it was signed
 * or rejected.
 */
using System;

[Serializable]
public class SponsorshipItemDetail
{
    public MatchEventOppositionType party;
    public float price;
    public NegotiationReasoningType questionAnswer;
    public bool isSigned;
    public bool isStrike;
}
