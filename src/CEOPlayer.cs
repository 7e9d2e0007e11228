/*
 * Serializable state of the CEO, extending EmployeeCV with a level and its thresholds, objectives
 * by key, properties, received messages, salaries, bank balance, track record and strikes counted
 * against a threshold.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CEOPlayer : EmployeeCV
{
    public int level;
    public LevelProgress levelProgress;
    public int levelThreshold;
    public List<int> levelThresholds;
    public int defaultThreshold;
    public Dictionary<string, List<Objective>> objectives;
    public List<Property> properties;
    public List<Message> receivedMessages;
    public int baseSalary;
    public int bonusSalary;
    public int annualSalary;
    public float bankBalance;
    public List<string> trackRecord;
    public int strikes;
    public int strikeThreshold;
}
