/*
 * Serializable team record: name, shield sprite resource path and a weight.
 */
using System;

[Serializable]
public class Team
{
    public string name;
    public string shieldImageAsset;
    public float weight;
}
