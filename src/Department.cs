/*
 * Serializable department, a PositionParent, holding a list of positions.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Department : PositionParent
{
    public List<Position> positions;
}
