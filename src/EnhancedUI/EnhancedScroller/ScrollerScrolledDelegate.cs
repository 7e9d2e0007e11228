using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    /// <summary>
    /// You can pass this delegate to the scroller and everytime the scroller
    /// is scrolled, the method will be called.
    /// </summary>
    public delegate void ScrollerScrolledDelegate(EnhancedScroller scroller, Vector2 val, float scrollPosition);
}
