/*
 * Builds one answer button per reasoning question under answersContainer and reports the chosen
 * question's key through AnswerSelected. The heading quotes the latest offer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// After an offer, the reasons the player can give for it, one button each.
/// </summary>
public class NegotiationReasoningView : MonoBehaviour
{
    public Text companyText;
    public Text offerText;
    public GameObject answersContainer;
    public Button answerButtonPrefab;

    public event Action<NegotiationReasoningType> AnswerSelected;

    public void renderView(SponsorshipItem activeSponsorShipItemForNegotiation, SortedDictionary<NegotiationReasoningType, string> reasoningQuestions)
    {
        companyText.text = activeSponsorShipItemForNegotiation.company.companyName;
        // The quoted offer is the last entry of details, so the list must not be empty.
        offerText.text = string.Format("You offered {0}. Why is it worth it?", CurrencyUtils.convertDefault(activeSponsorShipItemForNegotiation.details.Last().price));
        int number = 0;
        // A SortedDictionary enumerates by key, so the buttons appear in the order of the
        // reasoning types, not in insertion order.
        foreach (KeyValuePair<NegotiationReasoningType, string> question in reasoningQuestions)
        {
            // Each button's listener captures its own key from this local.
            NegotiationReasoningType answer = question.Key;
            Button button = Instantiate(answerButtonPrefab);
            // Buttons are named Answer1, Answer2, and so on, in display order.
            button.name = "Answer" + (++number);
            button.GetComponentInChildren<Text>().text = question.Value;
            button.onClick.AddListener(() => AnswerSelected?.Invoke(answer));
            button.transform.SetParent(answersContainer.transform, false);
        }
    }
}
