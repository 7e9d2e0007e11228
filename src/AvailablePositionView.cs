using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controls functionality of a single available position row
/// </summary>
public class AvailablePositionView : MonoBehaviour {
	public Text titleText;
	public Text nameText;
	public Button employButton;
	public Image mandatoryBar;

	/// <summary>
	/// Hire Handler delegate
	/// </summary>
	/// <param name="id">Value passed on hire</param>
	public delegate void HireHandler(int id);

	public event HireHandler Hire;

	public string title {
		get {
			return titleText.text;
		}
		set {
			titleText.text = value;
		}
	}

	public string name {
		get {
			return nameText.text;
		}

		set {
			nameText.text = value;
		}
	}

	/// <summary>
	/// Sets the row to the position's information.
	/// </summary>
	/// <param name="position">available position to display on row.</param>
	/// <param name="id">value passed to the hire handler on button click.</param>
	public void render(Position position, int id) {
		// Only mandatory positions recolour the bar; other rows keep the prefab colour.
		if (position.isMandatory) {
			mandatoryBar.color = ColorUtils.HexToColor("F14C4CFF");
		}

		name = "Position Vacant";
		title = position.title;
		// add click listeners
		if (Hire != null) {
			// Hire needs a subscriber before render runs, or the button gets no listener. Each
			// render call adds one more listener.
			employButton.onClick.AddListener(() => { Hire(id); });
		}
	}
}
