using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A money figure that counts from its previous value to the new one over a few frames, on the
/// Text of this object.
/// </summary>
public class CountUpView : MonoBehaviour
{
    private const int steps = 30;

    public void titleNumber(int previousValue, float value)
    {
        StopAllCoroutines();
        StartCoroutine(countUp(previousValue, value));
    }

    private IEnumerator countUp(float from, float to)
    {
        Text text = this.gameObject.GetComponent<Text>();
        for (int i = 0; i < steps; i++)
        {
            text.text = CurrencyUtils.convertDefault(Mathf.RoundToInt(from + (to - from) * i / steps));
            yield return null;
        }
        text.text = CurrencyUtils.convertDefault(to);
    }
}
