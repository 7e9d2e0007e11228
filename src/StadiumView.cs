using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The stadium plan: a toggle per stand, one on at a time, each labelled with its stand's level
/// and capacity.
/// </summary>
public class StadiumView : MonoBehaviour
{
    public Toggle northStand;
    public Toggle southStand;
    public Toggle eastStand;
    public Toggle westStand;

    public void renderStadium(Stadium stadium)
    {
        ToggleGroup group = GetComponent<ToggleGroup>();
        foreach (Stand stand in stadium.stands)
        {
            Toggle toggle = stand.type == StandType.North ? northStand : stand.type == StandType.South ? southStand : stand.type == StandType.East ? eastStand : westStand;
            toggle.group = group;
            toggle.GetComponentInChildren<Text>().text = string.Format("{0} Stand: level {1}, {2} seats", stand.type, stand.level, stand.levelData.capacity);
        }
    }
}
