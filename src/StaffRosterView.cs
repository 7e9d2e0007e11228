using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every position of the club in order: a management row for a filled one, a vacancy row for an
/// empty one. The handlers get the position's index in the list.
/// </summary>
public class StaffRosterView : MonoBehaviour
{
    public GameObject content;
    public PositionManagementView positionManagementPrefab;
    public AvailablePositionView availablePositionPrefab;

    public void renderPositions(List<Position> positions, PositionManagementView.FireHandler fireHandler, PositionManagementView.SendOnTrainingHandler sendOnTrainingHandler, AvailablePositionView.HireHandler hireHandler)
    {
        for (int i = 0; i < positions.Count; i++)
        {
            if (positions[i].employee == null)
            {
                AvailablePositionView vacancy = Instantiate(availablePositionPrefab);
                vacancy.Hire += hireHandler;
                vacancy.render(positions[i], i);
                vacancy.transform.SetParent(content.transform, false);
            }
            else
            {
                PositionManagementView row = Instantiate(positionManagementPrefab);
                row.Fire += fireHandler;
                row.SendOnTraining += sendOnTrainingHandler;
                row.render(positions[i], i);
                row.transform.SetParent(content.transform, false);
            }
        }
    }
}
