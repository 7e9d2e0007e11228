/*
 * Decides, each time checkForTransfers runs while the club's transfer window is open and its
 * budget is nonzero, whether the club makes a transfer, using the odds tied to its exact budget in
 * the current season's mid-season or off-season budget table. On success it copies a random
 * template from the static "transfer" list, fills its placeholders with club, player, manager and
 * a random league team name, shows it as an alert, counts it and raises the club team's weight.
 * Start resolves the services before loading the templates, which checkForTransfers relies on.
 */
using System.Collections.Generic;
using UnityEngine;

public class TransferService : Singleton<TransferService>, IService, ITransferService
{
    private IStaticDataService staticDataService;

    private IGameService gameService;

    private IFixturesService fixturesService;

    public List<Transfer> transferNews { get; set; }

    public int transferTally { get; set; }

    public bool weekTransfersComplete { get; set; }

	/// <summary>
	/// The service fields stay null until this runs, so it must come before initialiseFromStatic or
	/// checkForTransfers.
	/// </summary>
	public void initialiseServices()
    {
        this.staticDataService = ServiceFactory.getInstance<IStaticDataService>();
        this.gameService = ServiceFactory.getInstance<IGameService>();
        this.fixturesService = ServiceFactory.getInstance<IFixturesService>();
    }

    public void initialisePublicVariables()
    {
        this.transferNews = this.initialiseFromStatic();
        // The count of transfers restarts at zero whenever public variables are initialised.
        this.transferTally = 0;
    }

    private void Start()
    {
        this.initialiseServices();
        this.initialisePublicVariables();
    }

    public List<Transfer> initialiseFromStatic()
    {
        return this.staticDataService.getStaticData<Transfer>("transfer", false);
    }

    public void checkForTransfers()
    {
        Club club = this.gameService.progress.club;
        float transferBudget = club.transferBudget;
        List<TransferBudget> transferBudgets = new List<TransferBudget>();
        if (this.gameService.progress.club.transferWindow && transferBudget != 0f)
        {
            if (club.transferWindowType.Equals("MidSeason"))
            {
                transferBudgets = club.seasons[club.season_id].leagueData.midSeasonTransferBudgets;
            }
            else if (club.transferWindowType.Equals("OffSeason"))
            {
                transferBudgets = club.seasons[club.season_id].leagueData.offSeasonTransferBudgets;
            }
            // The budget row is matched by exact float equality, and its probability becomes a
            // whole percentage, e.g. 0.35 gives 35.
            int transferChance = Mathf.RoundToInt(transferBudgets.Find(x => x.budgetAmount == transferBudget).transferProbability * 100f);
            int roll = RandomNumberService.Instance.Range(1, 101);
            if (roll <= transferChance)
            {
                roll = RandomNumberService.Instance.Range(0, this.transferNews.Count);
                // Placeholders are replaced on the object Clone returns, so this method does not
                // write to the template entry in transferNews.
                Transfer transfer = ObjectCopier.Clone(this.transferNews[roll]);
                transfer.newsHeadline = transfer.newsHeadline.Replace("TeamName", club.Name);
                transfer.newsContent = transfer.newsContent.Replace("TeamName", club.Name);
                transfer.newsContent = transfer.newsContent.Replace("CEOName", this.gameService.progress.player.FirstName + " " + this.gameService.progress.player.LastName);
                EmployeeCV employee = club.departments.Find(x => x.name.Equals("Football")).positions.Find(x => x.title.Equals("Manager")).employee;
                // A vacant Manager position leaves this empty, so the ManagerName placeholder is
                // replaced with empty text.
                string managerName = string.Empty;
                if (employee != null)
                {
                    managerName = employee.FirstName + " " + employee.LastName;
                }
                transfer.newsContent = transfer.newsContent.Replace("ManagerName", managerName);
                // roll is reused here as an index into the league team list.
                roll = RandomNumberService.Instance.Range(0, this.fixturesService.getTeamList().Count);
                transfer.newsContent = transfer.newsContent.Replace("TeamInDivision", this.fixturesService.getTeamList()[roll].name);
                transfer.newsContent = transfer.newsContent.Replace("TransferPlayer", "Joe Bloggs");
                AlertUtils.DisplayTransferNewsAlert(transfer.newsHeadline, transfer.newsContent);
                this.transferTally++;
                Team team = club.seasons[club.season_id].leagueData.teamData[club.team_id];
                // The gain comes from the same budget row whose probability was used above.
                team.weight += transferBudgets.Find(x => x.budgetAmount == transferBudget).skillImprovement;
            }
        }
    }
}
