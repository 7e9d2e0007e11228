/*
 * An end-of-season summary, split into financial and on-field items.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SeasonSummaryDetails
{
    public List<SummaryItem> financialSummary;
    public List<SummaryItem> onFieldSummary;
}
