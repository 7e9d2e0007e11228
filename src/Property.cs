/*
 * A facility or property for sale: its price, weekly upkeep, lifespan in weeks, and the attribute
 * it modifies.
 */
using System;

[Serializable]
public class Property
{
    public float id;
    public string Name;
    public string description;
    public string imageAsset;
    public float price;
    public float weeklyMaintenanceCost;
    public float expirationTimeInWeeks;
    public string attribute;
    public float modifier;
    public string demolitionDescription;
}
