/*
 * Intro screen: sets a title naming the club, fills the club name into the scene's welcome text,
 * and continue routes to Welcome.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntroControler : MonoBehaviour
{

    private INavigationService navigationService;
    private IGameService gameService;
    private Text welcomeText;
    private Text introText;
    // Use this for initialization
    void Start()
    {

        gameService = ServiceFactory.getInstance<IGameService>();
        navigationService = ServiceFactory.getInstance<INavigationService>();

        navigationService.title = "Scandal at " + gameService.progress.club.Name + "!";

        // Finds the text object by its scene name, "Welcome Text".
        welcomeText = GameObject.Find("Welcome Text").GetComponent<Text>();

        // The scene's own text is used as the format string: each {0} becomes the club name, and
        // any other brace in it makes string.Format throw.
        welcomeText.text = string.Format(welcomeText.text, gameService.progress.club.Name);

    }

    // Update is called once per frame
    void Update()
    {



    }

    public void onContinue()
    {
        // An orphan route to Welcome, the same kind of route the other screens' continue actions
        // use.
        navigationService.provideOrphanRouteToScene("Welcome");
    }
}
