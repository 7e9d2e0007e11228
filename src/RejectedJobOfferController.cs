/*
 * Game-over screen: sets the navigation title on start, and its continue action sends navigation
 * back to the route root.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RejectedJobOfferController : MonoBehaviour {
	private INavigationService navigationService;
    private IGameService gameService;

	public GameObject mainMenuBtn;

	void Start() {
		navigationService = ServiceFactory.getInstance<INavigationService>();
        gameService = ServiceFactory.getInstance<IGameService>();
        navigationService.title = "Game Over";  
	}

	public void onContinue() {
		navigationService.goBackToRouteRoot();
	}
}
