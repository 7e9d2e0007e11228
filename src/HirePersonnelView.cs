/*
 * Builds a hiring screen for one position. It shows either a toggle between new and existing CVs
 * (render) or a read-only list of volunteers or jobseekers. setUp fetches the services, saves the
 * current navigation title, pushes a panel node and listens for "closeCVModal", so every entry
 * point calls it first; closeModal undoes this by restoring the title, removing the listener and
 * destroying the view. Lists go through loadCVs into a CVScrollView whose callbacks lead to
 * tryHirePerson or tryHirePlayer. These show confirmation alerts and then call onHirePerson or
 * onHirePlayer, which spend time and money through playerService, assign the position, and then
 * refresh the caller's screen and close.
 */
using System;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;

public class HirePersonnelView : MonoBehaviour
{
    /// <summary>
    /// Filled by setUp and null before it; OnDestroy reads navigationService, so the view relies on
    /// setUp having run.
    /// </summary>
    INavigationService navigationService;
    IPersonnelService personnelService;
    IPlayerService playerService;
    IFinanceService financeService;
    IGameService gameService;

	public CVScrollView CVScrollPrefab;
	public NewExistingToggleView newExistingTogglePrefab;
    /// <summary>
    /// Set only by render; the hiring methods all read it, so they expect render to have been the
    /// entry point.
    /// </summary>
    Position positionHiringFor;
    Club club;

    /// <summary>
    /// The CV list currently shown: replaced by each loadCVs, destroyed by clearView, and animated
    /// by onHirePerson after a successful hire.
    /// </summary>
    CVScrollView cvScrollView;

    /// <summary>
    /// Holds the last list built by the toggle loaders; the hire callback captures the list passed
    /// to loadCVs, not this field.
    /// </summary>
    List<EmployeeCV> employees;

    /// <summary>
    /// Optional; when null, a hire still assigns the position but neither the refresh nor
    /// closeModal runs, so the view stays open.
    /// </summary>
    ScreenRefreshHandler screenRefreshHandler;
    /// <summary>
    /// Title saved by setUp before it sets "Hire Personnel", and restored by closeModal.
    /// </summary>
    string previousTitle;

    bool hasNewExistingToggle = false;

    /// <summary>
    /// Removes the current CV list at once rather than at frame end; each toggle loader calls this
    /// first, so only one list is a child of the view.
    /// </summary>
    public void clearView()
    {
        if (cvScrollView != null)
        {
            DestroyImmediate(cvScrollView.gameObject);
        }
    }

    /// <summary>
    /// The listeners are attached in renderTogglePanel before the default is set, so turning
    /// newCVToggle on here is what loads the first list through loadAvailableCVs.
    /// </summary>
    public void render(Position position, ScreenRefreshHandler screenRefresh = null)
    {
        setUp();

        this.screenRefreshHandler = screenRefresh;

        hasNewExistingToggle = true;

        positionHiringFor = position;
        NewExistingToggleView newExistingToggleView = renderTogglePanel();

        // set default
        newExistingToggleView.newCVToggle.isOn = true;
    }
    /// <summary>
    /// Read-only volunteer list. The count is the smaller of the unpaid available employees and the
    /// number getAvailableVolunteersNumber allows for the current ticket and catering prices. For
    /// example, 8 unpaid and an allowance of 5 shows 5 CVs.
    /// </summary>
    public void renderVolunteerViewOnly()
    {
        setUp();
        hasNewExistingToggle = false;
		navigationService.title = "Volunteer CVs";

        // free version panel
        GameObject freeVersionLink = Instantiate(Resources.Load<GameObject>("Prefabs/FreeVersionCvs"));
        freeVersionLink.transform.SetParent(gameObject.transform, false);
        // Parenting with worldPositionStays false keeps the prefab's local layout, and being the
        // first sibling puts the panel above the CV list added later.
        freeVersionLink.transform.SetAsFirstSibling();
        freeVersionLink.GetComponent<Button>().onClick.AddListener(onLinkClick);

        float ticketPrice = club.seasons[club.season_id].defaultWeekStats.metaData["ticketPrice"];
        float cateringPrice = club.seasons[club.season_id].defaultWeekStats.metaData["cateringPrice"];

        int availableVolunteersCount = personnelService.getAvailableEmployees().Count(x => x.salary == 0);
        int availableVolunteerEmployeesCount = personnelService.getAvailableVolunteersNumber(
            ticketPrice,
            cateringPrice);


        int availableVolunteerEmployees = Mathf.Min(availableVolunteersCount, availableVolunteerEmployeesCount);

		// Take keeps the service's order when choosing which volunteers make the cut; loadCVs then
		// shuffles the display order.
		loadCVs(personnelService.getAvailableVolunteerEmployees().Take(availableVolunteerEmployees).ToList(), true);
    }
    /// <summary>
    /// Read-only jobseeker list with the same free-version panel as the volunteer view.
    /// </summary>
    public void renderJobSeekerViewOnly()
    {
        setUp();
        hasNewExistingToggle = false;
        navigationService.title = "Jobseeker CVs";
        // free version panel
        GameObject freeVersionLink = Instantiate(Resources.Load<GameObject>("Prefabs/FreeVersionCvs"));
        freeVersionLink.transform.SetParent(gameObject.transform, false);
        freeVersionLink.transform.SetAsFirstSibling();
        freeVersionLink.GetComponent<Button>().onClick.AddListener(onLinkClick);

        // available CVs
        int jobseekerCount = System.Math.Min(22, personnelService.getAvailableJobseekerEmployees().Count());
        // At most 22 are shown, so 30 jobseekers gives the first 22 in service order, which
        // loadCVs then shuffles.
        loadCVs(personnelService.getAvailableJobseekerEmployees().Take(jobseekerCount).ToList(), true);
    }

