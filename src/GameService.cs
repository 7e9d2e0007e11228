/*
 * Creates, holds, saves, loads and deletes the single game progress that the other services read
 * through the progress property. Awake builds the JSON settings and Start resolves the other
 * services, so createNewGame can only run after Start. createNewGame assembles a club, a player
 * and season 0 with its fixtures, and stores them as the current progress. restartGame rebuilds
 * that progress from the current names and keeps the team's shield image. SaveGame and
 * hasLastSavedGame round-trip the progress through one JSON file, and gameOver clears the progress
 * and deletes that file.
 */
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using Newtonsoft.Json;
using System.IO;
using System.Linq;
using UnityEngine;

/**
 * Service that takes care of all things relating to the gameService functionality of the game.
 * This will encapsulate the gameService functionality and provide an API interface so that
 * other services can retrieve information about the current status of the gameService and if necessary
 * update these statuses.
 */
public class GameService : Singleton<GameService>, IService, IGameService
{

    //resources from the systems core
    private IFixturesService fixturesService;
    private IFinanceService financeService;
    private IPersonnelService personnelService;
    private IFacilitiesService facilitiesService;
    private IPlayerService playerService;
    private INavigationService navigationService;
    private IMatchService matchService;
    private ILeaguesService leaguesService;
    private IStaticDataService staticDataService;
    private ISquadService squadService;

    /// <summary>
    /// Built once in Awake and used by both SaveGame and loadGame, so a file only loads back
    /// correctly while both sides use these same settings.
    /// </summary>
    private JsonSerializerSettings settings;
    /// <summary>
    /// The one save file that saving, loading, the existence check and deletion all share.
    /// </summary>
    private String filepath = String.Format("{0}/{1}", Application.persistentDataPath, "main.data");


    //properties 
    public GameProgress progress { get; set; }

    private void Awake()
    {
        // PreserveReferencesHandling.All keeps an object that is referenced twice as one object
        // after loading, such as a League held in both club.leagues and a season's leagueData.
        // TypeNameHandling.All writes runtime types, so entries in futureEvents come back as
        // FutureStringEvent or FutureValueEvent rather than the base FutureEvent.
        this.settings = new JsonSerializerSettings
        {
            PreserveReferencesHandling = PreserveReferencesHandling.All,
            TypeNameHandling = TypeNameHandling.All
        };
    }


    void Start()
    {

        this.fixturesService = ServiceFactory.getInstance<IFixturesService>();
        this.financeService = ServiceFactory.getInstance<IFinanceService>();
        this.personnelService = ServiceFactory.getInstance<IPersonnelService>();
        this.facilitiesService = ServiceFactory.getInstance<IFacilitiesService>();
        this.playerService = ServiceFactory.getInstance<IPlayerService>();
        this.leaguesService = ServiceFactory.getInstance<ILeaguesService>();
        this.navigationService = ServiceFactory.getInstance<INavigationService>();
        this.matchService = ServiceFactory.getInstance<IMatchService>();
        this.staticDataService = ServiceFactory.getInstance<IStaticDataService>();
        this.squadService = ServiceFactory.getInstance<ISquadService>();
    }

