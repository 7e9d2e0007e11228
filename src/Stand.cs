/*
 * Serializable stand: its side, its current level with that level's data, and its facilities.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Stand
{
    public StandType type;
    public int level;
    public StadiumUpgradeData levelData;
    public List<Facility> facilities;
}
