/*
 * Plays out the club's fixture for the current week as a timed feed of events. onContinue drives
 * three states: before kick-off it generates every match of the week and builds the fixture's
 * event timeline, during play it skips to the end, and after full time it routes to the fixtures
 * screen. playGame handles one match minute per coroutine. It adds milestones and events at the
 * top of scrollContent, updates the score and broadcasts squad-skill penalties, then starts itself
 * for the next minute. Events found in the home or away mini-game tables pause that chain for a
 * mini-game, and play resumes at the next minute through restartGame. Mini-game consequences come
 * back through the miniGameConsequences message.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class MatchScreenController : MonoBehaviour {
	
	IMatchService matchService;
	IGameService gameService;
	IFixturesService fixtureService;
	INavigationService navigationService;
	IFanService fanService;
	IStaticDataService staticDataService;
	IADService adService;
    IPlayerService playerService;

    public MatchGamePlayStatisticsView matchGamePlayStatisticsView;
	public GameObject scrollContent;
	public Text continueButtonText;
	public Button continueButton;
	public MiniGameView miniGamePrefab;
	public MatchGamePlayEventView matchGamePlayEventPrefab;
	public MatchGamePlayMilestoneEventView matchGamePlayMilestoneEventPrefab;
	/// <summary>
	/// Per event type, whether its events get a description text.
	/// </summary>
	private Dictionary<MatchEventType,bool> hasDescriptionTexts;
	/// <summary>
	/// Per event type, the pool of unused description texts; selectDescriptionText drains and
	/// refills it.
	/// </summary>
	private Dictionary<MatchEventType,List<string>> descriptionTexts;
	/// <summary>
	/// Mini-game definitions for the current league, keyed by event type. The home table serves our
	/// club's events and the away table the opponent's, whichever side plays at home.
	/// </summary>
	private Dictionary<MatchEventType, MiniGameTapItem > miniGameHome;
	private Dictionary<MatchEventType, MiniGameTapItem > miniGameAway;
    /// <summary>
    /// Together with isGamePlayComplete, this decides which of the three actions onContinue
    /// performs.
    /// </summary>
    private bool isGameInProgress = false;
	private bool isGamePlayComplete = false;
	/// <summary>
	/// Last minute processed; restarts and skips resume from the minute after it.
	/// </summary>
	private int gamePlayMinuteElapsed = 0;
	/// <summary>
	/// Real seconds per match minute, kept so restartGame resumes at the same pace.
	/// </summary>
	private float waitStep;

	// Use this for initialization
	void Start () {
		matchService = ServiceFactory.getInstance<IMatchService> ();
		gameService = ServiceFactory.getInstance<IGameService> ();
		fixtureService = ServiceFactory.getInstance<IFixturesService>();
		navigationService = ServiceFactory.getInstance<INavigationService> ();
		fanService = ServiceFactory.getInstance<IFanService> ();
		staticDataService = ServiceFactory.getInstance<IStaticDataService> ();
		adService = ServiceFactory.getInstance<IADService> ();
        playerService = ServiceFactory.getInstance<IPlayerService>();
        navigationService.title = "Match Day";

		// Ads show only in the Challenge version, on weeks that are a multiple of adFrequency:
		// with a frequency of 4, weeks 0, 4 and 8 show one.
		if (staticDataService.content ["version"].Equals ("Challenge")) {
			if(gameService.progress.club.week % Mathf.RoundToInt(staticDataService.values["adFrequency"]) == 0)
			{
				adService.show ();
			}
		}

		int leagueId = gameService.progress.club.seasons [gameService.progress.club.season_id].league_id;
		miniGameHome = matchService.miniGameItemsHome [leagueId];
		miniGameAway = matchService.miniGameItemsAway [leagueId];

		// Removed again in OnDestroy, so this registration must stay paired with that removal.
		Messenger<List<KeyValuePair<GameConsequenceType,float>>>.AddListener ("miniGameConsequences", insertMiniGameConsequences);
		
		initiateGameStatistics ();

	}

	private void initiateGameStatistics()
	{
		Fixture fixture = fixtureService.getOurClubFixtureForCurrentWeek ();
		Team homeTeam = gameService.progress.club.seasons [gameService.progress.club.season_id].leagueData.teamData[fixture.homeTeam_id];
		Team awayTeam = gameService.progress.club.seasons [gameService.progress.club.season_id].leagueData.teamData[fixture.awayTeam_id];
		matchGamePlayStatisticsView.timeElapsed = 0;
		matchGamePlayStatisticsView.awayTeamName = awayTeam.name;		
		matchGamePlayStatisticsView.homeTeamName = homeTeam.name;
		matchGamePlayStatisticsView.awayTeamShield =  ShieldUtils.loadTeamShield(awayTeam);
		matchGamePlayStatisticsView.homeTeamShield = ShieldUtils.loadTeamShield(homeTeam);
		matchGamePlayStatisticsView.hasAttendance = fixtureService.isFixtureHome (fixture);
		hasDescriptionTexts = MatchPlayHelperUtils.getDescriptionTextStatus ();
		descriptionTexts = MatchPlayHelperUtils.getDescriptionTexts ();

	}

	/// <summary>
	/// result forces the outcome: above zero our club wins, below zero it loses, and zero keeps the
	/// generated score.
	/// </summary>
	public void onContinue(int result = 0)
	{
		if(isGamePlayComplete)
		{
			continueToFixtures();
		}
		else if(!isGameInProgress)
		{
			initiateGame(result);
		}
		else
		{
			skipGamePlayToEnd();
		}
	}
	public void initiateGame(int result = 0)
	{
		continueButtonText.text = "Skip To End";
		insertMatchGamePlayMilestoneEvent("Kick Off");
		isGameInProgress = true;
		Fixture fixture = fixtureService.getOurClubFixtureForCurrentWeek ();
		//Bad code. this is to ensure the score generated before game play is the same as after game play. 
		// due to the game play reaction nature, if you dont do so, the scores are generated elsewhere and do not count towards the game play result
		PlayCurrentWeekMatches();

		// The forced score is 4-2 or 2-4, set on whichever side our club plays. It is applied
		// after the week's matches are generated and before the fixture is passed to
		// createMatchGamePlayForFixture.
		if(result > 0)
	   {

		   if(fixture.awayTeam_id == gameService.progress.club.team_id)
		   {
			   fixture.matchScores.awayScore = 4;
			   fixture.matchScores.homeScore = 2;
		   }
		   else
		   {
			   fixture.matchScores.awayScore = 2;
			   fixture.matchScores.homeScore = 4;
		   }
	   }
	   else if(result < 0)
	   {
		   if(fixture.awayTeam_id == gameService.progress.club.team_id)
		   {
			   fixture.matchScores.awayScore = 2;
			   fixture.matchScores.homeScore = 4;
		   }
		   else
		   {
			   fixture.matchScores.awayScore = 4;
			   fixture.matchScores.homeScore = 2;
		   }
	   }

		matchService.createMatchGamePlayForFixture(fixture);
		// Spreads the match over about 40 seconds, not counting the half-time pause and
		// mini-games: a 90-minute fixture waits 40/90, about 0.44 s, per minute.
		waitStep = 40 / ((float)fixture.matchDuration);

		matchGamePlayStatisticsView.attendance = fanService.calculateAttendance();
		StartCoroutine (playGame (waitStep));
	}

	public void skipGamePlayToEnd()
	{
		if (isGameInProgress) {
			continueButton.interactable = false;	
			StopAllCoroutines ();
			// Restarts the chain with zero wait from the minute after the last one processed. With
			// waitStep 0, mini-games do not trigger and the half-time wait is zero.
			StartCoroutine (playGame (0, gamePlayMinuteElapsed + 1));
		}
	}

	public void insertMatchGamePlayMilestoneEvent(string milestone)
	{
		MatchGamePlayMilestoneEventView matchGamePlayMilestoneView = Instantiate (matchGamePlayMilestoneEventPrefab);
		matchGamePlayMilestoneView.label = milestone;
		matchGamePlayMilestoneView.transform.SetParent (scrollContent.transform, false);
		matchGamePlayMilestoneView.transform.SetAsFirstSibling ();
	}

	public string selectDescriptionText(MatchEventType type)
	{
		if (descriptionTexts [type].Count > 0) {
			// The picked text is removed from the pool, so it does not repeat until the pool has
			// emptied.
			string text = descriptionTexts[type][Singleton<RandomNumberService>.Instance.Range(0,descriptionTexts[type].Count - 1)];
			descriptionTexts [type].Remove(text);
			return text;		
		} else {
			// An empty pool is refilled for that type and the pick is retried.
			MatchPlayHelperUtils.populateDescriptionTexts(type,descriptionTexts [type]);
			return selectDescriptionText(type);
		}
	}
	public MatchGamePlayEventView insertMatchGamePlayEvent(int timeInSeconds, MatchEventNode node)
	{
		MatchGamePlayEventView matchGamePlayEventView = Instantiate (matchGamePlayEventPrefab);
		matchGamePlayEventView.timeInSeconds = timeInSeconds;
		matchGamePlayEventView.matchGamePlayEventNode = node;
		// For types without description texts, the view's text is left unset.
		if (hasDescriptionTexts [node.type]) {
			matchGamePlayEventView.matchDescriptionText = selectDescriptionText (node.type);	
		}
		matchGamePlayEventView.transform.SetParent (scrollContent.transform, false);
		// New entries go first, so the feed shows the latest event at the top.
		matchGamePlayEventView.transform.SetAsFirstSibling ();
		return matchGamePlayEventView;
	}

	public void incrementScoreCount(MatchEventHolderType holder)
	{
		if (holder == MatchEventHolderType.Home) {
			matchGamePlayStatisticsView.homeTeamScore ++;		
		}
		else
		{
			matchGamePlayStatisticsView.awayTeamScore ++;	
		}
	}

	public void insertMiniGameConsequences(List<KeyValuePair<GameConsequenceType,float>> consequences)
	{
		// CEO points are rounded, shown and broadcast under the "minigame" key; fan sentiment is
		// only shown; other consequence types add nothing.
		foreach (KeyValuePair<GameConsequenceType,float> pair in consequences) {
			ConsequenceItemView consequenceItemView = null; 
			switch(pair.Key)
			{
				case GameConsequenceType.CEOPoints:
				consequenceItemView = ConsequenceUtils.ceoPointsConsequence(Mathf.RoundToInt(pair.Value));
				Messenger<KeyValuePair<string,float>>.Broadcast("addCEOPoints", new KeyValuePair<string,float>("minigame",Mathf.RoundToInt(pair.Value)));
				break;
				case GameConsequenceType.FanSentiment:
				consequenceItemView  = ConsequenceUtils.fanBaseConsequence(pair.Value);
				break;
                default:
				break;     
				
			}
			if(consequenceItemView != null)
			{
				consequenceItemView.hasDescription = false;
				consequenceItemView.transform.SetParent (scrollContent.transform, false);
				consequenceItemView.doFade(1, 1);
				consequenceItemView.transform.SetAsFirstSibling ();
			}
		}
	}

	public void playMiniGame(MatchGamePlayEventView eventView, MiniGameTapItem miniGameToPlay)
	{
        // When the drawn value is 40 or less, the mini-game is skipped and play resumes at the
        // next minute.
        int outcome = Singleton<RandomNumberService>.Instance.Range(0, 100);
        if(outcome <= 40)
        {
            restartGame();
            return;
        }
        MiniGameView miniGameView = Instantiate (miniGamePrefab);
		miniGameView.timeLimit = Mathf.RoundToInt(miniGameToPlay.timeLimit);
		miniGameView.tapNumber = miniGameToPlay.tapNumber;
		miniGameView.consequences = miniGameToPlay.consequences;
		miniGameView.overTapConsequences = miniGameToPlay.overTapConsequences;
		miniGameView.progressBarColorString = miniGameToPlay.progressColor;
		miniGameView.overTapProgressBarColorString = miniGameToPlay.overTapProgressColor;
		miniGameView.title = eventView.matchDescriptionText;
		miniGameView.overTapExplanation = miniGameToPlay.overTapExplanationText;
		miniGameView.description = miniGameToPlay.explanationText;
		miniGameView.buttonDescription = miniGameToPlay.tapButtonDescription;
		// The mini-game header reuses the event row's image for the side holding the event.
		miniGameView.titleImageSprite = (eventView.matchGamePlayEventNode.holder == MatchEventHolderType.Away) ? eventView.awayEventImage.sprite : eventView.homeEventImage.sprite;
		// The continue button stays disabled while the mini-game runs; restartGame enables it
		// again.
		continueButton.interactable = false;
		miniGameView.onComplete += new MiniGameView.OnCompleteHandler (restartGame); 
		Tween tween = miniGameView.startPlay ();
		// When the play tween finishes, the mini-game view is destroyed and the match resumes.
		tween.OnComplete (()=> {
			DestroyImmediate(miniGameView.gameObject);
			restartGame();
		});
	}

	public void restartGame()
	{
		continueButton.interactable = true;
		StartCoroutine (playGame (waitStep,gamePlayMinuteElapsed +1));
	}

	/// <summary>
	/// Each call handles one minute and, after waiting waitStep seconds, starts a new coroutine for
	/// the next minute instead of looping. Storing waitStep and the minute lets restartGame and
	/// skipGamePlayToEnd continue from here.
	/// </summary>
	public IEnumerator playGame(float waitStep,int timeElapsed = 0)
	{		
		matchGamePlayStatisticsView.timeElapsed = timeElapsed;
		this.waitStep = waitStep;
		gamePlayMinuteElapsed = timeElapsed;
		Fixture fixture = fixtureService.getOurClubFixtureForCurrentWeek ();
		// Reaching matchDuration ends the match: the full-time milestone is added, the completion
		// flag is set and the button becomes "Continue".
		if(fixture.matchDuration <= timeElapsed)
		{
			insertMatchGamePlayMilestoneEvent("Full Time");
			isGamePlayComplete = true;
			continueButton.interactable = true;
			continueButtonText.text = "Continue";
			yield return null;	
		}
		else
		{
			// Half time is the integer half of matchGamePlayInitialDuration, so 90 gives minute
			// 45. During the two-second pause the stored minute points one back, so a skip in that
			// window resumes at this minute and its events still play.
			if(Mathf.RoundToInt(staticDataService.values["matchGamePlayInitialDuration"]) / 2 == timeElapsed)
			{
				insertMatchGamePlayMilestoneEvent("Half Time");
				gamePlayMinuteElapsed = timeElapsed - 1;
				yield return new WaitForSeconds(waitStep == 0 ? 0: 2);
				gamePlayMinuteElapsed = timeElapsed;
			}

			if (fixture.matchEventDetails.ContainsKey (timeElapsed)) {
				if (fixture.matchEventDetails [timeElapsed].type != MatchEventType.None) {
					MatchGamePlayEventView matchGamePlayEventView =  insertMatchGamePlayEvent (timeElapsed, fixture.matchEventDetails [timeElapsed]);
					if(matchGamePlayEventView.matchGamePlayEventNode.type == MatchEventType.Goal)
					{
						incrementScoreCount(fixture.matchEventDetails [timeElapsed].holder);
					}
								// An event is ours when its holder side matches the side our club
								// plays in this fixture.
								MatchEventOppositionType oppositionType = (fixture.homeTeam_id == gameService.progress.club.team_id && fixture.matchEventDetails [timeElapsed].holder == MatchEventHolderType.Home) || (fixture.awayTeam_id == gameService.progress.club.team_id && fixture.matchEventDetails [timeElapsed].holder == MatchEventHolderType.Away)
											? MatchEventOppositionType.OurClub : MatchEventOppositionType.OpponentClub;
					if (oppositionType == MatchEventOppositionType.OurClub) {
								// Red cards and injuries to our club lower squad skill by 0.3 and
								// 0.1 through modifySquadSkill.
								if(fixture.matchEventDetails [timeElapsed].type == MatchEventType.RedCard )
								{
									KeyValuePair<string,float> kv=  new KeyValuePair<string, float>("redcard",-0.3f);
									Messenger<KeyValuePair<string,float>>.Broadcast ("modifySquadSkill", kv);
								}
								if(fixture.matchEventDetails [timeElapsed].type == MatchEventType.Injury)
								{
									KeyValuePair<string,float> kv=  new KeyValuePair<string, float>("injury",-0.1f);
						Messenger<KeyValuePair<string,float>>.Broadcast ("modifySquadSkill", kv);
								}
					}
					if (oppositionType == MatchEventOppositionType.OurClub) {
						//our players event
						if (miniGameHome.ContainsKey (fixture.matchEventDetails [timeElapsed].type) && waitStep > 0) {
							// Mini-games run only at normal pace, when waitStep is above zero.
							// StopAllCoroutines also ends this coroutine at its next yield, so
							// only restartGame starts the next minute.
							gamePlayMinuteElapsed = timeElapsed;
							StopAllCoroutines();
							playMiniGame(matchGamePlayEventView, miniGameHome [fixture.matchEventDetails [timeElapsed].type]);
						}
					} else if(oppositionType == MatchEventOppositionType.OpponentClub) {						
						//opponent players event
						if (miniGameAway.ContainsKey (fixture.matchEventDetails [timeElapsed].type) && waitStep > 0)
						{	
							gamePlayMinuteElapsed = timeElapsed;
							StopAllCoroutines();
							playMiniGame(matchGamePlayEventView,miniGameAway[fixture.matchEventDetails [timeElapsed].type]);
						}

					}


				}

				yield return new WaitForSeconds (waitStep);
				StartCoroutine (playGame (waitStep, timeElapsed + 1));
			} else {
				yield return new WaitForSeconds (waitStep);
				StartCoroutine (playGame (waitStep, timeElapsed + 1));		
			}
		}
	}

	void OnDestroy() {
		Messenger<List<KeyValuePair<GameConsequenceType,float>>>.RemoveListener ("miniGameConsequences", insertMiniGameConsequences);

	}

	/// <summary>
	/// Broadcasts weekBegin with the week number, then generates results for every fixture of the
	/// current week, not only our club's.
	/// </summary>
	private void PlayCurrentWeekMatches()
	{
		Messenger<KeyValuePair<string,float>>.Broadcast ("event", new KeyValuePair<string,float>("weekBegin", gameService.progress.club.week));
		List<Fixture> fixtures = gameService.progress.club.seasons [gameService.progress.club.season_id].fixtures;
		List<Fixture> weekFixtures = fixtures.FindAll(x => x.weekNumber == gameService.progress.club.week);
		fixtureService.generateMatchesForFixtureList (weekFixtures);
	}
	public void continueToFixtures()
	{
		continueButton.interactable = false;
		navigationService.provideOrphanRouteToScene("FixturesScene",false,false, false, false);
	}
}
