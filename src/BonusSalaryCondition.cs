/*
 * Serializable condition paired with the bonus salary for each league under it.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BonusSalaryCondition
{
    public string condition;
    public List<BonusSalary> bonusSalaryCriteria;
}
