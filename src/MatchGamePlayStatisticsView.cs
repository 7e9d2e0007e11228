/*
 * Match header showing the score, elapsed time, team names, shields and attendance. The scores are
 * kept in fields, and each score setter redraws the combined text "home - away", so home 2 and
 * away 1 shows "2 - 1". The other values are write-only and go straight to their widgets.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchGamePlayStatisticsView : MonoBehaviour
{
    const string scoreFormat = "{0} - {1}";
    public GameObject attendancePanel;

    public Text attendanceText;

    public Text scoreText;

    public Text timeElapsedText;

    public Text homeTeamNameText;
    public Text awayTeamNameText;

    public Image awayTeamShieldImage;
    public Image homeTeamShieldImage;

    /// <summary>
    /// Panel visibility is independent of the attendance value, which can be set while the panel is
    /// hidden.
    /// </summary>
    public bool hasAttendance
    {
        get
        {
            return attendancePanel.gameObject.activeSelf;
        }
        set
        {
            attendancePanel.gameObject.SetActive(value);
        }
    }

    public int attendance
    {
        set
        {
            attendanceText.text = value.ToString();
        }
    }

    /// <summary>
    /// Both start at 0, so setting only one score still shows the other as 0.
    /// </summary>
    private int _homeTeamScore = 0;

    private int _awayTeamScore = 0;

    public int homeTeamScore
    {
        get
        {
            return _homeTeamScore;
        }
        set
        {
            _homeTeamScore = value;
            renderTeamScore();
        }
    }

    public int awayTeamScore
    {
        get
        {
            return _awayTeamScore;
        }
        set
        {
            _awayTeamScore = value;
            renderTeamScore();
        }
    }

    public string homeTeamName
    {
        set
        {
            homeTeamNameText.text = value;
        }
    }

    public string awayTeamName
    {
        set
        {
            awayTeamNameText.text = value;
        }
    }

    public Sprite homeTeamShield
    {
        set
        {
            homeTeamShieldImage.sprite = value;
        }
    }

    public Sprite awayTeamShield
    {
        set
        {
            awayTeamShieldImage.sprite = value;
        }
    }

    public int timeElapsed
    {
        set
        {
            timeElapsedText.text = string.Format("{0}'", value.ToString());
        }
    }
    
    /// <summary>
    /// Uses the cached fields, so a score is only changed through its property, which redraws the
    /// text.
    /// </summary>
    private void renderTeamScore()
    {
        scoreText.text = string.Format(scoreFormat, _homeTeamScore, _awayTeamScore);
    }
}
