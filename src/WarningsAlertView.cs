using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Content of the warnings alert shown before a match or an off-season week: one line per warning.
/// </summary>
public class WarningsAlertView : MonoBehaviour
{
    private const string blockingWarningTitle = "Unstaffed Mandatory Positions";

    /// <summary>
    /// Returns true when a warning blocks going on: a mandatory position is unstaffed.
    /// </summary>
    public bool RenderWarningsView(List<Warning> warnings)
    {
        bool isBlocking = false;
        foreach (Warning warning in warnings)
        {
            GameObject line = new GameObject(warning.title);
            line.AddComponent<Text>().text = warning.title;
            line.transform.SetParent(this.gameObject.transform, false);
            isBlocking = isBlocking || warning.title == blockingWarningTitle;
        }
        return isBlocking;
    }
}
