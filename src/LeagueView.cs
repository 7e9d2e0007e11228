/*
 * One row of a league table. The numeric properties store values as text and parse them back, so
 * their getters only work on text set by their setters. render fills every field from a
 * LeagueStats and can highlight the player's own club.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeagueView : MonoBehaviour
{
    public Text rankText;
    public Text teamNameText;
    public Text matchesCountText;
    public Text winsText;
    public Text drawsText;
    public Text losesText;
    public Text goalDefferenceText;
    public Text pointsText;
    public Image shieldImage;

    public int rank
    {
        get
        {
            // int.Parse throws on text that isn't a plain integer, such as the prefab's text
            // before the first set.
            return int.Parse(rankText.text);
        }
        set
        {
            rankText.text = value.ToString();
        }
    }

    public string teamName
    {
        get
        {
            return teamNameText.text;
        }
        set
        {
            teamNameText.text = value;
        }
    }

    public int matchesCount
    {
        get
        {
            return int.Parse(matchesCountText.text);
        }
        set
        {
            matchesCountText.text = value.ToString();
        }
    }

    public int wins
    {
        get
        {
            return int.Parse(winsText.text);
        }
        set
        {
            winsText.text = value.ToString();
        }
    }

    public int draws
    {
        get
        {
            return int.Parse(drawsText.text);
        }
        set
        {
            drawsText.text = value.ToString();
        }
    }

    public int loses
    {
        get
        {
            return int.Parse(losesText.text);
        }
        set
        {
            losesText.text = value.ToString();
        }
    }

    public int goalDifference
    {
        get
        {
            return int.Parse(goalDefferenceText.text);
        }
        set
        {
            goalDefferenceText.text = value.ToString();
        }
    }

    public int points
    {
        get
        {
            return int.Parse(pointsText.text);
        }
        set
        {
            pointsText.text = value.ToString();
        }
    }

    /// <summary>
    /// The setter loads the shield by Resources path; the getter returns the sprite's asset name.
    /// </summary>
    public string shield
    {
        get
        {
            return shieldImage.sprite == null ? null : shieldImage.sprite.name;
        }
        set
        {
            shieldImage.sprite = Resources.Load<Sprite>(value);
        }
    }

    /// <summary>
    /// The highlight sets the row's background colour and switches all eight texts to a heavy font
    /// loaded from Resources. Nothing resets these when isOurClub is false, so a row rendered once
    /// as ours keeps the look.
    /// </summary>
    public void render(int rankNum, LeagueStats stats, bool isOurClub = false)
    {
        if (isOurClub)
        {
            // set image to highlighted color
            gameObject.GetComponent<Image>().color = ColorUtils.HexToColor("3BC6EF");

            // change fonts to Bold
            Font bold = Resources.Load<Font>("Fonts/Avenir-Heavy");

            rankText.font = bold;
            teamNameText.font = bold;
            matchesCountText.font = bold;
            winsText.font = bold;
            drawsText.font = bold;
            losesText.font = bold;
            goalDefferenceText.font = bold;
            pointsText.font = bold;
        }

        // Values go through the property setters, which convert them to text.
        rank = rankNum;
        teamName = stats.team.name;
        matchesCount = stats.matchesPlayed;
        wins = stats.wins;
        draws = stats.draws;
        loses = stats.loses;
        goalDifference = stats.goalDifference;
        points = stats.points;
        shield = stats.team.shieldImageAsset;
    }
}
