/*
 * Serializable community initiative, a PositionParent, with cost per fan, points, availability and
 * a Position.
 */
using System;

[Serializable]
public class Initiative : PositionParent
{
    public float id;
    public string type;
    public string initiativeName;
    public string image;
    public float costPerFan;
    public int points;
    public int availableInWeeks;
    public Position position;
}
