// Stand-in for Unity's UI scrolling and layout (UnityEngine.UI.ScrollRect, LayoutElement, LayoutGroup, VerticalLayoutGroup): state only, no layout is computed.
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        // 1 is the top, 0 the bottom.
        public float verticalNormalizedPosition = 1f;
    }

    public class LayoutElement : MonoBehaviour
    {
        public float preferredHeight = -1f;
    }

    public class LayoutGroup : MonoBehaviour
    {
        public RectOffset padding = new RectOffset();
    }

    public class VerticalLayoutGroup : LayoutGroup
    {
    }
}
