/*
 * Full-screen alert with Back and Next buttons and a slot for supplied content; on Awake it places
 * itself last under the Canvas, so it draws over earlier siblings. Next and Back raise their
 * events, Next may broadcast eventName, and cloneOnNext decides whether either button closes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class FullPageAlertViewWithContent : MonoBehaviour {

	public GameObject titleObject;
	public GameObject subTitleObject;
	public GameObject divider;
	public Text buttonNextText;
	public Text buttonBackText;
	public Button buttonBack;
	public Button buttonNext;

	public bool cloneOnNext;
	public bool broadCastEventOnNext;
	public bool invokeEventOnNext;
	public bool invokeEventOnBack;

	public string eventName;

	public GameObject innerContainer;

	public event ClickHandler Click;

	public event ClickHandler BackClick;

	private GameObject _content;

    public string title
    {
        get
        {
            return this.titleObject.GetComponent<Text>().text;
        }
        set
        {
            this.titleObject.GetComponent<Text>().text = value;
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
	                                                                                                                                                                          
	public string nextText {
		get {
			return this.buttonNextText.text;
		}
		set {
			this.buttonNextText.text = value;
		}
	}

				
	/// <summary>
	/// Moves the given object itself, with no copy made, into innerContainer as its second child at
	/// index 1; null is ignored.
	/// </summary>
	public void RenderContent (GameObject contentPrefab)
	{
		if (contentPrefab != null) {
			this._content = contentPrefab;
			
			this._content.transform.SetParent (this.innerContainer.transform, false);
            this._content.transform.SetSiblingIndex(1);
                
		}
    }
	
	void Awake(){

		this.gameObject.transform.SetParent(GameObject.Find ("Canvas").transform, false);
		this.gameObject.transform.SetAsLastSibling ();
	
	}


	public void onNext(){

		// Here Click fires even with cloneOnNext set, because onClose in this class does not raise
		// it.
		if (this.invokeEventOnNext && Click != null) {
			Click ();
		}

		if (this.broadCastEventOnNext && eventName != null) {					
			Messenger.Broadcast (this.eventName);
		}

		if (this.cloneOnNext) {			
			this.onClose ();
		}

	}

	/// <summary>
	/// Back raises BackClick when invokeEventOnBack is set, and closes the alert only when
	/// cloneOnNext is set.
	/// </summary>
	public void onBack(){

		if (this.invokeEventOnBack && BackClick != null) {
			BackClick ();
		}

		if (this.cloneOnNext) {			
			this.onClose ();
		}

	}

	/// <summary>
	/// Only destroys the alert; neither event is raised on close.
	/// </summary>
	public void onClose(){

		if (this.gameObject != null) {
			DestroyImmediate (this.gameObject);		
		}

	}

	public delegate void ClickHandler ();

	public delegate void BackClickHandler ();
}
