/*
 * RenderFixtures builds one FixtureItemView per fixture and parents it under content. It fills the
 * team names and shields by using each team id as an index into teams. team_id identifies the
 * player's club.
 */
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A cell of the fixtures list: one week's fixtures, the player's club highlighted, scores shown
/// once played.
/// </summary>
public class WeekFixturesView : EnhancedScrollerCellView
{
    public Text weekNumberText;
    public GameObject content;
    public FixtureItemView fixtureItemPrefab;

    public int weekNumber
    {
        set
        {
            weekNumberText.text = "Week " + value;
        }
    }

    public void RenderFixtures(List<Fixture> fixtures, List<Team> teams, int team_id)
    {
        foreach (Fixture fixture in fixtures)
        {
            FixtureItemView item = Instantiate(fixtureItemPrefab);
            // A fixture is highlighted when the player's club plays on either side, e.g. team_id 3
            // matches homeTeam_id 3 or awayTeam_id 3.
            if (fixture.homeTeam_id == team_id || fixture.awayTeam_id == team_id)
            {
                item.GetComponent<Image>().color = ColorUtils.HexToColor("3BC6EF");
            }
            item.homeTeamName = teams[fixture.homeTeam_id].name;
            item.awayTeamName = teams[fixture.awayTeam_id].name;
            // Unplayed fixtures have no matchScores, so their score fields are left as the prefab
            // holds them.
            if (fixture.matchScores != null)
            {
                item.homeTeamScore = fixture.matchScores.homeScore;
                item.awayTeamScore = fixture.matchScores.awayScore;
            }
            item.homeShieldSprite = Resources.Load<Sprite>(teams[fixture.homeTeam_id].shieldImageAsset);
            item.awayShieldSprite = Resources.Load<Sprite>(teams[fixture.awayTeam_id].shieldImageAsset);
            item.transform.SetParent(content.transform, false);
        }
    }
}
