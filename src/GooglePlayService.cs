using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using UnityEngine;
using UnityEngine.UI;

/**
 * Service registered for the Google Play functionality of the game.
 */
public class GooglePlayService : Singleton<GooglePlayService>, IService, IGooglePlayService
{

    void Start()
    {

    }
}
