/*
 * Sets the shared navigation title for the on-field screen when it starts; the four menu-item
 * objects are scene-assigned fields.
 */
using UnityEngine;

public class OnFieldController : MonoBehaviour {

	private INavigationService navigationService;

	public GameObject squadMenuItem;
	public GameObject trainingMenuItem;
	public GameObject wagesMenuItem;
	public GameObject transferBudgetMenuItem;

	void Start() {
		navigationService = ServiceFactory.getInstance<INavigationService>();
		navigationService.title = "On Field";
	}
	
	

	
}
