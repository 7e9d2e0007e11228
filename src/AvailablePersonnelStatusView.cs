using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows how many jobseeker and volunteer CVs are available, with a button to open each list.
/// </summary>
public class AvailablePersonnelStatusView : MonoBehaviour
{
    public Text paidEmployeeText;
    public Text volunteerText;
    public Button paidEmployeeButton;
    public Button volunteerButton;

    public int paidEmployeeAmount
    {
        set
        {
            paidEmployeeText.text = value + " Jobseeker CVs";
        }
    }

    public int volunteerAmount
    {
        set
        {
            volunteerText.text = value + " Volunteer CVs";
        }
    }
}
