/*
 * Full-screen alert that moves itself under the scene's Canvas on Start and, from its buttons,
 * raises Click, broadcasts eventName through Messenger, or destroys itself, as the three flags
 * select.
 */
using UnityEngine;
using UnityEngine.UI;

public class FullPageAlertView : MonoBehaviour {

	public GameObject titleObject;
	public GameObject subTitleObject;
	public GameObject descriptionObject;
	public GameObject imageObject;
	public Text buttonNextText;

	public bool cloneOnNext;
	public bool broadCastEventOnNext;
	public bool invokeEventOnNext;

	public string eventName;

	public event ClickHandler Click;

    public string title {
		get {
			return this.titleObject.GetComponent<Text> ().text;
		}
		set {
			this.titleObject.GetComponent<Text> ().text = value;
		}
	}

	public Sprite imageSprite {
		get {
			return this.imageObject.GetComponent<Image> ().sprite;
		}
		set {
			this.imageObject.GetComponent<Image> ().sprite = value;
		}
	}

	public string subTitle {
		get {
			return this.subTitleObject.GetComponent<Text> ().text;
		}
		set {
			this.subTitleObject.GetComponent<Text> ().text = value;
		}
	}

	public string description {
		get {
			return this.descriptionObject.GetComponent<Text> ().text;
		}
		set {
			this.descriptionObject.GetComponent<Text> ().text = value;
		}
	}

	public string nextText {
		get {
			return this.buttonNextText.text;
		}
		set {
			this.buttonNextText.text = value;
		}
	}


	void Start(){
		
		// Found by the object name "Canvas"; false keeps the alert's own local layout.
		this.gameObject.transform.SetParent(GameObject.Find ("Canvas").transform, false);
		
	}

	/// <summary>
	/// The order is event, broadcast, then close. With cloneOnNext set, Click runs once, when
	/// onClose raises it.
	/// </summary>
	public void onNext(){

		if (this.invokeEventOnNext && !this.cloneOnNext && Click != null) {
			Click ();
		}

		// Needs a non-null eventName; the broadcast goes out whether or not the alert then closes.
		if (this.broadCastEventOnNext && eventName != null) {
			Messenger.Broadcast (this.eventName);
		} 

		// With cloneOnNext off, the alert stays open after Next.
		if (this.cloneOnNext) {			
			this.onClose ();
		}

	}

	public void onClose(){

		// Raised whether or not invokeEventOnNext is set, before destruction, so handlers run
		// while the view still exists.
		if (Click != null) {
			Click();
		}

		if (this.gameObject != null) {
			DestroyImmediate (this.gameObject);		
		}

	}

	public delegate void ClickHandler ();
}
