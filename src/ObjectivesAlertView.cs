using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Content of the objectives alert: one heading per objective section, then the description of each
/// objective completed in it. A group comes once per step it completed: it is shown once, by the
/// description of its last completed step.
/// </summary>
public class ObjectivesAlertView : MonoBehaviour
{
    public void RenderObjectivesView(Dictionary<string, List<Objective>> objectives)
    {
        foreach (KeyValuePair<string, List<Objective>> section in objectives)
        {
            addLine(section.Key);
            foreach (Objective objective in section.Value.Distinct())
            {
                ObjectiveGroup group = objective as ObjectiveGroup;
                addLine(group != null ? group.objectives.Last(x => x.achieved).description : objective.description);
            }
        }
    }

    private void addLine(string text)
    {
        GameObject line = new GameObject(text);
        line.AddComponent<Text>().text = text;
        line.transform.SetParent(this.gameObject.transform, false);
    }
}
