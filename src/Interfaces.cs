/*
 * Declares the contracts that the game's services are built from. Most of them extend IService, so
 * a single base type covers ads, community, facilities, fans, finance, fixtures, future events,
 * sign-in, saving, leagues, matches, messages, navigation, personnel, player, sponsorship, squad,
 * static data and transfers. Services pass model types such as Fixture, Facility, EmployeeCV and
 * SponsorshipItem to one another. Shared state is exposed as get/set properties that any holder
 * can replace. IController, ITestResult and the two WMG interfaces stand apart from IService.
 */
using System.Collections.Generic;

/// <summary>
/// Service whose only member is a parameterless show that returns nothing, so callers get no result
/// back from it.
/// </summary>
public interface IADService : IService {

	void show();

}

/// <summary>
/// Community contract: concerns map to headlines and effects, initiatives are bought through
/// requestInitiativePurchase, which reports success as a bool, and counts are queried per concern.
/// </summary>
public interface ICommunityService : IService {

	Headline getHeadline(CommunityConcern concern);
	float getInitiativesCost();
	/// <summary>
	/// Settable list of effect ranges; because it has a setter, any holder can swap the whole list,
	/// so a reference kept earlier may go stale.
	/// </summary>
	List<EffectRange> effectOfInitiativePointsOnFans { get; set; }
	void createCommunityPosition(string roleName);
	void initiativeEffects(CommunityConcern concern);
	bool hasCommunityManager();
	bool requestInitiativePurchase(Initiative initiative);
	List<Initiative> getInitiatives();
	/// <summary>
	/// The concern is a string here, while getHeadline and initiativeEffects take a
	/// CommunityConcern, so callers must convert between the two.
	/// </summary>
	int numberOfInitiatives(string concern);
	bool unstaffedInitiatives();
	List<Initiative> managedInitiatives();
	bool hasCommunityManagerFilled();
	void noInitiativeSpacesLeft();
}

/// <summary>
/// Controller contract that does not extend IService; its three setup methods take no arguments and
/// return nothing, so this interface fixes no order among them.
/// </summary>
public interface IController {

	void setTitle();
	void initialiseServices();
	void initialisePrivateVariables();

}

/// <summary>
/// Facilities and stadium contract; several methods pick a category by a string type, while stand
/// calls use the StandType enum.
/// </summary>
public interface IFacilitiesService : IService {

	/// <summary>
	/// A shared, settable selection of one stand that any caller holding the service can read or
	/// replace.
	/// </summary>
	Stand activeStand { get; set; }
	List<Stand> initialiseFromStatic();
	/// <summary>
	/// Two overloads: this one filters by a type string, and the next returns facilities without a
	/// filter.
	/// </summary>
	List<Facility> getFacilitiesFromStatic(string type);
	List<Facility> getFacilitiesFromStatic();
	Stadium initialiseStadium();
	/// <summary>
	/// Takes the current level from the caller instead of reading it, so the value passed must be
	/// the stand's present level for the lookup to match.
	/// </summary>
	StadiumUpgradeData getStandNextLevelData(StandType type, int currentLevel);
	void upgradeStand(StandType type);
	float getFacilitiesMaxCapacity(string type);
	float calculateManagerSkillAverage(string type);
	/// <summary>
	/// Returns a double, while the capacity and cost calculations around it return float.
	/// </summary>
	double calculateDemand(string type);
	float calculateCosts(string type, Facility facility);
	float calculateFixedCosts(string type, Facility facility);
	bool requestFacilityPurchase(Facility facility, StandType type);
	float getFacilitiesCurrentCapacity(string type);
	List<Facility> getRentedRooms();
	/// <summary>
	/// Maps each Facility to an int; as a Dictionary keyed by Facility, lookups rely on how
	/// Facility implements equality and hashing.
	/// </summary>
	Dictionary<Facility, int> clubroomGuests { get; set; }
	int getStadiumCapacity();
	/// <summary>
	/// Upgrade data grouped by StandType, each key holding a list; getUpgradeDataFromStatic returns
	/// the same list type for one stand.
	/// </summary>
	Dictionary<StandType, List<StadiumUpgradeData>> standUpgradeData { get; set; }
	List<StadiumUpgradeData> getUpgradeDataFromStatic(StandType type);

}

