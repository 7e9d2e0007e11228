/*
 * Loads league definitions from static data, shuffles each league's team list, and returns the
 * leagues sorted by id; Start must resolve the static data service before loading.
 */
using System.Collections.Generic;
using System.Linq;

public class LeaguesService : Singleton<LeaguesService>, IService, ILeaguesService
{
    public List<League> leagueData { get; set; }
    private IStaticDataService staticDataService;

    public void initialiseServices()
    {
        staticDataService = ServiceFactory.getInstance<IStaticDataService>();
    }

    void Start()
    {
        initialiseServices();
    }

    public List<League> initialiseFromStatic()
    {
        var leagueDataCandidate = staticDataService.getStaticData<League>("leagues");

        foreach(League league in leagueDataCandidate)
        {
            league.teamData.Shuffle();
        }

        // Sorting by id after shuffling keeps the league order stable.
        return leagueDataCandidate.OrderBy(x => x.id).ToList();
    }
}
