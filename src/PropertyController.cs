/*
 * Shows the player's owned properties in a facility spaces view. Clicking the view opens a
 * purchase alert listing the properties from static data. A purchase passes the player service's
 * action check with the catering-build energy cost and the property price, and retries through a
 * delegate. On success the purchase is requested, the view is rebuilt, and a consequence showing
 * the negative price is displayed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq.Expressions;

public class PropertyController : MonoBehaviour {

    IGameService gameService;
    INavigationService navigationService;
    IPlayerService playerService;
    IFinanceService financeService;
    IFacilitiesService facilitiesService;

    public GameObject content;
    public FacilitySpacesView propertySpacesPrefab;
    

    void Start() {
        gameService = ServiceFactory.getInstance<IGameService>();
        navigationService = ServiceFactory.getInstance<INavigationService>();
        playerService = ServiceFactory.getInstance<IPlayerService>();
        financeService = ServiceFactory.getInstance<IFinanceService>();
        facilitiesService = ServiceFactory.getInstance<IFacilitiesService>();
        navigationService.title = "Property Management";
        renderView();
    }

    private void renderView() {
        RenderProperty(content);
    }

    /// <summary>
    /// The old view is destroyed before the new one is built, so only one property view and one
    /// Click subscription remain.
    /// </summary>
    private void RerenderProperty() {
        GameObjectUtils.DestroyAllChildren(content);
        RenderProperty(content);
    }

    private void onAddProperty() {
        List<Property> properties = playerService.getPropertiesFromStatic();

        AlertUtils.DisplayPropertyPurchaseAlert(playerService.getPropertiesFromStatic(), onPropertyPurchase);

    }

    private void RenderProperty(GameObject container) {
        FacilitySpacesView view = Instantiate(propertySpacesPrefab);
        view.title = "Property";
        view.RenderProperty(gameService.progress.player.properties, 1);
        view.transform.SetParent(container.transform, false);
        view.Click += onAddProperty;
    }

    private void onPropertyPurchase(List<Property> properties, int propertyid ) {
        Property prop = properties[propertyid];
        Dictionary<string, float> valueSettings = financeService.valueSettings;
        // The energy cost is read from the "cateringBuildEnergyCost" setting and rounded. The
        // trailing true and false are extra flags of the check, and the delegate repeats this
        // purchase with the same list and index.
        if (playerService.canPlayerCompleteAction(null,
            Mathf.RoundToInt(valueSettings["cateringBuildEnergyCost"]),
            prop.price,
            delegate {
                 onPropertyPurchase( properties, propertyid );
             },
            true,
            false
         )) {
            playerService.requestPropertyPurchase(prop);
            RerenderProperty();
            // Only the money argument is non-zero, so a price of 5000 is shown as -5000.
            ConsequenceUtils.displayConsequences(0, -prop.price, 0, 0,0, 0).display(ScoreSingleTon.ScoreType.Controller);
        }
    }
}