/// <summary>
/// Fan contract: attendance and crowd limits are ints and sentiments are mostly doubles, except
/// calculateTicketSentiment, which returns an int.
/// </summary>
public interface IFanService : IService {

	int calculateAttendance();
	double calculateFanExperienceSentiment(float foodPrice);
	List<FanBase> getFanBaseStaticData();
	int calculateMaximumCrowd();
	double calculateOnFieldSentiment();
	int calculateTicketSentiment();
	double calculateMatchSentiment();
	double calculateFoodPriceSentiment(float foodPrice);
	/// <summary>
	/// Takes a season id, so the percentile is computed for one season at a time.
	/// </summary>
	double calculateLeaguePercentile(int season_id);
	double getOrCalculateFanExperienceSentiment(float foodPrice);
	double getPreviousSentiment(string element);
	string getFanSentimentColor();
	/// <summary>
	/// Nested sorted tables: an outer int key maps to an inner int-to-int table, and
	/// SortedDictionary keeps both in ascending key order.
	/// </summary>
	SortedDictionary<int, SortedDictionary<int, int>> fanBaseSizeChangesTable { get; set; }
	int getFanbaseSize();

}

/// <summary>
/// Finance contract covering home, away and off-season finances, weekly price setting, purchases
/// and income, and state values exposed as settable ints.
/// </summary>
public interface IFinanceService : IService {

	Finances initialiseFinances();
	void calculateHomeFinances();
	void calculateAwayFinances();
	void calculateOffSeasonFinances();
	void updateWeekBankBalance();
	void updateSeasonBankBalance();
	void addBonusSalaryPlays(string leaguePlays);
	void removeBonusSalaryPlays(string leaguePlayed);
	void addBonusSalaryWin(string leagueWin);
	void modifyOnFieldSentiment(string key, float value);
	void setPriceForCurrentWeek(float price);
	void setFoodPriceForCurrentWeek(float price);
	void setMerchandiseItemPriceForCurrentWeek(float price);
	void setClubroomPriceForCurrentWeek(float price);
	int getPercentStadiumUtilisation();
	/// <summary>
	/// Two bool checks on a price; the second is made against the personal account.
	/// </summary>
	bool isAbleToPurchase(float price);
	bool isAbleToPurchaseFromPersonalAccount(float price);
	/// <summary>
	/// Purchase and income each come in three forms: a described call that returns a bool, a
	/// FromMessage call taking only a price, and an M call taking a description-price pair; only
	/// the first reports an outcome.
	/// </summary>
	bool oneOffPurchase(string itemDescription, float price);
	void oneOffPurchaseFromMessage(float price);
	void oneOffPurchaseM(KeyValuePair<string, float> item);
	bool oneOffIncome(string itemDescription, float price);
	void oneOffIncomeFromMessage(float price);
	void oneOffIncomeM(KeyValuePair<string, float> item);
	/// <summary>
	/// Derives a loan term as a float from debt, interest rate and repayment value, all passed as
	/// floats.
	/// </summary>
	float calculateLoanTerm(float debt, float interestRate, float repaymentValue);
	/// <summary>
	/// The four state values are plain settable ints, so nothing in this contract limits their
	/// range.
	/// </summary>
	int availableFundsState { get; set; }
	int debtState { get; set; }
	int coreExpensesState { get; set; }
	int coreRevenueState { get; set; }
	bool matchresultAnimationShouldPlay { get; set; }
	/// <summary>
	/// String-keyed float settings; reading a missing key through a Dictionary indexer throws
	/// KeyNotFoundException.
	/// </summary>
	Dictionary<string, float> valueSettings { get; set; }
	float calculateStadiumOperatingCostFixed(bool homeMatch);
	float getStadiumCostPerCrowdMember();

}

