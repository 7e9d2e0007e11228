/*
 * Shows the CEO level panel through write-only setters. Setting level fills two labels with "Level
 * n" and the next-level label with "Level n+1", for example 4 gives "Level 4" twice and "Level 5".
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Displays the CEO Level component
/// </summary>
public class CEOPointsView : MonoBehaviour {
	public GameObject levelObject;
	public GameObject levelObject2;
	public GameObject nextLevelObject;
	public Slider progressBarObject;
	public GameObject progressDisplayObject;

	public int level {
		set {
			levelObject.GetComponent<Text>().text = "Level " + value.ToString();
			levelObject2.GetComponent<Text>().text = "Level " + value.ToString();
			nextLevelObject.GetComponent<Text>().text = "Level " + (value + 1).ToString();
		}
	}

	public string progress {
		get {
			return progressDisplayObject.GetComponent<Text>().text;
		}
		set {
			progressDisplayObject.GetComponent<Text>().text = value;
		}
	}

	/// <summary>
	/// The value goes straight to the slider, so its meaning depends on the slider's own min and
	/// max range.
	/// </summary>
	public float progressBarPercent {
		set {
			progressBarObject.value = value;
		}
	}
}