    public void createNewGame(String firstName, String lastName, String clubName, String imageFileName)
    {

        //init the required components for a new game
        List<Fixture> fixtures = this.fixturesService.createFixtures(DateTime.Now.Year);
        List<Finances> weekStats = new List<Finances>();

        Club club = new Club()
        {
            Name = clubName,
            week = 0,
            season_id = 0,
            stadium = this.facilitiesService.initialiseStadium(),
            departments = this.personnelService.initialiseFromStatic(),
            leagues = this.leaguesService.initialiseFromStatic(),
            squadWage = this.squadService.calculateWageFromSkill(30f),
            trainingBudget = 100f,
            transferWindow = false,
            transferBudget = 0f,
            fanBaseSize = 4942,
            activeSponsors = new List<Sponsorship>(),
            proposedSponsors = new List<Sponsorship>()
        };

        CEOPlayer player = this.playerService.initialisePlayer(firstName, lastName, imageFileName);
        GameProgress gameProgress = new GameProgress();
        gameProgress.Name = "game1";
        gameProgress.club = club;
        gameProgress.player = player;
        gameProgress.tutorialGroup = 0;
        gameProgress.tutorialRoutes = staticDataService.getStaticData<Tutorial>("tutorialsecond", false);
        gameProgress.futureEvents = new List<FutureEvent>();
        // Progress is published before stringReplacements is filled; both names refer to the same
        // object, so the later assignments still show through progress.
        this.progress = gameProgress;
        gameProgress.stringReplacements = new Dictionary<String,String>();

        gameProgress.stringReplacements["PlayerFirstName"] = firstName;
        gameProgress.stringReplacements["PlayerLastName"] = lastName;
        gameProgress.stringReplacements["ClubName"] = clubName;
        gameProgress.stringReplacements["StadiumName"] = "My Stadium";

        Season season = new Season() {
                                yearStart = DateTime.Now.Year, 
                                yearEnd = DateTime.Now.Year + 1,
                                weekStats = weekStats, 
                                defaultWeekStats = this.financeService.initialiseFinances(),
                                league_id = 0, 
                                leagueData = club.leagues[0]
                            };

        // The player's team is whichever static team in the first league is named "My Team". If
        // there is none, FindIndex returns -1 and the indexing on the next line throws.
        club.team_id = season.leagueData.teamData.FindIndex(x => x.name == "My Team");
        // Renaming the team to the club name is what lets addNextSeason later find team_id again
        // by matching club.Name.
        season.leagueData.teamData[club.team_id].name = club.Name;
        season.fixtures = fixtures;

        club.seasons = new Dictionary<int, Season>();
        club.seasons.Add(0, season);

        club.communityInitiatives = new List<Initiative>();
        club.communityConcerns = new List<CommunityConcern>();
        club.communityConcerns.Add(new CommunityConcern { name = "health", initiativeSpaces = 0, progressPoints = 10, fundingLevel = "Inadequate" });
        club.communityConcerns.Add(new CommunityConcern { name = "safety", initiativeSpaces = 0, progressPoints = 10, fundingLevel = "Inadequate" });
        club.communityConcerns.Add(new CommunityConcern { name = "happiness", initiativeSpaces = 0, progressPoints = 10, fundingLevel = "Inadequate" });

        // Sends a generic "event" message with the key "newGame" and the value 1.
        Messenger<KeyValuePair<String, float>>.Broadcast("event", new KeyValuePair<String, float>("newGame", 1));
    }

    public void restartGame()
    {

        // The shield is read before createNewGame because that call replaces the club and its
        // league data with fresh copies, which would lose the chosen image.
        String shieldImageRef = this.progress.club.seasons[this.progress.club.season_id].leagueData.teamData[this.progress.club.team_id].shieldImageAsset;
        this.createNewGame(this.progress.player.FirstName, this.progress.player.LastName, this.progress.club.Name, this.progress.player.imageFileName);

        //resolve the shield image for the teamdata
        this.progress.club.seasons[this.progress.club.season_id].leagueData.teamData[this.progress.club.team_id].shieldImageAsset = shieldImageRef;
        this.navigationService.provideOrphanRouteToScene("Welcome", false, false, false, false);
    }


    public void gameOver () {

        // The progress is cleared before the move to the GameOver scene. Deleting the file
        // afterwards makes the next hasLastSavedGame call return false.
        this.progress = null;
        this.navigationService.provideOrphanRouteToScene("GameOver", false, true, false, false);

        this.deleteSavedGame();

    }

    public void SaveGame(GameProgress progress)
    {

        // Each save overwrites the whole file with the progress that was passed in, which need not
        // be this.progress.
        File.WriteAllText(this.filepath, JsonConvert.SerializeObject(progress, Formatting.Indented, this.settings));
    }

    private GameProgress loadGame()
    {
        return JsonConvert.DeserializeObject<GameProgress>(File.ReadAllText(this.filepath), this.settings);
    }


    private bool hasLastSavedGame(String filepath) 
    {

        return File.Exists(filepath);
    }

    public bool hasLastSavedGame()
    {

        // Returning true also loads the save into progress as a side effect. If reading or parsing
        // fails, the assignment never happens, so progress keeps its earlier value and false is
        // returned.
        if (this.hasLastSavedGame(this.filepath) )
        { 
            try
            {
                this.progress = this.loadGame();
            }
            catch (Exception)
            {
                Debug.Log("Exception caught");
                return false;
            }

            return true;
        }

        return false;
    }

    public void deleteSavedGame()
    {
        // File.Delete does not throw when the file is already missing, so gameOver can call this
        // even if nothing was ever saved. The log line then reports whether the file still exists.
        File.Delete(this.filepath);
        Debug.Log(File.Exists(this.filepath));
    }
}
