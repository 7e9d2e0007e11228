using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using UnityEngine;
using UnityEngine.UI;

/**
 * Service that takes care of all things relating to the Google Play Games functionality of the game.
 * This will encapsulate the platform setup and sign-in and provide an API interface so that
 * other services can authenticate the player and check the authentication status.
 */
public class GPGSService : Singleton<GPGSService>, IService, IGPGSService
{

    //resources from the systems core
    private IGameService gameService;
    public bool isAuthenticated { get; set; }

    public void initialiseServices(){

        gameService = ServiceFactory.getInstance<IGameService>();
    }


    public void initialisePublicVariables()
    {
        this.isAuthenticated = false;

        PlayGamesClientConfiguration config =
         new PlayGamesClientConfiguration.Builder()
        .EnableSavedGames()
        .Build();

        PlayGamesPlatform.InitializeInstance(config);

        PlayGamesPlatform.DebugLogEnabled = true;
                
        PlayGamesPlatform.Activate();

       
    }

    /**
     * Calls the signin for google services.
     *
     * @param DeferredPlayerActionHandler onSuccess   function to call if successful.
     * @param DeferredPlayerActionHandler onError     function to call if error.
     *
     * @return void
     */
    public void authenticate(DeferredPlayerActionHandler onSuccess, DeferredPlayerActionHandler onError)
    {
        try
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    isAuthenticated = true;
                    if (onSuccess != null)
                    {
                        onSuccess();
                    }
                }
                else
                {
                    if (onError != null)
                    {
                        onError();
                    }
                }
            });

            Canvas.ForceUpdateCanvases();
        }
        catch (Exception e)
        {

            Canvas.ForceUpdateCanvases();
            AlertUtils.DisplayDoItMyselfAlert().description = e.ToString();

            if (onError != null)
            {
                onError();
            }
        }
    }

   

    void Start()
    {

       this.initialiseServices();
       this.initialisePublicVariables();
    }
}
