/*
 * Drives the opening screen. Start pulls the game, GPGS and navigation services from
 * ServiceFactory, then shows the load-game panel only when the game service reports a last saved
 * game. The button handlers route to other scenes through the navigation service. The sign-in
 * handler passes a callback that relabels the GPGS button once authentication reports back.
 */
using UnityEngine;
using UnityEngine.UI;

public class SplashScreenController : MonoBehaviour
{
    IGPGSService gpgsService;
    IGameService gameService;
    INavigationService navigationService;

	// Use this for initialization
	void Start ()
	{
	    gameService = ServiceFactory.getInstance<IGameService>();
	    gpgsService = ServiceFactory.getInstance<IGPGSService>();
	    navigationService = ServiceFactory.getInstance<INavigationService>();
        showLoadGameIfExists();
    }

    public GameObject loadGamePanel;
    public GameObject whoIsViAbilityPanel;

    private void showLoadGameIfExists()
    {
        
        // Both branches set the panel's state, so whatever the panel is set to in the scene does
        // not matter.
        if(gameService.hasLastSavedGame())
        {
            loadGamePanel.SetActive(true);
        } else
        {
            loadGamePanel.SetActive(false);
        }
    }

    public void onLoadGame()
    {
        navigationService.provideOrphanRouteToScene("Dashboard", true, true, true, false);
    }

    public void onContinue()
    {
        navigationService.provideOrphanRouteToScene("GPGS", false, false, false, false);
    }

    public void onWhoIsViAbility()
    {
        navigationService.provideForwardRouteToScene("WhoIsViability", false, false);
    }

    public Button gpgsButton;
    private void removeGPGSButton()
    {
        // Runs as the success callback given to authenticate. It changes only the text of the
        // button's child Text component.
        gpgsButton.GetComponentInChildren<Text> ().text = "Google Play Sign out";
    }

    public void onGPGSLogin()
    {
        // null is passed as the second callback.
        gpgsService.authenticate(removeGPGSButton,null);
    }


}
