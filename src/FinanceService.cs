/*
 * Tracks a club's weekly finances in one running Finances record, the current season's
 * defaultWeekStats, which every method reads and changes in place. Each week one of three
 * calculators (off-season, home or away) fills that record's expenses, revenue and metaData from
 * other services. It then adds the week's net to availableFunds, refreshes fan sentiment and
 * passes the record to createFinanceHistory. That step cleans bad numbers, updates the loan
 * figures and profit, and stores a clone in the season's weekStats. It then clears the one-off
 * entries and updates the player's personal bank balance. Start must run initialiseServices before
 * initialisePublicVariables, because the second reads static data through a service the first
 * assigns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A controller of club finances
/// </summary>
public class FinanceService : Singleton<FinanceService>, IService, IFinanceService
{
	//Service dependencies
	private IGameService gameService;
	/// <summary>
	/// Every service reference here is null until initialiseServices runs, so no finance
	/// calculation can be called before Start has run.
	/// </summary>
	private IPersonnelService personnelService;
	private IPlayerService playerService;
	private IFacilitiesService facilitiesService;
	private IFanService fanService;
	private IStaticDataService staticDataService;
	private ICommunityService communityService;
	private ISponsorshipService sponsorshipService;
	private IFutureEventsService futureEventsService;
	private Finances defaultWS;
	
	/// <summary>
	/// Within this class these four counters are only ever reset to 0, and the animation flag set
	/// to true, in initialisePublicVariables.
	/// </summary>
	public int availableFundsState { get; set; }
	public int debtState { get; set; }
	public int coreExpensesState { get; set; }
	public int coreRevenueState { get; set; }
	public bool matchresultAnimationShouldPlay { get; set; }
	
	
	/// <summary>
	/// Tuning numbers loaded from static data. initialiseFinances reads keys such as
	/// initialTicketPrice and loanInterestRate through the indexer, which throws
	/// KeyNotFoundException if a key is absent.
	/// </summary>
	public Dictionary<string, float> valueSettings { get; set;}
	
	/// <summary>
	/// Assign services after all services and monobehaviours have finished initialising
	/// </summary>
	public void initialiseServices ()
	{
		//Assign service dependencies
		gameService = ServiceFactory.getInstance<IGameService>();
		fanService = ServiceFactory.getInstance<IFanService>();
		facilitiesService = ServiceFactory.getInstance<IFacilitiesService>();
		playerService = ServiceFactory.getInstance<IPlayerService>();
		staticDataService = ServiceFactory.getInstance<IStaticDataService>();
		personnelService = ServiceFactory.getInstance<IPersonnelService>();
		communityService = ServiceFactory.getInstance<ICommunityService>();
		sponsorshipService = ServiceFactory.getInstance<ISponsorshipService>();
		futureEventsService = ServiceFactory.getInstance<IFutureEventsService>();
	}
	
	/// <summary>
	/// Initialise public variables
	/// </summary>
	public void initialisePublicVariables()
	{
		//Assign public variables
		availableFundsState = 0;
		debtState = 0;
		coreExpensesState = 0;
		coreRevenueState = 0;
		matchresultAnimationShouldPlay = true;
		// Needs staticDataService to be assigned already, which is why Start calls
		// initialiseServices first.
		valueSettings = staticDataService.getStaticDataObject<Dictionary<string, float> >("valueSettings", false);
	}

	/// <summary>
	/// Subscribe to required messages.
	/// </summary>
	void Start()
	{
		// The order matters: initialisePublicVariables reads staticDataService, which is only set
		// by initialiseServices.
		initialiseServices ();
		initialisePublicVariables ();
		// Each pair of listeners covers one action. The KeyValuePair form carries a label and an
		// amount. The float form files the amount under "Miscellaneous", or under an empty key for
		// sentiment.
		Messenger<KeyValuePair<string, float> >.AddListener("oneOffPurchase", oneOffPurchaseM);
		Messenger<float>.AddListener("oneOffPurchaseFromMessage", oneOffPurchaseFromMessage);
		
		Messenger<KeyValuePair<string, float> >.AddListener("oneOffIncome", oneOffIncomeM);
		Messenger<float>.AddListener("oneOffIncomeFromMessage", oneOffIncomeFromMessage);
		
		// The "modifyFanSentiment" message is routed to the on-field sentiment handler, and its
		// key is ignored there.
		Messenger<KeyValuePair<string, float> >.AddListener("modifyFanSentiment", modifyOnFieldSentimentM);
		Messenger<float>.AddListener("modifyOnFieldSentimentFromMessage", modifyOnFieldSentimentFromMessage);
	}

	/// <summary>
	/// Returns a fixed 20 and reads no stadium data.
	/// </summary>
	public int getPercentStadiumUtilisation(){
		return 20;
	}
	
	/// <summary>
	/// Creates the initial club finances from the value settings
	/// </summary>
	public Finances initialiseFinances ()
	{		
		// A fresh record. All five dictionaries start empty, so the Add calls below cannot hit
		// duplicate keys, and later weekly code can create keys through the indexer.
		Finances weekSD = new Finances();
		weekSD.warnedAboutBankruptcy = false;
		weekSD.expenses = new Dictionary<string, float>();
		weekSD.revenue = new Dictionary<string, float>();
		weekSD.metaData = new Dictionary<string, float>();
		weekSD.oneOffExpenses = new Dictionary<string, float>();
		weekSD.oneOffRevenue = new Dictionary<string, float>();

		weekSD.metaData.Add("ticketPrice", valueSettings["initialTicketPrice"]);
		weekSD.metaData.Add("debt", valueSettings["initialDebtAmount"]);
		weekSD.metaData.Add("availableFunds", valueSettings["initialAvailableFunds"]); //available funds
		weekSD.metaData.Add("cateringPrice", valueSettings["initialCateringPrice"]); // food price - user controlled
		weekSD.metaData.Add("merchandisePrice", valueSettings["initialMerchandisePrice"]); // merchandise price - user controlled
		weekSD.metaData.Add("clubroomPrice", valueSettings["initialClubroomPrice"]); // clubroom price - user controlled
		// Stored as a float because metaData maps every key to a float.
		weekSD.metaData.Add("weekNumber", (float)gameService.progress.club.week); // week number
		weekSD.metaData.Add("loanInterestRate", valueSettings["loanInterestRate"]);
		weekSD.metaData.Add("loanRepayment", valueSettings["initialLoanRepayment"]);
		// Must follow the three Add calls it reads. Example: debt 10000, rate 0.052, repayment 200
		// gives a weekly interest ratio of 0.05 and a loanTerm of about 51.3 weeks.
		weekSD.metaData["loanTerm"] = calculateLoanTerm(weekSD.metaData["debt"], weekSD.metaData["loanInterestRate"], weekSD.metaData["loanRepayment"]);
		// Starting sentiment values of 48, and 0 for attendance and Profit, are placeholders that
		// the first weekly calculation overwrites.
		weekSD.metaData["foodPriceSentiment"] = 48f; // sentiment change from food price
		weekSD.metaData["leaguePercentileSentiment"] = 48f;
		weekSD.metaData["matchSentiment"] = 48f;
		weekSD.metaData["onFieldSentiment"] = 48f; // everything but foodPrice
		weekSD.metaData["attendance"] = 0f;
		weekSD.metaData["Profit"] = 0f; // cash balance
		return weekSD;
	}

	/// <summary>
	/// Gets the running finances.
	/// </summary>
	/// <returns>The running finances.</returns>
	private Finances getRunningFinances()
	{
		// Returns the stored record itself, not a copy. Funds, debt, prices and recurring expenses
		// therefore carry from week to week on this one object.
		return gameService.progress.club.seasons[gameService.progress.club.season_id].defaultWeekStats;
	}
	
	/// <summary>
	/// calculates the finances for off-season weeks, which are slightly different to standard weeks
	/// </summary>
	public void calculateOffSeasonFinances(){
		// Off-season week: no ticket, catering or merchandise revenue, and stadium upkeep is
		// priced with the away modifier.
		Finances weekSD =  getRunningFinances();
		
		weekSD.revenue["TicketSales"] = 0;
		weekSD.revenue["Catering"] = 0;
		weekSD.metaData["attendance"] = 0;
		weekSD.revenue["Sponsorship"] = sponsorshipService.calculateWeeklySponsorShipAmount();
		weekSD.expenses["PlayerWages"] = gameService.progress.club.squadWage;
		
		weekSD.expenses["PersonnelWages"] = personnelService.calculatePersonnelWages();
		weekSD.expenses["CEOWage"] = 0;
		weekSD.expenses["TrainingFacilities"] = gameService.progress.club.trainingBudget;
		// Passing false makes the fixed cost use awayFixedCostModifier and makes the variable cost
		// come out as 0.
		weekSD.expenses["StadiumUpkeepFixedCost"] = calculateStadiumOperatingCostFixed(false);
		weekSD.expenses["StadiumUpkeepVariableCost"] = calculateStadiumOperatingCostVariable(false); 

		weekSD.expenses["CommunityInitiatives"] = communityService.getInitiativesCost();
		
		weekSD.metaData["weekNumber"] = (float)gameService.progress.club.week;
		// matchType marks the kind of week: -1 off-season, 1 home, 0 away.
		weekSD.metaData["matchType"] = -1;
		weekSD.metaData["attendance"] = fanService.calculateAttendance();
		
		// calc for cateraing.
		weekSD.metaData["cateringTotalCapacity"] = facilitiesService.getFacilitiesMaxCapacity("Catering");
		weekSD.metaData["cateringCurrentCapacity"] = facilitiesService.getFacilitiesCurrentCapacity("Catering");
		weekSD.metaData["cateringDemand"] = (float)facilitiesService.calculateDemand("Catering");
		
		float cateringFixedCosts = 0;
		Club club = gameService.progress.club;
		// Flattens every stand's facilities into one list. All is used as a loop, and the lambda
		// always returns true so that All visits every stand instead of stopping early.
		List<Facility> facilities = new List<Facility>();
		club.stadium.stands.All(stand => {
			facilities.AddRange(stand.facilities);
			return true;
		});
		
		// Only facilities with an assigned manager employee are charged. Off-season and away weeks
		// charge calculateFixedCosts, while home weeks charge calculateCosts.
		IEnumerable<Facility> cateringFacilities = facilities.Where(x => x.type.Equals("Catering") && x.manager.employee != null);
		cateringFacilities.All(cateringFacilitiesItem => {
			cateringFixedCosts += facilitiesService.calculateFixedCosts("Catering",cateringFacilitiesItem);
			return true;
		});
		weekSD.expenses["Catering"] = cateringFixedCosts;
		
		//Calculate Merchandise
		float merchandiseFixedCosts = 0;
		IEnumerable<Facility> merchandiseFacilities = facilities.Where(x => x.type.Equals("Merchandise") && x.manager.employee != null);
		merchandiseFacilities.All(merchandiseFacilitiesItem => {
			merchandiseFixedCosts += facilitiesService.calculateFixedCosts("Merchandise",merchandiseFacilitiesItem);
			return true;
		});

		weekSD.expenses["Merchandise"] = merchandiseFixedCosts;
		weekSD.revenue["Merchandise"] = 0;
		weekSD.metaData["merchandiseTotalCapacity"] = facilitiesService.getFacilitiesMaxCapacity("Merchandise");
		weekSD.metaData["merchandiseCurrentCapacity"] = facilitiesService.getFacilitiesCurrentCapacity("Merchandise");
		// Merchandise demand and revenue are both forced to 0 in the off-season.
		weekSD.metaData["merchandiseDemand"] = 0f;
		
		// Calc clubroom costs
		IEnumerable<Facility> rentedClubroomFacilities = facilitiesService.getRentedRooms();

		// Rented clubrooms are charged and earn rent in every kind of week, including off-season
		// and away weeks.
		float clubroomCosts = 0;
		rentedClubroomFacilities.All(clubroomFacilitiesItem => {
			clubroomCosts += facilitiesService.calculateCosts("Clubroom",clubroomFacilitiesItem);
			return true;
		});
		weekSD.expenses["Clubrooms"] = clubroomCosts;
		
		float clubroomRevenue = 0;
		// The cast truncates the price, so 12.9 becomes 12. The price is read from
		// defaultWeekStats, the same object as weekSD.
		int rentalPrice = (int)gameService.progress.club.seasons[gameService.progress.club.season_id].defaultWeekStats.metaData["clubroomPrice"];
		rentedClubroomFacilities.All(clubroomFacilitiesItem => {
			// Revenue per room is guests times the truncated price, so 30 guests at 12 adds 360.
			clubroomRevenue += facilitiesService.clubroomGuests[clubroomFacilitiesItem]*rentalPrice;
			return true;
		});

		weekSD.revenue["Clubrooms"] = clubroomRevenue;
		
		// The net is added to funds using every key currently in revenue and expenses, including
		// keys left from earlier weeks, such as PersonalWage from runningExpense. One-off entries
		// are excluded because oneOffPurchase and oneOffIncome already changed availableFunds
		// directly. Example: revenue 5000 and expenses 3200 add 1800.
		weekSD.metaData["availableFunds"] += weekSD.revenue.Sum(e => e.Value) - weekSD.expenses.Sum(e => e.Value);
		weekSD.metaData["foodPriceSentiment"] = (float)fanService.calculateFoodPriceSentiment(weekSD.metaData["cateringPrice"]); 
		weekSD.metaData["leaguePercentileSentiment"] = (float)fanService.calculateLeaguePercentile(gameService.progress.club.season_id);
		// Match sentiment is set to 0 because no match is played.
		weekSD.metaData["matchSentiment"] = 0f;
		weekSD.metaData["onFieldSentiment"] = (float)fanService.calculateOnFieldSentiment();
		
		// Closes the week: archives it and prepares the running record for the next week.
		createFinanceHistory(weekSD);
	}
	
	/// wrapper method that goes through each step in calculating costs and revenue
	public void calculateHomeFinances(){
		// Home week: the only case with ticket, catering and merchandise sales and with
		// attendance-based stadium costs.
		Finances weekSD =  getRunningFinances();
		// simple calculations (expenses that dont depend on other calcs)
		weekSD.expenses["PlayerWages"] = gameService.progress.club.squadWage;
		weekSD.expenses["CommunityInitiatives"] = communityService.getInitiativesCost();
		weekSD.expenses["PersonnelWages"] = personnelService.calculatePersonnelWages();
		weekSD.expenses["CEOWage"] = 0;
		weekSD.expenses["TrainingFacilities"] = gameService.progress.club.trainingBudget;
		weekSD.expenses["StadiumUpkeepFixedCost"] = calculateStadiumOperatingCostFixed(true);
		weekSD.expenses["StadiumUpkeepVariableCost"] = calculateStadiumOperatingCostVariable(true); 
		
		weekSD.metaData["weekNumber"] = (float)gameService.progress.club.week;
		weekSD.metaData["matchType"] = 1;
		weekSD.metaData["attendance"] = fanService.calculateAttendance();
		// Example: 8000 attending at a ticket price of 15 gives 120000.
		weekSD.revenue["TicketSales"] = weekSD.metaData["attendance"] * weekSD.metaData["ticketPrice"];
		weekSD.revenue["Sponsorship"] = sponsorshipService.calculateWeeklySponsorShipAmount();
		
		// Calculate catering
		float cateringCosts = 0;
		Club club = gameService.progress.club;
		List<Facility> facilities = new List<Facility>();
		club.stadium.stands.All(stand => {
			facilities.AddRange(stand.facilities);
			return true;
		});
		
		IEnumerable<Facility> cateringFacilities = facilities.Where(x => x.type.Equals("Catering") && x.manager.employee != null);

		cateringFacilities.All(cateringFacilitiesItem => {
			cateringCosts += facilitiesService.calculateCosts("Catering",cateringFacilitiesItem);
			return true;
		});
		// Sales are demand rounded to a whole number and capped at maximum capacity. Example:
		// demand 3400.6 rounds to 3401, capacity 3000 caps it at 3000, and a price of 4 gives
		// 12000.
		weekSD.revenue["Catering"] = Mathf.Min(facilitiesService.getFacilitiesMaxCapacity("Catering"),Mathf.RoundToInt((float)facilitiesService.calculateDemand("Catering"))) * weekSD.metaData["cateringPrice"];
		weekSD.expenses["Catering"] = cateringCosts;
		cateringCosts = 0;
		weekSD.metaData["cateringTotalCapacity"] = facilitiesService.getFacilitiesMaxCapacity("Catering");
		weekSD.metaData["cateringCurrentCapacity"] = facilitiesService.getFacilitiesCurrentCapacity("Catering");
		weekSD.metaData["cateringDemand"] = (float)facilitiesService.calculateDemand("Catering");
		
		// Calculate Merchandise
		float roundedDemand = Mathf.RoundToInt((float)facilitiesService.calculateDemand("Merchandise"));
		float maxCapacity = facilitiesService.getFacilitiesMaxCapacity("Merchandise");
		weekSD.revenue["Merchandise"] = Mathf.Min(maxCapacity, roundedDemand) * weekSD.metaData["merchandisePrice"];
		
		float merchandiseCosts = 0;
		IEnumerable<Facility> merchandiseFacilities = facilities.Where(x => x.type.Equals("Merchandise") && x.manager.employee != null);

		merchandiseFacilities.All(merchandiseFacilitiesItem => {
			merchandiseCosts += facilitiesService.calculateCosts("Merchandise",merchandiseFacilitiesItem);
			return true;
		});
		weekSD.expenses["Merchandise"] = merchandiseCosts;
		
		weekSD.metaData["merchandiseTotalCapacity"] = facilitiesService.getFacilitiesMaxCapacity("Merchandise");
		weekSD.metaData["merchandiseCurrentCapacity"] = facilitiesService.getFacilitiesCurrentCapacity("Merchandise");
		weekSD.metaData["merchandiseDemand"] = (float)facilitiesService.calculateDemand("Merchandise");
		
		// Calc clubroom costs
		IEnumerable<Facility> rentedClubroomFacilities = facilitiesService.getRentedRooms();

		float clubroomCosts = 0;
		rentedClubroomFacilities.All(clubroomFacilitiesItem => {
			clubroomCosts += facilitiesService.calculateCosts("Clubroom",clubroomFacilitiesItem);
			return true;
		});
		weekSD.expenses["Clubrooms"] = clubroomCosts;
		
		float clubroomRevenue = 0;
		int rentalPrice = (int)gameService.progress.club.seasons[gameService.progress.club.season_id].defaultWeekStats.metaData["clubroomPrice"];
		rentedClubroomFacilities.All(clubroomFacilitiesItem => {
			clubroomRevenue += facilitiesService.clubroomGuests[clubroomFacilitiesItem]*rentalPrice;
			return true;
		});

		weekSD.revenue["Clubrooms"] = clubroomRevenue;
		
		// Same net rule as the off-season: every revenue key minus every expense key, with
		// one-offs already settled.
		weekSD.metaData["availableFunds"] += weekSD.revenue.Sum(e => e.Value) - weekSD.expenses.Sum(e => e.Value);
		
		weekSD.metaData["foodPriceSentiment"] = (float)fanService.calculateFoodPriceSentiment(weekSD.metaData["cateringPrice"]); 
		weekSD.metaData["leaguePercentileSentiment"] = (float)fanService.calculateLeaguePercentile(gameService.progress.club.season_id);
		// Unlike the off-season, home and away weeks take match sentiment from fanService.
		weekSD.metaData["matchSentiment"] = (float)fanService.calculateMatchSentiment();
		weekSD.metaData["onFieldSentiment"] = (float)fanService.calculateOnFieldSentiment();
		
		createFinanceHistory(weekSD);
	}

	
	/// wrapper method that goes through each step in calculating costs and revenue
	public void calculateAwayFinances(){
		// Away week: attendance and all catering and merchandise figures are zeroed, so no sales
		// revenue is earned. Staffed facilities still pay fixed costs.
		Finances weekSD =  getRunningFinances();
		weekSD.metaData["weekNumber"] = (float)gameService.progress.club.week;
		weekSD.metaData["matchType"] = 0;
		weekSD.metaData["attendance"] = 0f;
		weekSD.metaData["cateringTotalCapacity"] = 0f;
		weekSD.metaData["cateringCurrentCapacity"] = 0f;
		weekSD.metaData["cateringDemand"] = 0f;
		weekSD.metaData["merchandiseTotalCapacity"] = 0f;
		weekSD.metaData["merchandiseCurrentCapacity"] = 0f;
		weekSD.metaData["merchandiseDemand"] = 0f;
		weekSD.revenue["Sponsorship"] = sponsorshipService.calculateWeeklySponsorShipAmount();
		weekSD.expenses["PlayerWages"] = gameService.progress.club.squadWage;
		weekSD.expenses["TrainingFacilities"] = gameService.progress.club.trainingBudget;
		weekSD.expenses["PersonnelWages"] = personnelService.calculatePersonnelWages();
		weekSD.expenses["CEOWage"] = 0;
		weekSD.expenses["StadiumUpkeepFixedCost"] = calculateStadiumOperatingCostFixed(false);
		weekSD.expenses["StadiumUpkeepVariableCost"] = calculateStadiumOperatingCostVariable(false); 
		weekSD.expenses["CommunityInitiatives"] = communityService.getInitiativesCost();
		
		// Attendance was set to 0 above, so ticket revenue is always 0 here.
		weekSD.revenue["TicketSales"] = weekSD.metaData["attendance"] * weekSD.metaData["ticketPrice"];
		weekSD.revenue["Catering"] = 0;
		weekSD.revenue["Merchandise"] = 0;
		
		// calc costs for catering
		
		Club club = gameService.progress.club;
		List<Facility> facilities = new List<Facility>();
		club.stadium.stands.All(stand => {
			facilities.AddRange(stand.facilities);
			return true;
		});
		
		float cateringFixedCosts = 0;
		IEnumerable<Facility> cateringFacilities = facilities.Where(x => x.type.Equals("Catering") && x.manager.employee != null);
		cateringFacilities.All(cateringFacilitiesItem => {
			cateringFixedCosts += facilitiesService.calculateFixedCosts("Catering",cateringFacilitiesItem);
			return true;
		});
		weekSD.expenses["Catering"] = cateringFixedCosts;
		
		//Calculate Merchandise
		float merchandiseFixedCosts = 0;
		IEnumerable<Facility> merchandiseFacilities = facilities.Where(x => x.type.Equals("Merchandise") && x.manager.employee != null);
		merchandiseFacilities.All(merchandiseFacilitiesItem => {
			merchandiseFixedCosts += facilitiesService.calculateFixedCosts("Merchandise",merchandiseFacilitiesItem);
			return true;
		});
		weekSD.expenses["Merchandise"] = merchandiseFixedCosts;
		IEnumerable<Facility> rentedClubroomFacilities = facilitiesService.getRentedRooms();
		float clubroomCosts = 0;
		rentedClubroomFacilities.All(clubroomFacilitiesItem => {
			clubroomCosts += facilitiesService.calculateCosts("Clubroom",clubroomFacilitiesItem);
			return true;
		});
		weekSD.expenses["Clubrooms"] = clubroomCosts;
		
		float clubroomRevenue = 0;
		int rentalPrice = (int)gameService.progress.club.seasons[gameService.progress.club.season_id].defaultWeekStats.metaData["clubroomPrice"];
		rentedClubroomFacilities.All(clubroomFacilitiesItem => {
			clubroomRevenue += facilitiesService.clubroomGuests[clubroomFacilitiesItem]*rentalPrice;
			return true;
		});
		weekSD.revenue["Clubrooms"] = clubroomRevenue;
		// Same net rule as the other two weekly calculators.
		weekSD.metaData["availableFunds"] += weekSD.revenue.Sum(e => e.Value) - weekSD.expenses.Sum(e => e.Value);
		weekSD.metaData["foodPriceSentiment"] = (float)fanService.calculateFoodPriceSentiment(weekSD.metaData["cateringPrice"]); 
		weekSD.metaData["leaguePercentileSentiment"] = (float)fanService.calculateLeaguePercentile(gameService.progress.club.season_id);
		weekSD.metaData["matchSentiment"] = (float)fanService.calculateMatchSentiment();
		weekSD.metaData["onFieldSentiment"] = (float)fanService.calculateOnFieldSentiment();
		
		createFinanceHistory(weekSD);
	}
	
	/// <summary>
	/// Calculates the stadium operating cost.
	/// </summary>
	/// <returns>The stadium operating cost.</returns>
	/// <param name="homeMatch">If set to <c>true</c> home match.</param>
	private float calculateStadiumOperatingCostVariable(bool homeMatch)
	{
		int capacity = facilitiesService.getStadiumCapacity();		
		
		// Per-stand values are gathered into lists and averaged below. Of them, only
		// unavoidableVariableCostPortion and costPerMember enter this method's result.
		List<float> unavoidableVariableCostPortionItemisedPerStand = new List<float>();
		List<float> unavoidableFixedCostPortionItemisedPerStand = new List<float>();
		List<float> homeFixedCostModifierItemisedPerStand = new List<float>();
		List<float> awayFixedCostModifierItemisedPerStand = new List<float>();
		List<float> costPerMemberItemisedPerStand = new List<float>();
		List<float> skillSum = new List<float>();
		// For each stand, each position that affects stadium costs is looked up. Its skill is the
		// employee's base skill plus training gained in that department, times the position's
		// modifier. A vacant position adds 0.
		gameService.progress.club.stadium.stands.All(stand => {
			stand.levelData.positionsAffectingStadiumCosts.All(positionMod => {
				EmployeeCV employee = personnelService.searchForEmployeeInDepartments(positionMod.department, positionMod.title);
				float skillLevel = 0;
				if (employee != null) {
					skillLevel = employee.skillLevel + employee.training.Where(x => x.department == positionMod.department).Sum(x => x.addedSkill);
				}

				skillLevel *= positionMod.modifier;
				skillSum.Add(skillLevel);
				return true;
			});
			unavoidableVariableCostPortionItemisedPerStand.Add(stand.levelData.unavoidableVariableCostPortion);
			unavoidableFixedCostPortionItemisedPerStand.Add(stand.levelData.unavoidableFixedCostPortion);
			homeFixedCostModifierItemisedPerStand.Add(stand.levelData.homeFixedCostModifier);
			awayFixedCostModifierItemisedPerStand.Add(stand.levelData.awayFixedCostModifier);
			costPerMemberItemisedPerStand.Add(stand.levelData.costPerMember);
			return true;
		});
		
		// The weighted skill is divided by the number of stands, not positions. Three stands with
		// skills 30, 45 and 0 give 75 / 3 = 25. With no stands, Average below throws
		// InvalidOperationException.
		float skillSumFinal = skillSum.Sum()/gameService.progress.club.stadium.stands.Count;

		float unavoidableVariableCostPortion = unavoidableVariableCostPortionItemisedPerStand.Average();
		float unavoidableFixedCostPortion = unavoidableFixedCostPortionItemisedPerStand.Average();
		float homeFixedCostModifier = homeFixedCostModifierItemisedPerStand.Average();
		float awayFixedCostModifier = awayFixedCostModifierItemisedPerStand.Average();
		float costPerMember = costPerMemberItemisedPerStand.Average();

		// Staff skill lowers cost relative to a threshold of 75 × (league_id + 1). Skill 25 at
		// league_id 0 gives 1 − 25/75 ≈ 0.667. At league_id 2 it gives 1 − 25/225 ≈ 0.889. Skill
		// at or above the threshold gives 0.
		float improvementEffect = Mathf.Max(0f, 1f - skillSumFinal / (75f * (gameService.progress.club.seasons[gameService.progress.club.season_id].league_id + 1)));
		// Splits costPerMember into a part staff cannot reduce and a part scaled by
		// improvementEffect. With cost 2, portion 0.4 and effect 0.667, the result is 0.8 + 1.2 ×
		// 0.667 ≈ 1.6 per attendee.
		float scaledPerCapitaCost = unavoidableVariableCostPortion * costPerMember;
		float scaledFixedCost = (1 - unavoidableVariableCostPortion) * costPerMember;
		
		float scaledPerCapitaCostImprove = (scaledFixedCost * improvementEffect + scaledPerCapitaCost);
		float stadiumOperatingCosts = 0;
		// Only a home match has a crowd to pay for. At 1.6 per head and 8000 attending the cost is
		// 12800, and any away or off-season week costs 0.
		if(homeMatch){
			float attendance =  fanService.calculateAttendance();
			stadiumOperatingCosts = (scaledPerCapitaCostImprove * attendance);
			  
		} else{
			stadiumOperatingCosts = (scaledPerCapitaCostImprove * 0);  
		}
		return stadiumOperatingCosts;
	}
	
	/// <summary>
	/// Plain average of costPerMember across stands, without staff effects. It throws if there are
	/// no stands.
	/// </summary>
	public float getStadiumCostPerCrowdMember(){
		
		List<float> costPerMemberItemisedPerStand = new List<float>();
		gameService.progress.club.stadium.stands.All(stand => {
			costPerMemberItemisedPerStand.Add(stand.levelData.costPerMember);
			return true;
		});
		return costPerMemberItemisedPerStand.Average();
	}
	
	/// <summary>
	/// Calculates the stadium operating cost.
	/// </summary>
	/// <returns>The stadium operating cost.</returns>
	/// <param name="homeMatch">If set to <c>true</c> home match.</param>
	public float calculateStadiumOperatingCostFixed(bool homeMatch)
	{
		// Same staff-skill collection as the variable cost, but the result scales with stadium
		// capacity instead of attendance.
		int capacity = facilitiesService.getStadiumCapacity();		
		
		List<float> unavoidableVariableCostPortionItemisedPerStand = new List<float>();
		List<float> unavoidableFixedCostPortionItemisedPerStand = new List<float>();
		List<float> homeFixedCostModifierItemisedPerStand = new List<float>();
		List<float> awayFixedCostModifierItemisedPerStand = new List<float>();
		List<float> costPerMemberItemisedPerStand = new List<float>();
		List<float> skillSum = new List<float>();
		gameService.progress.club.stadium.stands.All(stand => {
			stand.levelData.positionsAffectingStadiumCosts.All(positionMod => {
				EmployeeCV employee = personnelService.searchForEmployeeInDepartments(positionMod.department, positionMod.title);
				float skillLevel = 0;
				if (employee != null) {
					skillLevel = employee.skillLevel + employee.training.Where(x => x.department == positionMod.department).Sum(x => x.addedSkill);
				}
				
				skillLevel *= positionMod.modifier;
				skillSum.Add(skillLevel);
				return true;
			});
			unavoidableVariableCostPortionItemisedPerStand.Add(stand.levelData.unavoidableVariableCostPortion);
			unavoidableFixedCostPortionItemisedPerStand.Add(stand.levelData.unavoidableFixedCostPortion);
			homeFixedCostModifierItemisedPerStand.Add(stand.levelData.homeFixedCostModifier);
			awayFixedCostModifierItemisedPerStand.Add(stand.levelData.awayFixedCostModifier);
			costPerMemberItemisedPerStand.Add(stand.levelData.costPerMember);
			return true;
		});

		float skillSumFinal = skillSum.Sum()/gameService.progress.club.stadium.stands.Count;
		float unavoidableVariableCostPortion = unavoidableVariableCostPortionItemisedPerStand.Average();
		float unavoidableFixedCostPortion = unavoidableFixedCostPortionItemisedPerStand.Average();
		float homeFixedCostModifier = homeFixedCostModifierItemisedPerStand.Average();
		float awayFixedCostModifier = awayFixedCostModifierItemisedPerStand.Average();
		float costPerMember = costPerMemberItemisedPerStand.Average();

		float improvementEffect = Mathf.Max(0f, 1f - skillSumFinal / (75f * (gameService.progress.club.seasons[gameService.progress.club.season_id].league_id + 1)));
		
		
		// Example: capacity 10000 and a home modifier of 0.5 give 5000. With an unavoidable
		// portion of 0.3, 1500 is fixed and 3500 × 0.667 ≈ 2333 is reducible, about 3833 in total.
		float fixedCost = capacity * (homeMatch ? homeFixedCostModifier : awayFixedCostModifier);
		float scaledPerCapitaCost = (1 - unavoidableFixedCostPortion) * fixedCost;
		float scaledFixedCost = unavoidableFixedCostPortion * fixedCost;
		float stadiumOperatingCosts = scaledPerCapitaCost * improvementEffect + scaledFixedCost;
		  
		return stadiumOperatingCosts;
	}
	
	/// <summary>
	/// Resets any NaN or infinite values in the running finances to zero
	/// </summary>
	public void sanitiseFinances(){
		// Replaces NaN or infinite entries with 0 in all five dictionaries of the running record.
		// Copying the keys first lets each loop write through the indexer without enumerating the
		// dictionary it changes.
		Finances weekSD =  getRunningFinances();
		List<string> keyList = new List<string>(weekSD.metaData.Keys);
		foreach(string item in keyList){
			if(float.IsNaN(weekSD.metaData[item]) || float.IsInfinity(weekSD.metaData[item])){
				weekSD.metaData[item] = 0;	
			}
		}
		keyList = new List<string>(weekSD.oneOffRevenue.Keys);
		
		// need to sanitise intermediary revenue and expenses.
		foreach(string item in keyList){
			if(float.IsNaN(weekSD.oneOffRevenue[item]) || float.IsInfinity(weekSD.oneOffRevenue[item])){
				weekSD.oneOffRevenue[item] = 0;	
			}
		}
		
		keyList = new List<string>(weekSD.oneOffExpenses.Keys);
		foreach(string item in keyList){
			if(float.IsNaN(weekSD.oneOffExpenses[item]) || float.IsInfinity(weekSD.oneOffExpenses[item])){
				weekSD.oneOffExpenses[item] = 0;	
			}
		}
		
		keyList = new List<string>(weekSD.revenue.Keys);
		foreach(string item in keyList){
			if(float.IsNaN(weekSD.revenue[item]) || float.IsInfinity(weekSD.revenue[item])){
				weekSD.revenue[item] = 0;	
			}
		}
		
		keyList = new List<string>(weekSD.expenses.Keys);
		foreach(string item in keyList){
			if(float.IsNaN(weekSD.expenses[item]) || float.IsInfinity(weekSD.expenses[item])){
				weekSD.expenses[item] = 0;	
			}
		}
	}
	
	/// <summary>
	/// Given all past payments calculate the current loan balance
	/// </summary>
	/// <returns>The loan balance.</returns>
	private float calculateLoanBalance(){
		Finances weekSD =  getRunningFinances();
		//if you dont pay the minimum repayment you cannot get debt
		if(weekSD.metaData["loanTerm"] == -1) return weekSD.metaData["debt"];
		// Present value of the remaining repayments over loanTerm − 1 weeks at weekly rate
		// rate/52. With repayment 200, rate 0.052 and a term of 51.3, debt 10000 falls to about
		// 9810. A term of 0 gives exponent +1 and a result of −200, which is clamped to 0.
		float loanBalance = weekSD.metaData["loanRepayment"] * (float)((1d - Math.Pow(1d + weekSD.metaData["loanInterestRate"]/52d, -(weekSD.metaData["loanTerm"] - 1))) / (weekSD.metaData["loanInterestRate"]/52d));
		return loanBalance <= 0 ? 0 : loanBalance;
	}
	
	/// <summary>
	/// From current repayment term and debt, calculates outstanding length of time of repayment term in weeks.
	/// </summary>
	public float calculateLoanTerm(float debt, float interestRate, float repaymentValue){
		// No debt means no term. A zero repayment never clears the debt, so it yields the -1
		// marker.
		if(debt <= 0)
			return 0;
		
		if (repaymentValue == 0){
			return -1;
		}
		
		// Weekly interest as a fraction of the repayment: 10000 × 0.052 / 52 / 200 = 0.05.
		float repaymentTerm = debt * interestRate/52f/repaymentValue;
		
		// A ratio of 1 or more means the repayment does not cover the weekly interest, and a
		// negative ratio has no valid term. Both return -1.
		if (repaymentTerm < 0 || repaymentTerm >= 1) {
			return -1;	
		}
		
		
			
		// Solves the annuity equation for weeks. The log of a value below 1 is negative, so
		// Mathf.Abs turns −51.3 into 51.3.
		float termPeriod = Mathf.Log(1f - repaymentTerm, 1f + interestRate / 52f);
		
		return Mathf.Abs(termPeriod);
	}
	
	/// <summary>
	/// check as to whether subtracting a single price value would take the club into negative funds
	/// </summary>
	public bool isAbleToPurchase(float price){
		Finances weekSD =  getRunningFinances();
		// Funds may reach exactly 0: with 500 available, a price of 500 is allowed.
		return weekSD.metaData["availableFunds"] - price >= 0;
	}
	
	public bool isAbleToPurchaseFromPersonalAccount(float price){
		// Same test, but against the player's personal bank balance instead of club funds.
		return gameService.progress.player.bankBalance - price >= 0;
	}
	
	public void modifyOnFieldSentimentM(KeyValuePair<string, float> item){
		modifyOnFieldSentiment(item.Key, item.Value);
	}
	
	private void modifyOnFieldSentimentFromMessage(float value){
		modifyOnFieldSentiment(string.Empty, value);
	}
	
	public void modifyOnFieldSentiment(string key, float value){

		// The change goes to the most recently archived week if there is one, otherwise to the
		// running record. The key argument is not used.
		Finances weekSDPreviousWeek =  gameService.progress.club.seasons[gameService.progress.club.season_id].weekStats.LastOrDefault();
		Finances weekSD =  getRunningFinances();
		if(weekSDPreviousWeek != null){
			weekSDPreviousWeek.metaData["onFieldSentiment"] += value;
		} else {
			weekSD.metaData["onFieldSentiment"] += value;
		}
	}
	
	public void oneOffPurchaseFromMessage(float price){
		// Message-driven purchases without a label are filed under "Miscellaneous".
		oneOffPurchase("Miscellaneous", price);
	}
	
	public void oneOffPurchaseM(KeyValuePair<string, float> item){
		oneOffPurchase(item.Key, item.Value);
	}
	
	public void oneOffIncomeFromMessage(float price){
		oneOffIncome("Miscellaneous", price);
	}

	/// <summary>
	/// Overwrites rather than adds. The key stays in expenses, and in every later week's net, until
	/// it is set again.
	/// </summary>
	public void runningExpense(string itemDescription, float price){
		Finances weekSD =  getRunningFinances();
		weekSD.expenses[itemDescription] = price;
	}
	
	/// <summary>
	/// A refused purchase returns false and changes nothing. An accepted one lowers funds at once
	/// and adds to a per-label total, so purchases of 100 and 50 under one label record 150.
	/// </summary>
	public bool oneOffPurchase(string itemDescription, float price){	
		if (isAbleToPurchase(price)){
			Finances weekSD =  getRunningFinances();
			weekSD.metaData["availableFunds"] -= price;
			if (weekSD.oneOffExpenses.ContainsKey(itemDescription))
				weekSD.oneOffExpenses[itemDescription] += price;
			else
				weekSD.oneOffExpenses[itemDescription] = price;
			return true;
		}
		return false;
	}
	
	public void oneOffIncomeM(KeyValuePair<string, float> item){
		oneOffIncome(item.Key, item.Value);
	}
	
	/// <summary>
	/// oneOffIncome used when the club receives money not due to normal revenue streams (e.g. stadium sales)
	/// </summary>
	public bool oneOffIncome(string itemDescription, float price){
		// Income is never refused. Funds rise at once and the amount adds to a per-label total, as
		// with purchases.
		Finances weekSD =  getRunningFinances();
		weekSD.metaData["availableFunds"] += price;
		if (weekSD.oneOffRevenue.ContainsKey(itemDescription))
			weekSD.oneOffRevenue[itemDescription] += price;
		else
			weekSD.oneOffRevenue[itemDescription] = price;
		return true;
	}
	
	/// <summary>
	/// Takes inputted week stat information, calculates metadata (week total), adds week to finance history for saving, 
	/// finishes with a default week template to be used for next week.
	/// </summary>
	private void createFinanceHistory(Finances weekSD){
		// Cleans the running record first, which is the same object as weekSD for every caller, so
		// the loan and profit figures below never start from NaN or infinity.
		sanitiseFinances();
		// add actual club skill level to weekSD for quick access when getting quick finance data
		Team team = gameService.progress.club.seasons[gameService.progress.club.season_id].leagueData.teamData[gameService.progress.club.team_id];
		weekSD.metaData["teamSkill"] = team.weight;
		// The term is recomputed from the current debt before the repayment is capped below.
		weekSD.metaData["loanTerm"] = calculateLoanTerm(weekSD.metaData["debt"], weekSD.metaData["loanInterestRate"], weekSD.metaData["loanRepayment"]);
		//if the debt will be paid in one week, only pay the debt amount.
		weekSD.metaData["loanRepayment"] = Mathf.Min(weekSD.metaData["loanRepayment"], weekSD.metaData["debt"]);
		weekSD.expenses["LoanRepayment"] = weekSD.metaData["loanRepayment"];
		// The new debt comes from calculateLoanBalance, which reads the loanTerm and capped
		// loanRepayment just stored.
		weekSD.metaData["debt"] = calculateLoanBalance();
		// Profit includes one-off entries and the LoanRepayment just set, and is floored at 0.
		// Revenue 5200 against expenses 6000 records 0, not −800.
		weekSD.metaData["Profit"] = Mathf.Max(0, weekSD.revenue.Sum(e => e.Value) + weekSD.oneOffRevenue.Sum(e => e.Value) - (weekSD.expenses.Sum(e => e.Value) + weekSD.oneOffExpenses.Sum(e => e.Value)));
		
		// The archived entry is the object returned by ObjectCopier.Clone, not weekSD, which stays
		// as next week's running record.
		Finances currentWeek = (Finances) ObjectCopier.Clone(weekSD);
		gameService.progress.club.seasons[gameService.progress.club.season_id].weekStats.Add(currentWeek);
		// One-offs are cleared only after archiving, so they appear in this week's history but not
		// in next week's totals.
		weekSD.oneOffExpenses = new Dictionary<string, float>(); // don't carry one off's across weeks
		weekSD.oneOffRevenue = new Dictionary<string, float>(); // don't carry one off's across weeks
		updateWeekBankBalance();
	}
	
	public void updateWeekBankBalance() 
	{
		//weekly cost of personal wage
		runningExpense("PersonalWage", (gameService.progress.player.annualSalary / 52));
		gameService.progress.player.bankBalance += (gameService.progress.player.annualSalary / 52) - playerService.calculateWeeklyPropertyMaintenanceAmount();
		
		// create future event for a CEO strike when the personal balance goes negative.
		if(gameService.progress.player.bankBalance < 0) {
			// While the personal balance stays negative, a CEO strike future event is added each
			// week this runs.
			futureEventsService.addFutureValueEvent("registerCEOStrike",0,11f);
		}
	}

	//only called once per season, paid after contract ends
	public void updateSeasonBankBalance() 
	{
		// Adds 20 percent of annual salary, so 60000 adds 12000.
		gameService.progress.player.bankBalance += (gameService.progress.player.annualSalary/100) * 20 ;
	}

	public void addBonusSalaryWin(string leagueWin)
	{
		// canBeWon is a copy, so matching criteria can be removed from it while the original list
		// is enumerated.
		BonusSalaryCondition bonusCondition = playerService.bonusSalaryList.Find(x => x.condition.Equals("win"));
		List <BonusSalary> canBeWon = new List<BonusSalary>(bonusCondition.bonusSalaryCriteria);
		//only allow the bonus to claim once for each league
		bonusCondition.bonusSalaryCriteria.All(couldBeWon => {
			gameService.progress.player.trackRecord.All(previouslyWon => {
				if(couldBeWon.league.Equals(previouslyWon)) {
					// Any league already in the player's track record is dropped, so each league's
					// win bonus can be claimed only once.
					canBeWon.Remove(couldBeWon);
				}
				return true;
			});
			return true;
		});
		
		BonusSalary bonus = canBeWon.Find(x => x.league.Equals(leagueWin));
		
		//if they have won something they have already claimed for, the bonus is not claimed again
		if(bonus == null) {
			return;
		}
		
		// Bonuses build up in bonusSalary. annualSalary is then rebuilt as base plus bonus and
		// feeds the weekly wage in updateWeekBankBalance.
		gameService.progress.player.bonusSalary += bonus.bonusAmount;
		//add the bonusSalary to the current to get annual salary to be counted into, monies input.
		gameService.progress.player.annualSalary = gameService.progress.player.bonusSalary + gameService.progress.player.baseSalary;
	}
	
	public void addBonusSalaryPlays(string leaguePlays)
	{
		BonusSalaryCondition bonusCondition = playerService.bonusSalaryList.Find(x => x.condition.Equals("plays"));
		// Unlike the win bonus, the track record is not checked, so each call adds the plays bonus
		// again.
		BonusSalary bonus = bonusCondition.bonusSalaryCriteria.Find(x => x.league.Equals(leaguePlays));

		gameService.progress.player.bonusSalary += bonus.bonusAmount;
		//add the bonusSalary to the current to get annual salary to be counted into, monies input.
		gameService.progress.player.annualSalary = gameService.progress.player.bonusSalary + gameService.progress.player.baseSalary;
	}
	
	public void removeBonusSalaryPlays(string leaguePlayed)
	{
		BonusSalaryCondition bonusCondition = playerService.bonusSalaryList.Find(x => x.condition.Equals("plays"));
		BonusSalary bonus = bonusCondition.bonusSalaryCriteria.Find(x => x.league.Equals(leaguePlayed));		
		
		// Subtracts the same amount addBonusSalaryPlays added, so a matching add and remove
		// restore bonusSalary.
		gameService.progress.player.bonusSalary -= bonus.bonusAmount;

		gameService.progress.player.annualSalary = gameService.progress.player.bonusSalary + gameService.progress.player.baseSalary;
	}
	
	public void setClubroomPriceForCurrentWeek(float price){
		// Price setters write to the running record. The next weekly calculation reads them, and
		// the clubroom price is truncated to an int there.
		gameService.progress.club.seasons[gameService.progress.club.season_id].defaultWeekStats.metaData["clubroomPrice"] = price;
	}
	
	public void setMerchandiseItemPriceForCurrentWeek(float price){
		// merchandisePrice multiplies capped merchandise sales in home weeks only.
		gameService.progress.club.seasons[gameService.progress.club.season_id].defaultWeekStats.metaData["merchandisePrice"] = price;
	}
	
	public void setPriceForCurrentWeek(float price){
		// ticketPrice multiplies attendance in home weeks and the zero attendance of away weeks.
		gameService.progress.club.seasons[gameService.progress.club.season_id].defaultWeekStats.metaData["ticketPrice"] = price;
	}
	
	public void setFoodPriceForCurrentWeek(float price){
		// cateringPrice sets catering revenue and is also passed to calculateFoodPriceSentiment in
		// every kind of week.
		gameService.progress.club.seasons[gameService.progress.club.season_id].defaultWeekStats.metaData["cateringPrice"] = price;
	}
}
