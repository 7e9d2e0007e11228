/*
 * Builds the personnel screen from two parts. A fixed panel shows how many volunteers and paid
 * jobseekers can be hired and has buttons that open CV views. A scrolling staff roster has fire,
 * training and hire handlers bound to the list of positions. Changes pass through a confirmation
 * alert, then the player service's action check, then the personnel, finance and objective
 * services. After that, reRenderView empties both containers and builds everything again from
 * fresh service data. Start must call the setup methods in order, since the club and the title
 * both depend on services fetched first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PersonnelController : MonoBehaviour, IController {

	private INavigationService navigationService;
	private IGameService gameService;
	private IFinanceService financeService;
	private IPersonnelService personnelService;
	private IPlayerService playerService;
	private IFutureEventsService futureEventsService;
	private IStaticDataService staticDataService;

	public GameObject scrollViewContainer;
	public GameObject fixedContainer;
	public AvailablePersonnelStatusView availablePersonnelStatusPrefab;
	public StaffRosterView staffRosterPrefab;
	public HirePersonnelView hirePersonnelPrefab;
	private Club club;


	public void initialiseServices() {
		navigationService = ServiceFactory.getInstance<INavigationService>();
		gameService = ServiceFactory.getInstance<IGameService>();
		personnelService = ServiceFactory.getInstance<IPersonnelService>();
		playerService = ServiceFactory.getInstance<IPlayerService>();
		financeService = ServiceFactory.getInstance<IFinanceService>();
		futureEventsService = ServiceFactory.getInstance<IFutureEventsService>();
		staticDataService = ServiceFactory.getInstance<IStaticDataService>();
    }

    public void initialisePrivateVariables() {
        club = gameService.progress.club;
    }

    /// <summary>
    /// The title comes from the static content table, so staticDataService must already be set.
    /// </summary>
    public void setTitle() { 
        navigationService.title = staticDataService.content["titlePersonnelController"];
    }


    void Start() {
		initialiseServices();
        initialisePrivateVariables();
        setTitle();
		renderView();

	}

	/// <summary>
	/// If the scene fields were not assigned, both containers are looked up by object name. Both
	/// are then emptied, so renderView does not add a second status panel or roster.
	/// </summary>
	private void reRenderView() {

         if (scrollViewContainer == null ) {
            scrollViewContainer = GameObject.Find("Content");
        }

        if ( fixedContainer == null) {
            fixedContainer = GameObject.Find("FixedPanel");
        }

        GameObjectUtils.DestroyAllChildren(scrollViewContainer);

        GameObjectUtils.DestroyAllChildren(fixedContainer);

        renderView();
    }





    private void renderView() {
        renderAvailablePersonnelStatus();
        renderStaffRoster();
    }

    private void renderStaffRoster() {

        List<Position> positions = personnelService.getAllPositions();

        StaffRosterView view = Instantiate(staffRosterPrefab);
        view.transform.SetParent(scrollViewContainer.transform, false);

        // Each handler captures the positions list fetched for this render, and the id it receives
        // is an index into that list. A re-render fetches a new list and binds new handlers.
        PositionManagementView.FireHandler fireHandler = (int id) => tryFirePerson(positions, id);
        PositionManagementView.SendOnTrainingHandler sendOnTrainingHandler = (int id) => trySendOnTraining(positions, id);
        AvailablePositionView.HireHandler hireHandler = (int id) => onAvailablePositionClicked(positions, id);

        view.renderPositions(positions, fireHandler, sendOnTrainingHandler, hireHandler);
    }

    private void renderAvailablePersonnelStatus() {
        AvailablePersonnelStatusView view = Instantiate(availablePersonnelStatusPrefab);
        // Ticket and catering prices are read from the current season's default week stats and
        // decide how many volunteer posts the service reports.
        float ticketPrice = club.seasons[club.season_id].defaultWeekStats.metaData["ticketPrice"];
        float cateringPrice = club.seasons[club.season_id].defaultWeekStats.metaData["cateringPrice"];

        view.volunteerAmount = getVolunteersAvailable(ticketPrice, cateringPrice);

        view.paidEmployeeAmount = personnelService.getAvailableEmployees().Count(x => x.salary > 0);

        view.paidEmployeeButton.onClick.AddListener(onJobseekerCVsClicked);
        view.volunteerButton.onClick.AddListener(onVolunteerCVsClicked);
        view.transform.SetParent(fixedContainer.transform, false);

    }

    /// <summary>
    /// Returns the smaller of two counts: zero-salary CVs on hand and volunteer posts available at
    /// these prices. For example, 5 CVs and 3 posts give 3.
    /// </summary>
    private int getVolunteersAvailable(float ticketPrice, float foodPrice) {
        int noOfCVsVol = personnelService.getAvailableEmployees().Count(x => x.salary == 0);
        int noOfPosVol	= personnelService.getAvailableVolunteersNumber(ticketPrice, foodPrice);
        return Mathf.Min(noOfCVsVol, noOfPosVol);
    }

    /// <summary>
    /// The callback passed to the hire dialog rebuilds the screen so the filled position appears.
    /// </summary>
    public void onAvailablePositionClicked(List<Position> positions, int id) {
        personnelService.openHireDialog(
            positions[id],
            delegate {
                reRenderView();
            }
        );
    }

    public void onVolunteerCVsClicked() {
        loadVolunteerCVs();
    }

    public void onJobseekerCVsClicked() {
        loadJobseekerCVs();
    }

    /// <summary>
    /// Both CV views are parented to the object named Canvas rather than to the screen's
    /// containers, so reRenderView does not destroy them.
    /// </summary>
    public void loadVolunteerCVs() {

        HirePersonnelView view = Instantiate(hirePersonnelPrefab);
        view.renderVolunteerViewOnly();
        GameObject canvas = GameObject.Find("Canvas");
        view.transform.SetParent(canvas.transform, false);

    }


    public void loadJobseekerCVs() {
        HirePersonnelView view = Instantiate(hirePersonnelPrefab);
        view.renderJobSeekerViewOnly();
        GameObject canvas = GameObject.Find("Canvas");
        view.transform.SetParent(canvas.transform, false);

    }


    public void trySendOnTraining(List<Position> positions, int id) {
        Position pos = positions[id];
        string message = "Are you sure you want to send this employee on training?";
        // The alert shows the next training price and the training energy cost rounded to a whole
        // number. Confirming it runs sendOnTraining for the same index.
        AlertView sendOnTrainingRequest = AlertUtils.DisplayPriceChangeConfirmation(personnelService.calculateNextTrainingPrice(pos.employee), Mathf.RoundToInt(financeService.valueSettings["sendOnTrainingEnergyCost"]), message);
        sendOnTrainingRequest.Click += () => sendOnTraining(positions, id);

    }

    /// <summary>
    /// The check combines the service's training-eligibility condition, the rounded energy cost and
    /// the training price, and retries this method through the delegate. On success the price is
    /// charged as a one-off purchase and the employee is marked as on training. A future
    /// "trainingCompleted" event is then queued with 1 and the employee's id, and the objective is
    /// updated before the screen is rebuilt.
    /// </summary>
    public void sendOnTraining(List<Position> positions, int id) {
        Dictionary<string, float> valueSettings = financeService.valueSettings;
        Position pos = positions[id];
		if (playerService.canPlayerCompleteAction(
			() => personnelService.isAbleToSendOnTraining(pos),
			 Mathf.RoundToInt(valueSettings["sendOnTrainingEnergyCost"]),
			personnelService.calculateNextTrainingPrice(pos.employee),
			delegate
			{
				sendOnTraining(positions, id);
			}
		))
			{
				financeService.oneOffPurchase("Training", personnelService.calculateNextTrainingPrice(pos.employee));
				pos.employee.onTraining = true;
				futureEventsService.addFutureValueEvent("trainingCompleted", 1, pos.employee.id);
                playerService.updateObjective("sendPersonnelOnTraining", 0, true, false);
                reRenderView();
			}

	}

	/// <summary>
	/// The confirmation depends on who holds the position. For the CEO player the alert asks about
	/// leaving, and it shows four times the salary and the value 1. A paid employee's alert shows a
	/// severance of four times the salary, so 500 shows 2000. A volunteer's alert shows no money
	/// cost.
	/// </summary>
	public void tryFirePerson(List<Position> positions, int id) {
		Position pos = positions[id];

		if (pos.employee.GetType() == typeof(CEOPlayer)) {
			string message = "Are you sure you want to leave this position? ";
            AlertView leaveRequest = AlertUtils.DisplayPriceChangeConfirmation(pos.employee.salary * 4, 1, message);
			leaveRequest.Click += () => onFirePerson(positions, id);

		} else {
			if (pos.employee.salary > 0) {
				string message = "Are you sure you want to fire this employee? You will have to pay a severance package.";
                AlertView fireRequest = AlertUtils.DisplayPriceChangeConfirmation(pos.employee.salary * 4, Mathf.RoundToInt(financeService.valueSettings["fireEnergyCost"]), message);
				fireRequest.Click += () => onFirePerson(positions, id);
			}
			else {
				string message = "Are you sure you want to fire this volunteer?";
                AlertView fireRequest = AlertUtils.DisplayPriceChangeConfirmation(0f, Mathf.RoundToInt(financeService.valueSettings["fireEnergyCost"]), message);
				fireRequest.Click += () => onFirePerson(positions, id);
			}
		}

	}

	public void onFirePerson(List<Position> positions, int id) {
		Position pos = positions[id];
		// For the CEO player the position is simply emptied, with no action check, no charge and
		// no fired-list entry.
		if (pos.employee.GetType() == typeof(CEOPlayer)) {
			pos.employee = null;
			reRenderView();
			return;
		}

		// Severance is four times the salary for paid staff and 0 for volunteers. The energy cost
		// here is read from staticDataService.values.
		float cost = 0;
		if (pos.employee.salary > 0) {
			cost = (pos.employee.salary * 4);
		}

		if (playerService.canPlayerCompleteAction(null, Mathf.RoundToInt(staticDataService.values["fireEnergyCost"]), cost, delegate {
                onFirePerson(positions, id);
			}
		))
			{
			// The employee is added to the fired list and removed from the assigned list before
			// the position's reference is cleared. After that clearing, the employee could no
			// longer be reached through the position.
			financeService.oneOffPurchase("Severance Pay", cost);
				playerService.updateObjective("fireScandal", 0, true, true);
				personnelService.addToFiredList(pos.employee);
				personnelService.getAssignedEmployees().Remove(pos.employee);
				pos.employee = null;
				reRenderView();
			}
	}
}
