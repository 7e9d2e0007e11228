using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// displays a scrollable list of CVs
/// </summary>
public class CVScrollView : MonoBehaviour {
	
	public GameObject contentContainer;
	public GameObject paginationContainer;
	public Image hiredImage;
	public CVView cvViewPrefab;
	public Toggle paginationTogglePrefab;

	/// <summary>
	/// Renders  view with the given data.
	/// </summary>
	/// <param name="employees">List of EmployeeCV objects to display.</param>
	/// <param name="hireHandler">A handler for the hire button</param>
	/// <param name="doItMyselfHandler">A handler for the do it myself button</param>
	/// <param name="isViewOnly">Hides the buttons when true</param>
	/// <param name="hireButtonText">Text of the hire button</param>
	public void render (List<EmployeeCV> employees, CVView.HireHandler hireHandler, CVView.DoItMyselfHandler doItMyselfHandler, bool isViewOnly = false, string hireButtonText = "Hire") {
		// All serves as a loop here; the lambda always returns true, so every employee gets a CV.
		// Existing children are not cleared, so a second call appends.
		employees.All(employee =>  {
			// create CV view
			CVView cv = Instantiate(cvViewPrefab);
			cv.transform.SetParent(contentContainer.transform, false);

			// create toggle container
			Toggle toggle = Instantiate(paginationTogglePrefab);
			toggle.transform.SetParent(paginationContainer.transform, false);

			// add handler and render
			cv.DoItMyself += doItMyselfHandler;
			// Handlers must be attached before cv.render, which only wires button listeners to
			// events that already have subscribers.
			cv.Hire += hireHandler;
			cv.render(employee);

			cv.hireButton.GetComponentInChildren<Text>().text = hireButtonText;

			if (isViewOnly) {
				cv.hireButton.gameObject.SetActive(false);
				cv.doItMyselfButton.gameObject.SetActive(false);
			}

			return true;
		});
	}

	public Tweener animateHired() {
		hiredImage.gameObject.SetActive(true);
		hiredImage.DOFade(1.0f, 0.6f);
		Vector2 newSize = new Vector2(867, 490);
		// Fade and resize both last 0.6s; the size tween is returned so callers can chain on its
		// completion.
		return hiredImage.GetComponent<RectTransform>().DOSizeDelta(newSize, 0.6f);
	}
}
