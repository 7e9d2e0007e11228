/*
 * A one-button alert that puts itself on top of the Canvas when created and removes itself at once
 * when closed. Callers fill in its text and may show the continue button and time row after Awake.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small dialog with a title, a description and a close button. The continue button and the time
/// cost row stay hidden until a caller shows them; continue raises Click, then the deferred action,
/// and closes the alert.
/// </summary>
public class AlertView : MonoBehaviour
{
    public Text titleText;
    public GameObject descriptionObject;
    public GameObject confirmTime;
    public Text confirmTimeValue;
    public Button continueBtn;
    public Text continueBtnText;
    public Button closeBtn;
    public Text closeBtnText;

    public event ClickHandler Click;

    public event DeferredPlayerActionHandler DeferredActionPlay;

    public string title
    {
        get
        {
            return this.titleText.text;
        }
        set
        {
            this.titleText.text = value;
        }
    }

    public string description
    {
        get
        {
            return this.descriptionObject.GetComponent<Text>().text;
        }
        set
        {
            this.descriptionObject.GetComponent<Text>().text = value;
        }
    }

    public string continueTxt
    {
        set
        {
            this.continueBtnText.text = value;
        }
    }

    public string closeTxt
    {
        set
        {
            this.closeBtnText.text = value;
        }
    }

    void Awake()
    {
        // Awake needs an object named Canvas to exist; otherwise .transform throws. Being the last
        // sibling makes the alert draw above its siblings.
        this.gameObject.transform.SetParent(GameObject.Find("Canvas").transform, false);
        this.gameObject.transform.SetAsLastSibling();
        this.continueBtn.gameObject.SetActive(false);
        this.confirmTime.SetActive(false);
        // These defaults apply at creation; callers can override them through continueTxt and
        // closeTxt afterwards.
        this.continueBtnText.text = "Continue";
        this.closeBtnText.text = "OK";
        this.continueBtn.onClick.AddListener(onContinue);
        this.closeBtn.onClick.AddListener(onClose);
    }

    public void onContinue()
    {
        // Click handlers run before the deferred action, and both run before the alert is
        // destroyed.
        if (Click != null)
        {
            Click();
        }

        if (DeferredActionPlay != null)
        {
            DeferredActionPlay();
        }

        this.onClose();
    }

    public void onClose()
    {
        if (this.gameObject != null)
        {
            // DestroyImmediate removes the alert right away, not at the end of the frame as
            // Destroy would.
            DestroyImmediate(this.gameObject);
        }
    }

    public delegate void ClickHandler();
}
