/*
 * Keeps the player club's squad state in step with game messages. Start resolves the services,
 * loads the squad report table and subscribes handlers that change team skill, transfer budget,
 * squad wage and training budget on the club object held by the game service. Transfer windows
 * open and close through scheduled future events, with a transfer budget of -1 marking the cleared
 * state and 0 the freshly opened one. Team skill is recalculated from football staff, squad wage
 * and training budget. Wage and training amounts map to skill on exponential curves, and their
 * logarithms invert them. Grade methods place skill values in the current league's rating bands.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class SquadService : Singleton<SquadService>, IService, ISquadService
{
    /// <summary>
    /// These references stay null until initialiseServices runs, and every handler below
    /// dereferences at least one of them, so it must run before any message arrives.
    /// </summary>
    private IGameService gameService;
    private IFutureEventsService futureEventsService;
    private IStaticDataService staticDataService;
    private ITransferService transferService;

    /// <summary>
    /// Rows of the "SquadReport" static data table, filled by initialisePublicVariables.
    /// </summary>
    public List<SquadReport> squadReportDetails { get; private set; }

    /// <summary>
    /// Looks up each dependency in the service factory; Start calls this before anything reads the
    /// fields.
    /// </summary>
    public void initialiseServices()
    {
        gameService = ServiceFactory.getInstance<IGameService>();
        staticDataService = ServiceFactory.getInstance<IStaticDataService>();
        futureEventsService = ServiceFactory.getInstance<IFutureEventsService>();
        transferService = ServiceFactory.getInstance<ITransferService>();
    }

    public void initialisePublicVariables()
    {
        // Needs staticDataService, so initialiseServices must already have run.
        squadReportDetails = staticDataService.getStaticData<SquadReport>("SquadReport");
    }

    private void Start()
    {
        // Order matters: the public variables are loaded through a service resolved by the call
        // before.
        initialiseServices();
        initialisePublicVariables();

        // Handlers ending in M, and the two boost setters, receive a key/value pair and forward
        // only its Value to the float method of the same purpose.
        Messenger<KeyValuePair<string, float>>.AddListener("modifySquadSkill", modifyTeamSkillM);
        Messenger<float>.AddListener("modifySquadFromMessage", modifyTeamSkill);
        Messenger<KeyValuePair<string, float>>.AddListener("setTransferBudget", setTransferBudgetM);
        Messenger<KeyValuePair<string, float>>.AddListener("clearTransferBudget", clearTransferBudgetM);
        Messenger<KeyValuePair<string, float>>.AddListener("clearTransferBudget", clearTransferBudgetM);
        Messenger<KeyValuePair<string, float>>.AddListener("wagesBoost", setSquadWagesBoost);
        Messenger<KeyValuePair<string, float>>.AddListener("trainingBoost", setTrainingBudgetBoost);
        Messenger<float>.AddListener("closeTransferWindow", closeTransferWindow);
        Messenger<float>.AddListener("openMidSeasonTransferWindow", openMidSeasonTransferWindow);
        // The parameterless messages only schedule future value events. Those events are named
        // after the float listeners registered here, so the window opens and closes when they
        // fire.
        Messenger.AddListener("triggerFutureEventMidSeasonTransferWindowOpening", triggerFutureEventMidSeasonTransferWindowOpening);
        Messenger<float>.AddListener("closeTransferWindow", closeTransferWindow);
        Messenger<float>.AddListener("openOffSeasonTransferWindow", openOffSeasonTransferWindow);
        Messenger.AddListener("triggerFutureEventOffSeasonTransferWindowOpening", triggerFutureEventOffSeasonTransferWindowOpening);
    }

    /// <summary>
    /// Schedules the mid-season window to open 3 and close 7 units ahead, in the timing the future
    /// events service uses, so it stays open for the span between.
    /// </summary>
    private void triggerFutureEventMidSeasonTransferWindowOpening()
    {
        // open transfer window
        futureEventsService.addFutureValueEvent("openMidSeasonTransferWindow", 3, 0);
        futureEventsService.addFutureValueEvent("closeTransferWindow", 7, 0);
    }

    /// <summary>
    /// The off-season window opens at the same offset as the mid-season one but closes at 9 instead
    /// of 7, so it stays open longer.
    /// </summary>
    private void triggerFutureEventOffSeasonTransferWindowOpening()
    {
        // open transfer window
        futureEventsService.addFutureValueEvent("openOffSeasonTransferWindow", 3, 0);
        futureEventsService.addFutureValueEvent("closeTransferWindow", 9, 0);
    }


    /// <summary>
    /// Opening turns the -1 cleared marker into a zero budget. Any other budget, such as one set
    /// earlier through setTransferBudget, is kept unchanged.
    /// </summary>
    private void openMidSeasonTransferWindow(float h)
    {
        if (gameService.progress.club.transferBudget == -1f)
        {
            gameService.progress.club.transferBudget = 0f;
        }

        // Records which window is open; the off-season handler writes "OffSeason" instead.
        gameService.progress.club.transferWindow = true;
        gameService.progress.club.transferWindowType = "MidSeason";
    }

    private void openOffSeasonTransferWindow(float h)
    {
        if (gameService.progress.club.transferBudget == -1f)
        {
            gameService.progress.club.transferBudget = 0f;
        }

        gameService.progress.club.transferWindow = true;
        gameService.progress.club.transferWindowType = "OffSeason";
    }

    /// <summary>
    /// Closing puts the budget back to the -1 marker via clearTransferBudget and zeroes the
    /// transfer service's tally, so the next window counts transfers from zero.
    /// </summary>
    private void closeTransferWindow(float h)
    {
        gameService.progress.club.transferWindow = false;
        this.clearTransferBudget(0);
        transferService.transferTally = 0;
    }

    public void clearTransferBudgetM(KeyValuePair<string, float> item)
    {
        clearTransferBudget(item.Value);
    }

    public void setTransferBudgetM(KeyValuePair<string, float> item)
    {
        setTransferBudget(item.Value);
    }

    public void setTransferBudget(float value)
    {
        gameService.progress.club.transferBudget = value;
    }

    /// <summary>
    /// Writes -1, the marker that both window-opening handlers test for and replace with 0.
    /// </summary>
    public void clearTransferBudget(float value)
    {
        gameService.progress.club.transferBudget = -1;
    }


    public void modifyTeamSkillM(KeyValuePair<string, float> item)
    {
        modifyTeamSkill(item.Value);
    }

    /// <summary>
    /// Adds to the weight of the player's team in the current season's league table, found by
    /// season_id and team_id. The default of 0 changes nothing, and negative values lower the
    /// skill.
    /// </summary>
    public void modifyTeamSkill(float addition = 0)
    {
        Team ourClub = gameService.progress.club.seasons[gameService.progress.club.season_id].leagueData.teamData[gameService.progress.club.team_id];
        ourClub.weight += addition;
    }

    /// <summary>
    /// Replaces the team weight with calculateTeamSkill's result, which itself starts from the old
    /// weight, so repeated calls keep moving the skill rather than resetting it.
    /// </summary>
    public void adjustTeamSkill()
    {
        Team ourClub = gameService.progress.club.seasons[gameService.progress.club.season_id].leagueData.teamData[gameService.progress.club.team_id];
        ourClub.weight = (float)calculateTeamSkill();
    }


    /// <summary>
    /// Moves the current weight part of the way towards three targets: the skill implied by the
    /// squad wage, a staff score from the football department, and the skill implied by the
    /// training budget.
    /// </summary>
    private double calculateTeamSkill()
    {
        float currentSkill = gameService.progress.club.seasons[gameService.progress.club.season_id].leagueData.teamData[gameService.progress.club.team_id].weight;

        //Calculate the skill value from the department managers:
        float managerAddedSkill = 0;
        float managerFootballTraining = 0;
        float allOtherFootballWages = 0;

        // First department named Football, or null when there is none.
        Department departmentFootball = gameService.progress.club.departments.Where(x => x.name == "Football").Take(1).FirstOrDefault();
        if (departmentFootball != null)
        {
            Position managerFootball = departmentFootball.positions.Where(e => e.title == "Manager").Take(1).FirstOrDefault();
            if (managerFootball != null && managerFootball.employee != null)
            {
                allOtherFootballWages += managerFootball.employee.salary;
                managerAddedSkill += managerFootball.employee.skillLevel;
                // All is used only to visit each matching training entry. The lambda always
                // returns true, so enumeration never stops early and every addedSkill is summed.
                managerFootball.employee.training.Where(r => r.department == "Football").All(t =>
                {
                    managerFootballTraining += t.addedSkill;
                    return true;
                });
            }
        }

        //Calcualte the department manager skill values:
        Position headScout = departmentFootball.positions.Where(e => e.title == "Head Scout").Take(1).FirstOrDefault();
        Position physiotherapist = departmentFootball.positions.Where(e => e.title == "Physiotherapist").Take(1).FirstOrDefault();
        Position teamCoach = departmentFootball.positions.Where(e => e.title == "Team Coach").Take(1).FirstOrDefault();
        Position goalKeeperCoach = departmentFootball.positions.Where(e => e.title == "Team Goal Keeper Coach").Take(1).FirstOrDefault();
        Position performanceAnalyst = departmentFootball.positions.Where(e => e.title == "Performance Analyst").Take(1).FirstOrDefault();
        Position kitCoordinator = departmentFootball.positions.Where(e => e.title == "Kit Coordinator").Take(1).FirstOrDefault();
        Position fitnessCoach = departmentFootball.positions.Where(e => e.title == "Fitness and Conditioning Coach").Take(1).FirstOrDefault();
        Position headOfFootballOperations = departmentFootball.positions.Where(e => e.title == "Head of Football Operations").Take(1).FirstOrDefault();
        Position sportsPsychologist = departmentFootball.positions.Where(e => e.title == "Sports Psychologist ").Take(1).FirstOrDefault();


        // Each staff score is 0 when the post is missing or vacant. Otherwise it is the holder's
        // skill level plus the added skill of their Football training; e.g. skill 60 with
        // trainings of 5 and 3 scores 68.
        int headScoutScore = headScout == null ? 0 : headScout.employee == null ? 0 : headScout.employee.skillLevel + headScout.employee.training.Where(x => x.department.Equals("Football")).Sum(e => e.addedSkill);
        int physiotherapistScore = physiotherapist == null ? 0 : physiotherapist.employee == null ? 0 : physiotherapist.employee.skillLevel + physiotherapist.employee.training.Where(x => x.department.Equals("Football")).Sum(e => e.addedSkill);
        int teamCoachScore = teamCoach == null ? 0 : teamCoach.employee == null ? 0 : teamCoach.employee.skillLevel + teamCoach.employee.training.Where(x => x.department.Equals("Football")).Sum(e => e.addedSkill);
        int goalKeeperCoachScore = goalKeeperCoach == null ? 0 : goalKeeperCoach.employee == null ? 0 : goalKeeperCoach.employee.skillLevel + goalKeeperCoach.employee.training.Where(x => x.department.Equals("Football")).Sum(e => e.addedSkill);
        int performanceAnalystScore = performanceAnalyst == null ? 0 : performanceAnalyst.employee == null ? 0 : performanceAnalyst.employee.skillLevel + performanceAnalyst.employee.training.Where(x => x.department.Equals("Football")).Sum(e => e.addedSkill);
        int kitCoordinatorScore = kitCoordinator == null ? 0 : kitCoordinator.employee == null ? 0 : kitCoordinator.employee.skillLevel + kitCoordinator.employee.training.Where(x => x.department.Equals("Football")).Sum(e => e.addedSkill);
        int fitnessCoachScore = fitnessCoach == null ? 0 : fitnessCoach.employee == null ? 0 : fitnessCoach.employee.skillLevel + fitnessCoach.employee.training.Where(x => x.department.Equals("Football")).Sum(e => e.addedSkill);
        int headOfFootballOperationsScore = headOfFootballOperations == null ? 0 : headOfFootballOperations.employee == null ? 0 : headOfFootballOperations.employee.skillLevel + headOfFootballOperations.employee.training.Where(x => x.department.Equals("Football")).Sum(e => e.addedSkill);
        int sportsPsychologistScore = sportsPsychologist == null ? 0 : sportsPsychologist.employee == null ? 0 : sportsPsychologist.employee.skillLevel + sportsPsychologist.employee.training.Where(x => x.department.Equals("Football")).Sum(e => e.addedSkill);

        // Manager skill and manager training count in full, while other staff count at 0.2, 0.1 or
        // 0.05. E.g. a manager of 50 with 4 training and a head scout scoring 68 give 54 + 13.6 =
        // 67.6 when every other post is empty.
        var newSkill = managerAddedSkill + managerFootballTraining + (0.2f) * headScoutScore + (0.2f) * physiotherapistScore + (0.2f) * teamCoachScore + (0.1f) * goalKeeperCoachScore + (0.1f) * performanceAnalystScore + (0.1f) * kitCoordinatorScore + (0.1f) * fitnessCoachScore + (0.05f) * headOfFootballOperationsScore + (0.1f) * sportsPsychologistScore;

        float trainingBudgetLog = calculateTrainingLog();
        float squadWageLog = calculateWageLog();

        // Each term pulls the current skill towards one target by a fraction read from the static
        // value settings. E.g. with current 50, a wage skill of 60 and a first fraction of 0.1,
        // the wage term adds 1. A fraction of 1 would replace the skill with that target, and 0
        // ignores the target.
        var averageSkill = (currentSkill + (staticDataService.values["squalSkillEvolution_1"] * (squadWageLog - currentSkill)) + (staticDataService.values["squalSkillEvolution_2"] * (newSkill - currentSkill)) + (staticDataService.values["squalSkillEvolution_3"] * (trainingBudgetLog - currentSkill)));

        return averageSkill;

    }

    /// <summary>
    /// Inverse of calculateWageFromSkill: the log, in base 133.33333^(1/60), of the wage divided by
    /// the curve's base amount gives the skill that wage buys. So 2,000,000 maps back to 100 and
    /// 15,000 to 40. A zero or negative wage returns 0, keeping the logarithm away from
    /// non-positive input.
    /// </summary>
    public float calculateWageLog()
    {
        float squadWageSkill = 0;
        if (gameService.progress.club.squadWage > 0)
        {
            squadWageSkill = UnityEngine.Mathf.Log(gameService.progress.club.squadWage / (2000000f / UnityEngine.Mathf.Pow(133.33333f, 1.6666666f)), UnityEngine.Mathf.Pow(133.33333f, 1.0f / 60.0f));
        }

        return squadWageSkill;
    }

    /// <summary>
    /// Inverse of calculateTraining in base 50000^(1/79), so a budget of 50 maps to skill 20 and
    /// 2,500,000 to 99. A zero or negative budget returns 0.
    /// </summary>
    public float calculateTrainingLog()
    {
        float trainingBudgetSkill = 0;
        if (gameService.progress.club.trainingBudget > 0)
        {
            trainingBudgetSkill = UnityEngine.Mathf.Log(gameService.progress.club.trainingBudget / (50f / UnityEngine.Mathf.Pow(UnityEngine.Mathf.Pow(50000f, 1.0f / 79.0f), 20)), UnityEngine.Mathf.Pow(50000f, 1.0f / 79.0f));
        }

        return trainingBudgetSkill;
    }

    /// <summary>
    /// Exponential wage curve in which each skill point multiplies the wage by 133.33333^(1/60).
    /// The exponent 1/(60/100) anchors skill 100 at 2,000,000, and skill 40 gives about 15,000.
    /// </summary>
    public float calculateWage(float skill)
    {
        float average_amount = 2000000 / UnityEngine.Mathf.Pow(133.33333f, (1.0f / (60.0f / 100.0f)));
        float current_value = UnityEngine.Mathf.Pow(133.33333f, (1.0f / 60.0f));
        float wage = average_amount * UnityEngine.Mathf.Pow(current_value, skill);
        return wage;
    }

    /// <summary>
    /// Each skill point multiplies the budget by 50000^(1/79), anchored so that skill 20 costs 50.
    /// Skill 99 then costs 2,500,000, because 79 points span a factor of 50000.
    /// </summary>
    public float calculateTraining(float skill)
    {
        float average_amount = 50 / UnityEngine.Mathf.Pow(50000f, (20.0f / 79.0f));
        float current_value = UnityEngine.Mathf.Pow(50000f, (1.0f / 79.0f));
        float training = average_amount * UnityEngine.Mathf.Pow(current_value, skill);
        return training;
    }

    /// <summary>
    /// Same curve as calculateWage with the anchor exponent written out. Its constants match those
    /// inverted by calculateWageLog, and squadWagesBoost takes its limits from it.
    /// </summary>
    public float calculateWageFromSkill(float skill)
    {
        float average_amount = 2000000 / UnityEngine.Mathf.Pow(133.33333f, 1.6666666f);
        float current_value = UnityEngine.Mathf.Pow(133.33333f, 1.0f / 60.0f);
        float wage = average_amount * UnityEngine.Mathf.Pow(current_value, skill);
        return wage;
    }

    /// <summary>
    /// Compares the Football manager's rating band with the club's, both taken from the current
    /// league's grades, and clamps the difference to -2..2. E.g. manager grade 7 against club grade
    /// 3 gives 4, returned as 2. A vacant manager post returns 0.
    /// </summary>
    public int calculateManagerGradeDifference()
    {
        Position manager = gameService.progress.club.departments.Where(x => x.name == "Football").Take(1).FirstOrDefault().positions.Where(e => e.title == "Manager").Take(1).FirstOrDefault();
        List<Rating> ratings = gameService.progress.club.seasons[gameService.progress.club.season_id].leagueData.grades;

        Team ourClub = gameService.progress.club.seasons[gameService.progress.club.season_id].leagueData.teamData[gameService.progress.club.team_id];
        // Values are rounded before the band test, so a weight of 72.6 is looked up as 73. The
        // first band whose inclusive range contains it wins.
        Rating clubRating = ratings.Where(x => UnityEngine.Mathf.RoundToInt(ourClub.weight) >= x.rangeStart && UnityEngine.Mathf.RoundToInt(ourClub.weight) <= x.rangeEnd).FirstOrDefault();
        // Values off the scale fall back to the band starting at 0 or the one ending at 100, so a
        // weight of -3 takes the bottom band.
        if (clubRating == null)
        {
            if (ourClub.weight < 0)
            {
                clubRating = ratings.Where(x => 0 == x.rangeStart).FirstOrDefault();
            }
            else if (ourClub.weight > 100)
            {
                clubRating = ratings.Where(x => 100 == x.rangeEnd).FirstOrDefault();
            }
        }

        int managerGradeDifference = 0;
        if (manager.employee == null)
        { }
        else
        {
            // The manager's skill goes through the same rounding and fallback as the club weight.
            Rating managerRating = ratings.Where(x => UnityEngine.Mathf.RoundToInt(manager.employee.skillLevel) >= x.rangeStart && UnityEngine.Mathf.RoundToInt(manager.employee.skillLevel) <= x.rangeEnd).FirstOrDefault();
            if (managerRating == null)
            {
                if (manager.employee.skillLevel < 0)
                {
                    managerRating = ratings.Where(x => 0 == x.rangeStart).FirstOrDefault();
                }
                else if (manager.employee.skillLevel > 100)
                {
                    managerRating = ratings.Where(x => 100 == x.rangeEnd).FirstOrDefault();
                }
            }
            managerGradeDifference = UnityEngine.Mathf.RoundToInt(managerRating.integerGrade - clubRating.integerGrade);
            if (managerGradeDifference > 2)
            {
                managerGradeDifference = 2;
            }
            else if (managerGradeDifference < -2)
            {
                managerGradeDifference = -2;
            }
        }
        return managerGradeDifference;
    }

    /// <summary>
    /// Scales the training budget by a percentage, so 1000 becomes 1100 with +10 or 750 with -25.
    /// The result is then clamped between the budgets calculateTraining gives for the league's
    /// minimum and maximum training skills, with the maximum checked first.
    /// </summary>
    public void trainingBudgetBoost(float percentChange)
    {
        League league = gameService.progress.club.seasons[gameService.progress.club.season_id].leagueData;
        float maxTraining = this.calculateTraining(league.trainingBudgetMaxSkill);
        float minTraining = this.calculateTraining(league.trainingBudgetMinSkill);
        float onePercentTraining = gameService.progress.club.trainingBudget / 100f;
        var newTraining = (onePercentTraining * (100 + percentChange));

        if (newTraining > maxTraining)
        {
            gameService.progress.club.trainingBudget = maxTraining;
        }
        else if (newTraining < minTraining)
        {
            gameService.progress.club.trainingBudget = minTraining;
        }
        else
        {
            gameService.progress.club.trainingBudget = newTraining;
        }
    }

    /// <summary>
    /// Same scaling and clamping for the squad wage, with the limits taken from the wage curve at
    /// the league's minimum and maximum squad wage skills.
    /// </summary>
    public void squadWagesBoost(float percentChange)
    {
        League league = gameService.progress.club.seasons[gameService.progress.club.season_id].leagueData;
        float maxSquadWage = this.calculateWageFromSkill(league.squadWageBudgetMaxSkill);
        float minSquadWage = this.calculateWageFromSkill(league.squadWageMinSkill);
        float onePercentSquadWage = gameService.progress.club.squadWage / 100f;
        var newSquadWage = (onePercentSquadWage * (100 + percentChange));

        if (newSquadWage > maxSquadWage)
        {
            gameService.progress.club.squadWage = maxSquadWage;
        }
        else if (newSquadWage < minSquadWage)
        {
            gameService.progress.club.squadWage = minSquadWage;
        }
        else
        {
            gameService.progress.club.squadWage = newSquadWage;
        }
    }

    public void setSquadWagesBoost(System.Collections.Generic.KeyValuePair<string, float> item)
    {
        squadWagesBoost(item.Value);
    }

    public void setTrainingBudgetBoost(KeyValuePair<string, float> item)
    {
        trainingBudgetBoost(item.Value);
    }

    /// <summary>
    /// Returns the integer grade of the band holding the team's rounded weight, with the same
    /// below-0 and above-100 fallbacks as calculateManagerGradeDifference.
    /// </summary>
    public int calculateClubGrade()
    {
        List<Rating> ratings = gameService.progress.club.seasons[gameService.progress.club.season_id].leagueData.grades;

        Team ourClub = gameService.progress.club.seasons[gameService.progress.club.season_id].leagueData.teamData[gameService.progress.club.team_id];
        Rating clubRating = ratings.Where(x => UnityEngine.Mathf.RoundToInt(ourClub.weight) >= x.rangeStart && UnityEngine.Mathf.RoundToInt(ourClub.weight) <= x.rangeEnd).FirstOrDefault();
        if (clubRating == null)
        {
            if (ourClub.weight < 0)
            {
                clubRating = ratings.Where(x => 0 == x.rangeStart).FirstOrDefault();
            }
            else if (ourClub.weight > 100)
            {
                clubRating = ratings.Where(x => 100 == x.rangeEnd).FirstOrDefault();
            }
        }
        return (clubRating.integerGrade);
    }
}
