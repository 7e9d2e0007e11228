/*
 * Lists the whole season's fixtures week by week in an EnhancedScroller, acting as its data
 * delegate. There is one fixed-height cell per week, and each cell is given that week's fixtures,
 * the league team data and the club's team id. Start sets the title from the season years and
 * scrolls toward the current week.
 */
using System.Linq;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

public class FixturesListController : MonoBehaviour, IEnhancedScrollerDelegate
{
    private INavigationService navigationService;
    private IGameService gameService;
    public EnhancedScroller scroller;
    public GameObject content;
    public EnhancedScrollerCellView weekFixturesPrefab;
    public ScrollRect scroll;
    private Sprite[] viewObjects;

    // Use this for initialization
    void Start()
    {
        gameService = ServiceFactory.getInstance<IGameService>();
        navigationService = ServiceFactory.getInstance<INavigationService>();
        navigationService.title = "Fixtures " + gameService.progress.club.seasons[gameService.progress.club.season_id].yearStart + "/" + gameService.progress.club.seasons[gameService.progress.club.season_id].yearEnd;
        scroller.Delegate = this;
        // Position 1 is the top. Week 0 gives 1, and week 19 gives 1 - 22800/45600 = 0.5. The 1200
        // here is the same value GetCellViewSize returns.
        scroll.verticalNormalizedPosition = 1-(((float)gameService.progress.club.week*1200)/45600);
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // Every week cell has the same height, which the start scroll position also uses.
        return 1200f;
    }
  
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        //get the next column cell view
        EnhancedScrollerCellView cellView = scroller.GetCellView(weekFixturesPrefab);

        // The label is 1-based while the fixture filter uses the 0-based dataIndex, so cell 0
        // shows "week 1" with week 0's fixtures.
        cellView.GetComponent<WeekFixturesView>().weekNumber = dataIndex+1;
        cellView.GetComponent<WeekFixturesView>().RenderFixtures(gameService.progress.club.seasons[gameService.progress.club.season_id].fixtures.Where(x=>x.weekNumber == dataIndex).ToList(),gameService.progress.club.seasons[gameService.progress.club.season_id].leagueData.teamData,gameService.progress.club.team_id);

        return cellView;
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        // The count is the highest 0-based week number plus one. Max throws on an empty fixtures
        // list.
        return  gameService.progress.club.seasons[gameService.progress.club.season_id].fixtures.Max(x=>x.weekNumber) + 1;
    }

    /// <summary>
    /// Builds every week cell at once under content, without the scroller's cell recycling.
    /// </summary>
    void Render()
    {
        var weeks = gameService.progress.club.seasons[gameService.progress.club.season_id].fixtures.Max(x=>x.weekNumber) + 1;

        for(int i = 0; i < weeks; i++)
        {
            var fixtureCell = Instantiate(weekFixturesPrefab);
            fixtureCell.transform.SetParent(content.transform, false);
            var weekFixtures = fixtureCell.GetComponent<WeekFixturesView>();
            weekFixtures.weekNumber = i+1;
            // ToList runs the filter at once, so each cell gets only the fixtures for its own i.
            weekFixtures.RenderFixtures(gameService.progress.club.seasons[gameService.progress.club.season_id].fixtures.Where(x=>x.weekNumber == i).ToList(),gameService.progress.club.seasons[gameService.progress.club.season_id].leagueData.teamData,gameService.progress.club.team_id);

        }
    }
}
