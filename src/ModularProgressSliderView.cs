using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Progress of a community concern, 0 to 100 points, shown on a slider.
/// </summary>
public class ModularProgressSliderView : MonoBehaviour
{
    public Slider slider;

    public void fill(int progressPoints)
    {
        this.slider.minValue = 0f;
        this.slider.maxValue = 100f;
        this.slider.interactable = false;
        this.slider.value = progressPoints;
    }
}
