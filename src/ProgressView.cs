using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A labelled bar with a statistic text, e.g. "Total Capacity" 300/500.
/// </summary>
public class ProgressView : MonoBehaviour
{
    public Text labelText;
    public GameObject displayedStatisticText;
    public Image progressBar;

    public string label
    {
        set
        {
            this.labelText.text = value;
        }
    }

    public string displayedStatistic
    {
        set
        {
            this.displayedStatisticText.GetComponent<Text>().text = value;
        }
    }

    /// <summary>
    /// Share of the bar filled, 0 to 1; the bar fills from where RenderProgressBar left it.
    /// </summary>
    public float progress
    {
        set
        {
            this.progressBar.DOFillAmount(value, 1f);
        }
    }

    public void RenderProgressBar()
    {
        this.progressBar.fillAmount = 0f;
    }
}
