/*
 * Serializable record of one stand level; the stand screens show its stadiumLevel, capacity, price
 * and costPerMember, and StandView reads standNumber as the count of facility spaces.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class StadiumUpgradeData
{
    public int stadiumLevel;
    public int standNumber;
    public int capacity;
    public float price;
    public float costPerMember;
    public float unavoidableVariableCostPortion;
    public float unavoidableFixedCostPortion;
    public float homeFixedCostModifier;
    public float awayFixedCostModifier;
    public List<PositionModifier> positionsAffectingStadiumCosts;
}
