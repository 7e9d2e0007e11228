using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    /// <summary>
    /// You can pass this delegate to the scroller and every time a cell view's
    /// visibility changes, the method will be called.
    /// </summary>
    public delegate void CellViewVisibilityChangedDelegate(EnhancedScrollerCellView cellView);
}
