/*
 * Manages the club stadium's stands and the facilities inside them: it builds the starting stands
 * from static data, handles buying facilities, upgrades stand levels, and derives capacity,
 * demand, cost and rental figures from the facilities in the current club's stands. Start must run
 * first, because it fetches the other services, fills the upgrade table and facility cache, and
 * registers the message listeners. A purchase happens in two steps: requestFacilityPurchase
 * charges the price and schedules a future event named after the stand, and the matching Start
 * listener later clones the static facility into that stand. Most calculations gather facilities
 * across all stands afresh on every call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class FacilitiesService : Singleton<FacilitiesService>, IService, IFacilitiesService {

	private IGameService gameService;
	private IFutureEventsService futureEventsService;
	private IFacilitiesService facilitiesService;
	private IPersonnelService personnelService;
	private IStaticDataService staticDataService;
	private IFanService fanService;
	private IFinanceService financeService;
	/// <summary>
	/// Static facility templates, filled in initialisePublicVariables or lazily by
	/// getFacilitiesFromStatic; the two methods that place facilities into stands clone an entry
	/// from it first.
	/// </summary>
	private List<Facility> facilitiesCache;

    public FacilitiesService() {
    }

    /// <summary>
    /// Guest count drawn per clubroom facility instance by calculateCosts, overwritten on each call
    /// for that facility.
    /// </summary>
    public Dictionary<Facility, Int32> clubroomGuests { get; set; }

	public Stand activeStand {
		get;set;	
	}

	/// <summary>
	/// Level rows per stand type, read from static data sets named after the type followed by
	/// StandLevels.
	/// </summary>
	public Dictionary<StandType, List<StadiumUpgradeData>> standUpgradeData {
		get;set;
	}

	public void initialiseServices() {
		this.gameService = ServiceFactory.getInstance<IGameService> ();
		this.personnelService = ServiceFactory.getInstance<IPersonnelService>();
		this.staticDataService = ServiceFactory.getInstance<IStaticDataService>();
		this.fanService = ServiceFactory.getInstance<IFanService>();
		this.facilitiesService = ServiceFactory.getInstance<IFacilitiesService>();
		this.financeService = ServiceFactory.getInstance<IFinanceService>();
		this.futureEventsService = ServiceFactory.getInstance<IFutureEventsService>();
	}

	public void initialisePublicVariables() {
		this.clubroomGuests = new Dictionary<Facility, int>();
		this.standUpgradeData = new Dictionary<StandType,List<StadiumUpgradeData>>();
		// Every enum value gets an entry, so getStandNextLevelData can index any stand type
		// without a missing key.
		foreach (StandType type in Enum.GetValues(typeof(StandType))) {
			this.standUpgradeData.Add(type,getUpgradeDataFromStatic(type));
		}
		this.facilitiesCache = this.getFacilitiesFromStatic();
	}

	public void initialisePrivateVariables() {
		
	}

	/// <summary>
	/// Services must be fetched before initialisePublicVariables reads static data through
	/// staticDataService. The purchase listeners take the facility id as a float, and their event
	/// names match the names requestFacilityPurchase passes to the future events service.
	/// </summary>
	private void Start() {
		this.initialiseServices();
		this.initialisePublicVariables();
		this.initialisePrivateVariables();


		Messenger<string>.AddListener("setStadiumName", setStadiumName);
		
		Messenger<float>.AddListener("facilityPurchaseNorth", (x) => {
			this.actionFacilityPurchase(x, StandType.North);
		});
		Messenger<float>.AddListener("facilityPurchaseSouth", (x) => {
			this.actionFacilityPurchase(x, StandType.South);
		});
		Messenger<float>.AddListener("facilityPurchaseEast", (x) => {
			this.actionFacilityPurchase(x, StandType.East);
		});
		Messenger<float>.AddListener("facilityPurchaseWest", (x) => {
			this.actionFacilityPurchase(x, StandType.West);
		});
	}

	/// <summary>
	/// The clone gives the stand its own copy, so assigning a manager later does not alter the
	/// shared template. The manager's parent points at the new copy and its employee is cleared, so
	/// the new facility starts unstaffed and is skipped by the calculations that require an
	/// employee.
	/// </summary>
	private void actionFacilityPurchase(float id, StandType type) {
		Facility facility = ObjectCopier.Clone(this.getFacilitiesFromStatic().Find(x=>x.id==id));
		if (facility.manager != null) {		
			facility.manager.parent = facility;
			facility.manager.employee	=	null;
		}
		this.gameService.progress.club.stadium.stands.Find(x=>x.type==type).facilities.Add(facility);
	}

	public StadiumUpgradeData getStandNextLevelData(StandType type, int currentLevel) {
		// Returns the first row whose stadiumLevel is one above currentLevel, or the default value
		// when none exists; currentLevel 2 picks the first level-3 row.
		return this.standUpgradeData[type].FindAll(x=>x.stadiumLevel==currentLevel+1).Take(1).FirstOrDefault<StadiumUpgradeData>();
	}

	public int getStadiumCapacity() {
		int stadiumCapacity = 0;
		// All is used only for its side effect; the lambda returns true so every stand is visited
		// and its current level's capacity added.
		this.gameService.progress.club.stadium.stands.All(stand=>{
			stadiumCapacity += stand.levelData.capacity;
			return true;
		});
		return stadiumCapacity;
	}

	public void upgradeStand(StandType type) {
		Stand stand = this.gameService.progress.club.stadium.stands.Find(x=>x.type==type);
		// The lookup runs before the increment because getStandNextLevelData adds one itself; if
		// no next row exists, levelData takes that default value while level still increases.
		StadiumUpgradeData nextLevelData = getStandNextLevelData(type, stand.level);	
		stand.level++;
		stand.levelData = nextLevelData;

	}
	
	public Stadium initialiseStadium() {
		return new Stadium () {
			Name = staticDataService.content ["initialStadiumName"],
			stands = this.initialiseFromStatic()
		};
	}
	
	/// <summary>
	/// Averages, over facilities of the given type whose manager has an employee, the employee's
	/// skill plus the addedSkill of training whose department equals the facility name, reached
	/// through manager.parent. Every facility of the type needs a manager. Returns -1 when none is
	/// staffed, which demand and capacity use as a guard. Example: skills 40 and 50 with 10
	/// training give 100 / 2 = 50.
	/// </summary>
	public float calculateManagerSkillAverage(string type) {
		Club club = this.gameService.progress.club;
		List<Facility> facilities = new List<Facility>();
		club.stadium.stands.All(stand=>{
			facilities.AddRange(stand.facilities);
			return true;
		});

		int skills = 0;
		int facilitiesCount = 0;
		float skillAverage = -1;

		List<Facility> facilityList = facilities.Where(x=>x.type==type).ToList<Facility>();
		foreach(Facility facility in facilityList) {
			if (facility.manager.employee != null) {
				skills += facility.manager.employee.skillLevel+facility.manager.employee.training.Where(x=>x.department == facility.manager.parent.name).Sum(y=>y.addedSkill);
				facilitiesCount++;
			}
		}

		if (facilitiesCount > 0) {
			// The integer sum is cast before dividing so fractions survive, e.g. 101 / 2 gives
			// 50.5.
			skillAverage = (float)skills / facilitiesCount;
		}
		return skillAverage;
	}

	/// <summary>
	/// Charges the price only when the finance service allows it, then schedules an event carrying
	/// the facility id after buildTimeInWeeks; the stand receives the facility only when that event
	/// reaches the Start listener. Otherwise nothing else happens and false is returned.
	/// </summary>
	public bool requestFacilityPurchase(Facility facility, StandType type) {
		if (financeService.isAbleToPurchase(facility.price)) {
			financeService.oneOffPurchase(facility.name+"Purchase"+type.ToString()+"Stand", facility.price);
			this.futureEventsService.addFutureValueEvent("facilityPurchase"+type.ToString(),facility.buildTimeInWeeks, facility.id);
			return true;
		}
		return false;
	}

	public double calculateDemand(string type)
	{
		// The price key is the lowercased type followed by Price, e.g. cateringPrice, read from
		// the current season's default week.
		float price = gameService.progress.club.seasons [gameService.progress.club.season_id].defaultWeekStats.metaData [type.ToLower()+"Price"];
		float managerSkillAverage = facilitiesService.calculateManagerSkillAverage (type);

		float fanAttendance = this.fanService.calculateAttendance ();
		double varietyMultiplier;
		double quantity = 0;
		// Each distinct staffed facility name of the type multiplies demand by 1.1, starting at 1
		// for one variety. Example: attendance 4000, price 2, skill average 50, two varieties give
		// 1000 × (1 - 0.2 + 0.05) × 1.1 = 935.
		if (type.Equals ("Catering")) {
			varietyMultiplier = Math.Pow (1.1, (getVarietyOfType(type) - 1));
			quantity = (fanAttendance / 4) * (1 - 0.1 * price + (managerSkillAverage / 1000)) * varietyMultiplier;
		}else if (type.Equals ("Merchandise")) {
			varietyMultiplier = Math.Pow (1.1, (getVarietyOfType(type) - 1));
			quantity = (fanAttendance / 10) * (1 - 0.02 * price + (managerSkillAverage / 1000)) * varietyMultiplier;
		}

		// Demand is 0 for other types, when nothing of the type is staffed (average -1), and when
		// the formula turns negative at high prices.
		return managerSkillAverage >= 0 ? Math.Max(quantity, 0) : 0;

	}

	/// <summary>
	/// Variable costs use demand capped at this facility's capacity, and each unit costs costConst2
	/// minus a hundredth of the manager's skill; the manager needs an employee. Example: demand
	/// 300, capacity 200, costConst2 5, skill 50 give fixed costs plus 4.5 × 200.
	/// </summary>
	public float calculateCosts(string type, Facility facility) {
		double demand = Math.Min(calculateDemand(type), facility.capacity); 

		if (type.Equals ("Merchandise")) {
			return calculateFixedCosts(type, facility) + ((float)facility.costConst2 - (facility.manager.employee.skillLevel / 100f)) * (float)demand;
		}else if (type.Equals ("Catering")) {
			return calculateFixedCosts(type, facility) + (float)demand * ((float)facility.costConst2 - (facility.manager.employee.skillLevel / 100f));
		}else if (type.Equals ("Clubroom")) {
			// Clubrooms ignore demand: a random guest count between costConst1 and capacity is
			// drawn and stored per facility, then each guest costs costConst2 × (50 - skill) /
			// 200, e.g. costConst2 10 with skill 30 gives 1 per guest on top of costConst1.
			int quantity = Singleton<RandomNumberService>.Instance.Range ((int)facility.costConst1, facility.capacity+1);
			clubroomGuests[facility] = quantity;
			return (float)facility.costConst1 + (float)facility.costConst2 * (50 - facility.manager.employee.skillLevel) / 2 / 100 * quantity;
		}

		return 0;
	}

	/// <summary>
	/// Base cost lowered by manager skill, twice as much for catering; other types return 0.
	/// Example: costConst1 500 and skill 40 give 460 for merchandise and 420 for catering.
	/// </summary>
	public float calculateFixedCosts(string type, Facility facility) {
		if (type.Equals ("Merchandise")) {
			return (float)facility.costConst1 - facility.manager.employee.skillLevel;
		}else if (type.Equals ("Catering")) {
			return (float)facility.costConst1 - 2 * facility.manager.employee.skillLevel;
		}

		return 0;
	}

	/// <summary>
	/// Static stand rows list facilities by id only; each entry is replaced by a clone of the full
	/// template and its manager's parent set to that clone, so skill lookups through manager.parent
	/// reach the right facility. Stand objects are added as getStandStaticData returns them.
	/// </summary>
	public List<Stand> initialiseFromStatic() {
		List<Stand> stands = new List<Stand>();
		
		foreach (Stand stand in this.getStandStaticData()) {
			for(int i = 0 ; i < stand.facilities.Count ; i++) {
				stand.facilities[i] = ObjectCopier.Clone(this.getFacilitiesFromStatic().Find(x=>x.id==stand.facilities[i].id));
				if (stand.facilities[i].manager != null) {
					stand.facilities[i].manager.parent = stand.facilities[i];
				}
			}
			stands.Add(stand);
		}
		return stands;
	}

	private void setStadiumName(string name)
	{
		// Updates both the StadiumName string replacement and the stadium model.
		gameService.progress.stringReplacements ["StadiumName"] = name;
		gameService.progress.club.stadium.Name = name;
	}

	public List<Stand> getStandStaticData() {
		return staticDataService.getStaticData<Stand> ("Stands");
	}

	public List<Facility> getFacilitiesFromStatic() {
		if (this.facilitiesCache != null) {
			return this.facilitiesCache;
		}
		this.facilitiesCache = this.staticDataService.getStaticData<Facility>("Facilities").ToList<Facility>();
		return this.facilitiesCache;
	}

	public List<StadiumUpgradeData> getUpgradeDataFromStatic(StandType type) {
		return staticDataService.getStaticData<StadiumUpgradeData> (type.ToString()+"StandLevels").ToList<StadiumUpgradeData>();
	}
		
	/// <summary>
	/// Filters the cached templates by type; the entries returned are the cached objects, not
	/// clones.
	/// </summary>
	public List<Facility> getFacilitiesFromStatic(string type) {
		return getFacilitiesFromStatic().Where(x=>x.type==type).ToList<Facility>();
	}

	/// <summary>
	/// Sums the capacity of staffed facilities of the type; the skill-average guard returns 0 when
	/// none is staffed.
	/// </summary>
	public float getFacilitiesCurrentCapacity(string type) {
		float capacity = 0;
		if (calculateManagerSkillAverage(type) >= 0) {
			Club club = this.gameService.progress.club;
			List<Facility> facilities = new List<Facility>();
			club.stadium.stands.All(stand=>{
				facilities.AddRange(stand.facilities);
				return true;
			});
			facilities.All(facility=>{
				if(facility.manager.employee != null && facility.type==type) {
					capacity += facility.capacity;
				}
				return true;
			});
		}
		return capacity;
	}

	/// <summary>
	/// Uses the same guard, so it is 0 while nothing of the type is staffed, but once one is
	/// staffed, unstaffed facilities of the type also count.
	/// </summary>
	public float getFacilitiesMaxCapacity(string type) {
		float capacity = 0;
		if (calculateManagerSkillAverage(type) >= 0) {
			Club club = this.gameService.progress.club;
			List<Facility> facilities = new List<Facility>();
			club.stadium.stands.All(stand=>{
				facilities.AddRange(stand.facilities);
				return true;
			});
			facilities.All(facility=>{
				if(facility.type==type) {
					capacity += facility.capacity;
				}
				return true;
			});
		}
		
		return capacity;
	}

	/// <summary>
	/// Counts distinct names among staffed facilities of the type; two staffed facilities with the
	/// same name count once.
	/// </summary>
	public int getVarietyOfType(string type) {
		Club club = this.gameService.progress.club;
		List<Facility> facilities = new List<Facility>();
		club.stadium.stands.All(stand=>{
			facilities.AddRange(stand.facilities);
			return true;
		});

		IEnumerable<Facility> typeFacilitiesList = facilities.Where(x => x.type.Equals(type) && x.manager.employee != null);
		List<string> varieties = new List<string>();
		typeFacilitiesList.All(typeFacilitiesItem=>{
			if(!varieties.Contains(typeFacilitiesItem.name)) {
				varieties.Add(typeFacilitiesItem.name);
			}
			return true;
		});

		return varieties.Count();
	}

	/// <summary>
	/// For each staffed Clubroom-type facility, grouped by name, compares a random number from
	/// Range(1, 101) with a probability that falls with the current clubroomPrice. Each extra room
	/// with the same name halves the chance for all of them: price 10 with two clubrooms gives (1 -
	/// 0.2) × 100 = 80, halved to 40.
	/// </summary>
	public List<Facility> getRentedRooms() {
		float rentalPrice = gameService.progress.club.seasons [gameService.progress.club.season_id].defaultWeekStats.metaData ["clubroomPrice"];
		List<Facility> rentedRooms = new List<Facility>();
		Club club = this.gameService.progress.club;
		List<Facility> facilities = new List<Facility>();
		club.stadium.stands.All(stand=>{
			facilities.AddRange(stand.facilities);
			return true;
		});
		IEnumerable<Facility> typeFacilitiesList = facilities.Where(x => x.type.Equals("Clubroom") && x.manager.employee != null);
		IEnumerable<Facility> clubrooms = typeFacilitiesList.Where(x => x.name.Equals("Clubroom"));
		IEnumerable<Facility> banquetHalls = typeFacilitiesList.Where(x => x.name.Equals("Banquet Hall"));
		IEnumerable<Facility> ballrooms = typeFacilitiesList.Where(x => x.name.Equals("Ballroom"));

		clubrooms.All(clubroomsItem=>{
			double probability = (1 - 0.02 * rentalPrice) * 100;
			for(int i = 1 ; i < clubrooms.Count() ; i++) {
				probability /= 2;
			}
			double randomNumber = Singleton<RandomNumberService>.Instance.Range(1, 101);
			if (randomNumber <= probability) {
				rentedRooms.Add(clubroomsItem);
			}
			return true;
		});
		banquetHalls.All(banquetHallsItem=>{
			// Banquet halls and ballrooms subtract 1000 and 5000 from the price before the same
			// 0.02 slope and halving, and compare that value with the random number as it stands.
			double probability = 1 - 0.02 * (rentalPrice - 1000);
			for(int i = 1 ; i < banquetHalls.Count() ; i++) {
				probability /= 2;
			}
			int randomNumber = Singleton<RandomNumberService>.Instance.Range(1, 101);
			if (randomNumber <= probability) {
				rentedRooms.Add(banquetHallsItem);
			}
			return true;
		});
		ballrooms.All(ballroomsItem=>{
			double probability = 1 - 0.02 * (rentalPrice - 5000);
			for(int i = 1 ; i < ballrooms.Count() ; i++) {
				probability /= 2;
			}
			int randomNumber = Singleton<RandomNumberService>.Instance.Range(1, 101);
			if (randomNumber <= probability) {
				rentedRooms.Add(ballroomsItem);
			}
			return true;
		});

		return rentedRooms;
	}

}
