using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The data sheet of one stand, with what its next level brings and a button to manage it.
/// </summary>
public class StandView : MonoBehaviour
{
    public Text nameText;
    public Text levelText;
    public Text capacityText;
    public Text facilitiesText;
    public Text nextLevelText;
    public Button manageButton;

    public event Action Manage;

    /// <summary>
    /// nextLevelData is null when the stand has no further level.
    /// </summary>
    public void render(Stand stand, StadiumUpgradeData nextLevelData)
    {
        nameText.text = stand.type + " Stand";
        levelText.text = "Level " + stand.level;
        capacityText.text = stand.levelData.capacity + " seats";
        facilitiesText.text = string.Format("{0} of {1} facility spaces used", stand.facilities.Count, stand.levelData.standNumber);
        nextLevelText.text = nextLevelData == null ? "Fully upgraded" : string.Format("Next level: {0} seats", nextLevelData.capacity);
        manageButton.onClick.AddListener(() => Manage?.Invoke());
    }
}