/// <summary>
/// Fixtures and season contract; several checks take a week number together with a fixture list, so
/// callers must pass the list that week belongs to.
/// </summary>
public interface IFixturesService : IService {
	SeasonSummaryDetails seasonSummaryDetails { get; }
	List<Fixture> createFixtures(int yearStart);
	void generateMatchesForFixtureList(List<Fixture> fixtureList);
	List<Team> getTeamList();
	/// <summary>
	/// Maps a float result onto an int using a bounds array that the caller supplies on each call.
	/// </summary>
	int boundsMapping(float result, float[] bounds);
	Season addNextSeason();
	bool isEndofSeason();
	bool isTransitioningToOffSeason(int weekNumber, List<Fixture> fixtureList);
	bool isFixtureHome(Fixture fixture);
	bool isInOffSeason(int weekNumber, List<Fixture> fixtureList);
	Fixture getOurClubFixtureForCurrentWeek();
	bool isEndOfOffSeason(int weekNumber);
	int getYearLengthInWeeks();
}
/// <summary>
/// Schedules named events a number of weeks ahead through four add variants, carrying nothing, a
/// string, a float or an int id; checkAndActionEvents takes no arguments.
/// </summary>
public interface IFutureEventsService : IService {

	void checkAndActionEvents();
	void addFutureEvent(string incidentName, int weeksNumber);

	void addFutureStringEvent(string incidentName, int weeksNumber, string value);

	void addFutureValueEvent(string incidentName, int weeksNumber, float value);

	void addFutureIdEvent(string incidentName, int weeksNumber, int id);

}



/// <summary>
/// Sign-in contract: authenticate takes success and error callbacks, and isAuthenticated is
/// settable by any caller.
/// </summary>
public interface IGPGSService : IService {

	bool isAuthenticated { get; set; }
	/// <summary>
	/// Neither callback receives arguments, so no error detail reaches onError through this call.
	/// </summary>
	void authenticate (DeferredPlayerActionHandler onSuccess, DeferredPlayerActionHandler onError);

}

/// <summary>
/// Save-game contract around a shared, settable GameProgress; SaveGame takes the progress as an
/// argument instead of reading the property.
/// </summary>
public interface IGameService : IService {

	GameProgress progress { get; set; }
	void createNewGame(string firstName, string lastName, string clubName, string imageFileName);
	bool hasLastSavedGame();
	void SaveGame(GameProgress progress);
	void restartGame();
	void gameOver();
	void deleteSavedGame();
}

public interface ILeagueService : IService {

	/// <summary>
	/// Builds league stats from the fixture list passed in.
	/// </summary>
	List<LeagueStats> getLeagueInfoForPeriod(List<Fixture> fixtures);

	int getNextLeagueId();

}


/// <summary>
/// Loads leagues from static data and keeps them in a settable leagueData list.
/// </summary>
public interface ILeaguesService : IService {

	List<League> initialiseFromStatic();

	List<League> leagueData { get; set; }

}

/// <summary>
/// Match contract; mini-game items are kept for each side in two nested tables, keyed first by an
/// int and then by MatchEventType.
/// </summary>
public interface IMatchService : IService {

	void createMatchGamePlayForFixture(Fixture fixture);
	/// <summary>
	/// Home and away tables have the same shape, so code that fills one can fill the other the same
	/// way.
	/// </summary>
	Dictionary<int, Dictionary<MatchEventType, MiniGameTapItem>> miniGameItemsHome { get; set; }
	Dictionary<int, Dictionary<MatchEventType, MiniGameTapItem>> miniGameItemsAway { get; set; }

}


/// <summary>
/// Message queue contract: getMessage and peekMessage both return a Message, getMessageCount gives
/// the count, and activeMessage is a settable current message.
/// </summary>
public interface IMessagesService : IService {

	List<EducationalMessage> educationalMessages { get; }

	void sendMessage(Message message);

	/// <summary>
	/// Each event is a key-value pair whose key is itself a string-float pair and whose value is
	/// another float.
	/// </summary>
	void checkEventsAndAction(List<KeyValuePair<KeyValuePair<string, float>, float>> events);

	Message getMessage();

	Message peekMessage();

	int getMessageCount();

	Message activeMessage { get;set;}

	void checkForHighPriorityMessages();
}

