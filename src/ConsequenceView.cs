using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Controler for the consequence popup
/// </summary>
public class ConsequenceView : MonoBehaviour {	
	
	private List<ConsequenceItemView> _content;
	public GameObject innerContainer;

	public delegate void ClickHandler ();
	public event ClickHandler Click;

	/// <summary>
	/// Init a new _content object.
	/// </summary>
	void Awake () {
		// Built in Awake so addConsequence works straight after Instantiate, before Start.
		_content = new List<ConsequenceItemView> ();
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
		// Requires an active object named "Canvas"; Find returns null otherwise.
		gameObject.transform.SetParent(GameObject.Find("Canvas").transform, false);
	}

	/// <summary>
	/// Adds the consequence to the _content list.
	/// </summary>
	/// <param name="contentPrefab">ConsequenceItemView prefab for displaying the consequence.</param>
	public void addConsequence(ConsequenceItemView contentPrefab) {
		_content.Add (contentPrefab);
	}

	/// <summary>
	/// Displays the specified number. Consequences get displayed one by one from the list using recursion.
	/// </summary>
	/// <param name="number">Starting number.</param>
	public void display(int number = 0) {
		// An empty list closes the popup at once.
		if (_content.Count == 0) {
			DestroyImmediate(gameObject);
			return;
		}
		_content[number].transform.SetParent( innerContainer.transform, false );
		// Each item fades in over 1s, then the next starts from this callback; three items take
		// about 3s before the popup is destroyed.
		_content[number].doFade(1, 1f).OnComplete(() => {
			number++;
			if (number < _content.Count) {
				display(number);
			} else {
				DestroyImmediate(gameObject);
			}
		});
	}

	/// <summary>
	/// Notifies listeners and closes the view
	/// </summary>
	public void onNext () {
		if (Click != null) {
			Click();
		}
		onClose();
	}

	/// <summary>
	/// Closes the view
	/// </summary>
	public void onClose () {
		if (gameObject != null) {
			DestroyImmediate (gameObject);
		}
	}
}
