using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Two toggles, new CVs and existing staff, in one group: turning one on turns the other off.
/// </summary>
public class NewExistingToggleView : MonoBehaviour
{
    public Toggle newCVToggle;
    public Toggle existingCVToggle;

    void Awake()
    {
        ToggleGroup group = this.gameObject.GetComponent<ToggleGroup>();
        group.allowSwitchOff = false;
        this.newCVToggle.group = group;
        this.existingCVToggle.group = group;
    }
}
