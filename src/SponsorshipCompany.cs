/*
 * A sponsor company, its standard contract length, and its price deviation percentage.
 */
using System;

[Serializable]
public class SponsorshipCompany
{
    public int id;
    public string companyName;
    public int contractDurationInWeeks;
    public int deviationPercentage;
}
