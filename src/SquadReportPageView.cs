/*
 * Fills one squad report page, writing each comment as a title followed by its text. renderPage
 * also shows the week, the author and emote images. renderBlankPage clears those labels and shows
 * only the comments.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One page of the squad report: its author, comments and emotes (sprite paths).
/// </summary>
public class SquadReportPageView : MonoBehaviour
{
    public Text weekText;
    public Text nameText;
    public Text positionText;
    public GameObject commentsContainer;
    public Text commentTitlePrefab;
    public Text commentTextPrefab;
    public GameObject emotesContainer;
    public Image emotePrefab;

    /// <summary>
    /// authorPosition.employee is dereferenced, so it must be set; renderBlankPage covers a page
    /// with no author.
    /// </summary>
    public void renderPage(int week, Position authorPosition, List<ViewComment> viewComments, List<string> emotes)
    {
        // The week is counted from zero and shown from one: week 0 reads "Week 1".
        weekText.text = "Week " + (week + 1);
        // Trim drops the space left by an empty part, so first name "Sam" with an empty last name
        // gives "Sam", not "Sam ".
        nameText.text = (authorPosition.employee.FirstName + " " + authorPosition.employee.LastName).Trim();
        positionText.text = authorPosition.title;
        renderComments(viewComments);
        foreach (string emote in emotes)
        {
            Image image = Instantiate(emotePrefab);
            // A path with no Sprite in Resources loads null and leaves that emote image blank.
            image.sprite = Resources.Load<Sprite>(emote);
            image.transform.SetParent(emotesContainer.transform, false);
        }
    }

    /// <summary>
    /// A page with comments only, e.g. when there is nobody to write the report.
    /// </summary>
    public void renderBlankPage(List<ViewComment> viewComments)
    {
        // The chained assignment empties all three labels at once.
        weekText.text = nameText.text = positionText.text = string.Empty;
        renderComments(viewComments);
    }

    private void renderComments(List<ViewComment> viewComments)
    {
        // Title and text are added in pairs, so they alternate in the container in comment order.
        foreach (ViewComment comment in viewComments)
        {
            addText(commentTitlePrefab, comment.title);
            addText(commentTextPrefab, comment.text);
        }
    }

    private void addText(Text prefab, string text)
    {
        Text item = Instantiate(prefab);
        item.text = text;
        // Passing false keeps the prefab's own local layout instead of its world position.
        item.transform.SetParent(commentsContainer.transform, false);
    }
}
