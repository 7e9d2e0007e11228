/*
 * A staff post and the employee in it, as PositionManagementView and SquadReportPageView render
 * it.
 */
using System;

[Serializable]
public class Position
{
    public string title;
    public PositionParent parent;
    public EmployeeCV employee;
    public float employee_id;
    public bool isMandatory;
    public int leagueUnlock;
    public int doItYourselfHours;
}
