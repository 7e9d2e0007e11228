using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A price slider with its value label. Moving the slider shows the confirm/cancel panel; confirm
/// raises Click with the slider's value, cancel raises ClickCancel and hides the panel.
/// </summary>
public class SliderWithLabelView : MonoBehaviour
{
    public Slider slider;
    public Text label;
    public GameObject confirmationButtonsPanel;

    public event ClickHandler Click;

    public event ClickHandlerCancel ClickCancel;

    void Awake()
    {
        this.slider.onValueChanged.AddListener(onValueChanged);
        this.confirmationButtonsPanel.transform.FindChild("ConfirmButton").GetComponent<Button>().onClick.AddListener(onConfirm);
        this.confirmationButtonsPanel.transform.FindChild("CancelButton").GetComponent<Button>().onClick.AddListener(onCancel);
        this.hideConfirmationButtonsPanel();
    }

    /// <summary>
    /// The range is set before the value, so the value is kept within it.
    /// </summary>
    public void initialise(float value, float maxValue, float minValue)
    {
        this.slider.maxValue = maxValue;
        this.slider.minValue = minValue;
        this.slider.value = value;
        this.label.text = CurrencyUtils.convertDefault(this.slider.value);
        this.hideConfirmationButtonsPanel();
    }

    public void hideConfirmationButtonsPanel()
    {
        this.confirmationButtonsPanel.SetActive(false);
    }

    private void onValueChanged(float value)
    {
        this.label.text = CurrencyUtils.convertDefault(value);
        this.confirmationButtonsPanel.SetActive(true);
    }

    public void onConfirm()
    {
        if (Click != null)
        {
            Click(this.slider.value);
        }
    }

    /// <summary>
    /// Handlers usually put the slider back, which shows the panel again, so it is hidden after.
    /// </summary>
    public void onCancel()
    {
        if (ClickCancel != null)
        {
            ClickCancel();
        }
        this.hideConfirmationButtonsPanel();
    }

    public delegate void ClickHandler(float price);

    public delegate void ClickHandlerCancel();
}
