/*
 * Game-over screen: sets the title, shows text chosen by the content version, and continue returns
 * to the splash screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class GameOverController : MonoBehaviour
{

    private INavigationService navigationService;
    private IStaticDataService staticDataService;
    private IGameService gameService;

    public GameObject mainMenuBtn;
    public Text gameOverText;

    // Use this for initialization
    void Start()
    {
        navigationService = ServiceFactory.getInstance<INavigationService>();
        staticDataService = ServiceFactory.getInstance<IStaticDataService>();
        gameService = ServiceFactory.getInstance<IGameService>();
        navigationService.title = "Game Over";
        // The lookup key is "gameOver" plus the "version" content value; for example, version "2"
        // reads the "gameOver2" entry.
        gameOverText.text = staticDataService.content["gameOver"+staticDataService.content["version"]];

    }

    public void onContinue()
    {
        // Returns to the splash screen instead of routing forward to another scene.
        navigationService.goBackToSplash();
    }
}