/// <summary>
/// Navigation and tutorial contract: scene routing, display flags for the navigation bar,
/// locked-component tables and tutorial state with its own event.
/// </summary>
public interface INavigationService : IService {

	/// <summary>
	/// Raised with no arguments; a handler added with += stays referenced by the service until it
	/// is removed with -=.
	/// </summary>
	event TutorialContinueHandler tutorialContinue;
	UnityEngine.GameObject navigationPrefab { get; set; }

	//navigation methods
	void goBackToSplash();

	//methods to get and set properties of the Navigation View
	string title { get; set; }
	string subTitle { get; set; }
	bool displayProfileIcon { get; set; }
	bool profileIconInteractable { get; set; }
	bool displaySubTitle { get; set; }
	bool displayTabBar { get; set; }
	/// <summary>
	/// String-keyed float settings, paired with lockedCustomComponentSettings, which maps strings
	/// to ValidationPlayerActionHandler checks.
	/// </summary>
	Dictionary<string, float> lockedComponentSettings { get; set; }
	UnityEngine.GameObject navigationHolderPrefab { get; set; }
	void addToPathStack(PanelNode node);
	Dictionary<string, ValidationPlayerActionHandler> lockedCustomComponentSettings { get; set; }
	/// <summary>
	/// A first-in, first-out queue of strings; Dequeue on an empty Queue throws
	/// InvalidOperationException, so callers should check Count first.
	/// </summary>
	Queue<string> saverQueue { get; set; }
	/// <summary>
	/// The optional flags default to false, so provideForwardRouteToScene(scene) on its own sets
	/// neither tab nor profile.
	/// </summary>
	void provideForwardRouteToScene(string scene, bool tab = false, bool profile = false);
	void provideOrphanRouteToScene(string scene, bool tab = false, bool root = false, bool profile = false, bool hideNavBar = false);
	void goBackToPreviousScene();
	void goBackToRouteRoot();

	int tutorialScreen { get; set; }
	void onTutorialActionTaken();
	bool isAbleToTriggerTutorial(int level);
	void continueTutorial();
	bool savingComplete { get; set; }
	/// <summary>
	/// When group is omitted it defaults to 0.
	/// </summary>
	void beginTutorial(int group = 0);
	bool isOnTutorialRoute();
	bool shouldTimeBeDisabled();
	void allowTutorialContinue();
	string previousSceneName();
	RouteNode getCurrentNode();
	bool isAbleToReturnToMainRoute();

}

/// <summary>
/// Personnel contract for departments, employee CVs, positions, hiring, firing, training prices and
/// wages.
/// </summary>
public interface IPersonnelService : IService {

	List<Department> initialiseFromStatic();
	List<EmployeeCV> getAvailableEmployees();
	/// <summary>
	/// Overload of getAvailableEmployees that takes a volunteers count as an int.
	/// </summary>
	List<EmployeeCV> getAvailableEmployees(int volunteers);

	List<EmployeeCV> getAvailableVolunteerEmployees();
	List<EmployeeCV> getAvailableJobseekerEmployees();
	List<EmployeeCV> getAssignedEmployees();
	List<EmployeeCV> getEmployeeCVsFromStatic();
	EmployeeCV searchForEmployeeInDepartments(string departmentName, string positionTitle);
	EmployeeCV searchForEmployeeInFacilities(string facilityName);
	float calculateNextTrainingPrice(EmployeeCV employee);
	bool isAbleToSendOnTraining(Position position);
	/// <summary>
	/// Takes a ScreenRefreshHandler, so the dialog can call back into the caller to redraw its
	/// screen.
	/// </summary>
	void openHireDialog(Position position, ScreenRefreshHandler screenRefresher);
	bool hasUnfilledMandatoryPositions();
	List<Position> getAllPositions();
	void addToFiredList(EmployeeCV firedEmployee);
	void removeFromAnyPosition(EmployeeCV employee);
	/// <summary>
	/// Removes an entry from the fired list by a float employee id, while addToFiredList takes the
	/// EmployeeCV itself.
	/// </summary>
	void removeFromFiredList(float employeeID);
	void unlockPositions();
	Department getDepartment(EmployeeCV employee);
	Facility getFacility(EmployeeCV employee);
	bool ableToDoItMyself();
	bool hasManager();
	int getAvailableVolunteersNumber(float price, float foodPrice);
	int getVacantFacilityPositions();
	int noOfCommunityManagers();
	int noOfWorkingCommunityManagers();
	float calculatePersonnelWages();

}

