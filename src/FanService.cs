/*
 * Models the fans' mood and match attendance: it turns food prices, match results and league
 * standing into sentiment scores, blends them into a fan experience fraction, and uses that with
 * the ticket price and stadium capacity to compute attendance. Sentiments are smoothed by moving
 * part of the way from the previous value, taken from the latest week's stats or the season
 * default. Start fetches the services and loads the fan base tables, and getFanSentimentColor
 * relies on that cache. FacilitiesService reads attendance from here when estimating demand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FanService : Singleton<FanService>, IService,IFanService {
    private ILeagueService leagueService;
    private IFinanceService financeService;
    private IGameService gameService;
    private IStaticDataService staticDataService;
    private IFacilitiesService facilitiesService;
    /// <summary>
    /// Rows loaded in Start and searched by topic and value range in getFanSentimentColor.
    /// </summary>
    private List<FanBase> fanbaseCache;

    public FanService() {
    }

    public SortedDictionary<int, SortedDictionary<int, int>> fanBaseSizeChangesTable {
        get;
        set;
    }

	public void initialiseServices() {
		this.leagueService 	= ServiceFactory.getInstance<ILeagueService> ();
		this.gameService 	= ServiceFactory.getInstance<IGameService>();
		this.staticDataService 	= ServiceFactory.getInstance<IStaticDataService>();
		this.financeService = ServiceFactory.getInstance<IFinanceService>();
		this.facilitiesService = ServiceFactory.getInstance<IFacilitiesService>();
	}

	private void Start() {
		this.initialiseServices();

		this.fanBaseSizeChangesTable 		= this.getFanBaseSizeChangesTable ();
        this.fanbaseCache = this.getFanBaseStaticData();
	}

    public List<FanBase> getFanBaseStaticData() {
        return this.staticDataService.getStaticData<FanBase>("fanBaseSD");
    }

	public String getFanSentimentColor() {
		Club club = this.gameService.progress.club;
		// The experience fraction is scaled by 100 and converted to an int, e.g. 0.634 gives 63,
		// then the first FanSentiment row whose inclusive range holds it is chosen. Find returns
		// null when nothing matches, so the ranges must cover every value that can occur.
		int fanSentiment = Convert.ToInt32(calculateFanExperienceSentiment (club.seasons[club.season_id].defaultWeekStats.metaData["cateringPrice"]) * 100);
		return this.fanbaseCache.Find (x => {
			return x.topic.Equals ("FanSentiment") && x.rangeStart <= fanSentiment && x.rangeEnd >= fanSentiment;
		}).hashtagHexColour;
	}

	/// <summary>
	/// Prefers the latest week's recorded value and falls back to the season default when no week
	/// exists or the latest one lacks the key.
	/// </summary>
	public double getPreviousSentiment(string element) {
		Club club = this.gameService.progress.club;
		if (club.seasons[club.season_id].weekStats.Count > 0 && club.seasons[club.season_id].weekStats.Last().metaData.ContainsKey(element)) {
			return club.seasons[club.season_id].weekStats.Last().metaData[element];
		}else{
			return club.seasons[club.season_id].defaultWeekStats.metaData[element];
		}
	}

	public double calculateFoodPriceSentiment(float foodPrice) {
		// Price maps to (15 - price) × 10 clamped to 0..100, so 5 gives 100 and 12 gives 30; the
		// result moves halfway from the previous value, e.g. 60 and 30 give 45.
		float	newSentiment	=	Mathf.Min(Mathf.Max((15 - foodPrice) * 10, 0), 100);
		return getPreviousSentiment ("foodPriceSentiment") + 0.5 * (newSentiment - getPreviousSentiment ("foodPriceSentiment"));
	}

	public double calculateMatchSentiment() {
		Club club = this.gameService.progress.club;
		int weekNumber = club.week;
		// Takes the club's fixture for the current week; with none, fixture is null and the reads
		// below throw.
		Fixture fixture = club.seasons[club.season_id].fixtures.Where(x=>x.weekNumber == weekNumber && (x.homeTeam_id == club.team_id || x.awayTeam_id == club.team_id)).Take(1).LastOrDefault();
		float	teamScore;
		float	opposingTeamScore;
		float	teamWeight;
		float	opposingTeamWeight;
		if (fixture.awayTeam_id == club.team_id) {
			teamScore	=	fixture.matchScores.awayScore;
			opposingTeamScore	=	fixture.matchScores.homeScore;
			teamWeight = club.seasons[club.season_id].leagueData.teamData [fixture.awayTeam_id].weight;
			opposingTeamWeight = club.seasons[club.season_id].leagueData.teamData [fixture.homeTeam_id].weight;
		}else {
			opposingTeamScore	=	fixture.matchScores.awayScore;
			teamScore	=	fixture.matchScores.homeScore;
			opposingTeamWeight = club.seasons[club.season_id].leagueData.teamData [fixture.awayTeam_id].weight;
			teamWeight = club.seasons[club.season_id].leagueData.teamData [fixture.homeTeam_id].weight;
		}

		float	scoreDiff			=	teamScore - opposingTeamScore;
		float	weightDiff			=	opposingTeamWeight - teamWeight;

		// Win, loss and draw are clamped to 50–100, 0–50 and 25–75; weightDiff is positive against
		// a heavier opponent, so such a win scores higher, e.g. 2-1 with weightDiff 10 gives 75 +
		// 10 + 1 = 86.
		if (scoreDiff > 0) {
			return Mathf.Min (Mathf.Max ((75 + weightDiff) + scoreDiff, 50), 100);
		} else if (scoreDiff < 0) {
			return Mathf.Min (Mathf.Max ((25 + weightDiff) + scoreDiff, 0), 50);
		} else {
			return Mathf.Min (Mathf.Max (50 + weightDiff, 25), 75);
		}
	}

	/// <summary>
	/// Weight grows with the week as ln(week + 1) / 10, e.g. week 9 gives about 0.23.
	/// </summary>
	public double calculateLeagueWeight() {
		int currentWeek		= this.gameService.progress.club.week + 1;
		return Mathf.Log (currentWeek) / 10;
	}

	/// <summary>
	/// Last season's standing fades as the season goes on and reaches zero when currentWeek equals
	/// lastWeek; lastWeek is 38 unless season_id exceeds 1, then one past the previous season's
	/// highest fixture week.
	/// </summary>
	public double calculateLastLeagueWeight() {
		Club club = this.gameService.progress.club;
		int currentWeek		= club.week + 1;
		int lastWeek		= 38;
		if (this.gameService.progress.club.season_id > 1) {
			lastWeek	=	club.seasons [club.season_id - 1].fixtures.Max (x => x.weekNumber) + 1;
		}

		return Mathf.Log (lastWeek) / 10 - Mathf.Log (currentWeek) / 10;
	}

	/// <summary>
	/// Computes (teams - position) / teams × 100, e.g. 3rd of 20 gives 85, treating the order of
	/// getLeagueInfoForPeriod as league positions. Position stays 10 when the season is absent or
	/// the club is not listed.
	/// </summary>
	public double calculateLeaguePercentile (int season_id) {
		Club club = this.gameService.progress.club;
		double numberOfTeams	=	club.leagues [0].teamData.Count;
		int position			=	10;
		Dictionary<int, Season> seasons = club.seasons;
		if (seasons != null && seasons.ContainsKey (season_id)) {
			numberOfTeams =	club.seasons [season_id].leagueData.teamData.Count;
			List<LeagueStats> leagueStats =	leagueService.getLeagueInfoForPeriod (seasons [season_id].fixtures.ToList<Fixture> ());
			for (int i = 0; i < leagueStats.Count; i++) {
				if (leagueStats [i].teamId == club.team_id) {
					position	=	i + 1;
				}
			}
		}


		return (numberOfTeams - position) / numberOfTeams * 100;
	}

	/// <summary>
	/// Moves the previous on-field value toward three targets: 30% of the gap to the last match
	/// sentiment, plus the gaps to this and last season's percentiles scaled by the week-based
	/// weights.
	/// </summary>
	public double calculateOnFieldSentiment() {
		Club club = this.gameService.progress.club;
		double	onFieldSentiment		=	getPreviousSentiment ("onFieldSentiment");
		double	matchImpact				=	0.3 * (getPreviousSentiment ("matchSentiment") - onFieldSentiment);
		double	leaguePercentileImpact	=	calculateLeagueWeight() * (calculateLeaguePercentile(club.season_id) - onFieldSentiment);
		double	lastLeaguePercentileImpact	=	calculateLastLeagueWeight() * (calculateLeaguePercentile(club.season_id-1) - onFieldSentiment);

		return onFieldSentiment+matchImpact+leaguePercentileImpact+lastLeaguePercentileImpact;
	}

	/// <summary>
	/// Fresh sentiments are computed, but the stored default-week values replace them when both
	/// keys exist; the 10/90 blend then matches calculateFanExperienceSentiment.
	/// </summary>
	public double getOrCalculateFanExperienceSentiment(float foodPrice) {
		float	foodPriceSentiment		=	(float)this.calculateFoodPriceSentiment (foodPrice);
		float	onFieldSentiment		=	(float)this.calculateOnFieldSentiment ();
		Finances finances = gameService.progress.club.seasons [gameService.progress.club.season_id].defaultWeekStats;
		if (finances.metaData.ContainsKey ("foodPriceSentiment") && finances.metaData.ContainsKey ("onFieldSentiment")) {
			foodPriceSentiment = finances.metaData ["foodPriceSentiment"];
			onFieldSentiment = finances.metaData ["onFieldSentiment"];
		}

		double	fanExperience			=	0.1 * foodPriceSentiment + 0.9 * Mathf.Min (onFieldSentiment, 100);
		return fanExperience / 100;
	}

	/// <summary>
	/// Food price weighs 10% and on-field 90%, with on-field capped at 100, then divided by 100;
	/// e.g. 40 and 80 give 0.76.
	/// </summary>
	public double calculateFanExperienceSentiment(float foodPrice) {
		float	foodPriceSentiment		=	(float)this.calculateFoodPriceSentiment (foodPrice);
		double	fanExperience			=	0.1 * foodPriceSentiment + 0.9 * Mathf.Min ((float)this.calculateOnFieldSentiment (), 100);

		return fanExperience / 100;
	}

    /// <summary>
    /// Buckets the ticket price against the league maximum: up to 25% gives 30, up to 75% gives 60,
    /// above that 90; e.g. maximum 40 and price 15 give 60.
    /// </summary>
    public int calculateTicketSentiment() {
		Club club = this.gameService.progress.club;
		float ticketPrice	=	club.seasons[club.season_id].defaultWeekStats.metaData["ticketPrice"];
		float maxTicketPrice	=	club.seasons[club.season_id].leagueData.maxTicketPrice;
		float lowerLimit = maxTicketPrice / 100 * 25;
		float higherLimit = maxTicketPrice / 100 * 75;

		if (ticketPrice <= lowerLimit) {
			return 30;
		}else if (ticketPrice > lowerLimit && ticketPrice <= higherLimit) {
			return 60;
		}else if (ticketPrice > higherLimit) {
			return 90;
		}else {
			return 0;
		}
    }

	public int getFanbaseSize() {
		return this.gameService.progress.club.fanBaseSize;
	}

    public int calculateMaximumCrowd() {
		return getFanbaseSize();
    }

    public int calculateAttendance() {
		Club club = this.gameService.progress.club;
		float	ticketPrice	=	club.seasons[club.season_id].defaultWeekStats.metaData["ticketPrice"];
		float	cateringPrice	=	club.seasons[club.season_id].defaultWeekStats.metaData["cateringPrice"];

		int stadiumCapacity = this.facilitiesService.getStadiumCapacity ();

        // Fan base minus the dissatisfied share of fans beyond 100, minus the squared ticket
        // price, capped at stadium capacity; zero or below gives 0. Example: 5000 fans, experience
        // 0.8, ticket 20 give 5000 - 980 - 400 = 3620.
        int attendance = Convert.ToInt32(calculateMaximumCrowd() - (1 - calculateFanExperienceSentiment(cateringPrice)) * (calculateMaximumCrowd()-100) - Mathf.Pow(ticketPrice, 2));
        if (attendance > 0) {
			attendance = Math.Min(attendance, stadiumCapacity);
			return attendance;
        } else {
			return 0;
        }
    }

    private SortedDictionary<int, SortedDictionary<int, int>> getFanBaseSizeChangesTable() {
		return this.staticDataService.getStaticDataObject<SortedDictionary<int,SortedDictionary<int,int>>> ("fanbaseSizeTable");
    }

}
