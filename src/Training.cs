/*
 * Serializable record pairing a department name with an addedSkill amount.
 */
using System;

[Serializable]
public class Training
{
    public string department;
    public int addedSkill;
}
