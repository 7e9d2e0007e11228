/*
 * Fields shared by every objective: identity, texts, current value and achieved flag.
 */
using System;

[Serializable]
public class Objective
{
    public float id;
    public string name;
    public string description;
    public string GPGSID;
    public float currentValue;
    public bool achieved;
}
