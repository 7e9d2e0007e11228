/*
 * Tracks the CEO player's career in a Unity game: it builds the starting player record, applies
 * weekly health and time-allocation changes, awards CEO points for objectives and turns them into
 * levels and salary, and decides whether an action fits the player's time and money. Start
 * resolves the other services, loads salary tables and subscribes handlers to named Messenger
 * events, so other code can change social, exercise, strikes, points and properties by broadcast.
 * Most state lives on gameService.progress.player. This class keeps only the weekly hospital and
 * counselling flags, the health streaks, the objectives waiting for a summary alert, and the
 * pending time cut in _type and _neededTaskHours. alternativeActionOption must set that cut before
 * completeAlternativeAction applies it. resetWork later restores any time allocation that was
 * saved before a cut.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// Single shared instance of the player logic, exposed through both IService and IPlayerService.
/// </summary>
public class PlayerService : Singleton<PlayerService>, IService, IPlayerService
{
   /// <summary>
   /// Every service reference stays null until initialiseServices runs from Start.
   /// </summary>
   private IGameService gameService;
   private IFinanceService financeService;
   
   private IStaticDataService staticDataService;
   private INavigationService navigationService;
   private IGPGSService gpgsService;
   private ISponsorshipService sponsorShipService;
   private IFixturesService fixturesService;
   private IFutureEventsService futureEventsService;

   /// <summary>
   /// Loaded from the "BaseSalary" and "BonusSalary" static data; updateLevelData and
   /// initialisePlayer look rows up by level.
   /// </summary>
   public List<BaseSalary> baseSalaryList {get ; set; }
   public List<BonusSalaryCondition> bonusSalaryList {get ; set; }
   /// <summary>
   /// Objectives achieved since the last summary alert, keyed by objective category;
   /// updateObjective clears it after showing the alert.
   /// </summary>
   public Dictionary<string, List<Objective>> objectivesCompleted {get ; set; }

   /// <summary>
   /// Pending cut chosen by alternativeActionOption and applied by completeAlternativeAction, which
   /// then resets both fields to None and 0.
   /// </summary>
   private TimeAllocationType _type;
   private float _neededTaskHours;

	/// <summary>
	/// Snapshot of the starting allocation taken in initialisePlayer; workState holds the hours
	/// left for work.
	/// </summary>
	public float socialAllocationState { get; set; }
	public float workState { get; set; }
	public float exerciseAllocationState { get; set; }
	/// <summary>
	/// weeklyHealthCheck shifts these flags each week; checkHospitalisationOrCounselling reads the
	/// lastWeek values.
	/// </summary>
	public bool lastWeekInHospital { get; set; }
	public bool thisWeekInHospital { get; set; }
	public bool lastWeekInCounselling { get; set; }
	public bool thisWeekInCounselling { get; set; }
	public bool healthEvaluated { get; set; }
	/// <summary>
	/// Counts of consecutive weeklyHealthCheck calls in which exercise or social health was at 100
	/// or more.
	/// </summary>
	public int fullExerciseStreak { get; set; }
	public int fullSocialStreak { get; set; }
	/// <summary>
	/// Properties removed by propertyDemolition are kept here.
	/// </summary>
	public List<Property> demolishedProperty {get; set;}


   /// <summary>
   /// Resolves each collaborator from ServiceFactory; must run before any method that touches a
   /// service.
   /// </summary>
   public void initialiseServices()
   {
      financeService  = ServiceFactory.getInstance<IFinanceService>();
      gameService  = ServiceFactory.getInstance<IGameService>();
      staticDataService  = ServiceFactory.getInstance<IStaticDataService>();
      navigationService  = ServiceFactory.getInstance<INavigationService>();
      gpgsService  = ServiceFactory.getInstance<IGPGSService>();
      sponsorShipService  = ServiceFactory.getInstance<ISponsorshipService>();
      fixturesService  = ServiceFactory.getInstance<IFixturesService>();
      futureEventsService  = ServiceFactory.getInstance<IFutureEventsService>();
   }

   /// <summary>
   /// Needs staticDataService, so it has to follow initialiseServices. Resets the weekly flags and
   /// allocation snapshots but leaves the streak counters alone.
   /// </summary>
   public void initialisePublicVariables() {
      baseSalaryList = staticDataService.getStaticData<BaseSalary>("BaseSalary", false);
      bonusSalaryList = staticDataService.getStaticData<BonusSalaryCondition>("BonusSalary", false);
      objectivesCompleted = new Dictionary<string, List<Objective>> ();
      demolishedProperty = new List<Property>();

      socialAllocationState = 0;
      workState = 0;
      exerciseAllocationState = 0;
      lastWeekInHospital = false;
      thisWeekInHospital = false;
      lastWeekInCounselling = false;
      thisWeekInCounselling = false;
      healthEvaluated = false;
   }

   /// <summary>
   /// Adds value to social health and clamps it to 0..100, for example 95 + 10 gives 100 and 3 - 5
   /// gives 0. Reached through the "modifySocial" message.
   /// </summary>
   private void modifySocial(float value) {
       float currentValue = gameService.progress.player.levelProgress.health["social"];
       currentValue += value;
       currentValue = currentValue < 0 ? Mathf.Max(0, currentValue) : Mathf.Min(100, currentValue);

       gameService.progress.player.levelProgress.health["social"] = currentValue;
   }

   /// <summary>
   /// Same clamped update as modifySocial, applied to the "exercise" health key and reached through
   /// the "modifyHealth" message.
   /// </summary>
   private void modifyHealth(float value) {
      float currentValue = gameService.progress.player.levelProgress.health["exercise"];
      currentValue += value;
      currentValue = currentValue < 0 ? Mathf.Max(0, currentValue) : Mathf.Min(100, currentValue);

       gameService.progress.player.levelProgress.health["exercise"] = currentValue;
   }

	/// <summary>
	/// Services come first because initialisePublicVariables reads static data; listeners are added
	/// last so no handler runs against unset services.
	/// </summary>
	private void Start()
	{
      initialiseServices();
      initialisePublicVariables();
      Messenger<KeyValuePair<string, float>>.AddListener ("addCEOPoints", addCEOPoints);
      Messenger<float>.AddListener ("modifySocial", modifySocial);
      Messenger<float>.AddListener ("modifyHealth", modifyHealth);
      Messenger<float>.AddListener ("registerCEOStrike", registerCEOStrike);
      Messenger<float>.AddListener ("energyConsumption", energyConsumption);
      Messenger<float>.AddListener ("propertyDemolition", propertyDemolition);
      Messenger<float>.AddListener ("addCEOPointsFromMessage", addCEOPointsFromMessage);
	}

   /// <summary>
   /// Builds a fresh level 0 player with default health, time allocation, salary and objectives; it
   /// does not store the player anywhere.
   /// </summary>
   public CEOPlayer initialisePlayer(string firstName, string lastName, string imageFileName)
   {
      Dictionary<string, float> health = new Dictionary<string, float> ();
      Dictionary<string, float> timeAllocation = new Dictionary<string, float>();

      // Starting health out of 100.
      health ["exercise"] = 60;
      health ["social"] = 60;
      health ["sleep"] = 100;

      // Weekly hours: 40 + 24 + 56 + 0 worked = 120 of the 168 in a week.
      timeAllocation["social"] = 40;
      timeAllocation["exercise"] = 24;
      timeAllocation["sleep"] = 56;
      timeAllocation["workedHours"] = 0;

      float timeSum = timeAllocation.Sum(x => x.Value);
      // 168 - 120 = 48 hours are left for work.
      float timeWork = 168 - timeSum;
      
      socialAllocationState = timeAllocation ["social"];
      workState = timeWork;
      exerciseAllocationState = timeAllocation ["exercise"];

      List<Training> training = new List<Training> ();

      // Expects static data to hold a level 0 salary row, a "plays" bonus condition and a
      // "National League" criterion, because their amounts are read below.
      BaseSalary baseSalary = baseSalaryList.Where(x => x.level == 0).FirstOrDefault();
      BonusSalaryCondition bonusSalaryCondition = bonusSalaryList.Find(x => x.condition.Equals("plays"));
      BonusSalary bonusSalary = bonusSalaryCondition.bonusSalaryCriteria.Find(x => x.league.Equals("National League"));

      // Points needed for each of the first five levels; defaultThreshold (250) covers every level
      // past the list.
      var levelThresholds = new List<int> ();
      levelThresholds.Add(60);
      levelThresholds.Add(80);
      levelThresholds.Add(100);
      levelThresholds.Add(150);
      levelThresholds.Add(200);

      // bankBalance starts at one week of base salary, for example 52000 / 52 = 1000.
      return new CEOPlayer {
         FirstName = firstName,
         imageFileName = imageFileName,
         LastName = lastName,
         objectives = initialiseObjectives(),
         level = 0,
         levelThreshold = levelThresholds[0],
         defaultThreshold = 250,
         levelThresholds = levelThresholds,
         skillLevel = 10,
         strikes = 0,
         strikeThreshold = 10,
         training = training,
         levelProgress = new LevelProgress () 
         {
            timeAllocation = timeAllocation,
            health = health,
            timeAllocationMax = 168,
            isDirty = false
         },
         properties = new List<Property>(),
         baseSalary = baseSalary.baseAmount,
         bonusSalary = bonusSalary.bonusAmount,
         annualSalary = baseSalary.baseAmount,
         bankBalance = baseSalary.baseAmount / 52,
         trackRecord = new List<string> (),
         receivedMessages = new List<Message>()
      };      
   }

   /// <summary>
   /// Rounds the message value to whole hours and books them through canPlayerCompleteAction in
   /// silent mode with no money cost, so no alert is shown; for example 2.6 books 3 hours.
   /// </summary>
   private void energyConsumption(float value) {
      canPlayerCompleteAction(null, Mathf.RoundToInt(value), 0f, () => { 
         energyConsumption(Mathf.RoundToInt(value));
      }, false, true);
   }

   /// <summary>
   /// Adds the rounded strike count to the player, for example 11f adds 11. Reached through the
   /// "registerCEOStrike" message or a future event.
   /// </summary>
   private void registerCEOStrike(float value) {
      gameService.progress.player.strikes += Mathf.RoundToInt(value);
   }

   /// <summary>
   /// Once strikes reach strikeThreshold (10 for a new player), shows the fired alert with the
   /// player and team names filled into its format strings; clicking it ends the game.
   /// </summary>
   public void fireCEOIfNecessary() {
      if (gameService.progress.player.strikes >= gameService.progress.player.strikeThreshold) {
         FullPageAlertView alert = AlertUtils.DisplayCEOFiredAlert();
         alert.subTitle = string.Format(alert.subTitle, gameService.progress.player.FirstName + " " + gameService.progress.player.LastName);
         // The club's team_id is used directly as an index into the fixtures team list.
         alert.description = string.Format(alert.description,
                                 fixturesService.getTeamList()[gameService.progress.club.team_id].name,
                                 gameService.progress.player.FirstName + " " + gameService.progress.player.LastName);

         alert.Click += gameService.gameOver;
      }
   }

   /// <summary>
   /// Adds points without recalculating the level; the level only changes when updateLevelData
   /// runs.
   /// </summary>
   private void addCEOPointsFromMessage(float data) {
      gameService.progress.player.levelProgress.ceoPoints += data;
   }

   /// <summary>
   /// Only the pair's value is used; the key is ignored.
   /// </summary>
   private void addCEOPoints(KeyValuePair<string, float> data) {
      gameService.progress.player.levelProgress.ceoPoints += data.Value;
   }

   /// <summary>
   /// Sets the current value of the objective called name and awards any goal it now meets. In each
   /// category only the first objective with that name is touched. A group objective checks its
   /// first unachieved child, and a leaf checks itself. complete forces the award whatever the
   /// value. When isLastObjective is true and anything was awarded, the level is recalculated and a
   /// single summary alert is shown. "completeObjectiveBacklog" skips the search and only flushes
   /// that summary.
   /// </summary>
   public void updateObjective(string name, float value, bool isLastObjective, bool complete = false) {
      if(!name.Equals("completeObjectiveBacklog")) {
         // One list per call, shared across every category searched in this call.
         List<Objective> objectivesAchieved = new List<Objective>();
         foreach (string key in gameService.progress.player.objectives.Keys) {
            // Yields null when this category has no objective with that name.
            Objective objective = gameService.progress.player.objectives[key].FindAll(x => x.name == name).Take(1).FirstOrDefault();
            if(objective != null) {
               objective.currentValue = value;
               // Compares exact runtime types, so a subclass of ObjectiveGroup or ObjectiveLeaf
               // matches neither branch.
               if(objective.GetType() == typeof(ObjectiveGroup)) {
                  ObjectiveGroup groupObjective = (ObjectiveGroup) objective;
                  // Children are taken in order. For example, with child values 10 and 50 and a
                  // value of 30, the first child is awarded; the recursive call then reaches the
                  // second child, finds 30 < 50 and stops.
                  foreach (Objective groupObj in groupObjective.objectives) {
                     if(!groupObj.achieved) {
                        // The cast assumes every child of a group is an ObjectiveLeaf.
                        if(groupObjective.currentValue >= ((ObjectiveLeaf)groupObj).value || complete) {
                           
                           ((ObjectiveLeaf)groupObj).achieved = true;
                           gameService.progress.player.levelProgress.ceoPoints += ((ObjectiveLeaf)groupObj).ceoPoints;
                           objectivesAchieved.Add(objective);
                           // Records the group itself, not the child, under the category key.
                           if(objectivesCompleted.Count > 0 && objectivesCompleted.ContainsKey(key) && objectivesCompleted[key].Count > 0) {
                              foreach (Objective achievedObjective in objectivesAchieved) {
                                 objectivesCompleted[key].Add(achievedObjective);       
                              }
                           } else {
                              objectivesCompleted.Add(key, objectivesAchieved);     
                           }
                           // Re-checks the next child with complete cleared, so a forced
                           // completion awards only one child. It passes isLastObjective false,
                           // which leaves the summary alert to the outer call.
                           updateObjective(name, value, false, false);
                        }
                        // Only the first unachieved child is examined in each pass.
                        break;
                     }
                  }
               } else if(objective.GetType() == typeof(ObjectiveLeaf) && ((ObjectiveLeaf)objective).achieved == false){
                  // Leaves already awarded are skipped by the condition above, so a leaf pays its
                  // points only once.
                  if(((ObjectiveLeaf)objective).currentValue >= ((ObjectiveLeaf)objective).value || complete) {
                     // Reports to the platform's Social API only for a signed-in player and an
                     // objective that has a GPGSID; the result callback ignores success.
                     if (gpgsService.isAuthenticated && !string.IsNullOrEmpty(objective.GPGSID))
                     {
                        Social.ReportProgress(objective.GPGSID, ((ObjectiveLeaf)objective).ceoPoints, (bool success) =>
                        {
                        });
                     }
                     ((ObjectiveLeaf)objective).achieved = true;
                     gameService.progress.player.levelProgress.ceoPoints += ((ObjectiveLeaf)objective).ceoPoints;
                     objectivesAchieved.Add(objective);
                     if(objectivesCompleted.Count > 0 && objectivesCompleted.ContainsKey(key)) {
                        foreach (Objective achievedObjective in objectivesAchieved) {
                           objectivesCompleted[key].Add(achievedObjective);
                        }
                     } else {
                        objectivesCompleted.Add(key, objectivesAchieved);
                     }
                  }         
               }
            }
         }
      }
      // updateLevelData runs before the alert so the new points are reflected. Clicking the alert
      // continues the tutorial, and clearing the record lets the next batch start empty.
      if(isLastObjective && objectivesCompleted.Count > 0) {
         updateLevelData();
         FullPageAlertViewWithContent alert = AlertUtils.DisplayObjectivesView(objectivesCompleted);
         alert.gameObject.transform.SetAsLastSibling();
         alert.invokeEventOnNext = true;
         alert.Click += navigationService.continueTutorial;
         objectivesCompleted.Clear();
      }    
   }

   /// <summary>
   /// Total CEO points needed to pass the current level: the first level + 1 thresholds plus
   /// defaultThreshold for each level past the list. For example level 0 needs 60, level 2 needs 60
   /// + 80 + 100 = 240, and level 6 needs 590 + 250 × 2 = 1090.
   /// </summary>
   public int calculateCurrentLevelThresholdSum() {
      int cachedSize = gameService.progress.player.levelThresholds.Count;
      int cachedSum = gameService.progress.player.levelThresholds.Sum();
      var takeSize = Mathf.RoundToInt(gameService.progress.player.level) + 1;

      var isSizeLargerThanThreshold = takeSize > cachedSize ? true : false;
      var sum = gameService.progress.player.levelThresholds.Take(takeSize).Sum();
      if (isSizeLargerThanThreshold) {
         sum += gameService.progress.player.defaultThreshold * (takeSize - cachedSize);
      }
      return sum;
   }

   /// <summary>
   /// Raises the level while the accumulated points reach the running threshold sum. For example,
   /// 150 points at level 0 go to level 1 (150 ≥ 60), then to level 2 (150 ≥ 140), and stop (150
   /// &lt; 240). Each step broadcasts a "levelUp" event and resets the threshold and salary. One
   /// alert covers every step.
   /// </summary>
   public void updateLevelData() {
      bool hasUpdated = false;
      while (gameService.progress.player.levelProgress.ceoPoints >= calculateCurrentLevelThresholdSum()) {
         gameService.progress.player.level++;
         Messenger<KeyValuePair<string, float>>.Broadcast("event", new KeyValuePair<string, float>("levelUp", gameService.progress.player.level));

         // Past the end of the list, the threshold for the level falls back to defaultThreshold.
         if (gameService.progress.player.levelThresholds.Count - 1 < gameService.progress.player.level) {
            gameService.progress.player.levelThreshold = gameService.progress.player.defaultThreshold;
         } else {
            gameService.progress.player.levelThreshold = gameService.progress.player.levelThresholds[gameService.progress.player.level];
         }

         // Falls back to the level 20 salary row when the table has no row for the new level.
         BaseSalary baseSalary = baseSalaryList.Where(x => x.level == gameService.progress.player.level).FirstOrDefault();
         if(baseSalary == null) {
            baseSalary = baseSalaryList.Where(x => x.level == 20).FirstOrDefault();
         }
         gameService.progress.player.baseSalary = baseSalary.baseAmount;
         // The annual figure is the new base salary plus the unchanged bonus salary.
         gameService.progress.player.annualSalary =  gameService.progress.player.baseSalary + gameService.progress.player.bonusSalary;
            
         hasUpdated = true;
      }

      if (hasUpdated) {
         AlertUtils.DisplayLevelUpAlert(gameService.progress.player.level);
         hasUpdated = false;
      }

      // Publishes the point total for text that substitutes "CEOPoints".
      gameService.progress.stringReplacements["CEOPoints"] = gameService.progress.player.levelProgress.ceoPoints.ToString();

      if (gpgsService.isAuthenticated) {
         // The leaderboard id depends on whether the content "version" is "Challenge"; the cast to
         // long drops any fractional points.
         Social.ReportScore((long)gameService.progress.player.levelProgress.ceoPoints, staticDataService.content["version"].Equals("Challenge") ? "LEADERBOARD_CEO_POINTS_ID" : "LEADERBOARD_LEVEL_ID", (bool success) => {});
      }
   }

   /// <summary>
   /// Queues the default 40/24/56 allocation so the next resetWork swaps it in; resetWork also
   /// fills in "workedHours".
   /// </summary>
   private void prepareForDefaultWorkingHoursRestore() {
      gameService.progress.player.levelProgress.previousTimeAllocation = new Dictionary<string, float> ();
      gameService.progress.player.levelProgress.previousTimeAllocation["social"] = 40;
      gameService.progress.player.levelProgress.previousTimeAllocation["exercise"] = 24;
      gameService.progress.player.levelProgress.previousTimeAllocation["sleep"] = 56;
   }

   /// <summary>
   /// Recomputes worked hours from the doItYourselfHours of every department position, stand
   /// facility manager and community initiative held by the player, then restores any saved
   /// allocation.
   /// </summary>
   private void resetWork() {
      List<Department> departments = gameService.progress.club.departments;
      List<Initiative> initiatives = gameService.progress.club.communityInitiatives;
      var standFacilities = new List<Facility> ();
      // All with a lambda that always returns true serves only to visit every stand.
      gameService.progress.club.stadium.stands.All(stand => {
         standFacilities.AddRange(stand.facilities);
         return true;
      });

      var departmentWorkedHours = departments.Sum(x => x.positions.Where(e => e.employee == gameService.progress.player).Sum(e => e.doItYourselfHours));
      var facilityWorkedHours = standFacilities.Where(e => e.manager.employee == gameService.progress.player).Sum(e => e.manager.doItYourselfHours);
      var initiativeWorkedHours = initiatives.Where(e => e.position.employee == gameService.progress.player)
       .Sum(e => e.position.doItYourselfHours);

      gameService.progress.player.levelProgress.timeAllocation["workedHours"] = departmentWorkedHours + facilityWorkedHours + initiativeWorkedHours;
      // A saved allocation, from completeAlternativeAction or
      // prepareForDefaultWorkingHoursRestore, replaces the current one and takes the fresh worked
      // hours. It is then cleared so the next cut saves again.
      if(gameService.progress.player.levelProgress.previousTimeAllocation != null) {
         gameService.progress.player.levelProgress.previousTimeAllocation["workedHours"] = gameService.progress.player.levelProgress.timeAllocation["workedHours"];
         gameService.progress.player.levelProgress.timeAllocation = gameService.progress.player.levelProgress.previousTimeAllocation;
         gameService.progress.player.levelProgress.previousTimeAllocation = null; 
      }
   }

   /// <summary>
   /// Applies one period of health change, clamps each stat to 0..100, updates hospital and
   /// counselling status, resets work hours and checks for sponsors. Level 0 players get no health
   /// change.
   /// </summary>
   public void progressPeriod() {
      CEOPlayer player = gameService.progress.player;
      Dictionary<string, float> valueSettings = financeService.valueSettings; //Get from service
      Dictionary<string, float> health = player.levelProgress.health;
      Dictionary<string, float> timeAllocation = player.levelProgress.timeAllocation;
      var healthModifier = 0f;
      var socialModifier = 0f;
      var sleepModifier = 0f;

      if(player.level >= 1) {
         if(player.levelProgress.isHospitalised == false && player.levelProgress.isInCounselling == false) {
            // Each stat moves by its allocation's distance from the default times its multiplier;
            // for example 50 social hours against a default of 40 with multiplier 0.5 gives +5.
            var socialDifference = timeAllocation["social"] - valueSettings["socialDefaultAllocation"];
            var healthDifference = timeAllocation["exercise"] - valueSettings["healthDefaultAllocation"];
            var sleepDifference = timeAllocation["sleep"] - valueSettings["sleepDefaultAllocation"];

            // Any sleep at or above the default counts as a fixed difference of 5, so only a
            // shortfall scales with the hours missed.
            if(sleepDifference >= 0) {
               sleepDifference = 5;
            }

            socialModifier += socialDifference * valueSettings["socialMultiplier"];
            healthModifier += healthDifference * valueSettings["healthMultiplier"];
            sleepModifier += sleepDifference * valueSettings["sleepMultiplier"];
            
            health["exercise"] += healthModifier;
            health["social"] += socialModifier;
            health["sleep"] += sleepModifier;
         } else {
            // In hospital, exercise improves only while it is below counsellingThreshold. Sleep
            // gets the improvement twice while below sleepThreshold and once otherwise.
            if(player.levelProgress.isHospitalised) {
               if(health["exercise"] < financeService.valueSettings["counsellingThreshold"]) {
                  health["exercise"] += valueSettings["hospitalisedHealthImprovement"];
               }
               if(health["sleep"] < financeService.valueSettings["sleepThreshold"]) {
                  health["sleep"] += valueSettings["sleepHealthImprovement"];
               }
               health["sleep"] += valueSettings["sleepHealthImprovement"];
            }
            
            // This also runs when the player is hospitalised, so both recoveries can apply in one
            // period.
            if(player.levelProgress.isInCounselling) {
               health["social"] += valueSettings["counsellingSocialImprovement"];
            }
         }
      } 

      // Clamp every stat to 0..100 before the status check reads them.
      if(health["social"] > 100) {
         health["social"] = 100;
      }

      if(health["social"] < 0) {
         health["social"] = 0;
      }

      if(health["exercise"] > 100) {
         health["exercise"] = 100;
      }

      if(health["exercise"] < 0) {
         health["exercise"] = 0;
      }

      if(health["sleep"] > 100) {
         health["sleep"] = 100;
      }

      if(health["sleep"] < 0) {
         health["sleep"] = 0;
      }

      // resetWork runs after the check so a restore queued there takes effect in the same period.
      checkHospitalisationOrCounselling();
      resetWork();
      sponsorShipService.checkAndAddPotentialSponsors();
   }

   /// <summary>
   /// Social below "hospitalisationThreshold" puts the player in counselling; exercise below
   /// "counsellingThreshold" or sleep below "sleepThreshold" puts them in hospital. Returns whether
   /// either flag was set before this check.
   /// </summary>
   private bool checkHospitalisationOrCounselling() {
      LevelProgress lp = gameService.progress.player.levelProgress;
      bool wasHospitalised = lp.isHospitalised;
      bool wasInCounselling = lp.isInCounselling;

      if(lp.health["social"] < financeService.valueSettings["hospitalisationThreshold"]) {
         lp.isInCounselling = true;
      } else {
         lp.isInCounselling = false;

         // Leaving counselling after a week flagged in weeklyHealthCheck queues the default time
         // allocation.
         if(this.lastWeekInCounselling) {
            prepareForDefaultWorkingHoursRestore();
         }
      }
      
      if(lp.health["exercise"] < financeService.valueSettings["counsellingThreshold"] || lp.health["sleep"] < financeService.valueSettings["sleepThreshold"]) {
         lp.isHospitalised = true;
      } else {
         lp.isHospitalised = false;

         if(this.lastWeekInHospital) {
            prepareForDefaultWorkingHoursRestore();
         }
      }

      return wasHospitalised || wasInCounselling;
   }

   /// <summary>
   /// Feeds the current season's finance figures into the dashboard objectives. The season totals
   /// count only when moving to the off-season, and the final call shows the summary alert.
   /// </summary>
   public void updateDashboardObjectives() {
      List<Finances> finances = gameService.progress.club.seasons[gameService.progress.club.season_id].weekStats;
      Finances defaultFinances = gameService.progress.club.seasons[gameService.progress.club.season_id].defaultWeekStats;
      
      if(defaultFinances != null) {
         // Debt is negated so that less debt gives a higher value; zero debt forces completion.
         updateObjective("wipeOutDebtObjective", -defaultFinances.metaData["debt"], false, defaultFinances.metaData["debt"] == 0f ? true : false);
         updateObjective("tutorialTicketRevenueObjective", defaultFinances.revenue.ContainsKey("TicketSales") ? defaultFinances.revenue["TicketSales"] : 0, false);
         updateObjective("tutorialCateringRevenueObjective", defaultFinances.revenue.ContainsKey("Catering") ? defaultFinances.revenue["Catering"] : 0, false);
         updateObjective("tutorialMerchandiseRevenueObjective", defaultFinances.revenue.ContainsKey("Merchandise") ? defaultFinances.revenue["Merchandise"] : 0, false);
         // A positive profit forces completion regardless of the objective's target.
         updateObjective("matchdayProfitObjective", defaultFinances.metaData.ContainsKey("Profit") ? defaultFinances.metaData["Profit"] : 0, false, defaultFinances.metaData.ContainsKey("Profit") && defaultFinances.metaData["Profit"] > 0f ? true : false);
         updateObjective("availableFundsObjective", defaultFinances.metaData.ContainsKey("availableFunds") ? defaultFinances.metaData["availableFunds"] : 0, false);
      }
      
      if(fixturesService.isTransitioningToOffSeason(gameService.progress.club.week, gameService.progress.club.seasons[gameService.progress.club.season_id].fixtures)) {
         // Season profit adds regular and one-off revenue and then subtracts regular and one-off
         // expenses across all week stats.
         float weeklyRevenueSum = finances.Sum(x => x.revenue.Sum(e => e.Value));
         weeklyRevenueSum += finances.Sum(x => x.oneOffRevenue.Sum(e => e.Value));
         float weeklyExpenseSum = finances.Sum(x => x.expenses.Sum(e => e.Value));
         weeklyExpenseSum += finances.Sum(x => x.oneOffExpenses.Sum(e => e.Value));

         updateObjective("seasonProfitObjective", (weeklyRevenueSum - weeklyExpenseSum), false, false);
         updateObjective("drawToASeason", finances.Sum(x => x.metaData["attendance"]), false);
      
      }
      
      // Completes when the season has exactly one week of stats.
      updateObjective("firstMatchInCharge", 0f, false, gameService.progress.club.seasons[gameService.progress.club.season_id].weekStats.Count == 1);  
      // Unlike the ContainsKey checks above, these sums read "TicketSales", "Catering" and
      // "Merchandise" directly from every week's revenue.
      updateObjective("careerGateRevenueObjective", finances.Sum(x => x.revenue["TicketSales"]), false);
      updateObjective("seasonCateringRevenueObjective", finances.Sum(x => x.revenue["Catering"]), false);
      updateObjective("seasonMerchandiseRevenueObjective", finances.Sum(x => x.revenue["Merchandise"]), false);
      updateObjective("drawToAMatch", gameService.progress.club.seasons[gameService.progress.club.season_id].defaultWeekStats.metaData["attendance"], false);   
      // Passing isLastObjective true here makes this call flush the summary alert for the whole
      // batch.
      updateObjective("seasonPlayed", gameService.progress.club.seasons.Count - 1, true);   
   }

   /// <summary>
   /// Objective catalogue from static data, keyed by category.
   /// </summary>
   private Dictionary<string, List<Objective>> initialiseObjectives() {
      return staticDataService.getStaticDataObject<Dictionary<string, List<Objective>>>("Objectives", false);
   }

   /// <summary>
   /// The week's maximum minus every allocation including worked hours; for example 168 - (40 + 24
   /// + 56 + 10) = 38.
   /// </summary>
   public float calculateAvailableWorkTime() {
      float allocatedHours = gameService.progress.player.levelProgress.timeAllocation.Sum(x => x.Value);
      return gameService.progress.player.levelProgress.timeAllocationMax - allocatedHours;
   }

   /// <summary>
   /// Decides how an action of value hours can go ahead. It goes ahead freely when time is
   /// disabled, is blocked in hospital or counselling, and goes ahead directly if free hours cover
   /// it. Otherwise it needs rearrangement when social, exercise and the sleep above
   /// "sleepGuardedAllocation" can absorb it.
   /// </summary>
   public PerformActionOptions canPerformPlayerAction(int value = 1) {
      if(navigationService.shouldTimeBeDisabled()) {
         return PerformActionOptions.WithNoTimeRearrangement;
      }

      if(gameService.progress.player.levelProgress.isHospitalised || gameService.progress.player.levelProgress.isInCounselling) {
          return PerformActionOptions.NotPossible;  
      }

      float availableWorkTime = calculateAvailableWorkTime();
      if(availableWorkTime - value >= 0) {
         return PerformActionOptions.WithNoTimeRearrangement;
      } 

      // For example, with no free hours, 40 social + 24 exercise + (56 - 40 guarded sleep) = 80
      // hours can be given up.
      if(gameService.progress.player.levelProgress.timeAllocation["social"] + gameService.progress.player.levelProgress.timeAllocation["exercise"] +
      (gameService.progress.player.levelProgress.timeAllocation["sleep"] - staticDataService.values["sleepGuardedAllocation"]) - value >= 0) {
        return PerformActionOptions.WithTimeRearrangement;
      }
      
      return PerformActionOptions.NotPossible;
   }

   /// <summary>
   /// Counts the action for the tutorial. When the tutorial has time disabled it succeeds without
   /// spending hours. Otherwise it books hours and broadcasts "energyChange" only when no
   /// rearrangement is needed.
   /// </summary>
   public bool performPlayerAction(int value = 1) {
      if(navigationService.isOnTutorialRoute()) {
         navigationService.onTutorialActionTaken();
      }

      if(navigationService.isOnTutorialRoute() && navigationService.shouldTimeBeDisabled()) {
         return true;
      }

      // Time disabled outside the tutorial route still returns WithNoTimeRearrangement, so the
      // hours are booked.
      if(canPerformPlayerAction(value) == PerformActionOptions.WithNoTimeRearrangement) {
         gameService.progress.player.levelProgress.timeAllocation["workedHours"] += value;
         Messenger<int>.Broadcast("energyChange", value);
         return true;
      }
      
      return false;
   }

   /// <summary>
   /// Buys only when the personal bank balance covers the price, then schedules the property's
   /// demolition after its expiration, rounded to whole weeks, passing its id.
   /// </summary>
   public bool requestPropertyPurchase (Property property) {
      CEOPlayer player = gameService.progress.player;

      if(player.bankBalance - property.price >= 0f) {
         player.bankBalance -= property.price;
         player.properties.Add(property);

         if(gameService.progress.player.bankBalance < 0) {
            futureEventsService.addFutureValueEvent("registerCEOStrike", 0, 11f);
         }
         futureEventsService.addFutureValueEvent("propertyDemolition", Mathf.RoundToInt(property.expirationTimeInWeeks), property.id);
         return true;
      }

      return false;
   }

   /// <summary>
   /// Sums each owned property's weekly maintenance cost; All with a lambda returning true serves
   /// only as a loop.
   /// </summary>
   public float calculateWeeklyPropertyMaintenanceAmount() {
      float weeklyAmount = 0;
      gameService.progress.player.properties.All(property => {
         weeklyAmount += property.weeklyMaintenanceCost;
         return true;
      });

      return weeklyAmount;
   }

   /// <summary>
   /// Property catalogue from static data.
   /// </summary>
   public List<Property> getPropertiesFromStatic() {
      return staticDataService.getStaticData<Property> ("Property", false).ToList<Property>();
   }

   /// <summary>
   /// Shifts the hospital and counselling flags and extends or resets the full-health streaks. It
   /// then feeds the streaks to four objectives, the last of which flushes the summary alert.
   /// </summary>
   public void weeklyHealthCheck () {
      lastWeekInCounselling = thisWeekInCounselling;
      thisWeekInCounselling = gameService.progress.player.levelProgress.isInCounselling ? true: false;
      lastWeekInHospital = thisWeekInHospital;
      thisWeekInHospital = gameService.progress.player.levelProgress.isHospitalised ? true : false;

      if(gameService.progress.player.levelProgress.health["exercise"] >= 100) {
         fullExerciseStreak++;
      } else {
         fullExerciseStreak = 0;
      }

      if(gameService.progress.player.levelProgress.health["social"] >= 100) {
         fullSocialStreak++;
      } else {
         fullSocialStreak = 0;
      }

      updateObjective("reachFullFitness", fullExerciseStreak, false);
      updateObjective("reachFullFamily", fullSocialStreak, false);
      updateObjective("consecutiveFullFamilyHealth", fullSocialStreak, false);
      updateObjective("consecutiveFullFitnessHealth", fullExerciseStreak, true);
      
      healthEvaluated = true;
   }

   /// <summary>
   /// Reached through a future event carrying the id as a float; does nothing when the player no
   /// longer owns that property.
   /// </summary>
   private void propertyDemolition(float id) { 
      Property property = gameService.progress.player.properties.Where(x => x.id == id).Take(1).FirstOrDefault();

      if(property != null) {
         gameService.progress.player.properties.Remove(property);
         demolishedProperty.Add(property);
      }
   }

   /// <summary>
   /// Sums the modifiers of owned properties whose attribute is "social"; properties without an
   /// attribute are skipped.
   /// </summary>
   private float propertySocialBenefits() {
         float result = 0;

         foreach(Property property in gameService.progress.player.properties) {
            if(property.attribute != null && property.attribute.Equals("social")) {
               result += property.modifier;
            }
         }

         return result;
   }

   /// <summary>
   /// Same sum for properties whose attribute is "exercise".
   /// </summary>
   private float propertyExerciseBenefits() {
      float result = 0;

      foreach(Property property in gameService.progress.player.properties) {
         if(property.attribute != null && property.attribute.Equals("exercise")) {
            result += property.modifier;
         }
      }

      return result;
   }

   /// <summary>
   /// Checks money first, from the personal or club account as chosen. A supplied validationAction
   /// then decides the result and time is not checked. Otherwise it returns true only when the
   /// hours are booked at once. A rearrangement returns false even though it goes ahead, either now
   /// when silent or through the alert.
   /// </summary>
   public bool canPlayerCompleteAction(ValidationPlayerActionHandler validationAction, int timeCost, float moneyCost = 0, DeferredPlayerActionHandler deferredAction = null, bool sourceFundsFromPersonalAccount = false, bool silent = false) {
      bool moneyAlert = false;
      bool healthAlert = false;

      if((sourceFundsFromPersonalAccount) ? (financeService.isAbleToPurchaseFromPersonalAccount(moneyCost)) : (financeService.isAbleToPurchase(moneyCost))) {

         if(validationAction != null) {
            return validationAction();
         }

         switch(canPerformPlayerAction(timeCost)) {
            case PerformActionOptions.NotPossible :
               healthAlert = true;
               break;
            
            case PerformActionOptions.WithNoTimeRearrangement:

               performPlayerAction(timeCost);
               return true;
            
            case PerformActionOptions.WithTimeRearrangement :
               alternativeActionOption(timeCost, deferredAction, silent);
               return false;
         }
      } else {
            moneyAlert = true;
      }
         
      // Silent callers get no alert for a refusal.
      if(silent) {
         return false;
      }

      if(healthAlert && moneyAlert) {
         AlertUtils.DisplayMoneyAndEnergyAlert();
         return false;
      }

      if(moneyAlert) {
         AlertUtils.DisplayMoneyAlert();
         return false;
      }

      if(healthAlert) {
         AlertUtils.DisplayEnergyAlert(gameService.progress.player.levelProgress.isHospitalised, gameService.progress.player.levelProgress.isInCounselling);
         return false;
      }

      return false;
   }

   /// <summary>
   /// Works out the extra hours needed and picks where to take them from. A roll against exercise's
   /// share of the default allocation may choose exercise; otherwise it falls back to social, then
   /// to both, then to sleep. Silent mode applies the cut and the deferred action at once;
   /// otherwise both are tied to the alert.
   /// </summary>
   public void alternativeActionOption(float taskHours, DeferredPlayerActionHandler deferredAction, bool silent = false) {
      Dictionary<string, float> valueSettings = financeService.valueSettings;

      Dictionary<string, float> timeAllocation = gameService.progress.player.levelProgress.timeAllocation;
      // For example, 2 free hours against a 5 hour task needs 3 hours taken elsewhere.
      _neededTaskHours = Mathf.Abs(calculateAvailableWorkTime() - taskHours);
      // Exercise's share of the default allocations as a percentage, for example 24 / (24 + 40) ×
      // 100 = 37.5.
      var healthPart = (valueSettings["healthDefaultAllocation"] / (valueSettings["healthDefaultAllocation"] + valueSettings["socialDefaultAllocation"])) * 100;

      var roll = RandomNumberService.Instance.Range(1, 101);
      AlertView alert = null;
      if (roll <= Mathf.RoundToInt(healthPart) && timeAllocation["exercise"] >= _neededTaskHours) {
         _type = TimeAllocationType.Exercise;
         if(!silent) {
            alert = AlertUtils.DisplayAlternativeAction(_type);
            alert.Click += completeAlternativeAction;
            if(deferredAction != null) {
               alert.DeferredActionPlay += deferredAction;
            }
         } else {
            completeAlternativeAction();
            if(deferredAction != null) {
               deferredAction();
            }
         }
      } else if (timeAllocation["social"] >= _neededTaskHours) {
         _type = TimeAllocationType.Social;
         if(!silent) {
            alert = AlertUtils.DisplayAlternativeAction(_type);
            alert.Click += completeAlternativeAction;
            if(deferredAction != null) {
               alert.DeferredActionPlay += deferredAction;
            }
         } else {
            completeAlternativeAction();
            if(deferredAction != null) {
               deferredAction();
            }
         }
      } else if (timeAllocation["social"] + timeAllocation["exercise"] >= _neededTaskHours) {
         _type = TimeAllocationType.ExerciseAndSocial;
         if(!silent) {
            alert = AlertUtils.DisplayAlternativeAction(_type);
            alert.Click += completeAlternativeAction;
            if(deferredAction != null) {
               alert.DeferredActionPlay += deferredAction;
            }
         } else {
            completeAlternativeAction();
            if(deferredAction != null) {
               deferredAction();
            }
         }
      } else {
         // The sleep cut is used with no check that enough sleep hours remain.
         _type = TimeAllocationType.Sleep;
         if(!silent) {
            alert = AlertUtils.DisplayAlternativeAction(_type);
            alert.Click += completeAlternativeAction;
            if(deferredAction != null) {
               alert.DeferredActionPlay += deferredAction;
            }
         } else {
            completeAlternativeAction();
            if(deferredAction != null) {
               deferredAction();
            }
         }
      }
   }

   /// <summary>
   /// Saves a copy of the allocation before the first cut so resetWork can restore it at the end of
   /// the period, then takes _neededTaskHours from the chosen allocation.
   /// </summary>
   public void completeAlternativeAction() {
      if(gameService.progress.player.levelProgress.previousTimeAllocation == null) {
         gameService.progress.player.levelProgress.previousTimeAllocation = ObjectCopier.Clone(gameService.progress.player.levelProgress.timeAllocation);
      }

      switch (_type)
      {
         case TimeAllocationType.Exercise:
            // The key is the enum name in lower case, for example Exercise gives "exercise".
            gameService.progress.player.levelProgress.timeAllocation[_type.ToString().ToLower()] -= _neededTaskHours;    
            break;
         
         case TimeAllocationType.Social:
            gameService.progress.player.levelProgress.timeAllocation[_type.ToString().ToLower()] -= _neededTaskHours;
            break;

         case TimeAllocationType.Sleep:
            gameService.progress.player.levelProgress.timeAllocation[_type.ToString().ToLower()] -= _neededTaskHours;
            break;

         case TimeAllocationType.ExerciseAndSocial:
            // Splits the cut in proportion to current hours; for example 10 exercise and 30 social
            // hours with 20 needed gives 5 from exercise and 15 from social.
            float exercisePerc = gameService.progress.player.levelProgress.timeAllocation["exercise"] / (gameService.progress.player.levelProgress.timeAllocation["exercise"] +
            gameService.progress.player.levelProgress.timeAllocation["social"]);
            
            float exerciseDiff = Mathf.RoundToInt(exercisePerc * _neededTaskHours);
            float socialDiff = _neededTaskHours - exerciseDiff;
            float exerciseResult = gameService.progress.player.levelProgress.timeAllocation["exercise"] - exerciseDiff;
            float socialResult = gameService.progress.player.levelProgress.timeAllocation["social"] - socialDiff;
            // If one side would go below zero, its shortfall is taken from the other so the total
            // cut stays the same.
            if(exerciseResult < 0) {
               gameService.progress.player.levelProgress.timeAllocation["exercise"] = Mathf.Max(0, exerciseResult);
               socialResult += exerciseResult;
               gameService.progress.player.levelProgress.timeAllocation["social"] = socialResult;
            } else if (socialResult < 0) {
               gameService.progress.player.levelProgress.timeAllocation["exercise"] = exerciseResult + socialResult;
               socialResult = Mathf.Max(0, socialResult);
               gameService.progress.player.levelProgress.timeAllocation["social"] = socialResult; 
            } else {
               gameService.progress.player.levelProgress.timeAllocation["exercise"] = exerciseResult;
               gameService.progress.player.levelProgress.timeAllocation["social"] = socialResult;
            }
            break;
         
         default:
            break;
      }

      // Clearing the pending cut makes a repeated call change nothing.
      _type = TimeAllocationType.None;
      _neededTaskHours = 0f;
   }

   /// <summary>
   /// Opens the "UserProfile" scene through navigationService.
   /// </summary>
   public void goToProfile() {
      navigationService.provideForwardRouteToScene("UserProfile", false, false);
   }
}
