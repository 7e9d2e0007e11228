using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's objectives by section. A group's steps are listed one by one, each against the
/// group's current value.
/// </summary>
public class ObjectivesView : MonoBehaviour
{
    public GameObject content;
    public Text sectionTitlePrefab;
    public Text objectivePrefab;

    /// <summary>
    /// Lists the objectives that pass the filter, with their progress when showProgress is set and
    /// their CEO points when showPoints is set; at most perGroupLimit steps of a group (-1: all).
    /// Sections with nothing to list are left out.
    /// </summary>
    public void RenderObjectives(Dictionary<string, List<Objective>> objectives, Func<Objective, bool> filter, bool showProgress, bool showPoints, int perGroupLimit)
    {
        GameObjectUtils.DestroyAllChildren(content);
        foreach (KeyValuePair<string, List<Objective>> section in objectives)
        {
            List<string> lines = new List<string>();
            foreach (Objective objective in section.Value)
            {
                ObjectiveGroup group = objective as ObjectiveGroup;
                IEnumerable<Objective> steps = (group != null ? group.objectives : new List<Objective> { objective }).Where(filter);
                if (perGroupLimit >= 0)
                {
                    steps = steps.Take(perGroupLimit);
                }
                foreach (Objective step in steps)
                {
                    ObjectiveLeaf leaf = step as ObjectiveLeaf;
                    string line = step.description;
                    if (showProgress && leaf != null)
                    {
                        line += string.Format(" ({0}/{1})", (group ?? step).currentValue, leaf.value);
                    }
                    if (showPoints && leaf != null)
                    {
                        line += string.Format(" +{0} CEO points", leaf.ceoPoints);
                    }
                    lines.Add(line);
                }
            }
            if (lines.Count == 0)
            {
                continue;
            }
            addText(sectionTitlePrefab, section.Key);
            lines.ForEach(line => addText(objectivePrefab, line));
        }
    }

    private void addText(Text prefab, string text)
    {
        Text item = Instantiate(prefab);
        item.text = text;
        item.transform.SetParent(content.transform, false);
    }
}
