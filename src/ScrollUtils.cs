using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scroll view helpers.
/// </summary>
public static class ScrollUtils
{
    /// <summary>
    /// Scrolls a vertical list so that its row target is in view: the first row at the top, the
    /// last at the bottom, the others in proportion.
    /// </summary>
    public static void SnapTo(ScrollRect scrollRect, RectTransform content, RectTransform target)
    {
        Canvas.ForceUpdateCanvases();
        int rows = content.childCount;
        scrollRect.verticalNormalizedPosition = rows > 1 ? 1f - (float)target.GetSiblingIndex() / (rows - 1) : 1f;
    }
}
