/*
 * Handlers for UI buttons that route to scenes through the navigation service or set its title;
 * navigationService is only available after Start.
 */
using UnityEngine;
using UnityEngine.UI;


public class NavigationController : MonoBehaviour {
	
	INavigationService navigationService;


	// Use this for initialization
	void Start () {
		navigationService = ServiceFactory.getInstance<INavigationService>();
	}


	public void goToDisconnectedScene(string scene)
	{
		// Loads the scene directly, outside the navigation service's routing.
		Application.LoadLevel (scene);	
	}

	public void goToScene(string scene)
	{
		// The with-tab variants pass true as the first flag and the with-profile variants pass
		// true as the second.
		navigationService.provideForwardRouteToScene (scene,false,false);
	}

	public void goToSceneWithTab(string scene)
	{
		navigationService.provideForwardRouteToScene(scene,true,false);
	}

	public void goToSceneWithProfile(string scene)
	{
		navigationService.provideForwardRouteToScene (scene, false, true);
	}

	public void goToSceneWithTabAndProfile(string scene)
	{
		navigationService.provideForwardRouteToScene (scene, true, true);
	}


	public void setTitle(string title)
	{
		navigationService.title = title;
	}
}
