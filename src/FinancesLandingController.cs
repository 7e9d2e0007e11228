/*
 * Sets the navigation title to "Finances" when the scene starts; the screen has no other logic.
 */
using UnityEngine;

public class FinancesLandingController : MonoBehaviour
{
    private INavigationService navigationService;

    // Use this for initialization
    void Start()
    {
        navigationService = ServiceFactory.getInstance<INavigationService>();
        navigationService.title = "Finances";
    }


}
