/*
 * Loading spinner with a caption: Start moves it under the object named "Canvas" and spins the
 * image endlessly at one full turn per 4 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LoadingView : MonoBehaviour
{
    public Image rotatingImage;
    public Text descriptionText;

    public string description
    {
        get
        {
            return descriptionText.text;
        }
        set
        {
            descriptionText.text = value;
        }
    }

    void Start()
    {
        gameObject.transform.SetParent(GameObject.Find("Canvas").transform, false);

        // FastBeyond360 makes the tween spin a full turn instead of taking the shortest path to 0,
        // and SetLoops(-1) repeats it forever at a linear pace.
        rotatingImage.GetComponent<RectTransform>().DORotate(new Vector3(0f, 0f, 360f), 4.0f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
    }
}
