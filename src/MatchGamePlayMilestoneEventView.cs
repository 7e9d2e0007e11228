/*
 * Single text label for a match milestone row, read and written straight through the property.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchGamePlayMilestoneEventView : MonoBehaviour
{
	public Text labelText;

	public string label
	{
		get
		{
			return labelText.text;
		}
		set
		{
			labelText.text = value;
		}
	}
}
