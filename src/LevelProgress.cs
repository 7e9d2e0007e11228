/*
 * Serializable progress of the CEO: points, health, current and previous time allocation tables,
 * the allocation cap, and status flags.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LevelProgress
{
    public float ceoPoints;
    public Dictionary<string, float> health;
    public Dictionary<string, float> timeAllocation;
    public Dictionary<string, float> previousTimeAllocation;
    public int timeAllocationMax;
    public bool isHospitalised;
    public bool isInCounselling;
    public bool isDirty;
}
