/*
 * Serializable facility, a PositionParent, with store data, price, capacity, build timing, two
 * cost constants and a manager Position.
 */
using System;

[Serializable]
public class Facility : PositionParent
{
    public float id;
    public string type;
    public string storeName;
    public string imageAsset;
    public float price;
    public int capacity;
    public int buildTimeInWeeks;
    public int availableInWeeks;
    public double costConst1;
    public double costConst2;
    public Position manager;
}
