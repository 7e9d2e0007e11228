/// <summary>
/// Saves the game for NavigationService, which calls Start to begin a save and then Update each
/// frame while savingComplete is unset: the game is written on the frame after Start.
/// </summary>
public class ObjectSaver
{
    public void Start()
    {
        ServiceFactory.getInstance<INavigationService>().savingComplete = false;
    }

    public void Update()
    {
        IGameService gameService = ServiceFactory.getInstance<IGameService>();
        // The game may have ended since Start.
        if (gameService.progress != null)
        {
            gameService.SaveGame(gameService.progress);
        }
        ServiceFactory.getInstance<INavigationService>().savingComplete = true;
    }
}
