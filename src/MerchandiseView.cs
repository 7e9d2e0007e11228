using UnityEngine;

/// <summary>
/// The merchandise store panel: the capacity of the merchandise facilities that have a manager,
/// against the capacity of all of them.
/// </summary>
public class MerchandiseView : MonoBehaviour
{
    public GameObject capacityContainer;
    public ProgressView progressViewPrefab;

    void Start()
    {
        IFacilitiesService facilitiesService = ServiceFactory.getInstance<IFacilitiesService>();
        float maxCapacity = facilitiesService.getFacilitiesMaxCapacity("Merchandise");
        float currentCapacity = facilitiesService.getFacilitiesCurrentCapacity("Merchandise");

        ProgressView totalCapacityView = Instantiate(progressViewPrefab);
        totalCapacityView.RenderProgressBar();
        totalCapacityView.label = "Total Capacity";
        if (maxCapacity == 0f)
        {
            totalCapacityView.displayedStatistic = "N/A";
            totalCapacityView.progress = 0f;
        }
        else
        {
            totalCapacityView.displayedStatistic = Mathf.RoundToInt(currentCapacity).ToString() + "/" + maxCapacity.ToString();
            totalCapacityView.progress = currentCapacity / maxCapacity;
        }
        totalCapacityView.transform.SetParent(capacityContainer.transform, false);
    }
}
