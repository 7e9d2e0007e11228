/*
 * Handles scene navigation: a caller queues a RouteNode and loads its scene, and when the load
 * finishes the node moves from the queue onto a path stack that records history. The nav bar, tab
 * bar, profile badge and tutorial overlay are then built on the new scene's Canvas. Back actions
 * pop the stack: panel nodes close through a broadcast event, orphan nodes and the node of the
 * loaded scene are skipped, and other nodes are queued and reloaded. Tutorial state steps through
 * groups of screens taken from the game progress. Update restarts the object saver once an even,
 * nonzero number of scene names has been queued.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Xml.Serialization;
using DG.Tweening;
using System.Linq;
using System;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class NavigationService : Singleton<NavigationService>, IService, INavigationService
{
	/// <summary>
	/// Nodes whose scene load has been requested but not yet handled; OnLevelWasLoaded dequeues one
	/// per load, so each provide/back call enqueues before it calls LoadLevel.
	/// </summary>
	private Queue<RouteNode> queue;
	/// <summary>
	/// Navigation history; the top is the node for what is on screen now, and Start seeds the
	/// bottom with the first scene as an orphan root.
	/// </summary>
	private Stack<RouteNode> pathStack;
	private IPlayerService playerService;
	private AsyncOperation async;
	public bool savingComplete { get; set; }
	/// <summary>
	/// Scene names added on each load; Update reads the count to decide when to restart the saver.
	/// </summary>
	public Queue<string> saverQueue { get; set; }
	public Dictionary<string, float> lockedComponentSettings { get; set; }
	/// <summary>
	/// Lock checks keyed by name; each delegate returns true while its feature stays locked.
	/// </summary>
	public Dictionary<string, ValidationPlayerActionHandler> lockedCustomComponentSettings { get; set; }
	public bool displayTabBar { get; set; }
	/// <summary>
	/// Exposes the index into the current node's tutorialText list.
	/// </summary>
	public int tutorialScreen {
		get {
			return this.tutorialTextPosition;
		}
		set { 
			this.tutorialTextPosition = value;
		}
	}
	public Text titleObject;
	public Text subTitleObject;
	public Button displayProfileIconObject;
	public Button backButtonObject;
	private string nextTitle;
	private IMessagesService messageService;
	private IGameService gameService;
	private IStaticDataService staticDataService;
	private ICommunityService communityService;
	private IFixturesService fixtureService;
	private IFanService fanService;
	private ObjectSaver saver;
	public string title
	{
		get
		{
			return titleObject.text;
		}
		set 
		{
			titleObject.text = value;
		}
	}

	public string subTitle
	{
		get
		{
			return subTitleObject.text;
		}
		set 
		{
			subTitleObject.text = value;
		}
	}
	public bool displaySubTitle
	{
		get
		{
			return this.subTitleObject.gameObject.activeSelf;
		}
		set 
		{
			this.subTitleObject.gameObject.SetActive(value);
		}
	}
	public bool displayProfileIcon
	{
		get
		{
			return this.displayProfileIconObject.gameObject.activeSelf;
		}
		set 
		{
			this.displayProfileIconObject.gameObject.SetActive(value);
		}
	}

	public bool profileIconInteractable
	{
		get
		{
			return this.displayProfileIconObject.IsInteractable();
		}
		set 
		{
			this.displayProfileIconObject.interactable = value;
		}
	}

	public event TutorialContinueHandler tutorialContinue;

	public GameObject navigationPrefab { get; set; }
	public GameObject navigationHolderPrefab { get; set; }
	public GameObject tabBarPrefab { get; set; }
    private static object _loadLevelLock = new object();

	/// <summary>
	/// Returns true when there is no progress, or when the club's week is not in the off-season of
	/// the season at season_id.
	/// </summary>
	private bool negotiationsCustomLock()
	{
		if (gameService.progress != null) {
			List<Fixture> lastSeasonFixtures = gameService.progress.club.seasons [gameService.progress.club.season_id].fixtures;
			return !this.fixtureService.isInOffSeason (gameService.progress.club.week, lastSeasonFixtures);
		}
		return true;
	}

	/// <summary>
	/// Returns true when there is no progress or the community manager slot is not filled.
	/// </summary>
	private bool communityCustomLock()
	{
		if (gameService.progress != null) {
			return !communityService.hasCommunityManagerFilled();
		}
		return true;
	}

	/// <summary>
	/// While a save is running the saver is ticked every frame.
	/// </summary>
	void Update() {
		if (!savingComplete) {
			saver.Update();
		}

		// Restarts saving only for an even, nonzero count: two queued scene names clear the queue
		// and start a save, while one or three wait for the next load.
		if (savingComplete && saverQueue.Count % 2 == 0 && saverQueue.Count > 0 && gameService.progress != null) {
			saverQueue.Clear();
			saver.Start ();
		}
	}

	/// <summary>
	/// All services must be registered with ServiceFactory before this runs, because later calls
	/// use them without null checks.
	/// </summary>
	void Start()
	{
		playerService = ServiceFactory.getInstance<IPlayerService>();
		fixtureService = ServiceFactory.getInstance<IFixturesService>();
		displayTabBar = false;
		queue = new Queue<RouteNode>();
		pathStack = new Stack<RouteNode>();
		messageService = ServiceFactory.getInstance<IMessagesService>();
		gameService = ServiceFactory.getInstance<IGameService>();
		staticDataService = ServiceFactory.getInstance<IStaticDataService>();
		fanService = ServiceFactory.getInstance<IFanService>();
		communityService = ServiceFactory.getInstance<ICommunityService>();
		saverQueue = new Queue<string>();
		saver = new ObjectSaver();
		// Starts as true so Update does not tick the saver before any save has started.
		savingComplete = true;
		lockedComponentSettings = staticDataService.getStaticDataObject<Dictionary<string, float>> ("LockedComponents", false);
		lockedCustomComponentSettings = new Dictionary<string, ValidationPlayerActionHandler> ();
		lockedCustomComponentSettings ["negotiationsLock"] = new ValidationPlayerActionHandler (this.negotiationsCustomLock);
		lockedCustomComponentSettings ["communityLock"] = new ValidationPlayerActionHandler (this.communityCustomLock);
		// Last added scene. There shouldn't be any navigation back and forth to this scene.
		pathStack.Push(new SceneNode {
			isRouteRoot = true,
			Name = Application.loadedLevelName,
			showTabBar = false,
			isOrphan = true,
			showProfile = false,
			hideNavigation = true,
		});

        // The listeners stay registered for the singleton's lifetime; "energyChange" passes the
        // activity cost shown on the profile badge.
        Messenger<int>.AddListener("energyChange", UpdateProfileEnergy);
		Messenger.AddListener("messageCountUpdate", messageCountUpdate);

	}

	/// <summary>
	/// Shows the unread badge with the count when it is above zero and hides it at zero; it does
	/// nothing when no tab bar was built, since only showTabBar nodes create one.
	/// </summary>
	void messageCountUpdate()
	{
		if(messageService.getMessageCount() > 0 && tabBarPrefab != null)
		{
			this.tabBarPrefab.transform.FindChild ("TabBarHorizontalLayout").FindChild ("Messages").FindChild ("Image").FindChild ("HasNewMessage").gameObject.SetActive (true);
			Text hasNewMessageText = this.tabBarPrefab.transform.FindChild("TabBarHorizontalLayout").Find("Messages").FindChild("Image").FindChild("HasNewMessage").FindChild("Text").GetComponent<Text>();
			hasNewMessageText.text = messageService.getMessageCount().ToString();
		}
		else if(tabBarPrefab != null)
		{
			this.tabBarPrefab.transform.FindChild ("TabBarHorizontalLayout").FindChild ("Messages").FindChild ("Image").FindChild ("HasNewMessage").gameObject.SetActive (false);
		}

	}

	/// <summary>
	/// Coroutine that keeps the AsyncOperation in async and yields until the level has loaded.
	/// </summary>
	IEnumerator LoadALevel(string levelName) {
        lock (_loadLevelLock)
        {
            async = Application.LoadLevelAsync(levelName);
            yield return async;
        }
	}

	/// <summary>
	/// The button exists only after a tutorial node has loaded.
	/// </summary>
	public void allowTutorialContinue()
	{
		continueBtn.SetActive (true);
	}

	/// <summary>
	/// Finds the first tutorial group whose level matches and stores it as tutorialGroup. With
	/// route levels [0,2,5], level 2 sets group 1 and returns true, while level 3 returns false and
	/// leaves the group unchanged.
	/// </summary>
	public bool isAbleToTriggerTutorial(int level)
	{
		tutorialRoute = gameService.progress.tutorialRoutes;
		int index = tutorialRoute.FindIndex(x => x.level == level);
		if (index > -1)
		{
			tutorialGroup = index;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Group and position are reset even when the group was already shown; otherwise the group's
	/// first screen is loaded, which also marks the group shown.
	/// </summary>
	public void beginTutorial(int group = 0)
	{
		tutorialRoute = gameService.progress.tutorialRoutes;
		tutorialGroup = group;
		tutorialPosition = 0;
		if(tutorialRoute[group].shown)
		{
			return;
		}
		provideTutorialRouteToScene(tutorialRoute[group].screens[tutorialPosition]);
	}

	/// <summary>
	/// Picks the first unshown group and compares its index, not its level field, with the player's
	/// level. A first unshown group at index 3 with a player at level 2 returns without loading.
	/// </summary>
	public void continueTutorial()
	{
		int tutorialGroupTemp = tutorialGroup;
		if(tutorialRoute == null)
		{
			tutorialRoute = this.gameService.progress.tutorialRoutes; 
		}
		var unshownTutorial = tutorialRoute.Where (x => !x.shown).FirstOrDefault ();
		if (unshownTutorial == null) {
			return;
		}
		tutorialGroupTemp = tutorialRoute.FindIndex(x => x ==  tutorialRoute.Where(y => !y.shown).First());

		if (tutorialGroupTemp > gameService.progress.player.level) {
			return;
		}
		beginTutorial(tutorialGroupTemp);

	}

	// This method is meant to be invoked when appropriate button is pressed
	public void onTutorialActionTaken()
	{
		// if we have difefrent text for the second screen, than move to it
		if(getCurrentNode().tutorialText.Count > 1   && 
			tutorialTextPosition < getCurrentNode().tutorialText.Count - 1)
		{
			// Swap to second screen, so when we hit nextButton and nothing should be
			// else different
			tutorialTextPosition = tutorialTextPosition + 1;
			// Unity's overloaded null check also treats a message destroyed along with an earlier
			// scene as null.
			if(message != null)
			{
				message.transform.FindChild ("MessageContent").FindChild ("Text").GetComponent<TextMeshProUGUI> ().text = StringHelperUtils.replacePreDefinedStrings(getCurrentNode ().tutorialText [tutorialTextPosition]);
	
			}
		}
	}

	/// <summary>
	/// Clearing the event after invoking it means each subscriber fires at most once per
	/// subscription.
	/// </summary>
	private void checkContinueAction()
	{
		if (tutorialContinue != null)
		{
			tutorialContinue();
			tutorialContinue = null;
		}
	}

	GameObject message;
	public GameObject continueBtn;
	private int tutorialTextPosition = 0;
	/// <summary>
	/// Index of the next screen in the current group; it advances when a tutorial node is first
	/// displayed.
	/// </summary>
	private int tutorialPosition = 0;
	private int tutorialGroup = 0;
	private List<Tutorial> tutorialRoute;
	/// <summary>
	/// The group is marked shown before loading, so a later beginTutorial for it returns early; the
	/// node is queued first so OnLevelWasLoaded picks it up.
	/// </summary>
	private void provideTutorialRouteToScene(RouteNode node)
	{
		tutorialRoute = gameService.progress.tutorialRoutes;
		tutorialRoute[tutorialGroup].shown = true;
		queue.Enqueue (node);	
		Application.LoadLevel(node.Name);
	}

	/// <summary>
	/// Orphan nodes hide the back button and are skipped when going back, unless they are also
	/// route roots.
	/// </summary>
	public void provideOrphanRouteToScene(string scene, bool tab = false, bool root = false, bool profile = false, bool hideNavBar = false)
	{
		SceneNode node = new SceneNode ();
		node.Name = scene;
		node.showTabBar = tab;
		node.isOrphan = true;
		node.showProfile = profile;
		node.isRouteRoot = root;
		node.hideNavigation = hideNavBar;
		queue.Enqueue (node);
		Application.LoadLevel(node.Name);
	}

	/// <summary>
	/// A non-orphan node shows the back button and is returned to by goBackToPreviousScene; root
	/// and hideNavigation keep their defaults.
	/// </summary>
	public void provideForwardRouteToScene(string scene, bool tab = false, bool profile = false)
	{
		SceneNode node = new SceneNode ();
		node.Name = scene;
		node.showTabBar = tab;
		node.showProfile = profile;
		node.isOrphan = false;
		queue.Enqueue (node);	
		Application.LoadLevel(node.Name);
	}

	/// <summary>
	/// Reads the pending node in the queue, not the stack, and returns null when nothing is
	/// pending.
	/// </summary>
	public string previousSceneName()
	{
		if (queue.Count () > 0) {
			return queue.Peek().Name;
		}
		return null;
	}

    /// <summary>
    /// Work fraction = available work time / (max allocation − all allocations except
    /// "workedHours"). With a max of 10, other allocations of 4 and 3 hours available, the result
    /// is 3/6 = 0.5.
    /// </summary>
    void UpdateProfileEnergy(int ActivityAnimTrigger)
	{
        GameObject profile = navigationPrefab.transform.FindChild("ProfileContainer").FindChild("Profile").gameObject;
        Image workBg = profile.transform.FindChild("TimeBg").FindChild("Work").GetComponent<Image>();
		float allocatedTime = gameService.progress.player.levelProgress.timeAllocation.Where (x => x.Key != "workedHours").Sum(x => x.Value);
		float remaining = gameService.progress.player.levelProgress.timeAllocationMax - allocatedTime;
		float newWorkState = this.playerService.calculateAvailableWorkTime() / remaining;

		// We need to correct the actual work time once on initialization
		// The rest will be done internally in code
		workBg.fillAmount  = playerService.workState;
		newWorkState = this.playerService.calculateAvailableWorkTime() / remaining;

		// Hospitalised or counselling players show an empty work bar.
		if (gameService.progress.player.levelProgress.isHospitalised || gameService.progress.player.levelProgress.isInCounselling) {
			newWorkState = 0;
		}

		workBg.DOFillAmount(newWorkState, 1.5f).SetEase(Ease.Linear).SetLoops(1, LoopType.Yoyo).Play();
		playerService.workState = newWorkState;

        // A positive cost shows as "-N" on the activity indicator; a call with 0 leaves it hidden.
        if (ActivityAnimTrigger > 0)
        {
            profile.transform.FindChild("ActivityIndicator").gameObject.SetActive(true);
            profile.transform.FindChild("ActivityIndicator").FindChild("ActivityAmount").GetComponent<Text>().text = "-" + ActivityAnimTrigger.ToString();
        }
	}

	/// <summary>
	/// True for player levels below 1.
	/// </summary>
	public bool shouldTimeBeDisabled()
	{
		return !(this.gameService.progress.player.level >= 1);
	}

	void OnLevelWasLoaded() {
		Resources.UnloadUnusedAssets ();

		RouteNode node = null;
		// An empty queue means the scene loaded without a provide call, as goBackToSplash does;
		// the current top is reused and nothing is pushed.
		if (queue.Count () > 0) {
			node = queue.Dequeue ();
			pathStack.Push (node);
		} else {
			node = pathStack.Peek ();
		}

		saverQueue.Enqueue (node.Name);

		GameObject canvas = GameObject.Find("Canvas");

		// A new nav bar and holder are made for every load because the earlier ones went away with
		// the previous scene.
		navigationPrefab = (GameObject)Instantiate (Resources.Load ("NavBar"));
		navigationHolderPrefab = (GameObject)Instantiate (Resources.Load ("NavBarHolder"));
		if (gameService.progress != null) {
			tutorialGroup = gameService.progress.tutorialGroup;
		}

		if (node.hideNavigation) {
			navigationHolderPrefab.SetActive (false);
			navigationPrefab.SetActive(false);
		}

		string imageFileName = null;
		if (gameService.progress != null) {
			imageFileName = gameService.progress.player.imageFileName;
		}

		// tutorialPosition advances only the first time a node object is displayed, so reloading
		// the same node does not skip a screen.
		if(node.isOnTutorialRoute)
		{
			if(!node.displayed)
			{
				node.displayed = true;
				tutorialPosition++;
			}
			tutorialTextPosition = 0;
			this.message = (GameObject)Instantiate (Resources.Load ("TutorialMessage"));
			this.continueBtn = (GameObject)Instantiate (Resources.Load ("Prefabs/TutorialContinueButton"));
			this.continueBtn.GetComponent<Button> ().onClick.AddListener (this.onTutorialNext);
			message.transform.SetParent (canvas.transform, false);
			continueBtn.transform.SetParent (canvas.transform, false);
			continueBtn.transform.SetAsLastSibling ();
			// The message sits at sibling index 1 and the continue button is placed last, so the
			// button draws on top.
			message.transform.SetSiblingIndex (1);
			message.transform.FindChild ("MessageContent").FindChild ("Text").GetComponent<TextMeshProUGUI> ().text = StringHelperUtils.replacePreDefinedStrings(node.tutorialText [0]);
		}

		Button[] buttons =  navigationPrefab.GetComponentsInChildren<Button>();
		foreach (Button button in buttons) {
			switch(button.name) {

			case "Profile":
				displayProfileIconObject = button;
				// The profile button needs both the node flag and a player level of at least 1.
				this.displayProfileIconObject.gameObject.SetActive(node.showProfile && !shouldTimeBeDisabled());
				Image img = this.displayProfileIconObject.transform.FindChild("ProfilePic").FindChild("ProfilePicture").GetComponent<Image>();
				ImageUtils.LoadProfilePhoto(img,imageFileName);
				if (displayProfileIconObject.gameObject.activeSelf) {
					UpdateProfileEnergy (0);
				}

				displayProfileIconObject.onClick.AddListener(() => {
					goToProfile();
				});
				break;


			case "Back":
				backButtonObject = button;
				// Back appears only for non-orphan nodes; the listeners are attached to this new
				// instance on each load.
				backButtonObject.gameObject.SetActive(pathStack.Count() > 0 && !node.isOrphan);
				backButtonObject.gameObject.GetComponent<LongPressEventTrigger> ().onLongPress.AddListener (() => {
					goBackToRouteRoot ();
				});

				backButtonObject.gameObject.GetComponent<Button> ().onClick.AddListener (() => {
					goBackToPreviousScene ();
				});
				break;
			}
		}

		titleObject = navigationPrefab.transform.FindChild("TitlePanel").FindChild("Title").GetComponent<Text>();
		subTitleObject = navigationPrefab.transform.FindChild("TitlePanel").FindChild("Subtitle").GetComponent<Text>();

		// This is an exact type comparison, so subclasses of PanelNode do not match here or in
		// goBackToPreviousScene.
		if (node.GetType() == typeof(PanelNode)) {
			queue.Enqueue(node);
		}


		// The holder goes at index 1 behind the content and the nav bar goes last so it draws
		// above it.
		navigationHolderPrefab.transform.SetParent (canvas.transform, false);		
		navigationHolderPrefab.transform.SetSiblingIndex (1);
		navigationPrefab.transform.SetParent (canvas.transform, false);		
		navigationPrefab.transform.SetAsLastSibling();

		// The badge is refreshed right away so the count shows without waiting for a
		// "messageCountUpdate" broadcast.
		if (node.showTabBar) {
			
			tabBarPrefab = (GameObject)Instantiate (Resources.Load ("TabBar"));
			
			tabBarPrefab.transform.SetParent (canvas.transform, false);
			
			tabBarPrefab.GetComponent<TabBarView> ().fanSentimentImageColor = this.fanService.getFanSentimentColor ();
			messageCountUpdate ();
		}
	}

	/// <summary>
	/// With 3 screens, position 2 gives 3 ≤ 3 and loads screens[2], while position 3 moves to the
	/// next group, saves it in progress and opens Dashboard as an orphan root with tab bar and
	/// profile.
	/// </summary>
	private void onTutorialNext()
	{
		checkContinueAction ();
		if(tutorialPosition + 1 <= tutorialRoute[tutorialGroup].screens.Count )
		{
			provideTutorialRouteToScene(tutorialRoute[tutorialGroup].screens[tutorialPosition]);

		}
		else
		{
			tutorialGroup++;
			gameService.progress.tutorialGroup = tutorialGroup;
			this.provideOrphanRouteToScene ("Dashboard", true, true, true, false);
		}

	}
	
	private void goToProfile()
	{
		provideForwardRouteToScene("UserProfile", false, false);
	}

	/// <summary>
	/// Stack&lt;T&gt;.Peek throws InvalidOperationException when the history is empty.
	/// </summary>
	public RouteNode getCurrentNode()
	{
		return this.pathStack.Peek();
	}

	public bool isAbleToReturnToMainRoute()
	{
		return this.pathStack.Peek().isOrphan;
	}

	/// <summary>
	/// A Stack enumerates from the top, so the reversed walk runs from bottom to top and keeps the
	/// last root seen, which is the root nearest the top; All with an always-true predicate just
	/// visits every node.
	/// </summary>
	public bool isOnTutorialRoute()
	{
		RouteNode root = null;
		this.pathStack.AsEnumerable().Reverse().All(node =>
			{
				if(node.isRouteRoot)
				{
					root = node;
				}
				return true;
			});
		bool rootOnTutorialRoute = root != null ? root.isOnTutorialRoute: false;
		return this.pathStack.Peek().isOnTutorialRoute || rootOnTutorialRoute;
	}

	/// <summary>
	/// Pops nodes recursively until a root is found; that root is popped too, then queued and
	/// reloaded so OnLevelWasLoaded pushes it back. With no root, the stack ends up empty and
	/// nothing loads.
	/// </summary>
	public void goBackToRouteRoot()
	{
		if (pathStack.Count () > 0) {
			RouteNode node = pathStack.Pop ();
			if (!node.isRouteRoot) {
				goBackToRouteRoot();
			}
				else {					
				queue.Enqueue (node);
				Application.LoadLevel (node.Name);
			}

		}
	}

	/// <summary>
	/// Records an in-scene panel without loading a scene; backButtonObject must already be set by
	/// an earlier load.
	/// </summary>
	public void addToPathStack(PanelNode node)
	{
		pathStack.Push(node);
		backButtonObject.gameObject.SetActive(true);
	}

	/// <summary>
	/// The bottom node is reloaded without being queued, so OnLevelWasLoaded peeks it instead of
	/// pushing a duplicate.
	/// </summary>
	public void goBackToSplash()
	{
		if (pathStack.Count () > 0) {
			while(pathStack.Count > 1)
			{
				pathStack.Pop();
			}
			RouteNode node = pathStack.Peek ();
			Application.LoadLevel (node.Name);
		}
	}

	/// <summary>
	/// With history [Splash root orphan, Dashboard, Squad] on Squad, Squad is popped and skipped
	/// because it matches the loaded scene; then Dashboard is popped, queued and loaded, and the
	/// load pushes it back.
	/// </summary>
	public void goBackToPreviousScene()
	{
		if (pathStack.Count () > 0) {
			RouteNode node = pathStack.Pop ();
			if (node.GetType () == typeof(PanelNode)) {
				PanelNode panel = (PanelNode)(node);
				try
				{
					// If Peek or the broadcast throws, the method recurses and pops one more node.
					backButtonObject.gameObject.SetActive(!pathStack.Peek().isOrphan);
					Messenger.Broadcast (panel.closeEventName);
				}
				catch(Exception)
				{
					goBackToPreviousScene();
				}
			}
			else if (((node.isOrphan) || (Application.loadedLevelName.Equals(node.Name))) && !node.isRouteRoot) {
				goBackToPreviousScene();
			}
			else {
				queue.Enqueue (node);
				Application.LoadLevel (node.Name);
			}
		}
	}
}

/// <summary>
/// Route entry for a panel inside a scene; going back broadcasts closeEventName instead of loading
/// a scene.
/// </summary>
public class PanelNode : RouteNode 
{
	public PanelNode() {		
	}
	public string closeEventName
	{
		get; set;
	}
}
