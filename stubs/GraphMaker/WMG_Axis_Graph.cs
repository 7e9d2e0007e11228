// Stand-in for the Graph Maker chart plug-in (WMG_Axis_Graph, WMG_Axis, WMG_Series, WMG_List, WMG_Node, WMG_Link):
// the chart's state only, nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class WMG_List<T> : List<T>
{
    public void SetList(IEnumerable<T> collection)
    {
        Clear();
        AddRange(collection);
    }
}

public class WMG_Axis
{
    public WMG_List<string> axisLabels = new WMG_List<string>();
}

public class WMG_Series : MonoBehaviour
{
    public WMG_List<Vector2> pointValues = new WMG_List<Vector2>();
}

public class WMG_Node
{
}

public class WMG_Link
{
}

public class WMG_Axis_Graph : MonoBehaviour
{
    public enum graphTypes { line }

    // A blank chart as the chart prefab holds it: two line series, five points along the x axis, one label each.
    private const int seriesCount = 2, xAxisPoints = 5;

    public bool autoAnimationsEnabled = true;
    public Vector2 graphTitleOffset;
    public graphTypes graphType;
    public List<GameObject> lineSeries = new List<GameObject>();
    public WMG_Axis xAxis = new WMG_Axis();

    void Awake()
    {
        for (int i = lineSeries.Count; i < seriesCount; i++)
        {
            GameObject series = new GameObject("Series" + (i + 1));
            series.AddComponent<WMG_Series>();
            series.transform.SetParent(transform, false);
            lineSeries.Add(series);
        }
        while (xAxis.axisLabels.Count < xAxisPoints)
        {
            xAxis.axisLabels.Add("");
        }
    }

    public void changeSpriteParent(GameObject child, GameObject parent)
    {
        child.transform.SetParent(parent.transform, false);
    }

    public void changeSpritePositionTo(GameObject obj, Vector3 pos)
    {
        obj.transform.localPosition = pos;
    }
}
