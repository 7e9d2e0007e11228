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

	public void initialiseServices()
    {
        this.staticDataService = ServiceFactory.getInstance<IStaticDataService>();
        this.gameService = ServiceFactory.getInstance<IGameService>();
        this.fixturesService = ServiceFactory.getInstance<IFixturesService>();
    }

    public void initialisePublicVariables()
    {
        this.transferNews = this.initialiseFromStatic();
        this.transferTally = 0;
    }

    private void Start()
    {
        this.initialiseServices();
        this.initialisePublicVariables();
    }

    public List<Transfer> initialiseFromStatic()
    {
        List<Transfer> result = this.staticDataService.getStaticData<Transfer>("transfer", false);
        return result;
    }

    public void checkForTransfers()
    {
        Club club = this.gameService.progress.club;
        float transferBudget = club.transferBudget;
        List<TransferBudget> list = new List<TransferBudget>();
        if (this.gameService.progress.club.transferWindow && transferBudget != 0f)
        {
            if (club.transferWindowType.Equals("MidSeason"))
            {
                list = club.seasons[club.season_id].leagueData.midSeasonTransferBudgets;
            }
            else if (club.transferWindowType.Equals("OffSeason"))
            {
                list = club.seasons[club.season_id].leagueData.offSeasonTransferBudgets;
            }
            int num = Mathf.RoundToInt(list.Find((TransferBudget x) => x.budgetAmount == transferBudget).transferProbability * 100f);
            int num2 = RandomNumberService.Instance.Range(1, 101);
            if (num2 <= num)
            {
                num2 = RandomNumberService.Instance.Range(0, this.transferNews.Count);
                Transfer transfer = ObjectCopier.Clone(this.transferNews[num2]);
                transfer.newsHeadline = transfer.newsHeadline.Replace("TeamName", club.Name);
                transfer.newsContent = transfer.newsContent.Replace("TeamName", club.Name);
                transfer.newsContent = transfer.newsContent.Replace("CEOName", this.gameService.progress.player.FirstName + " " + this.gameService.progress.player.LastName);
                EmployeeCV employee = club.departments.Find((Department x) => x.name.Equals("Football")).positions.Find((Position x) => x.title.Equals("Manager")).employee;
                string value = string.Empty;
                if (employee != null)
                {
                    value = employee.FirstName + " " + employee.LastName;
                }
                transfer.newsContent = transfer.newsContent.Replace("ManagerName", value);
                num2 = RandomNumberService.Instance.Range(0, this.fixturesService.getTeamList().Count);
                transfer.newsContent = transfer.newsContent.Replace("TeamInDivision", this.fixturesService.getTeamList()[num2].name);
                transfer.newsContent = transfer.newsContent.Replace("TransferPlayer", "Joe Bloggs");
                AlertUtils.DisplayTransferNewsAlert(transfer.newsHeadline, transfer.newsContent);
                this.transferTally++;
                Team team = club.seasons[club.season_id].leagueData.teamData[club.team_id];
                team.weight += list.Find((TransferBudget x) => x.budgetAmount == transferBudget).skillImprovement;
            }
        }
    }
}
