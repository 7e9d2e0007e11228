/*
 * Sets the navigation title to "Facilities" when the scene starts; the screen has no other logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class FacilitiesLandingController : MonoBehaviour
{
    private INavigationService navigationService;

    // Use this for initialization
    void Start()
    {
        navigationService = ServiceFactory.getInstance<INavigationService>();
        navigationService.title = "Facilities";
    }

}
