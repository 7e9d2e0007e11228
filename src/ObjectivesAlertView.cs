using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Content of the objectives alert: one heading per objective section, then the name of each
/// objective completed in it.
/// </summary>
public class ObjectivesAlertView : MonoBehaviour
{
    public void RenderObjectivesView(Dictionary<string, List<Objective>> objectives)
    {
        foreach (KeyValuePair<string, List<Objective>> section in objectives)
        {
            addLine(section.Key);
            foreach (Objective objective in section.Value)
            {
                addLine(objective.name);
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