/// <summary>
/// Player contract: weekly time allocation, health tracking, levels, objectives, checks on player
/// actions and property purchases.
/// </summary>
public interface IPlayerService : IService {

	//time management
	float socialAllocationState { get; set; }
	float workState { get; set; }
	float exerciseAllocationState { get; set; }

	float calculateAvailableWorkTime();

	//health
	bool lastWeekInHospital { get; set; }
	/// <summary>
	/// Health flags come in last-week and this-week pairs, and the social and exercise streaks are
	/// ints.
	/// </summary>
	bool thisWeekInHospital { get; set; }
	bool lastWeekInCounselling { get; set; }
	bool thisWeekInCounselling { get; set; }
	bool healthEvaluated { get; set; }
	int fullSocialStreak { get; set; }
	int fullExerciseStreak { get; set; }
	void weeklyHealthCheck();

	void updateLevelData();
	int calculateCurrentLevelThresholdSum();

	//objectives
	void updateDashboardObjectives();
	CEOPlayer initialisePlayer(string firstName, string lastName, string imageFileName);
	/// <summary>
	/// When complete is omitted it defaults to false.
	/// </summary>
	void updateObjective(string name, float value, bool last, bool complete = false);
	void fireCEOIfNecessary();
	/// <summary>
	/// value defaults to 1, and the result is one of the three PerformActionOptions.
	/// </summary>
	PerformActionOptions canPerformPlayerAction(int value = 1);

	/// <summary>
	/// Takes a bool validation check, a time cost and a money cost, an optional deferred action
	/// that defaults to null, and flags for paying from the personal account and for silence, both
	/// false by default.
	/// </summary>
	bool canPlayerCompleteAction(ValidationPlayerActionHandler validationAction, int timeCost, float moneyCost, DeferredPlayerActionHandler deferredAction = null, bool sourceFundsFromPersonalAccount = false, bool silent = false);
	bool performPlayerAction(int value = 1);
	void progressPeriod();
	List<Property> demolishedProperty { get; set; }
	List<BaseSalary> baseSalaryList { get; set; }
	List<Property> getPropertiesFromStatic();
	bool requestPropertyPurchase(Property property);
	List<BonusSalaryCondition> bonusSalaryList { get; set; }
	Dictionary<string, List<Objective>> objectivesCompleted { get; set; }
	float calculateWeeklyPropertyMaintenanceAmount();
}
/// <summary>
/// Sponsorship negotiation contract: offers are added per counter-party, reasoning answers attach
/// to the last offer, and deals end agreed or declined.
/// </summary>
public interface ISponsorshipService : IService {

	/// <summary>
	/// A shared, settable item under negotiation that any holder of the service can replace.
	/// </summary>
	SponsorshipItem activeSponsorShipItemForNegotiation { get; set; }

	float calculateFairPrice();
	/// <summary>
	/// Takes a price and an int percent and returns a float reference price.
	/// </summary>
	float calculateReferencePriceByStandardDeviationPercent(float price, int percent);
	SponsorshipItemDetail getLastOfferByCounterPartyType(SponsorshipItem sponsorShipItem, MatchEventOppositionType type);
	List<Sponsorship> getSponsorShipStaticData();
	void checkAndAddPotentialSponsors();
	/// <summary>
	/// The price here is an int, while the other prices in this contract are floats.
	/// </summary>
	void addSponsorShipDetail(SponsorshipItem item, MatchEventOppositionType party, int price);
	void addInitialOfferByCounterParty(SponsorshipItem sponsorShipItem);
	bool isReadyToProvideReasoning(SponsorshipItem sponsorShipItem);
	bool isLastOfferByCounterParty(SponsorshipItem sponsorShipItem);
	void acceptCounterPartyOffer(SponsorshipItem sponsorShipItem);
	SortedDictionary<NegotiationReasoningType, string> getReasoningQuestions(SponsorshipItem sponsorShipItem);
	void addReasoningToLastOffer(SponsorshipItem item,NegotiationReasoningType questionAnswer);
	float calculateInitialMaximum(SponsorshipItem sponsorShipItem);
	void calculateCounterPartyResponse(SponsorshipItem sponsorShipItem);
	bool isDealDeclined(SponsorshipItem sponsorShipItem);
	bool isDealAgreed(SponsorshipItem sponsorShipItem);
	void agreeDeal(SponsorshipItem sponsorShipItem);
	float calculateWeeklySponsorShipAmount();
}
/// <summary>
/// Squad contract that returns skill-based wage and training figures as floats and grades as ints.
/// </summary>
public interface ISquadService : IService {

