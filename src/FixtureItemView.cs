/*
 * Shows one fixture row: team names and scores are kept in private fields and pushed to the Text
 * of the linked objects as they are set, so getters return the last value assigned, not what is on
 * screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class FixtureItemView : MonoBehaviour {

	public GameObject homeTeam;
	public GameObject awayTeam;
	public GameObject homeScore;
	public GameObject awayScore;
	public GameObject homeShield;
	public GameObject awayShield;

	private string _homeTeam;
	private string _awayTeam;
	private int _homeScore;
	private int _awayScore;

	/// <summary>
	/// Write-only; the shield objects must carry an Image component.
	/// </summary>
	public Sprite homeShieldSprite
	{
		set {
			this.homeShield.GetComponent<Image>().sprite = value;
		}
	}

	public Sprite awayShieldSprite
	{
		set {
			this.awayShield.GetComponent<Image>().sprite = value;	
		}
	}

	public string homeTeamName {
		
		get{
			return _homeTeam;
		}
		set{
			_homeTeam = value;
			this.RenderFixtureTeamName (_homeTeam, this.homeTeam);
		}
	}

	public string awayTeamName {
	
		get{
			return _awayTeam;
		}
		set{
			_awayTeam = value;
			RenderFixtureTeamName (_awayTeam, this.awayTeam);
		}
	}

	public int awayTeamScore {		
		get{
			return _awayScore;
		}
		set{
			_awayScore = value;
			RenderFixtureTeamScore (_awayScore, this.awayScore);
		}
	}

	public int homeTeamScore {
		get{
			return _homeScore;
		}
		set{
			_homeScore = value;
			RenderFixtureTeamScore (_homeScore, this.homeScore);
		}
	}

	private void RenderFixtureTeamScore(int score, GameObject targetIntItem){
		
		// The target object must carry a Text; e.g. a score of 2 becomes "2".
		targetIntItem.GetComponent<Text> ().text = score.ToString ();

	}

	private void RenderFixtureTeamName(string name, GameObject targetTextItem){

		targetTextItem.GetComponent<Text> ().text = name;	

	}
}
