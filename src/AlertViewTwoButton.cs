using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dialog that hosts a caller-supplied content object above a confirm and a cancel button.
/// Confirm raises Click and closes the alert; cancel only closes it.
/// </summary>
public class AlertViewTwoButton : MonoBehaviour
{
    public Text titleText;
    public GameObject contentContainer;
    public LayoutElement scrollViewLayout;
    public Button confirmBtn;
    public Button cancelBtn;

    public event Action Click;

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

    void Awake()
    {
        this.gameObject.transform.SetParent(GameObject.Find("Canvas").transform, false);
        this.gameObject.transform.SetAsLastSibling();
        this.confirmBtn.onClick.AddListener(onConfirm);
        this.cancelBtn.onClick.AddListener(onClose);
    }

    /// <summary>
    /// Uses the passed object itself, not a copy.
    /// </summary>
    public void RenderContent(GameObject content)
    {
        content.transform.SetParent(this.contentContainer.transform, false);
    }

    public void clearConfirmInvocationList()
    {
        Click = null;
    }

    public void onConfirm()
    {
        if (Click != null)
        {
            Click();
        }

        this.onClose();
    }

    public void onClose()
    {
        if (this.gameObject != null)
        {
            DestroyImmediate(this.gameObject);
        }
    }
}
