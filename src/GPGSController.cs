/*
 * Leaderboards screen that offers Google Play Games sign-in and a continue button. onGPGSLogin
 * shows a loading view and passes success and failure callbacks to authenticate. Success hides the
 * sign-in button and relabels continue; failure shows an error alert. Both callbacks first remove
 * the loading view.
 */
using UnityEngine;
using UnityEngine.UI;

public class GPGSController : MonoBehaviour{

	private IGPGSService gpgsService;
    private IGameService gameService;
    private IStaticDataService staticDataService;
	private INavigationService navigationService;

    public Button gpgsButton;
    public Button onContinueButton;
    public Text contentText;
    public LoadingView loadingViewPrefab;

    private LoadingView loadingView;
    

    void Start()
    {
        gameService = ServiceFactory.getInstance<IGameService>();
        gpgsService = ServiceFactory.getInstance<IGPGSService>();
        navigationService = ServiceFactory.getInstance<INavigationService>();
        staticDataService = ServiceFactory.getInstance<IStaticDataService>();

        navigationService.title = "Leaderboards";
        contentText.text = staticDataService.content["googlePlayText"];
    }
        
    public void onContinue()
	{
        // Continue routes to WhoIsViability whether or not sign-in took place.
        navigationService.provideOrphanRouteToScene("WhoIsViability");
	}

	private void onErrorGPGS()
	{

		if (loadingView != null)
		{
			DestroyImmediate(loadingView.gameObject);
		}
		AlertUtils.DisplayGPGSErrorAlert ();

	}

	/// <summary>
	/// Success callback: after sign-in the button is hidden, and the continue label changes to
	/// "Continue".
	/// </summary>
	private void removeGPGSButton()
	{
		if (loadingView != null)
		{
			DestroyImmediate(loadingView.gameObject);
		}
		gpgsButton.gameObject.SetActive(false);
        onContinueButton.GetComponentInChildren<Text>().text = "Continue";


	}


    public void onGPGSLogin()
    {
        loadingView = Instantiate(loadingViewPrefab);
        loadingView.description = "Please wait while we sign you in";

        // removeGPGSButton is the success callback and onErrorGPGS the failure callback; the
        // loading view created above is removed by either one.
        gpgsService.authenticate(removeGPGSButton, onErrorGPGS);

    }

		
}
