using UnityEngine.UI;

/// <summary>
/// A button with a description label, used for a view's main action.
/// </summary>
public class ActionButton : Button
{
    public Text descriptionText;

    public string description
    {
        get
        {
            return descriptionText.text;
        }
        set
        {
            descriptionText.text = value;
        }
    }
}
