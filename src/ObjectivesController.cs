/*
 * Shows the player's CEO level progress and a list of objectives drawn by one ObjectivesView
 * instance. Start fetches the services, keeps a reference to the player's objectives dictionary,
 * fills the points panel and creates the view once. Start itself draws no list. Each public show
 * method redraws that same view with a filter on achieved status and its own fixed flag and number
 * arguments.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ObjectivesController : MonoBehaviour {

	private INavigationService navigationService;
	private IGameService gameService;
	private IPlayerService playerService;
	public GameObject ceoPointsObject;
	public GameObject sectionsWrapper;
	public ObjectivesView objectivesViewPrefab;
	public Toggle defaultToggle;
	private List<GameObject> viewObjects;
	private ObjectivesView objectivesView;

	private Dictionary<string, List<Objective>> objectives;

	void Start() {
		gameService = ServiceFactory.getInstance<IGameService>();
		navigationService = ServiceFactory.getInstance<INavigationService>();
		playerService = ServiceFactory.getInstance<IPlayerService>();
		navigationService.title = "Objectives";

		viewObjects = new List<GameObject>();
		objectives = gameService.progress.player.objectives;
		UpdateCEOPointsView();

		objectivesView = Instantiate(objectivesViewPrefab);
		objectivesView.gameObject.transform.SetParent(sectionsWrapper.transform, false);

		if(defaultToggle != null) {
			defaultToggle.isOn = true;
		}
	}

	private void UpdateCEOPointsView() {
		float curPoints = gameService.progress.player.levelProgress.ceoPoints;
		float threshold = gameService.progress.player.levelThreshold;
		float level = gameService.progress.player.level;

		CEOPointsView ceoPointsView = ceoPointsObject.GetComponent<CEOPointsView>();
		// The shown level is one above the stored value, so a stored 0 appears as level 1.
		ceoPointsView.level = gameService.progress.player.level + 1;
		ceoPointsView.progress = "" + curPoints + "/" + playerService.calculateCurrentLevelThresholdSum();
		// The bar covers only the current level: points beyond the earlier levels' total, divided
		// by this level's threshold. With a threshold sum of 300, a threshold of 100 and 250
		// points, it shows (250 - 200) / 100 * 100 = 50%.
		ceoPointsView.progressBarPercent = ((curPoints - (playerService.calculateCurrentLevelThresholdSum() - gameService.progress.player.levelThreshold)) / gameService.progress.player.levelThreshold) * 100f;
	}

	public void showToDo() {
		objectivesView.RenderObjectives(objectives, (Objective x) => x.achieved == false, true, true, 1);
	}

	public void showAchieved() {
		objectivesView.RenderObjectives(objectives, (Objective x) => x.achieved == true, false, true, 1);
	}

	public void showAll() {
		// Unlike the other two, this filter accepts every objective and passes -1 as the last
		// argument.
		objectivesView.RenderObjectives(objectives, (Objective x) => true, true, true, -1);
	}
}
