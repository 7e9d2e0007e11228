using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Match mini-game: tap the button tapNumber times before timeLimit seconds run out. Exactly
/// tapNumber taps earn consequences, more earn overTapConsequences, fewer earn nothing. When the
/// time is up the result is broadcast as "miniGameConsequences", onComplete is raised and the view
/// closes itself.
/// </summary>
public class MiniGameView : MonoBehaviour
{
    public Text titleText;
    public Image titleImage;
    public Text descriptionText;
    public Button tapButton;
    public Text tapButtonText;
    public Text progressText;
    public Image progressBar;

    public int timeLimit;
    public int tapNumber;
    public List<KeyValuePair<GameConsequenceType, float>> consequences;
    public List<KeyValuePair<GameConsequenceType, float>> overTapConsequences;
    public string progressBarColorString;
    public string overTapProgressBarColorString;
    public string overTapExplanation;

    private int taps;

    public event OnCompleteHandler onComplete;

    public string title
    {
        set
        {
            this.titleText.text = value;
        }
    }

    public Sprite titleImageSprite
    {
        set
        {
            this.titleImage.sprite = value;
        }
    }

    public string description
    {
        set
        {
            this.descriptionText.text = value;
        }
    }

    public string buttonDescription
    {
        set
        {
            this.tapButtonText.text = value;
        }
    }

    /// <summary>
    /// Starts the clock. The returned tween pulses the tap button for as long as the game lasts and
    /// never completes by itself: the game ends through onComplete.
    /// </summary>
    public Tween startPlay()
    {
        this.gameObject.transform.SetParent(GameObject.Find("Canvas").transform, false);
        this.gameObject.transform.SetAsLastSibling();
        this.taps = 0;
        this.showProgress();
        this.tapButton.onClick.AddListener(onTap);
        StartCoroutine(countDown());
        return this.tapButton.GetComponent<Image>().DOFade(0.5f, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    public void onTap()
    {
        this.taps++;
        this.showProgress();
        if (this.taps == this.tapNumber + 1)
        {
            this.descriptionText.text = this.overTapExplanation;
        }
    }

    private void showProgress()
    {
        bool overTapped = this.taps > this.tapNumber;
        this.progressText.text = this.taps + "/" + this.tapNumber;
        this.progressBar.fillAmount = (float)this.taps / this.tapNumber;
        this.progressBar.color = ColorUtils.HexToColor(overTapped ? this.overTapProgressBarColorString : this.progressBarColorString);
    }

    private IEnumerator countDown()
    {
        yield return new WaitForSeconds(this.timeLimit);

        List<KeyValuePair<GameConsequenceType, float>> earnedConsequences = null;
        if (this.taps > this.tapNumber)
        {
            earnedConsequences = this.overTapConsequences;
        }
        else if (this.taps == this.tapNumber)
        {
            earnedConsequences = this.consequences;
        }

        if (earnedConsequences != null)
        {
            Messenger<List<KeyValuePair<GameConsequenceType, float>>>.Broadcast("miniGameConsequences", earnedConsequences);
        }

        if (onComplete != null)
        {
            onComplete();
        }

        DestroyImmediate(this.gameObject);
    }

    public delegate void OnCompleteHandler();
}
