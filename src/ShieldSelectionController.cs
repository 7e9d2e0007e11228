/*
 * Lets the player choose a club shield: every sprite under Resources "Shields/" becomes a button
 * in shieldsList. Clicking one stores its path on the club's team in the current season's league
 * data and routes on to the Introduction scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class ShieldSelectionController : MonoBehaviour
{
    INavigationService navigationService;
    IGameService gameService;
    public GameObject shieldsList;
    public GameObject shieldItemPrefab;
    Sprite[] shieldSprites;

    void Start()
    {
        // services
        gameService = ServiceFactory.getInstance<IGameService>();
        navigationService = ServiceFactory.getInstance<INavigationService>();
        navigationService.title = gameService.progress.club.Name;
        RenderShields();
    }

    void RenderShields()
    {
        shieldSprites = Resources.LoadAll<Sprite>("Shields/");
        foreach (Sprite shieldSprite in shieldSprites)
        {
            GameObject shieldItem = Instantiate(shieldItemPrefab);
            shieldItem.GetComponent<Image>().sprite = shieldSprite;
            // The sibling index, read at click time, is used as the sprite index; it lines up
            // while shieldsList holds only these items in load order.
            shieldItem.GetComponent<Button>().onClick.AddListener(() => { onShieldSelected(shieldSprites, shieldItem.transform.GetSiblingIndex()); });
            shieldItem.transform.SetParent(shieldsList.transform, false);
        }
    }

    void onShieldSelected(Sprite[] shieldSprites, int id)
    {
        string imageName = shieldSprites[id].name;
        // Stored path uses the same "Shields/" folder the sprites were loaded from.
        gameService.progress.club.seasons[gameService.progress.club.season_id].leagueData.teamData[gameService.progress.club.team_id].shieldImageAsset = "Shields/"+imageName;
        navigationService.provideOrphanRouteToScene("Introduction", false, false, false, false);
    }

}
