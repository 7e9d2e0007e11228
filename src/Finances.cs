/*
 * Serializable finances: recurring and one-off revenue and expenses as name-to-amount tables,
 * metadata, and a bankruptcy warning flag.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Finances
{
    public Dictionary<string, float> revenue;
    public Dictionary<string, float> expenses;
    public Dictionary<string, float> oneOffRevenue;
    public Dictionary<string, float> oneOffExpenses;
    public Dictionary<string, float> metaData;
    public bool warnedAboutBankruptcy;
}
