/*
 * Runs a club's community department. It loads initiatives, headlines and effect ranges from
 * static data, and it reacts to messenger events that buy initiatives or shift community concerns.
 * Each call to initiativeEffects turns the points of staffed, managed initiatives into changes to
 * a concern's progress, to on-field sentiment and to fan base size. Start must run first, because
 * it resolves the services and fills the effect-range lists that the calculations read. The
 * initiatives, concerns, departments and fan base size in gameService.progress.club are read and
 * changed in place.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using System;

public class CommunityService : Singleton<CommunityService>,IService,ICommunityService
{
    private IStaticDataService staticDataService;
    private IFinanceService financeService;
    private IFutureEventsService futureEventsService;
    private IGameService gameService;
    private IPersonnelService personnelService;
    private IFanService fanService;

    /// <summary>
    /// Catalogue cache filled on the first getInitiatives call; purchases look up entries here by
    /// id.
    /// </summary>
    private List<Initiative> initiatives;
    /// <summary>
    /// Every community effect range. The per-concern lookups filter this list each call, while the
    /// two public lists below are filtered once at start-up.
    /// </summary>
    private List<EffectRange> effectRanges;

    public List<EffectRange> effectOfInitiativePointsOnFans { get; set; }
    public List<EffectRange> effectOfEmployeeSkillOnValue { get; set; }

    public void initialiseServices()
    {
        staticDataService = ServiceFactory.getInstance<IStaticDataService>();
        financeService = ServiceFactory.getInstance<IFinanceService>();
        futureEventsService = ServiceFactory.getInstance<IFutureEventsService>();
        gameService = ServiceFactory.getInstance<IGameService>();
        personnelService = ServiceFactory.getInstance<IPersonnelService>();
        fanService = ServiceFactory.getInstance<IFanService>();
    }

    public void initialisePublicVariables()
    {
        effectRanges = getEffectRanges();
        effectOfInitiativePointsOnFans = effectRanges.Where(x => x.effectOf.Equals("totalInitiativePoints") & x.value.Equals("fans")).ToList();
        // Only the effectOf column is checked, so any value column counts; calculateStaffImpact
        // reads this list.
        effectOfEmployeeSkillOnValue = effectRanges.Where(x => x.effectOf.Equals("employeeSkill")).ToList();
    }

    private void Start()
    {
        // Services must be resolved first because initialisePublicVariables reads
        // staticDataService.
        initialiseServices();
        initialisePublicVariables();
        // Payloads are floats, so the initiative id arrives as a float and is compared to
        // catalogue ids as one.
        Messenger<float>.AddListener("initiativePurchase", actionInitiativePurchase);
        Messenger<float>.AddListener("modifyCommunityHealth", modifyCommunityHealth);
        Messenger<float>.AddListener("modifyCommunitySafety", modifyCommunitySafety);
        Messenger<float>.AddListener("modifyCommunityHappiness", modifyCommunityHappiness);
    }

    private void modifyCommunityHealth(float data)
    {
        // Mathf.RoundToInt rounds halves to even (2.5 adds 2). The total is not clamped here, so
        // progress can leave 0–100; getHeadline and getEffectOfConcernOnFans clamp it when
        // reading. A missing concern makes Find return null and the line throw.
        gameService.progress.club.communityConcerns.Find(x => x.name.Equals("health")).progressPoints += Mathf.RoundToInt(data);
    }

    private void modifyCommunitySafety(float data)
    {
        gameService.progress.club.communityConcerns.Find(x => x.name.Equals("safety")).progressPoints += Mathf.RoundToInt(data);
    }

    private void modifyCommunityHappiness(float data)
    {
        gameService.progress.club.communityConcerns.Find(x => x.name.Equals("happiness")).progressPoints += Mathf.RoundToInt(data);
    }

    private List<EffectRange> getEffectRanges()
    {   
        return staticDataService.getStaticData<EffectRange>("CommunityEffectRanges", false);        
    }

    public List<Initiative> getInitiatives()
    {
        // Once loaded, the catalogue is never reloaded.
        if (initiatives != null)
        {
            return initiatives;
        }
        initiatives = staticDataService.getStaticData<Initiative>("CommunityInitiatives", false);
        return initiatives;
    }

    private List<Headline> getHeadlines()
    {       
        return staticDataService.getStaticData<Headline>("CommunityHeadlines", false);      
    }

    public Headline getHeadline(CommunityConcern concern)
    {
        // Clamps progress to 0–100 for lookup: -5 becomes 0, 130 becomes 100, and 40 stays 40.
        float normalisedProgressPoints = concern.progressPoints < 0 ? Mathf.Max(0, concern.progressPoints) : Mathf.Min(100, concern.progressPoints);
        // Headline type and concern name are compared case-insensitively.
        List<Headline> matchedHeadlines = getHeadlines().Where(x => x.type.ToLower().Equals(concern.name.ToLower())).ToList();
        // Returns the first headline whose inclusive range holds the value, or null if none does.
        return matchedHeadlines.Find(x => normalisedProgressPoints >= x.rangeStart && normalisedProgressPoints <= x.rangeEnd);
    }

    /// <summary>
    /// The purchase is applied at once and the result is always true.
    /// </summary>
    public bool requestInitiativePurchase(Initiative initiative)
    {
        actionInitiativePurchase(initiative.id);
        return true;
    }

    /// <summary>
    /// Sums costPerFan times fanbase size over staffed, managed initiatives. Two such initiatives
    /// at 0.5 and 0.25 with 1000 fans cost 750.
    /// </summary>
    public float getInitiativesCost()
    {
        float currentCost = 0;
        List<Initiative> managedInitiatives = this.managedInitiatives();
        foreach (Initiative initiative in gameService.progress.club.communityInitiatives)
        {
            if (initiative.position.employee != null && managedInitiatives.Contains(initiative))
            {
                currentCost += (initiative.costPerFan * fanService.getFanbaseSize());
            }
        }
        return currentCost;
    }

    /// <summary>
    /// Decides whether a newly bought initiative can share an existing position. Same-title
    /// positions below the staff limit are reused; otherwise an alert reports whether an extra job
    /// or a new job is needed.
    /// </summary>
    private void actionInitiativePurchase(float id)
    {
        List<Initiative> initiatives = getInitiatives().ToList();
        // Finds the catalogue entry by id and works on a clone of it.
        Initiative initiative = ObjectCopier.Clone(initiatives.Find(x => x.id == id));
        // The parent link is read by calculateStaffImpact to match training to the initiative's
        // name.
        initiative.position.parent = initiative;
        Dictionary<Position, int> positions = new Dictionary<Position, int>();
        bool moreCommunityManagerAdded = false;
        foreach (Initiative clubInitiative in gameService.progress.club.communityInitiatives)
        {
            // Counts how many bought initiatives share each Position object. On the second and
            // later sightings, the position's parent is pointed at the current initiative.
            if (positions.ContainsKey(clubInitiative.position))
            {
                clubInitiative.position.parent = clubInitiative;
                positions[clubInitiative.position]++;
            }
            else
            {                
                positions.Add(clubInitiative.position, 1);
            }
        }
        List<Position> keysToRemove = new List<Position>();
        foreach (KeyValuePair<Position, int> entry in positions)
        {
            //Initiatives above the defined limit, OR
            //Initiatives who dont match the currently bought one
            if (entry.Value >= staticDataService.values["communityStaffLimit"] || !entry.Key.title.Equals(initiative.position.title))
            {
                keysToRemove.Add(entry.Key);
                moreCommunityManagerAdded |= entry.Key.title.Equals(initiative.position.title);
            }
        }
        foreach (Position keyToRemove in keysToRemove)
        {
            positions.Remove(keyToRemove);
        }
        if (positions.Count > 0)
        {
            // Reusing the Position object lets one employee cover several initiatives.
            initiative.position = positions.First().Key;
            moreCommunityManagerAdded = true;
        }
        else if (moreCommunityManagerAdded)
        {
            AlertUtils.DisplayAdditionalJobNeeded();
        }
        else
        {
            AlertUtils.DisplayNewJobCreated();
        }
        // The initiative is added in every branch, including when no position is reused.
        gameService.progress.club.communityInitiatives.Add(initiative);
    }

    /// <summary>
    /// Returns nothing. It schedules a future event only when every concern holds exactly
    /// initiativeSpaces initiatives and there are fewer than two community managers. With no
    /// concerns at all, the check counts as filled.
    /// </summary>
    public void noInitiativeSpacesLeft()
    {
        bool allSpacesFilled = true;
        foreach (CommunityConcern concern in gameService.progress.club.communityConcerns)
        {
            int initiativeCount = (gameService.progress.club.communityInitiatives.Where(x => x.type.Equals(concern.name)).Count());
            if (initiativeCount != concern.initiativeSpaces)
            {
                allSpacesFilled = false;
            }
        }
        if (allSpacesFilled && personnelService.noOfCommunityManagers() < 2)
        {
            futureEventsService.addFutureValueEvent("sendMessageById", 2, 6f);
        }

    }

    /// <summary>
    /// Adds an empty, unfilled position with the given title to the Community department. Find
    /// returns null if that department is missing, and the Add then throws.
    /// </summary>
    public void createCommunityPosition(string roleName)
    {
        Department department = gameService.progress.club.departments.Find(x => x.name.Equals("Community"));
        Position position = new Position();
        position.title = roleName;
        department.positions.Add(position);

    }

    /// <summary>
    /// Sums points of this concern's initiatives that are both staffed and managed, then clamps to
    /// 0–100. For example, 40 + 70 gives 110, which becomes 100.
    /// </summary>
    private int getTotalInitiativePoints(CommunityConcern concern)
    {
        List<Initiative> managedInitiatives = this.managedInitiatives();
        List<Initiative> initiatives = gameService.progress.club.communityInitiatives.FindAll(x => x.type.ToLower().Equals(concern.name.ToLower()));
        int totalInitiativePoints = 0;        
        foreach (Initiative initiative in initiatives)
        {
            if (initiative.position.employee != null && managedInitiatives.Contains(initiative))
            {
                totalInitiativePoints += initiative.points;
            }
        }
        totalInitiativePoints = totalInitiativePoints < 0 ? Mathf.Max(0, totalInitiativePoints) : Mathf.Min(100, totalInitiativePoints);
        return totalInitiativePoints;
    }

    private float getEffectOfInitiativePointsOnFans(int points)
    {
        // The league of the current season, indexed by season_id, picks the fan-effect row.
        int leagueID = gameService.progress.club.seasons[gameService.progress.club.season_id].league_id;
        // If no range for that league holds the points, Find returns null and reading effectChange
        // throws.
        return this.effectOfInitiativePointsOnFans.Find(x => x.league == leagueID && x.rangeStart <= points && x.rangeEnd >= points).effectChange;
    }

    private float getEffectOfInitiativePointsOnConcern(int initiativePoints, CommunityConcern concern)
    {
        // Matches the concern name case-sensitively, unlike the lowercase match in
        // getTotalInitiativePoints.
        List<EffectRange> effectRanges = this.effectRanges.Where(x => x.effectOf.Equals("totalInitiativePoints") & x.value.Equals(concern.name)).ToList();
        return effectRanges.Find(x => x.rangeStart <= initiativePoints && x.rangeEnd >= initiativePoints).effectChange;
    }

    private float getEffectOfConcernOnFans(CommunityConcern concern)
    {
        List<EffectRange> effectRanges = this.effectRanges.Where(x => x.effectOf.Equals(concern.name) & x.value.Equals("fans")).ToList();        
        // Clamps progress to 0–100 before lookup, as getHeadline does.
        int normalisedProgressPoints = concern.progressPoints;
        if (normalisedProgressPoints < 0)
        {
            normalisedProgressPoints = 0;
        }
        else
        {
            normalisedProgressPoints = Math.Min(100, normalisedProgressPoints);
        }
        return effectRanges.Find(x => x.rangeStart <= normalisedProgressPoints && x.rangeEnd >= normalisedProgressPoints).effectChange;
    }

    /// <summary>
    /// Scales only gains by staff skill; losses are returned unchanged.
    /// </summary>
    private float calculateStaffImpact(float value)
    {
        //Ignore staff capabilities if there is a decrease in fans
        if (value <= 0)
        {
            return value;
        }

        float newFansEffect = 0;
        List<EmployeeCV> workedStaffMember = new List<EmployeeCV>();
        int sumOfSkills = 0;
        // Counts each distinct employee across all bought initiatives, not just this concern's.
        // Training only counts where its department equals the parent initiative's name.
        foreach (Initiative initiative in gameService.progress.club.communityInitiatives)
        {
            if (!workedStaffMember.Contains(initiative.position.employee) && initiative.position.employee != null)
            {
                workedStaffMember.Add(initiative.position.employee);
                sumOfSkills += initiative.position.employee.skillLevel + initiative.position.employee.training.Where(y => y.department == initiative.position.parent.name).Sum(x => x.addedSkill);
            }
        }

        int averageSkill = 0;
        if (workedStaffMember.Count > 0)
        {
            // Integer division truncates: skills 5 and 8 give an average of 13/2 = 6.
            averageSkill = sumOfSkills / workedStaffMember.Count;
        }
        // With no staff the average is 0, and a range holding 0 is still looked up.
        float multiplicativeModifier = this.effectOfEmployeeSkillOnValue
            .Find(x => x.rangeStart <= averageSkill && x.rangeEnd >= averageSkill)
            .effectChange;
        // The modifier is a percentage: a value of 10 with modifier 20 gives 10/100 × 120 = 12.
        newFansEffect = (value / 100) * (100f + multiplicativeModifier);

        return newFansEffect;
    }

    /// <summary>
    /// Adds the adjustment, clamps to 0–100 and rounds. For example, 95 + 8.4 gives 103.4, which
    /// becomes 100.
    /// </summary>
    private void affectType(CommunityConcern concern, float percentageAdjustment)
    {
        float previousProgress = concern.progressPoints;
        previousProgress += percentageAdjustment;
        previousProgress = previousProgress < 0 ? Mathf.Max(0, previousProgress) : Mathf.Min(100, previousProgress);
        concern.progressPoints = Mathf.RoundToInt(previousProgress);
        
    }

    /// <summary>
    /// Applies one turn of a concern: initiative points drive fan change and concern change, both
    /// scaled by staff skill. The concern's updated progress then drives a second fan change.
    /// </summary>
    public void initiativeEffects(CommunityConcern concern)
    {        
        //******************************************************* //       
        //      Alter Fan Base Based on Initiatives              //
        //******************************************************* //	
        int totalInitiativePoints = getTotalInitiativePoints(concern);
        float percentageOfFansChange = getEffectOfInitiativePointsOnFans(totalInitiativePoints);
        percentageOfFansChange = calculateStaffImpact(percentageOfFansChange);        
        // Sentiment is reported under "community" for the initiative effect and under the
        // concern's name further down.
        financeService.modifyOnFieldSentiment("community", percentageOfFansChange);
        float numberOfFans = gameService.progress.club.fanBaseSize;
        
        //******************************************************* //        
        //          End of Alter Fan Base Based on Initiatives   //
        //******************************************************* //

        //******************************************************* //
        //      Alter Concern Level Based on Initiatives         //
        //******************************************************* //	                	
        float effectOfInitiativePointsOnConcern = getEffectOfInitiativePointsOnConcern(totalInitiativePoints, concern);
        effectOfInitiativePointsOnConcern = calculateStaffImpact(effectOfInitiativePointsOnConcern);
        // The concern must be updated before getEffectOfConcernOnFans reads it, so its fan effect
        // reflects this turn's change.
        affectType(concern, effectOfInitiativePointsOnConcern);
        // The funding label comes from the staff-scaled change.
        setFundingLevelString(concern, effectOfInitiativePointsOnConcern);
        //Return the effect of concern on fanbase
        effectOfInitiativePointsOnConcern = getEffectOfConcernOnFans(concern);
        financeService.modifyOnFieldSentiment(concern.name, effectOfInitiativePointsOnConcern);
        numberOfFans = gameService.progress.club.fanBaseSize;
        // Both percentages apply to the current fan base, rounded up. For example, 1000 fans with
        // effects of 2 and 3 gives 1050.
        numberOfFans += (numberOfFans / 100) * (effectOfInitiativePointsOnConcern + percentageOfFansChange);
        gameService.progress.club.fanBaseSize = Mathf.CeilToInt(numberOfFans);

        //******************************************************* //
        //      End of Alter Concern Level Based on Initiatives  //
        //******************************************************* //

    }

    /// <summary>
    /// Only the sign matters: below zero is "Inadequate", exactly zero is "Adequate", and above
    /// zero is "Great".
    /// </summary>
    private void setFundingLevelString(CommunityConcern concern, float value)
    {
        string fundingLevel = string.Empty;
        if (value < 0)
        {
            fundingLevel = "Inadequate";
        }
        else if (value == 0)
        {
            fundingLevel = "Adequate";
        }
        else
        {
            fundingLevel = "Great";
        }
        concern.fundingLevel = fundingLevel;
    }

    /// <summary>
    /// True only when the Community department has a position titled Community Manager, filled or
    /// not.
    /// </summary>
    public bool hasCommunityManager()
    {
        Department department = gameService.progress.club.departments.Find(x => x.name.Equals("Community"));
        if (department != null)
        {
            Position position = department.positions.Find(x => x.title.Equals("Community Manager"));
            if (position != null)
            {
                return true;
            }
            return false;
        }
        return false;
    }



    /// <summary>
    /// Like hasCommunityManager, but also needs an employee in that position.
    /// </summary>
    public bool hasCommunityManagerFilled()
    {
        Department department = gameService.progress.club.departments.Find(x => x.name.Equals("Community"));
        if (department != null)
        {
            Position position = department.positions.Find(x => x.title.Equals("Community Manager"));
            if (position != null && position.employee!=null)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Counts catalogue initiatives of a type, not bought ones, matching case-sensitively.
    /// </summary>
    public int numberOfInitiatives(string concern)
    {
        List<Initiative> initiatives = getInitiatives().Where(x => x.type.Equals(concern)).ToList();
        if (initiatives != null)
        {
            return initiatives.Count;
        }

        return 0;
    }

    /// <summary>
    /// True if any bought initiative lacks an employee; false when none are bought.
    /// </summary>
    public bool unstaffedInitiatives()
    {
        bool unstaffedInitiatives = false;
        foreach (Initiative initiative in gameService.progress.club.communityInitiatives)
        {
            if (initiative.position.employee == null)
            {
                unstaffedInitiatives = true;
            }
        }
        return unstaffedInitiatives;
    }

    /// <summary>
    /// Adds the impact without clamping, as the messenger handlers do.
    /// </summary>
    private void messageImpactOnConcern(string concernName, int concernImpact)
    {
        CommunityConcern concern = gameService.progress.club.communityConcerns.Find(x => x.name.Equals(concernName));
        concern.progressPoints += concernImpact;
    }

    /// <summary>
    /// Decides which bought initiatives count toward cost and points. There is none with no
    /// managers. With one manager, all count only if that manager is working. With two or more, all
    /// count if at least two work; if only one works, a per-concern share counts; if none work,
    /// there is none.
    /// </summary>
    public List<Initiative> managedInitiatives()
    {
        List<Initiative> managedInitiatives = new List<Initiative>();
        int noOfCommunityManagers = personnelService.noOfCommunityManagers();
        int noOfWorkingCommunityManagers = personnelService.noOfWorkingCommunityManagers();
        if (noOfCommunityManagers<=0)
        {
            return managedInitiatives;
        }        
        if(noOfCommunityManagers == 1)
        {
            if(noOfWorkingCommunityManagers!=1)
            {
                return managedInitiatives;
            }
            managedInitiatives.AddRange(gameService.progress.club.communityInitiatives);
            return managedInitiatives;
        }
        if (noOfCommunityManagers >= 2)
        {
            if (noOfWorkingCommunityManagers >= 2)
            {
                managedInitiatives.AddRange(gameService.progress.club.communityInitiatives);                
            }            
            else if (noOfWorkingCommunityManagers == 1)
            {                
                foreach (CommunityConcern concern in gameService.progress.club.communityConcerns)
                {
                    // Up to half of each concern's spaces, rounded up. Five spaces gives ceil(2.5)
                    // = 3, and the first three initiatives of that type in bought order are taken.
                    int halfOfConcernInitiatives = Mathf.CeilToInt(concern.initiativeSpaces / 2f);
                    managedInitiatives.AddRange(gameService.progress.club.communityInitiatives.Where(x => x.type.Equals(concern.name)).Take(halfOfConcernInitiatives).ToList());                    
                }
            }
            else
            {
                return managedInitiatives;
            }
            return managedInitiatives;

        }        

        return managedInitiatives;
    }

}
