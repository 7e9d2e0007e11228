/*
 * Keeps track of the club's staff. It walks the club's departments, stadium facilities and
 * community initiatives to find positions, who fills them, the wage total, vacancies and which CVs
 * are still free to hire. Employee CVs are loaded once from static data, scaled to the current
 * league, and cached in employeeList. Other lookups resolve position holders against that cache,
 * so the same objects are shared. On Start it resolves services, builds its lists, and subscribes
 * to messenger events for training completion, fired-probation expiry, the community manager role
 * and the hire dialogs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

public class PersonnelService : Singleton<PersonnelService>, IService, IPersonnelService{
	#region Service init callbacks
	private IFanService fanService;
	private IStaticDataService staticDataService;
	private IGameService gameService;
	private IFutureEventsService futureEventsService;
    private ICommunityService communityService;
	private INavigationService navigationService;
	#endregion
	#region Private variables
	/// <summary>
	/// Cache of every CV loaded from static data, built on the first call to
	/// getEmployeeCVsFromStatic; later calls return this same list.
	/// </summary>
	private List<EmployeeCV> employeeList;
	/// <summary>
	/// Rebuilt in place by each getAssignedEmployees call, so every caller holds the same list
	/// instance and sees it change on the next call.
	/// </summary>
	private List<EmployeeCV> employeeAssignedList;
	private List<EmployeeCV> employeeAvailableList;
	/// <summary>
	/// CVs fired recently, kept out of the available pool until the firedProbationOver event
	/// removes them.
	/// </summary>
	private List<EmployeeCV> employeeFiredList;
	#endregion
	#region Reference objects
	public HirePersonnelView hirePersonnelPrefab;
	#endregion
	#region Private callbacks
	public PersonnelService() : base(){}
	public void initialiseServices(){
		fanService = ServiceFactory.getInstance<IFanService> ();
		staticDataService = ServiceFactory.getInstance<IStaticDataService> ();
		gameService = ServiceFactory.getInstance<IGameService> ();
		futureEventsService = ServiceFactory.getInstance<IFutureEventsService> ();
		communityService = ServiceFactory.getInstance<ICommunityService> ();
		navigationService = ServiceFactory.getInstance<INavigationService> ();
	}
	/// <summary>
	/// The assigned list must exist before getEmployeeCVsFromStatic runs, because that method calls
	/// getAssignedEmployees when a game is in progress.
	/// </summary>
	public void initialisePrivateVariables(){
		employeeAssignedList = new List<EmployeeCV> ();
		employeeAvailableList = new List<EmployeeCV> ();
		employeeFiredList = new List<EmployeeCV>();
		employeeList = getEmployeeCVsFromStatic();
	}
	private void Start(){
		// Services come first because building the CV cache reads staticDataService and
		// gameService.
		initialiseServices ();
		initialisePrivateVariables ();
		// Run for its side effect: when the Football manager post is filled, the manager's names
		// are written into the string replacements.
		hasManager();
		Messenger<float>.AddListener("trainingCompleted", completeTraining);
		Messenger<float>.AddListener("firedProbationOver", removeFromFiredList);
		Messenger.AddListener ("openCommunityManagerPosition", openCommunityManagerPosition);
		Messenger.AddListener ("openHireDialogVolunteerView", openHireDialogVolunteerView);
		Messenger.AddListener ("openHireDialogJobSeekerView", openHireDialogJobSeekerView);
	}
	/// <summary>
	/// Loads the dialog prefab from Resources by path, unlike the two volunteer and job seeker
	/// handlers, which instantiate the inspector-assigned prefab.
	/// </summary>
	public void openHireDialog(Position position, ScreenRefreshHandler screenRefreshHandler = null){
		HirePersonnelView hirePersonnelView = GameObject.Instantiate(Resources.Load<HirePersonnelView>("Prefabs/HirePersonnel"));
		GameObject canvas = GameObject.Find ("Canvas");
		// The profile icon is hidden while the hire dialog is on screen.
		navigationService.displayProfileIcon = false;
		// Passing false keeps the dialog's local layout relative to the canvas rather than its
		// world position.
		hirePersonnelView.transform.SetParent (canvas.transform, false);
		hirePersonnelView.render (position, screenRefreshHandler);

	}
	private void openHireDialogVolunteerView(){
		HirePersonnelView hirePersonnelView = GameObject.Instantiate (hirePersonnelPrefab);
		GameObject canvas = GameObject.Find ("Canvas");
		navigationService.displayProfileIcon = false;
		hirePersonnelView.transform.SetParent (canvas.transform, false);
		hirePersonnelView.renderVolunteerViewOnly ();
	}
	private void openHireDialogJobSeekerView(){
		HirePersonnelView hirePersonnelView = GameObject.Instantiate (hirePersonnelPrefab);
		GameObject canvas = GameObject.Find ("Canvas");
		navigationService.displayProfileIcon = false;
		hirePersonnelView.transform.SetParent (canvas.transform, false);
		hirePersonnelView.renderJobSeekerViewOnly ();
	}
	#endregion
	#region Public methods
	/// <summary>
	/// Collects positions in this order: every department position, then each facility manager slot
	/// that exists, then initiative positions. Initiatives can share a Position object, so a
	/// reference already in the list is not added again. Each All call returns true from its
	/// lambda, so it visits every element like a foreach.
	/// </summary>
	public List<Position> getAllPositions(){
		List<Position> positions = new List<Position>();
		gameService.progress.club.departments.All (department => {
			positions.AddRange(department.positions);
			return true;
		});
		gameService.progress.club.stadium.stands.All (stand => {
			stand.facilities.All(facility => {
				if(facility.manager != null){
					positions.Add(facility.manager);
				}
				return true;
			});
			return true;
		});
		gameService.progress.club.communityInitiatives.All (initiative => {
			if(!positions.Exists(x => x == initiative.position)){
				positions.Add(initiative.position);
			}
			return true;
		});
		return positions;
	}
	/// <summary>
	/// Returns false when no game or club is loaded. Otherwise it returns true if any position from
	/// getAllPositions is mandatory and has no employee.
	/// </summary>
	public bool hasUnfilledMandatoryPositions(){
		if (gameService.progress == null) {
			return false;
		}	
		Club club = gameService.progress.club;
		if (club == null){
			return false;
		}
		bool hasUnfilledMandatoryPositions = false;
		List<Position> positions = getAllPositions ();
		positions.All (position => {
			if (position.isMandatory){
				if (position.employee == null){
					hasUnfilledMandatoryPositions = true;
				}
			}
			return true;
		});
		return hasUnfilledMandatoryPositions;
	}
    /// <summary>
    /// Finds the Manager position in the Football department. Returns false when there is no game,
    /// no club or no one in that post. Otherwise it returns true after copying the manager's first
    /// and last name into the progress string replacements.
    /// </summary>
    public bool hasManager(){
		if (gameService.progress == null) {
			return false;
		}		
		Club club = gameService.progress.club;
		if (club == null)
        {
            return false;
        }

		Department department = (from x in club.departments where x.name == "Football" select x).Take (1).FirstOrDefault();
		Position position = (from e in department.positions where e.title == "Manager" select e).Take(1).FirstOrDefault();
        if (position.employee == null){
            return false;
        }
		if (gameService.progress.stringReplacements != null) {
			gameService.progress.stringReplacements ["FootballManagerFirstName"] = position.employee.FirstName;
			gameService.progress.stringReplacements ["FootballManagerLastName"] = position.employee.LastName;
		}
        return true;
    }
    /// <summary>
    /// Matches names case-insensitively by lower-casing both sides. Returns null when the
    /// department or position is not found, or when the position is empty.
    /// </summary>
    public EmployeeCV searchForEmployeeInDepartments(string departmentName, string positionTitle){
        Club club = gameService.progress.club;

        Department department = (from d in club.departments where d.name.ToLower().Equals(departmentName.ToLower()) select d).FirstOrDefault();
        if (department == null)
        {
            return null;
        }

        Position position = (from p in department.positions where p.title.ToLower().Equals(positionTitle.ToLower()) select p).FirstOrDefault();
        if (position == null)
        {
            return null;
        }
        return position.employee;
    }
    /// <summary>
    /// Flattens the facilities of every stand, then finds the first facility whose name matches
    /// case-insensitively and returns its manager's employee.
    /// </summary>
    public EmployeeCV searchForEmployeeInFacilities(string facilityName){
        Club club = gameService.progress.club;

        List<Facility> facilities = new List<Facility>();
        club.stadium.stands.All(stand =>
        {
            facilities.AddRange(stand.facilities);
            return true;
        });

        Facility facility = facilities.Find(x => x.name.ToLower().Equals(facilityName.ToLower()));
        Position position = facility.manager;        
        return position.employee;

    }
    /// <summary>
    /// Takes the first initiative whose name matches case-insensitively and returns the employee in
    /// its position.
    /// </summary>
    public EmployeeCV searchForEmployeeInInitiatives(string initiativeName){
        Initiative initiative = (from x in gameService.progress.club.communityInitiatives where x.name.ToLower().Equals(initiativeName.ToLower()) select x).FirstOrDefault();

        Position position = initiative.position;

        return position.employee;
    }    
    /// <summary>
    /// Sums salaries of department staff and facility managers directly. Initiative staff are
    /// de-duplicated first, so one person covering two initiatives at 200 adds 200 once, not 400.
    /// </summary>
    public float calculatePersonnelWages(){
        float amount = 0;
        Club club = gameService.progress.club;
        foreach(Department department in club.departments){
            foreach(Position position in department.positions){
                if (position.employee != null){
                    amount += position.employee.salary;
                }
            }
        }

        foreach(Stand stand in club.stadium.stands){
            foreach(Facility facility in stand.facilities){
                if (facility.manager.employee != null){
                    amount += facility.manager.employee.salary;
                }
            }
        }
		var employees = new List <EmployeeCV> ();
		foreach (Initiative initiative in gameService.progress.club.communityInitiatives) {
			if (initiative.position.employee != null && !employees.Contains(initiative.position.employee)) {
				employees.Add (initiative.position.employee);
			}
		}
		if (employees.Count > 0) {
			amount += employees.Sum (e => e.salary);
		}
        return amount;
    }
    /// <summary>
    /// Builds the starting departments. It links each position to its department and fills an empty
    /// position from the CV whose id equals employee_id. It then drops positions with a league
    /// unlock above zero, which unlockPositions adds later, and keeps only departments that still
    /// have positions.
    /// </summary>
    public List<Department> initialiseFromStatic(){
		var departments = new List<Department> ();
		getDepartmentsFromStatic().All (department => {
			
            foreach(Position position in department.positions){
                position.parent = department;    
                if (position.employee == null){
                    position.employee = getEmployeeCVsFromStatic().FindAll(x => x.id == position.employee_id).ToList().Take(1).FirstOrDefault();                
                }

            }

			if (department.positions.Exists (x => x.leagueUnlock > 0)) {
				department.positions.RemoveAll (x => x.leagueUnlock > 0);
			}
			if (department.positions.Count > 0) {
				departments.Add (department);
			}
			return true;
        });
		return departments;
    }
    /// <summary>
    /// Returns maximum crowd times fan experience sentiment, divided by 250 and rounded by
    /// Convert.ToInt32. A crowd of 10000 with sentiment 0.5 gives 20.
    /// </summary>
    public int getAvailableVolunteersNumber(float price, float foodPrice) {
        return Convert.ToInt32((fanService.calculateMaximumCrowd() * fanService.calculateFanExperienceSentiment(foodPrice) / 250d));
    }
    /// <summary>
    /// Lists every filled position in departments, facilities and initiatives, skipping holders
    /// whose exact type is CEOPlayer. Someone holding several posts is listed once per post.
    /// </summary>
    public List<EmployeeCV> getAssignedEmployees(){
        Club club = gameService.progress.club;
        employeeAssignedList.Clear();
        club.departments.All(department =>{
            department.positions.All(position =>{
                if (position.employee != null && position.employee.GetType() != typeof(CEOPlayer)){

                    //Find employee and update the model
                    EmployeeCV updatedModel = getEmployeeCVsFromStatic().Find(x => x.id == position.employee.id);
                    if (updatedModel != null){
                        updatedModel.training = position.employee.training;
                        position.employee = updatedModel;
                    }
                    employeeAssignedList.Add(position.employee);
                }
                return true;
            });
            return true;
        });

        club.stadium.stands.All(stand => {
            stand.facilities.All(facility => {
                if (facility.manager.employee != null && facility.manager.employee.GetType() != typeof(CEOPlayer))
                {
                    //Find manager and update the model
                    EmployeeCV updatedModel = getEmployeeCVsFromStatic().Find(x => x.id == facility.manager.employee.id);
                    if(updatedModel != null)
                    {
                        updatedModel.training = facility.manager.employee.training;
                        facility.manager.employee = updatedModel;
                    }

                    employeeAssignedList.Add(facility.manager.employee);
                }
                return true;
            });
            return true;
        });

        // Unlike the department and facility passes, this pass first checks that the initiative
        // list exists.
        if (gameService.progress.club.communityInitiatives != null)
        {
            gameService.progress.club.communityInitiatives.All(initiative => {
                if (initiative.position.employee != null && initiative.position.employee.GetType() != typeof(CEOPlayer))
                {
                    //Find employee and update the model
                    EmployeeCV updatedModel = getEmployeeCVsFromStatic().Find(x => x.id == initiative.position.employee.id);
                    if (updatedModel != null)
                    {
                        updatedModel.training = initiative.position.employee.training;
                        initiative.position.employee = updatedModel;
                    }

                    employeeAssignedList.Add(initiative.position.employee);
                }
                return true;
            });
        }

        return employeeAssignedList;
    }
    /// <summary>
    /// Counts facilities across all stands whose manager slot has no employee.
    /// </summary>
    public int getVacantFacilityPositions(){
		int vacancies = 0;
        Club club = gameService.progress.club;

        club.stadium.stands.All(stand => {
            stand.facilities.All(facility => {
                if (facility.manager.employee == null)
                {
					vacancies++;
                }
                return true;
            });
            return true;
        });
		return vacancies;
    }
    /// <summary>
    /// Returns a new empty Department, not null, when the employee holds no department position. If
    /// several match, the last one visited wins. getFacility and getInitiative follow the same
    /// pattern.
    /// </summary>
    public Department getDepartment(EmployeeCV employee){
        Club club = gameService.progress.club;
        Department dept = new Department();
        club.departments.All(department =>{
            department.positions.All(position =>{
                if (position.employee == employee){
                    dept = department;
                }
                return true;
            });
            return true;
        });
        return dept;
    }
	public Facility getFacility(EmployeeCV employee){
		Club club = gameService.progress.club;
        Facility managedFacility = new Facility();
        club.stadium.stands.All(stand =>{
            stand.facilities.All(facility =>{
				if(facility.manager.employee != null && facility.manager.employee == employee){
					managedFacility = facility;
                }
                return true;
            });
            return true;
        });
		return managedFacility;
	}
	public Initiative getInitiative(EmployeeCV employee){
		Club club = gameService.progress.club;
        Initiative communityInitiative = new Initiative();
        club.communityInitiatives.All(initiative =>{
           if (initiative.position.employee != null && initiative.position.employee == employee){
                communityInitiative = initiative;
           }
           return true;
        });
		return communityInitiative;
	}
    /// <summary>
    /// Clears every department position, facility manager slot and initiative position held by this
    /// exact employee object.
    /// </summary>
    public void removeFromAnyPosition(EmployeeCV employee)
    {
        Club club = gameService.progress.club;
        club.departments.All(department =>
        {
            department.positions.All(position =>
            {
                if (position.employee == employee)
                {
                    position.employee = null;
                }
                return true;
            });
            return true;
        });

        club.stadium.stands.All(stand => {
            stand.facilities.All(facility => {
                if (facility.manager.employee != null && facility.manager.employee == employee)
                {
                    facility.manager.employee = null;
                }
                return true;
            });
            return true;
        });

        gameService.progress.club.communityInitiatives.All(initiative =>
        {
            if (initiative.position.employee != null && initiative.position.employee == employee)
            {
                initiative.position.employee = null;
            }
            return true;
        });
    }
    /// <summary>
    /// Counts the department, initiative and facility posts held by the player. At three or more it
    /// shows the too-many-jobs alert and returns false, so a fourth post is refused.
    /// </summary>
    public bool ableToDoItMyself(){
        Club club = gameService.progress.club;
        int noOfPositions = 0;
        club.departments.All(department =>{
            department.positions.All(position => {
                if (position.employee == gameService.progress.player){
                    noOfPositions++;
                }
                return true;
            });
            return true;
        });

        gameService.progress.club.communityInitiatives.All(initiative =>{
            if (initiative.position.employee != null && initiative.position.employee == gameService.progress.player){
                noOfPositions++;
            }
            return true;
        });

        club.stadium.stands.All(stand => {
            stand.facilities.All(facility => {
                if (facility.manager.employee != null && facility.manager.employee == gameService.progress.player)
                {
                    noOfPositions++;
                }
                return true;
            });
            return true;
        });
        if (noOfPositions >= 3){
            AlertUtils.DisplayTooManyJobsAlert();
            return false;
        }

        return true;
    }
    /// <summary>
    /// Price is (completed trainings + 1) squared, times 3, times (400 + salary). No training and
    /// salary 100 gives 1 × 3 × 500 = 1500. Two trainings and salary 0 gives 9 × 3 × 400 = 10800.
    /// </summary>
    public float calculateNextTrainingPrice(EmployeeCV employee){
		return (Mathf.Pow (employee.training.Count + 1, 2) * 3) * (400 + employee.salary);
    }
    /// <summary>
    /// Adds the skill gained from trainings tagged with this position's department to the base
    /// skill level, and allows training while the total is at most 100. Skill 90 plus two +5
    /// trainings gives 100, which is still allowed.
    /// </summary>
    public bool isAbleToSendOnTraining(Position position){
        return position.employee.skillLevel + position.employee.training.Where (y => y.department.Equals(position.parent.name)).Sum(e => e.addedSkill) <= 100;
    }
    /// <summary>
    /// Volunteers are told apart from job seekers only by a salary of zero.
    /// </summary>
    public List<EmployeeCV> getAvailableVolunteerEmployees(){
        return getAvailableEmployees().Where(x => x.salary == 0).ToList();
    }
    public List<EmployeeCV> getAvailableJobseekerEmployees(){
        return getAvailableEmployees().Where(x => x.salary > 0).ToList();
    }
    /// <summary>
    /// The available pool is the cached CVs minus everyone assigned and everyone on the fired list.
    /// The result replaces the employeeAvailableList field.
    /// </summary>
    public List<EmployeeCV> getAvailableEmployees(){
        List<EmployeeCV> employeesBeforeUpdate = employeeAvailableList;
        employeeAvailableList.Clear();
        List<EmployeeCV> assignedEmployees = getAssignedEmployees();

        if (employeeFiredList != null){
            assignedEmployees.AddRange(employeeFiredList);
        }

        employeeAvailableList = getEmployeeCVsFromStatic().Except(assignedEmployees).ToList();

        foreach (var oldEmployeeRecord in employeesBeforeUpdate) {
            EmployeeCV availableEmployeeToUpdate = employeeAvailableList.Find(x => x.id == oldEmployeeRecord.id);
            if (availableEmployeeToUpdate != null) {
                availableEmployeeToUpdate.training = oldEmployeeRecord.training;
            }
        }

        return employeeAvailableList;
    }
    /// <summary>
    /// Returns the first volunteers volunteer CVs followed by all paid CVs. GetRange throws if
    /// volunteers is negative or larger than the number of volunteers available.
    /// </summary>
    public List<EmployeeCV> getAvailableEmployees(int volunteers) {
        var availableVolunteerEmployees = getAvailableEmployees().Where(x => x.salary == 0).ToList();
        var availableJobseekerEmployees = getAvailableEmployees ();
        availableJobseekerEmployees.RemoveAll (x => x.salary == 0);

        return availableVolunteerEmployees.GetRange (0, volunteers).Concat(availableJobseekerEmployees).ToList();
    }
    public List<Department> getDepartmentsFromStatic(){
		return staticDataService.getStaticData<Department> ("Departments", false);
    }
	/// <summary>
	/// On the first call it loads the CVs and stores them before calling getAssignedEmployees. The
	/// nested lookup therefore hits the cache instead of loading again.
	/// </summary>
	public List<EmployeeCV> getEmployeeCVsFromStatic(){
        if (employeeList != null)
        {
            return employeeList;
        }
		employeeList = staticDataService.getStaticData<EmployeeCV>("EmployeeCVs", false);
        if (gameService.progress != null){
            Club club = gameService.progress.club;
			// Only CVs not already on the team are scaled, and volunteers are skipped because
			// their salary stays zero.
			List<EmployeeCV> notOnTeam = employeeList.Except(getAssignedEmployees()).ToList();
            foreach(var person in notOnTeam) {
                if (person.salary > 0){
                    // Skill rises by 5 per league id, and salary is multiplied by league id
                    // factorial plus league id squared. League 2 gives +10 skill and ×(2 + 4) =
                    // ×6. League 3 gives ×(6 + 9) = ×15. League 0 gives ×1, because the loop still
                    // runs once.
                    person.skillLevel += 5 * club.seasons[club.season_id].league_id;
                    int league = club.seasons[club.season_id].league_id;
                    int factorial = 1;
					for (int i = 1; i <= Mathf.Max(1, league); i++) {
                        factorial *= i;
                    }

					person.salary *= Mathf.RoundToInt(factorial + Mathf.Pow(league, 2));
                }
            }
        }

        return employeeList;
	}
    /// <summary>
    /// The messenger delivers the id as a float, so it is rounded before matching. The finished
    /// training adds 5 skill and is tagged with the department of the post the employee holds, then
    /// the onTraining flag is cleared.
    /// </summary>
    private void completeTraining(float employeeID){
        employeeID = Mathf.RoundToInt(employeeID);
        EmployeeCV employee = getAssignedEmployees().Find(x => x.id == employeeID);
        Training training = new Training();
        training.addedSkill = 5;
        training.department = string.Empty;
        var departments = gameService.progress.club.departments;
        foreach(Department department in departments) {
            foreach (Position position in department.positions) {
                if (position.employee == null) {
                    continue;
                }

                if (position.employee.id == employeeID) {
                    training.department = position.parent.name;
                    employee.training.Add(training);
                }
            }
        }

        var standFacilities = new List<Facility>();
        gameService.progress.club.stadium.stands.All (stand => {
            standFacilities.AddRange(stand.facilities);
            return true;
        });
        foreach(Facility facility in standFacilities) {
            if (facility.manager.employee == null) {
                continue;
            }

            if (facility.manager.employee.id == employeeID) {
                training.department = facility.manager.parent.name;
                employee.training.Add(training);
            }
        }

        var communityInitiatives = gameService.progress.club.communityInitiatives;
        foreach(Initiative initiative in communityInitiatives) {
            if (initiative.position.employee != null && initiative.position.employee.id == employeeID) {
                training.department = initiative.position.parent.name;
                employee.training.Add(training);
            }
        }
        employee.onTraining = false;
    }
    /// <summary>
    /// Schedules a firedProbationOver event 52 units ahead with the employee's id. That event
    /// reaches removeFromFiredList through the listener registered in Start.
    /// </summary>
    public void addToFiredList(EmployeeCV firedEmployee){
        employeeFiredList.Add(firedEmployee);
        
        futureEventsService.addFutureValueEvent("firedProbationOver", 52, firedEmployee.id);

    }
    /// <summary>
    /// Rounds the float id from the messenger and removes the matching fired CV, which returns it
    /// to the available pool.
    /// </summary>
    public void removeFromFiredList(float employeeID)
    {
        int id = Mathf.RoundToInt(employeeID);
        EmployeeCV referenceEmployee = employeeFiredList.Find(x => x.id == id);
        employeeFiredList.Remove(referenceEmployee);
    }
    /// <summary>
    /// Creates the Community department if it is missing, then adds one more mandatory Community
    /// Manager position on every call. Each concern's initiative spaces are also updated. At zero
    /// they become half the concern's initiatives, rounded up, so 5 initiatives give 3. Otherwise
    /// they become the full count.
    /// </summary>
    private void openCommunityManagerPosition(){
        Department communityDepartment = gameService.progress.club.departments.Find (x => x.name.Equals("Community"));
		if (communityDepartment == null) {
			gameService.progress.club.departments.Add (new Department () {
				name = "Community",
				positions = new List<Position>()
			});
		}
        gameService.progress.club.departments.Find(x => x.name.Equals("Community")).positions.Add(new Position(){
            title = "Community Manager",
            isMandatory = true,
            parent = gameService.progress.club.departments.Find(x => x.name.Equals("Community"))
        });

        foreach (CommunityConcern concern in gameService.progress.club.communityConcerns) {
            if (concern.initiativeSpaces <= 0) {
                concern.initiativeSpaces = Mathf.CeilToInt(communityService.numberOfInitiatives(concern.name) / 2f);
            } else {
                concern.initiativeSpaces = communityService.numberOfInitiatives (concern.name);
            }
        }
    }
    /// <summary>
    /// Counts Community Manager positions, filled or not. It returns 0 when there is no Community
    /// department.
    /// </summary>
    public int noOfCommunityManagers(){
        int comManagers = 0;
        Department communityDepartment = gameService.progress.club.departments.Find(x => x.name.Equals("Community"));
		if (communityDepartment != null) {
			comManagers = communityDepartment.positions.Where (x => x.title.Equals ("Community Manager")).Count ();
		} else {
			return comManagers;
		}

        return comManagers;
    }
    /// <summary>
    /// Like noOfCommunityManagers, but counts only positions that have an employee.
    /// </summary>
    public int noOfWorkingCommunityManagers(){
        int comManagers = 0;
        Department communityDepartment = gameService.progress.club.departments.Find(x => x.name.Equals("Community"));
        if (communityDepartment != null)
        {
            comManagers = communityDepartment.positions.Where(x => x.title.Equals("Community Manager") && x.employee != null).Count();
        } else {
			return comManagers;
		}

        return comManagers;
    }
    /// <summary>
    /// Adds every static position whose league unlock is at or below the current league id. A
    /// department missing from the club is cloned with an empty position list first. A position is
    /// added only if its department has no position with the same title, so repeated calls do not
    /// add duplicates.
    /// </summary>
    public void unlockPositions(){
        getDepartmentsFromStatic().All(department =>
        {
            department.positions.All(position => {
                if (position.leagueUnlock <= gameService.progress.club.seasons[gameService.progress.club.season_id].league_id)
                {
                    if (!gameService.progress.club.departments.Exists(x => x.name == department.name))
                    {
                        Department clonedDepartment = ObjectCopier.Clone(department);
                        clonedDepartment.positions = new List<Position>();
                        gameService.progress.club.departments.Add(clonedDepartment);
                    }
                    Department departmentToAddRole = gameService.progress.club.departments.Find(x => x.name == department.name);
                    if (!departmentToAddRole.positions.Exists(x => x.title == position.title)){
                        departmentToAddRole.positions.Add(position);
                        position.parent = departmentToAddRole;
                    }
                }
                return true;
            });
            return true;
        });
    }
	#endregion
}