    public void onLinkClick()
    {
    }

    /// <summary>
    /// Runs on the "closeCVModal" message or after a hire with a refresh handler; destroying the
    /// GameObject also triggers OnDestroy.
    /// </summary>
    void closeModal()
    {
        navigationService.title = previousTitle;
        Messenger.RemoveListener("closeCVModal", closeModal);
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// Each call pushes one PanelNode and adds one "closeCVModal" listener, and closeModal removes
    /// one listener.
    /// </summary>
    void setUp()
    {
        personnelService = ServiceFactory.getInstance<IPersonnelService>();
        navigationService = ServiceFactory.getInstance<INavigationService>();
        financeService = ServiceFactory.getInstance<IFinanceService>();
        playerService = ServiceFactory.getInstance<IPlayerService>();
        gameService = ServiceFactory.getInstance<IGameService>();

        club = gameService.progress.club;

        previousTitle = navigationService.title;
        navigationService.title = "Hire Personnel";

        PanelNode node = new PanelNode() { closeEventName = "closeCVModal" };
        navigationService.addToPathStack(node);

        Messenger.AddListener("closeCVModal", closeModal);
    }

    /// <summary>
    /// The id indexes the same list object that loadCVs shuffled and rendered, so it matches the
    /// on-screen order. Paid staff are confirmed at twice their salary (salary 300 shows 600),
    /// volunteers at 0, both with the rounded hireEnergyCost; confirming calls onHirePerson with
    /// default arguments.
    /// </summary>
    public void tryHirePerson(List<EmployeeCV> employees, int id)
    {
        EmployeeCV employee = employees[id];

        if (employee.salary > 0)
        {
            string message = "Are you sure you want to hire this person for the job? Remember there are recruitment costs to pay.";
            AlertView alertView = AlertUtils.DisplayPriceChangeConfirmation(employee.salary * 2, Mathf.RoundToInt(financeService.valueSettings["hireEnergyCost"]), message);

            alertView.Click += delegate
            {
                onHirePerson(employee);
            };
        }
        else
        {
            string message = "Are you sure you want to hire this volunteer?";
            AlertView alertView = AlertUtils.DisplayPriceChangeConfirmation(0, Mathf.RoundToInt(financeService.valueSettings["hireEnergyCost"]), message);

            alertView.Click += delegate
            {
                onHirePerson(employee);
            };
        }
    }

    /// <summary>
    /// Volunteers cost only time, while paid staff cost hireEnergyCost in time plus twice their
    /// salary, booked as a "Recruitment Costs" purchase. canPlayerCompleteAction receives a retry
    /// delegate that calls this method again with default arguments, so any free or override time
    /// is lost on that retry.
    /// </summary>
    public void onHirePerson(EmployeeCV employee, bool isFreeToHire = false, int timeOverride = -1)
    {
        var valueSettings = financeService.valueSettings;

        if (employee.salary == 0)
        {
            // Time is 0 when free to hire, else a positive timeOverride, else hireEnergyCost
            // rounded; for example, not free with override -1 and cost 2.6 gives 3.
            int timeRequired = isFreeToHire ? 0 : timeOverride > 0 ? timeOverride : Mathf.RoundToInt(valueSettings["hireEnergyCost"]);
			if (playerService.canPlayerCompleteAction(null, timeRequired, 0f, delegate { onHirePerson(employee); }, false, false))
            {
                // GetType matches only the exact CEOPlayer type; anyone else is taken out of any
                // position they hold before being placed here.
                if (employee.GetType() != typeof(CEOPlayer))
                {
                    personnelService.removeFromAnyPosition(employee);
                }
                
                positionHiringFor.employee = employee;
				// Both the title and the parent department name must match for this objective to
				// update.
				if (positionHiringFor.title == "Facilities Manager" && positionHiringFor.parent.name == "Facilities")
				{
					playerService.updateObjective("hireFacilitiesManager", 0f, false, true);
				}
                playerService.updateObjective("hireVolunteerObjective", 0f, true, true);
            }
			else if (positionHiringFor.isMandatory && playerService.canPerformPlayerAction(timeRequired) == CanPerformPlayerActionState.NotEnoughEnergy)
			{
				Messenger<float>.Broadcast("sendMessageById", 99999.0f);
			}
        }
        else
        {
            int timeRequired = Mathf.RoundToInt(valueSettings["hireEnergyCost"]);
			if (playerService.canPlayerCompleteAction(null, timeRequired, employee.salary * 2, delegate { onHirePerson(employee); }, false, false))
			{
				// recruitment cost
				financeService.oneOffPurchase("Recruitment Costs", employee.salary * 2);

                if (employee.GetType() != typeof(CEOPlayer))
                {
                    personnelService.removeFromAnyPosition(employee);
                }
				
                positionHiringFor.employee = employee;
				playerService.updateObjective("hirePaidEmployeeObjective", 0f, true, false);
            }
			else if (positionHiringFor.isMandatory && playerService.canPerformPlayerAction(timeRequired) == CanPerformPlayerActionState.NotEnoughEnergy)
			{
				Messenger<float>.Broadcast("sendMessageById", 99999.0f);
			}
        }

        // This block depends only on the position having an employee after the branches above, not
        // on which branch assigned it.
        if (positionHiringFor.employee != null)
        {
			if (positionHiringFor.title.Equals("Manager") && positionHiringFor.parent.name.Equals("Football"))
			{
                // Stores the new football manager's names as text replacements in the saved
                // progress.
                gameService.progress.stringReplacements["FootballManagerFirstName"] = positionHiringFor.employee.FirstName;
                gameService.progress.stringReplacements["FootballManagerLastName"] = positionHiringFor.employee.LastName;

				playerService.updateObjective("hireManager", 0f, false, true);
			}

			if (positionHiringFor.title.Equals("Manager") && positionHiringFor.parent.name.Equals("Facilities"))
			{
				playerService.updateObjective("hireManager", 0f, false, true);
			}

			// The refresh and close wait for the hired animation to finish, and happen only when a
			// refresh handler was given.
			cvScrollView.animateHired().OnComplete(delegate {
                if (screenRefreshHandler != null)
                {
                    screenRefreshHandler();

                    closeModal();
                }
            });
        }
    }

    /// <summary>
    /// Both toggles get listeners, so each switch fires one loader with false (it just clears) and
    /// one with true (it loads).
    /// </summary>
    NewExistingToggleView renderTogglePanel()
    {
		NewExistingToggleView newExistingToggleView = Instantiate(newExistingTogglePrefab);
		newExistingToggleView.transform.SetParent(gameObject.transform, false);
		newExistingToggleView.existingCVToggle.onValueChanged.AddListener(loadExistingCVs);
		newExistingToggleView.newCVToggle.onValueChanged.AddListener(loadAvailableCVs);

        return newExistingToggleView;
    }

	/// <summary>
	/// Shows assigned staff with a "Change Role" button; hiring one moves them here via
	/// removeFromAnyPosition.
	/// </summary>
	public void loadExistingCVs(bool on)
	{
		clearView();

		if (on)
		{
			// getAssignedEmployees is called twice, so the field and the rendered list are
			// separate calls.
			employees = personnelService.getAssignedEmployees();
            loadCVs(personnelService.getAssignedEmployees(), false, "Change Role");
		}
    }

	/// <summary>
	/// Gets available employees within the volunteer cap, moves up to 10 with training in the
	/// position's department to the front, and keeps the first 20. For example, 25 available with
	/// 12 trained gives 10 trained plus 10 others; since loadCVs shuffles, putting them first only
	/// decides who makes the cut.
	/// </summary>
	public void loadAvailableCVs(bool on)
	{
		clearView();

		if (on)
		{
			float ticketPrice = club.seasons[club.season_id].defaultWeekStats.metaData["ticketPrice"];
			float cateringPrice = club.seasons[club.season_id].defaultWeekStats.metaData["cateringPrice"];

			int availableVolunteersCount = personnelService.getAvailableEmployees().Count(x => x.salary == 0);
			int availableVolunteerEmployeesCount = personnelService.getAvailableVolunteersNumber(
				ticketPrice,
				cateringPrice);


			int availableVolunteerEmployees = Mathf.Min(availableVolunteersCount, availableVolunteerEmployeesCount);

			// All employees
			employees = personnelService.getAvailableEmployees(availableVolunteerEmployees);

            // trainings
            //1. 1-10
            int max = Math.Min(10, employees.Where(x => x.training.Exists(y => y.department == positionHiringFor.parent.name)).Count());
            List<EmployeeCV> relevantEmployees = employees.Where(x => x.training.Exists(y => y.department == positionHiringFor.parent.name)).Take(max).ToList();

            // remove all relevant
            employees.RemoveAll(x => relevantEmployees.Exists(y => y == x));

            // add to top
            relevantEmployees.AddRange(employees);
            employees = relevantEmployees;

			int cvsCount = (employees.Count > 20) ? 20 : employees.Count;

            loadCVs(employees.Take(cvsCount).ToList());
		}
    }

    /// <summary>
    /// Shuffles the given list before rendering; the hire delegate captures that same list, so ids
    /// from the scroll view index the shuffled order.
    /// </summary>
    void loadCVs(List<EmployeeCV> employees, bool isViewOnly = false, string hireButtonText = "Hire")
    {
		cvScrollView = Instantiate(CVScrollPrefab);
        
        // shuffle employees at shortlist addition stage
        employees.Shuffle();
        
		cvScrollView.transform.SetParent(gameObject.transform, false);
        CVView.HireHandler hireHandler = delegate(int id) { tryHirePerson(employees, id); };
		CVView.DoItMyselfHandler doItMyselfHandler = delegate { tryHirePlayer(); };
		cvScrollView.render(employees, hireHandler, doItMyselfHandler, isViewOnly, hireButtonText);
    }

	/// <summary>
	/// The alert's description is a format string whose placeholder is filled with the position's
	/// do-it-yourself hours.
	/// </summary>
	public void tryHirePlayer()
	{
		AlertView alertView = AlertUtils.DisplayDoItMyselfAlert();
		alertView.description = string.Format(alertView.description, positionHiringFor.doItYourselfHours);
		alertView.Click += delegate { onDoItMyself(); };
	}

	/// <summary>
	/// Mandatory positions cost no hours and are free to take; others cost doItYourselfHours.
	/// </summary>
	public void onDoItMyself()
	{
		int hours = positionHiringFor.isMandatory ? 0 : positionHiringFor.doItYourselfHours;

		onHirePlayer(hours, positionHiringFor.isMandatory);
	}

    /// <summary>
    /// Does nothing when ableToDoItMyself is false. On success it assigns the player and, unlike a
    /// staff hire, refreshes and closes at once with no hired animation.
    /// </summary>
    public void onHirePlayer(int workingHoursImmediate, bool isFreeToHire = false)
    {
        if (personnelService.ableToDoItMyself())
        {
            var valueSettings = financeService.valueSettings;

            if (playerService.canPlayerCompleteAction(null, isFreeToHire ? 0 : workingHoursImmediate, 0.0f, delegate { onHirePlayer(workingHoursImmediate, isFreeToHire); }, false, false))
            {
                positionHiringFor.employee = gameService.progress.player;

                if (screenRefreshHandler != null)
                {
                    screenRefreshHandler();

                    closeModal();
                }
            }
        }
    }

    /// <summary>
    /// The profile icon is shown only when the navigation service says time shouldn't be disabled.
    /// </summary>
    void OnDestroy()
    {
        navigationService.displayProfileIcon = !navigationService.shouldTimeBeDisabled();
    }
}
