/*
 * Builds the squad report screen as two pages inside a scroll wrapper loaded from Resources: a
 * manager page and a captain page, each adding one pagination marker. Both pages map numbers onto
 * the current season's grade bands: club weight, manager skill plus training, and the squad
 * service's training and wage logs. They then look up comment text in the squad service's report
 * details by section, topic and grade. The manager page compares team skill with a stored figure
 * from nine week stats back. The captain page sums capped grade differences into a mood emoji.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using UnityEngine.UI;


public class SquadController : MonoBehaviour
{

  private INavigationService navigationService;
  private IGameService gameService;
  private IPersonnelService personnelService;
  private IPlayerService playerService;
  private ISquadService squadService;
  private IStaticDataService staticDataService;
  public GameObject content;
  public GameObject paginationPrefab;
  public SquadReportPageView reportPagePrefab;

#region UnityMethods

    // Use this for initialization
  void Start()
  {
    this.navigationService = ServiceFactory.getInstance<INavigationService>();
    this.gameService = ServiceFactory.getInstance<IGameService>();
    this.personnelService = ServiceFactory.getInstance<IPersonnelService>();
    this.playerService = ServiceFactory.getInstance<IPlayerService>();
    this.squadService = ServiceFactory.getInstance<ISquadService>();
    this.staticDataService = ServiceFactory.getInstance<IStaticDataService>();
    this.navigationService.title = "Squad";
    Render();
  }





#endregion UnityMethods

#region UI Rendering


  private void Render()
  {
    // The wrapper prefab must hold children named Content and Pagination; FindChild returns null
    // when a name is absent.
    GameObject scrollWrapper = (GameObject)Instantiate(Resources.Load("ReportScrollWrapper"));
    scrollWrapper.transform.SetParent(content.transform, false);

    GameObject contentObject = scrollWrapper.transform.FindChild("Content").gameObject;
    GameObject paginationObject = scrollWrapper.transform.FindChild("Pagination").gameObject;
    // The manager page is built first, so it comes before the captain page in both the content and
    // the pagination.
    this.renderManagerPage(paginationObject, this.paginationPrefab, contentObject);
    this.renderCaptainPage(paginationObject, this.paginationPrefab, contentObject);
  }

  private void renderCaptainPage(GameObject pagination, GameObject paginationPrefab, GameObject snapContent)
  {
    SquadReportPageView page = Instantiate(this.reportPagePrefab);
    page.transform.SetParent(snapContent.transform, false);

    // The captain has no real employee record; a position with blank names is built only so
    // renderPage has a position to show.
    Position captainPosition = new Position { title = "Captain", employee = new EmployeeCV { FirstName = string.Empty, LastName = string.Empty } };

    List<ViewComment> viewComments = new List<ViewComment>();
    GameObject paginationGameObject = Instantiate(paginationPrefab);
    paginationGameObject.transform.SetParent(pagination.transform, false);

    var squadReportingDetails = this.squadService.squadReportDetails;
    // Picks the first Football department and, below, its first Manager position.
    var footballDepartment = gameService.progress.club.departments.Where(x => x.name == "Football").Take(1).FirstOrDefault();
    var managerPosition = footballDepartment.positions.Where(e => e.title == "Manager").Take(1).FirstOrDefault();

    var grades = gameService.progress.club.seasons[gameService.progress.club.season_id].leagueData.grades;
    var ourClub = gameService.progress.club.seasons[gameService.progress.club.season_id].leagueData.teamData[gameService.progress.club.team_id];
    // The rounded club weight must fall inside a band's inclusive range. If no band matches, a
    // weight below 0 falls back to the band starting at 0, and one above 100 to the band ending at
    // 100. For example, weight 104 matches nothing and takes the band ending at 100. The fallback
    // tests the unrounded weight.
    var clubSkillGrade = grades.Where(x => Mathf.RoundToInt(ourClub.weight) >= x.rangeStart && Mathf.RoundToInt(ourClub.weight) <= x.rangeEnd).FirstOrDefault();
    if (clubSkillGrade == null)
    {
      if (ourClub.weight < 0)
      {
        clubSkillGrade = grades.Where(x => 0 == x.rangeStart).FirstOrDefault();
  } else if (ourClub.weight > 100)
      {
        clubSkillGrade = grades.Where(x => 100 == x.rangeEnd).FirstOrDefault();
      }
    }


    // Stays 0 when there is no manager, so a missing manager neither raises nor lowers the mood
    // total.
    int managerDelta = 0;
    if (managerPosition.employee == null)
    {
      viewComments.Add(new ViewComment { title = "Manager Comment", text = "The team really needs a manager" });
    }
    else
    {
      // Manager skill is the base skill plus the added skill from training records whose
      // department matches the position's parent name. For example, 60 plus trainings of 3 and 2
      // gives 65.
      var managerSkill = Mathf.RoundToInt(managerPosition.employee.skillLevel + managerPosition.employee.training.Where(y=>y.department== managerPosition.parent.name).Sum(e=>e.addedSkill));
      var managerGrade = grades.Where(x => managerSkill >= x.rangeStart && managerSkill <= x.rangeEnd).FirstOrDefault();
      if (managerGrade == null)
      {
        if (managerSkill < 0)
        {
          managerGrade = grades.Where(x => 0 == x.rangeStart).FirstOrDefault();
        }
        else if (managerSkill > 100)
        {
          managerGrade = grades.Where(x => 100 == x.rangeEnd).FirstOrDefault();
        }
      }

      // The difference of integer grades is clamped to -2..2, so each of the three factors moves
      // the mood at most two steps either way. Manager grade 7 against club grade 4 gives 3,
      // clamped to 2.
      managerDelta = Mathf.RoundToInt(managerGrade.integerGrade - clubSkillGrade.integerGrade);
      if (managerDelta > 2)
      {
        managerDelta = 2;
      }
      else if(managerDelta < -2)
      {
        managerDelta = -2;
      }

      // For the captain section, the comment must match the full grade string.
      var managerComment = squadReportingDetails.Where(x => x.reportSection == "captain" && x.commentTopic == "manager").FirstOrDefault();
      var managerCommentFiltered = managerComment.comments.Where(x => x.grade == managerGrade.grade).FirstOrDefault();
      viewComments.Add(new ViewComment { title = "Manager Comment", text = managerCommentFiltered.commentText });
    }
    // Training follows the same steps as the manager: round the squad service's value, find its
    // band with the same below-0 and above-100 fallback, clamp the grade difference, then pick the
    // comment for that grade.
    var trainingLevel = Mathf.RoundToInt(squadService.calculateTrainingLog());
    
    var trainingGrade = grades.Where(x => trainingLevel >= x.rangeStart && trainingLevel <= x.rangeEnd).FirstOrDefault();
    if (trainingGrade == null)
    {
      if (trainingLevel < 0)
      {
        trainingGrade = grades.Where(x => 0 == x.rangeStart).FirstOrDefault();
      }
      else if (trainingLevel > 100)
      {
        trainingGrade = grades.Where(x => 100 == x.rangeEnd).FirstOrDefault();
      }
    }

    var trainingDelta = Mathf.RoundToInt(trainingGrade.integerGrade - clubSkillGrade.integerGrade);
    if (trainingDelta > 2)
    {
      trainingDelta = 2;
    }
    else if (trainingDelta < -2)
    {
      trainingDelta = -2;
    }

    var trainingComment = squadReportingDetails.Where(x => x.reportSection == "captain" && x.commentTopic == "training").FirstOrDefault();
    var trainingCommentFiltered = trainingComment.comments.Where(x => x.grade == trainingGrade.grade).FirstOrDefault();
    viewComments.Add(new ViewComment { title = "Training Comment", text = trainingCommentFiltered.commentText });

    // Wages are mapped and clamped in the same way as training.
    var wagesLevel = Mathf.RoundToInt(squadService.calculateWageLog());

    var wagesGrade = grades.Where(x => wagesLevel >= x.rangeStart && wagesLevel <= x.rangeEnd).FirstOrDefault();
    if (wagesGrade == null)
    {
      if (wagesLevel < 0)
      {
        wagesGrade = grades.Where(x => 0 == x.rangeStart).FirstOrDefault();
      }
      else if (wagesLevel > 100)
      {
        wagesGrade = grades.Where(x => 100 == x.rangeEnd).FirstOrDefault();
      }
    }

    var wagesDelta = Mathf.RoundToInt(wagesGrade.integerGrade - clubSkillGrade.integerGrade);
    if (wagesDelta > 2)
    {
      wagesDelta = 2;
    }
    else if (wagesDelta < -2)
    {
      wagesDelta = -2;
    }

    var wagesComment = squadReportingDetails.Where(x => x.reportSection == "captain" && x.commentTopic == "wages").FirstOrDefault();
    var wagesCommentFiltered = wagesComment.comments.Where(x => x.grade == wagesGrade.grade).FirstOrDefault();
    viewComments.Add(new ViewComment { title = "Wages Comment", text = wagesCommentFiltered.commentText });

    // Three deltas, each clamped to -2..2, sum to between -6 and 6, and every value in that range
    // has a case, so emote is always set. Pairs of sums share an emoji, except that 2, 3 and 4 all
    // map to satisfied.
    int satisfactionGrade = managerDelta + trainingDelta + wagesDelta;
    string emote = string.Empty;
    switch (satisfactionGrade)
    {
      case -6:
        emote = "Emojis/rage";
        break;
      case -5:
        emote = "Emojis/rage";
        break;
      case -4:
        emote = "Emojis/angry";
        break;
      case -3:
        emote = "Emojis/angry";
        break;
      case -2:
        emote = "Emojis/dissatisfied";
        break;
      case -1:
        emote = "Emojis/dissatisfied";
        break;
      case 0:
        emote = "Emojis/content";
        break;
      case 1:
        emote = "Emojis/content";
        break;
      case 2:
        emote = "Emojis/satisfied";
        break;
      case 3:
        emote = "Emojis/satisfied";
        break;
      case 4:
        emote = "Emojis/satisfied";
        break;
      case 5:
        emote = "Emojis/smile";
        break;
      case 6:
        emote = "Emojis/smile";
        break;
    }

    var emotes = new List<string>();
    emotes.Add(emote);

    // The captain page gets a single emoji path and no grade image.
    page.renderPage(gameService.progress.club.week, captainPosition, viewComments, emotes);
  }
  private void renderManagerPage(GameObject pagination, GameObject paginationPrefab, GameObject snapContent)
  {
        SquadReportPageView page = Instantiate(this.reportPagePrefab);
        page.transform.SetParent(snapContent.transform, false);

    var grades = gameService.progress.club.seasons[gameService.progress.club.season_id].leagueData.grades;
    var footballDepartment = gameService.progress.club.departments.Where(x => x.name == "Football").Take(1).FirstOrDefault();
    var managerPosition = footballDepartment.positions.Where(e => e.title == "Manager").Take(1).FirstOrDefault();



    List<ViewComment> viewComments = new List<ViewComment>();

    // Uses the same club band lookup and fallback as the captain page.
    var ourClub = gameService.progress.club.seasons[gameService.progress.club.season_id].leagueData.teamData[gameService.progress.club.team_id];
    var clubSkillGrade = grades.Where(x => Mathf.RoundToInt(ourClub.weight) >= x.rangeStart && Mathf.RoundToInt(ourClub.weight) <= x.rangeEnd).FirstOrDefault();
    if (clubSkillGrade == null)
    {
      if (ourClub.weight < 0)
      {
        clubSkillGrade = grades.Where(x => 0 == x.rangeStart).FirstOrDefault();
      }
      else if (ourClub.weight > 100)
      {
        clubSkillGrade = grades.Where(x => 100 == x.rangeEnd).FirstOrDefault();
      }
    }
    var squadReportingDetails = this.squadService.squadReportDetails;
    var managerComment = squadReportingDetails.Where(x => x.reportSection == "manager" && x.commentTopic == "skill").FirstOrDefault();
    // Only the first character of the grade is compared, so every grade with the same first
    // character gets the same comment. The comment text is a format string whose {0} receives the
    // league name.
    var managerCommentFiltered = managerComment.comments.Where(x => x.grade[0] == clubSkillGrade.grade[0]).FirstOrDefault();
    var leagueName = gameService.progress.club.seasons[gameService.progress.club.season_id].leagueData.name;
    viewComments.Add(new ViewComment { title = "Team Performance", text = string.Format(managerCommentFiltered.commentText, leagueName) });

    var improvementComment = squadReportingDetails.Where(x => x.reportSection == "manager" && x.commentTopic == "improvement").FirstOrDefault();

    Comment improvementCommentFiltered = null;
    Finances oldWeekStat = null;
    // Improvement is measured only once week+1 reaches 10 and the season holds more than nine week
    // stats. The entry at Count-9 is used; for example, 15 stats gives index 6. Otherwise the
    // comment for gradeDifference 0 is shown.
    if ((this.gameService.progress.club.week + 1) >= 10)
    {
      int oldWeekStatIndex = Mathf.Max(gameService.progress.club.seasons[gameService.progress.club.season_id].weekStats.Count - 9, 0);
      if (oldWeekStatIndex > 0)
      {
        oldWeekStat = gameService.progress.club.seasons[gameService.progress.club.season_id].weekStats.GetRange(oldWeekStatIndex, 1).FirstOrDefault();
      }
    }
    if (oldWeekStat != null)
    {
      // The teamSkill value stored in that week's metadata is subtracted from the current weight,
      // then rounded and clamped to -2..2. For example, 58.4 against 55 gives 3, clamped to 2.
      float oldWeight = oldWeekStat.metaData["teamSkill"];
      int skillImprovement = Mathf.RoundToInt(ourClub.weight - oldWeight);
      if (skillImprovement > 2)
      {
        skillImprovement = 2;
      }
      else if (skillImprovement < -2)
      {
        skillImprovement = -2;
      }
      improvementCommentFiltered = improvementComment.comments.Where(x => x.gradeDifference == skillImprovement).FirstOrDefault();
    }
    else
    {
      improvementCommentFiltered = improvementComment.comments.Where(x => x.gradeDifference == 0).FirstOrDefault();
    }
    viewComments.Add(new ViewComment { title = "Team Improvement", text = improvementCommentFiltered.commentText });

    var emotes = new List<string>();
    // The manager page shows a signature image plus an image path built from the club's grade.
    emotes.Add("Staff Content/signature");
    emotes.Add(string.Format("Grades/{0}", clubSkillGrade.grade));

    // The pagination marker is added even when the page is blank, so the marker count matches the
    // page count.
    GameObject paginationGameObject = Instantiate(paginationPrefab);
    paginationGameObject.transform.SetParent(pagination.transform, false);

    // Without a manager, all comments built above are discarded and a blank page with a hiring
    // message is shown. The lookups above still run first.
    if( managerPosition.employee == null )
    {
        viewComments.Clear();
        viewComments.Add(new ViewComment { title = "You need to hire a manager to see a manager's report!", text = string.Empty });
        page.renderBlankPage( viewComments );
    }
    else
    {
        page.renderPage( gameService.progress.club.week, managerPosition, viewComments, emotes );
    }
  }
#endregion UI Rendering

}
