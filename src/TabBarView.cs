using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bottom tab bar. Its tab buttons call NavigationController from the scene; the view itself
/// tints the fan sentiment icon.
/// </summary>
public class TabBarView : MonoBehaviour
{
    public Image fanSentimentImage;

    /// <summary>
    /// Hex colour string, as given by the fan sentiment data.
    /// </summary>
    public string fanSentimentImageColor
    {
        set
        {
            this.fanSentimentImage.color = ColorUtils.HexToColor(value);
        }
    }
}
