/*
 * Serializable bonus salary amount for a given league.
 */
using System;

[Serializable]
public class BonusSalary
{
    public string league;
    public int bonusAmount;
}
