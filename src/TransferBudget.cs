/*
 * Serializable budget option: an amount with its transfer probability and skill improvement.
 */
using System;

[Serializable]
public class TransferBudget
{
    public float budgetAmount;
    public float transferProbability;
    public float skillImprovement;
}
