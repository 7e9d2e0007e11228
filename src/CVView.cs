/*
 * Fills one CV card from an EmployeeCV. It sets name, wage and three templated description lines,
 * adds one bonus row per training department, picks the department with the highest summed bonus
 * as the specialism, and loads the portrait. Hire and DoItMyself listeners are wired only for
 * events that already have subscribers when render runs. CVScrollView.render subscribes before
 * calling render.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controls the functionality of a CV.
/// </summary>
public class CVView : MonoBehaviour {
	public Image profileImage;
	public Text nameText;
	public Text salaryText;
	public Text skillText;
	public Text specialismText;
	public Text cvPointPrefab;
	public GameObject pointsContainer;
	public List<Text> cvPointsTextList;
	public Button hireButton;
	public Button doItMyselfButton;

	public string image {
		get {
			return profileImage.sprite == null ? null : profileImage.sprite.name;
		}
		set {
			// Resources.Load takes a path under a Resources folder, and the getter returns only
			// the loaded sprite's name.
			profileImage.sprite = Resources.Load<Sprite> (value);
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

	public int wage {
		set {
			// Zero or any negative wage shows "Volunteer". Otherwise the amount is formatted and
			// gets " Per Week" appended.
			salaryText.text = value <= 0 ? "Volunteer" : CurrencyUtils.convertDefault (value) + " Per Week";
		}
	}

	public int skill {
		get {
			// Reads back by parsing the label text, so it throws a FormatException if the text is
			// not a plain integer.
			return int.Parse (skillText.text);
		}
		set {
			skillText.text = value.ToString ();
		}
	}

	public string specialism {
		get {
			return specialismText.text;
		}
		set {
			specialismText.text = value;
		}
	}

	/// <summary>
	/// Hire Handler delegate
	/// </summary>
	public delegate void HireHandler (int id);

	public event HireHandler Hire;

	/// <summary>
	/// Do It Myself Handler delegate
	/// </summary>
	public delegate void DoItMyselfHandler ();

	public event DoItMyselfHandler DoItMyself;

	/// <summary>
	/// Initializes the CV with the information of the given employee
	/// </summary>
	/// <param name="employee">Employee to show CV of</param>
	public void render (EmployeeCV employee) {
		name = string.Format ("{0} {1}", employee.FirstName, employee.LastName);
		wage = employee.salary;
		// Each line uses an employee field as a format string, so cvPointsTextList needs at least
		// three entries.
		cvPointsTextList[0].text = string.Format (employee.resumeDescription, employee.training.Take (1).FirstOrDefault ().department);
		cvPointsTextList[1].text = string.Format (employee.secondLine, CurrencyUtils.convertDefaultWeekly (employee.salary));
		// The rating is base skill plus all training bonuses. For example, 20 + 8 + 5 = 33 maps to
		// "Good".
		cvPointsTextList[2].text = string.Format (employee.thirdLine, getRatingDescription (employee.skillLevel + employee.training.Sum (e => e.addedSkill)));

		// Orders departments by descending total addedSkill. For example, Sales +3 and +4 (7) beat
		// Marketing +5, so Sales comes first.
		var specializationList = employee.training.GroupBy (x => x.department).OrderByDescending (x => x.Sum (y => y.addedSkill));

		// Adds one row per department in first-appearance order, such as "Sales: +7".
		foreach (var group in employee.training.GroupBy(x => x.department)) {
			Text cvPoint = Instantiate(cvPointPrefab);
			cvPoint.transform.SetParent(pointsContainer.transform, false);
			cvPoint.text = string.Format ("{0}: +{1}", group.First ().department, group.Sum (x => x.addedSkill)); 
		}

		// First() throws when training is empty, so the employee needs at least one training
		// entry. A leading space is prepended to the department name.
		specialism = " " + specializationList.First().First().department;

		skill = employee.skillLevel;
		image = employee.imageFileName;

		// add click listeners
		if (Hire != null) {
			// The sibling index is read at click time. For cards added in order into an otherwise
			// empty container, it equals the employee's list index.
			hireButton.onClick.AddListener(() => { Hire(gameObject.transform.GetSiblingIndex()); });
		}
		if (DoItMyself != null) {
			doItMyselfButton.onClick.AddListener(() => { DoItMyself(); });
		}
	}

	/// <summary>
	/// Maps the rating to a label in bands of five, with 0–5 as the lowest band. Anything above 60
	/// returns "Employee of the year".
	/// </summary>
	string getRatingDescription(int rating) {
		if (rating >= 0 && rating <= 5) {
			return "Not worth hiring";
		} else if (rating >= 6 && rating <= 10) {
			return "Very unmotivated";
		} else if (rating >= 11 && rating <= 15) {
			return "Lazy";
		} else if (rating >= 16 && rating <= 20) {
			return "Poor";
		} else if (rating >= 21 && rating <= 25) {
			return "Below average";
		} else if (rating >= 26 && rating <= 30) {
			return "OK";
		} else if (rating >= 31 && rating <= 35) {
			return "Good";
		} else if (rating >= 36 && rating <= 40) {
			return "Decent";
		} else if (rating >= 41 && rating <= 45) {
			return "Hard working";
		} else if (rating >= 46 && rating <= 50) {
			return "Top worker";
		} else if (rating >= 51 && rating <= 55) {
			return "Incredibly motivated";
		} else if (rating >= 56 && rating <= 60) {
			return "Outstanding";
		} else {
			return "Employee of the year";
		}
	}
}
