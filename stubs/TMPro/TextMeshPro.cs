// Stand-in for the TextMesh Pro UI text (TMPro.TMP_Text, TextMeshProUGUI): the text only, nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
