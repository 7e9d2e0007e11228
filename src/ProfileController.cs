/*
 * Draws the player's profile from the level-progress data in the game service. This covers a
 * bank-details panel outside the tutorial, hours per activity with a stacked bar graph, health
 * sliders, and hospital and counselling panels. On the tutorial route, screen mode 1 forces
 * hospitalisation, counselling and low social and exercise levels for display, and subscribes
 * ResetTutorialPeriod so the values are restored when the tutorial continues. The plus and minus
 * handlers check each change with isIndicatorAbleToChangeBy before adjustTimeAllocation writes to
 * the shared timeAllocation dictionary and redraws with animation.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ProfileController : MonoBehaviour {

	GameObject canvas;
	private IGameService gameService;
	private INavigationService navigationService;
	private IPlayerService playerService;
	private GameObject timeSchedule;
	private GameObject propertyContainer;
	private GameObject socialAdjustment;
	private GameObject healthLevelsSection;
	public GameObject content;
	public PlayerBankDetailsView playerDetailsPrefab;
	private PlayerBankDetailsView playerBankDetailsView;

	public GameObject hospitalAndCounselling;
	public GameObject hospital;
	public GameObject counselling;
	public Slider socialSlider;
	public Slider healthSlider;
	public Slider sleepSlider;
	public Image workBar;
	public Image healthBar;
	public Image socialBar;
	public Image sleepBar;

	void Start() {
		playerService = ServiceFactory.getInstance<IPlayerService>();
		gameService = ServiceFactory.getInstance<IGameService>();
		canvas = GameObject.Find("Canvas");
		navigationService = ServiceFactory.getInstance<INavigationService>();
		navigationService.title = "Profile";


		// On the tutorial route the current node's title replaces the screen title and "Profile"
		// moves to the subtitle.
		if (navigationService.isOnTutorialRoute()) {
			navigationService.allowTutorialContinue();
			navigationService.title = navigationService.getCurrentNode().Title;
			navigationService.subTitle = "Profile";
			navigationService.displaySubTitle = true;
		}

		if(!navigationService.isOnTutorialRoute()) {
			playerBankDetailsView = Instantiate(playerDetailsPrefab);
			RenderPlayerBankDetails(canvas, playerBankDetailsView);
		}

		// The section objects are found by a fixed hierarchy path under Canvas. timeSchedule must
		// be set here, before any indicator or graph update reads it.
		GameObject content = canvas.transform.FindChild("MainContent").FindChild("Scroll View").FindChild("Viewport").FindChild("Content").gameObject;
		timeSchedule = content.transform.FindChild("TimeAllocation").gameObject;
		healthLevelsSection = content.transform.FindChild("SocialHealthLevelsSection").gameObject;
		
		// The screen-mode block runs before the indicators and the hospital checks, so the forced
		// values show on this same screen. Other screen modes leave the player's data unchanged.
		if (navigationService.isOnTutorialRoute()) {
			int screenMode = navigationService.getCurrentNode().screenMode;
			switch (screenMode) {
				case 1:
					gameService.progress.player.levelProgress.isHospitalised = true;
					gameService.progress.player.levelProgress.isInCounselling = true;
					gameService.progress.player.levelProgress.health["social"] = 10f;
					gameService.progress.player.levelProgress.health["exercise"] = 10f;
                navigationService.tutorialContinue += ResetTutorialPeriod;
					navigationService.allowTutorialContinue();
					break;
				default:
					break;
			}

		}


		// Each indicator update also starts an animated graph update. The plain call further down
		// then sets the fill amounts directly.
		UpdateTimeAllocationIndicator("HealthAdjustment", "exercise");
		UpdateTimeAllocationIndicator("SocialAdjustment", "social");

		// The outer panel appears only when at least one of the two flags is set. The inner panels
		// then match their own flag.
		if (gameService.progress.player.levelProgress.isHospitalised || gameService.progress.player.levelProgress.isInCounselling) {
			hospitalAndCounselling.SetActive(true);
			if (gameService.progress.player.levelProgress.isHospitalised) {
				hospital.SetActive(true);
			} else {
				hospital.SetActive(false);
			}

			if (gameService.progress.player.levelProgress.isInCounselling) {
				counselling.SetActive(true);
			} else {
				counselling.SetActive(false);
			}
		}
		else {
			hospitalAndCounselling.SetActive(false);
		}


		UpdateTimeAllocationGraph();
		UpdateHealthLevelExercise();
		UpdateHealthLevelSocial();
		UpdateHealthLevelSleep();
	}

    private void ResetTutorialPeriod() {
        gameService.progress.player.levelProgress.isHospitalised = false;
        gameService.progress.player.levelProgress.isInCounselling = false;
        gameService.progress.player.levelProgress.health["social"] = 60f;
        gameService.progress.player.levelProgress.health["exercise"] = 60f;
    }

    /// <summary>
    /// Children are gathered into a list before any DestroyImmediate call. Destroying them during
    /// the transform loop would remove them from the collection being iterated.
    /// </summary>
    private void DestroyAllChildren(GameObject content) {
		List<GameObject> toBeRemoved = new List<GameObject>();
		foreach (Transform child in content.transform) {
			toBeRemoved.Add(child.gameObject);
		}

		toBeRemoved.ForEach(delegate(GameObject child) {
			DestroyImmediate(child);
		});
	}

	private void onClickProperty() {
		navigationService.provideForwardRouteToScene("Property", false, true);
	}

	private void UpdateBankBalance() {
		playerBankDetailsView.balance = CurrencyUtils.convertDefault(gameService.progress.player.bankBalance);
	}

	private void RenderPlayerBankDetails(GameObject container, PlayerBankDetailsView playerBankDetailsView) {
		playerBankDetailsView.transform.SetParent(container.transform, false);
		// Sibling index 2 sets where the panel sits among Canvas's children, which decides its
		// draw order.
		playerBankDetailsView.transform.SetSiblingIndex(2);

		playerBankDetailsView.salary = CurrencyUtils.convertDefault(gameService.progress.player.annualSalary);
		playerBankDetailsView.balance = CurrencyUtils.convertDefault(gameService.progress.player.bankBalance);
		playerBankDetailsView.level = "Level " + (gameService.progress.player.level + 1).ToString();
		playerBankDetailsView.name = gameService.progress.player.FirstName + " " + gameService.progress.player.LastName;

		string profileImage = gameService.progress.player.imageFileName;
		ImageUtils.LoadProfilePhoto(playerBankDetailsView.profilePicture, profileImage);

		// The button label carries the current property count, for example "View Property (2)".
		// Clicking it moves forward to the Property scene.
		playerBankDetailsView.actionButton.description = string.Format("View Property ({0})", gameService.progress.player.properties.Count);

		playerBankDetailsView.actionButton.onClick.AddListener(onClickProperty);
	}
	
	/// <summary>
	/// Each health slider uses a 0 to 100 range and shows the stored health value for its key.
	/// </summary>
	private void UpdateHealthLevelSocial() {
		socialSlider.value = gameService.progress.player.levelProgress.health["social"];
		socialSlider.maxValue = 100;
		socialSlider.minValue = 0;
	}
	
	private void UpdateHealthLevelExercise() {
		healthSlider.value = gameService.progress.player.levelProgress.health["exercise"];
		healthSlider.maxValue = 100;
		healthSlider.minValue = 0;
	}
	
	private void UpdateHealthLevelSleep() {
		sleepSlider.value = gameService.progress.player.levelProgress.health["sleep"];
		sleepSlider.maxValue = 100;
		sleepSlider.minValue = 0;
	}
	
	private void UpdateTimeAllocationIndicator(string element, string key) {
		Text timeIndicator = timeSchedule.transform.FindChild(element).FindChild("Number").GetComponent<Text>();
		timeIndicator.text = gameService.progress.player.levelProgress.timeAllocation[key] + "h";
		
		UpdateTimeAllocationGraph(true);
	}
	
	/// <summary>
	/// Each fill amount adds its own share of timeAllocationMax to the bars before it, so
	/// overlapping bars read as consecutive segments. With a max of 24, sleep 8, exercise 2, social
	/// 2 and 6 hours of available work, the fills are 0.333, 0.417, 0.5 and 0.75. The work segment
	/// uses the service's available work time rather than workedHours, which only sets the label.
	/// </summary>
	private void UpdateTimeAllocationGraph(bool doAnimationTransition = false) {
		GameObject usedTimeContainer = timeSchedule.transform.FindChild("TimeGraph").FindChild("UsedTime").gameObject;
		Dictionary<string, float> timeAllocation = gameService.progress.player.levelProgress.timeAllocation;
		float exerciseTime = timeAllocation["exercise"];
		float socialTime = timeAllocation["social"];
		float sleepTime = timeAllocation["sleep"];
		float workedHours = timeAllocation["workedHours"];
		float timeAllocationMax = gameService.progress.player.levelProgress.timeAllocationMax;
		float sleepFillAmount = sleepTime / timeAllocationMax;
		float healthFillAmount = exerciseTime / timeAllocationMax + sleepFillAmount;
		float socialFillAmount = socialTime / timeAllocationMax + healthFillAmount;
		float workFillAmount = playerService.calculateAvailableWorkTime() / timeAllocationMax + socialFillAmount;
		
		timeSchedule.transform.FindChild("TimeGraph").FindChild("Number").GetComponent<Text>().text = workedHours + "h";
		// The work bar is hidden while the player is hospitalised or in counselling.
		if (gameService.progress.player.levelProgress.isHospitalised || gameService.progress.player.levelProgress.isInCounselling) {
			workBar.transform.gameObject.SetActive(false);
		}
		else {
			workBar.transform.gameObject.SetActive(true);
		}
		// With animation each bar tweens to its target over 1.5 seconds. Otherwise the fill is set
		// at once.
		if (doAnimationTransition) {
			sleepBar.DOFillAmount(sleepFillAmount, 1.5f);
			healthBar.DOFillAmount(healthFillAmount, 1.5f);
			socialBar.DOFillAmount(socialFillAmount, 1.5f);
			workBar.DOFillAmount(workFillAmount, 1.5f);
		}
		else {
			sleepBar.fillAmount = sleepFillAmount;
			healthBar.fillAmount = healthFillAmount;
			socialBar.fillAmount = socialFillAmount;
			workBar.fillAmount = workFillAmount;
		}
	}
	
	/// <summary>
	/// A change is refused if it would make the key's hours negative, or if available work time
	/// minus the change would be negative. Social at 0 cannot drop by 1, and with no work time left
	/// no activity can rise by 1.
	/// </summary>
	public bool isIndicatorAbleToChangeBy(string key, float value) {
		float nextTimeAllocation = gameService.progress.player.levelProgress.timeAllocation[key] + value;
		if (nextTimeAllocation < 0 || playerService.calculateAvailableWorkTime() - value < 0) {
			return false;
		}
		return true;
	}
	
	public void adjustTimeAllocation(string key, float value) {
        // previousTimeAllocation is cleared on every manual change. Only "social" and "exercise"
        // refresh an indicator, so any other key updates the dictionary without redrawing.
        gameService.progress.player.levelProgress.previousTimeAllocation = null;
        gameService.progress.player.levelProgress.timeAllocation[key] += value;
		if (key.Equals("social")) {
			UpdateTimeAllocationIndicator("SocialAdjustment", key);
        }
        else if (key.Equals("exercise")) {
			UpdateTimeAllocationIndicator("HealthAdjustment", key);
        }
        checkForTutorialAndEnableContinue();
	}

    private void checkForTutorialAndEnableContinue() {
        if (navigationService.isOnTutorialRoute()) {
            navigationService.allowTutorialContinue();
        }
    }

	public void onSocialAllocationDecrease() {
		if (isIndicatorAbleToChangeBy("social", -1)) {
			adjustTimeAllocation("social", -1);
		}
	}

	public void onSocialAllocationIncrease() {
		if (isIndicatorAbleToChangeBy("social", 1)) {
			adjustTimeAllocation("social", 1);
		}
	}

	public void onExerciseAllocationIncrease() {
		if (isIndicatorAbleToChangeBy("exercise", 1)) {
			adjustTimeAllocation("exercise", 1);
		}
	}

	public void onExerciseAllocationDecrease() {
		if (isIndicatorAbleToChangeBy("exercise", -1)) {
			adjustTimeAllocation("exercise", -1);
		}
	}
}
