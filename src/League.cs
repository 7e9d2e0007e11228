/*
 * Serializable league: its teams, grades, ticket price cap, squad-wage and training-budget bounds
 * by skill, squad-wage summary items, mid-season and off-season transfer budgets, and shirt
 * sponsor figures.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class League
{
    public int id;
    public string name;
    public List<Team> teamData;
    public List<Rating> grades;
    public float maxTicketPrice;
    public float squadWageMinSkill;
    public float squadWageBudgetMaxSkill;
    public List<SummaryItem> squadWageSummaryItems;
    public float trainingBudgetMinSkill;
    public float trainingBudgetMaxSkill;
    public List<TransferBudget> midSeasonTransferBudgets;
    public List<TransferBudget> offSeasonTransferBudgets;
    public float shirtSponsorReservationPrice;
    public float shirtSponsorFB;
    public float shirtSponsorCEO;
    public float shirtSponsorFS;
}
