/*
 * Passes the CEO's name, level, salary and balance strings straight into their labels. No code
 * here sets profilePicture or actionButton.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The CEO's name, level, salary and bank balance, with an action button.
/// </summary>
public class PlayerBankDetailsView : MonoBehaviour
{
    public Text nameText;
    public Text levelText;
    public Text salaryText;
    public Text balanceText;
    public Image profilePicture;
    public ActionButton actionButton;

    /// <summary>
    /// This property hides the inherited Object.name, so through this type, name reads and writes
    /// the label's text, not the game object's name.
    /// </summary>
    public string name
    {
        get
        {
            return nameText.text;
        }
        set
        {
            nameText.text = value;
        }
    }

    public string level
    {
        set
        {
            levelText.text = value;
        }
    }

    public string salary
    {
        set
        {
            salaryText.text = value;
        }
    }

    public string balance
    {
        set
        {
            balanceText.text = value;
        }
    }
}
