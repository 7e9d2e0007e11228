/*
 * A modifier value tied to one position title within a department.
 */
using System;

[Serializable]
public class PositionModifier
{
    public string department;
    public string title;
    public float modifier;
}
