/*
 * Serializable stadium data pairing the stadium's name with its list of stands.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Stadium
{
    public string Name;
    public List<Stand> stands;
}
