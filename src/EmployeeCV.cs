/*
 * Serializable CV of a person: name, image file, salary, skill level, training and resume lines;
 * CEOPlayer extends it.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class EmployeeCV
{
    public float id;
    public string FirstName;
    public string LastName;
    public string imageFileName;
    public int salary;
    public int skillLevel;
    public List<Training> training;
    public bool onTraining;
    public string resumeDescription;
    public string secondLine;
    public string thirdLine;
}