	List<SquadReport> squadReportDetails { get; }
	void adjustTeamSkill();
	float calculateWageLog();
	float calculateTrainingLog();
	float calculateTraining(float skill);
	float calculateWage(float skill);
	int calculateManagerGradeDifference();
	int calculateClubGrade();
	float calculateWageFromSkill(float skill);
}



/// <summary>
/// Static data contract; absoluteFilePath defaults to false, so a call with only a filename uses
/// the non-absolute form.
/// </summary>
public interface IStaticDataService : IService {

	Dictionary<string, string> content { get; set; }
	Dictionary<string, float> values { get; set; }
	List<Warning> warnings { get; set; }
	/// <summary>
	/// getStaticData returns a list of T and getStaticDataObject a single T; the caller chooses T
	/// at the call site.
	/// </summary>
	List<T> getStaticData<T>(string filename, bool absoluteFilePath = false);

	T getStaticDataObject<T>(string filename, bool absoluteFilePath = false);

}

/// <summary>
/// Read-only test result contract: every member is a getter, and it does not extend IService.
/// </summary>
public interface ITestResult
    {
        /// <summary>
        /// The state comes from UnityTest.TestResultState and sits alongside separate IsSuccess,
        /// IsIgnored and Executed flags.
        /// </summary>
        UnityTest.TestResultState ResultState { get; }
        string Message { get; }
        string Logs { get; }
        bool Executed { get; }
        string Name { get; }
        string FullName { get; }
        string Id { get; }
        bool IsSuccess { get; }
        double Duration { get; }
        string StackTrace { get; }
        bool IsIgnored { get; }
    }

/// <summary>
/// Transfer contract with a settable news list, a weekly completion flag and a running int tally.
/// </summary>
public interface ITransferService : IService {

	List<Transfer> initialiseFromStatic();
	List<Transfer> transferNews { get; set; }
	void checkForTransfers();
	bool weekTransfersComplete { get; set; }
	int transferTally { get; set; }

}
 
/// <summary>
/// Generic helpers that take ref parameters so they can write back into the caller's own variables.
/// </summary>
public interface IWMG_Caching_Functions {
 
	/// <summary>
	/// cache and flag are ref, so the call can replace the caller's list and set its flag, while
	/// val is passed by value.
	/// </summary>
	void updateCacheAndFlagList <T>(ref List<T> cache, List<T> val, ref bool flag);
	void updateCacheAndFlag <T>(ref T cache, T val, ref bool flag);	
 
	/// <summary>
	/// Both arguments are ref, so the caller sees the swap.
	/// </summary>
	void SwapVals <T>(ref T val1, ref T val2);
	void SwapValsList <T>(ref List<T> val1, ref List<T> val2);
 
}
 
/// <summary>
/// Path-finding contract between two nodes that returns the path as a list of links.
/// </summary>
public interface IWMG_Path_Finding {
	List<WMG_Link> FindShortestPathBetweenNodes (WMG_Node fromNode, WMG_Node toNode);
	/// <summary>
	/// Weighted variant that takes an includeRadii flag.
	/// </summary>
	List<WMG_Link> FindShortestPathBetweenNodesWeighted (WMG_Node fromNode, WMG_Node toNode, bool includeRadii);
}
