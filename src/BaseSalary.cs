/*
 * Serializable base salary amount for a given level.
 */
using System;

[Serializable]
public class BaseSalary
{
    public int level;
    public int baseAmount;
}
