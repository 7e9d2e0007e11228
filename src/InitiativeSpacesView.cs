using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Globalization;

public class InitiativeSpacesView : MonoBehaviour
{
    public InitiativeView communityInitiativePrefab;
    public NewInitiativeView newInitiativePrefab;
    public GameObject spaceAvailablePrefab;
    public Text titleText;

    public delegate void EmptySpaceHandler();

    public event EmptySpaceHandler Click;

    public delegate void HireHandler(List<Initiative> initiatives, int id);

    public event HireHandler Hire;

    public delegate void PurchaseHandler(List<Initiative> initiatives, int initiative);

    public event PurchaseHandler ClickToPuchase;

    public string title
    { 
        get
        {
            return titleText.text;
        }
        set
        {
            titleText.text = value;
        }
    }

    public void RenderNewInitiatives(List<Initiative> initiatives, AlertViewTwoButton modal)
    {
        gameObject.GetComponent<ToggleGroup>().allowSwitchOff = false;

        foreach(Initiative initiative in initiatives)
        {
            NewInitiativeView initiativePrefab = Instantiate(newInitiativePrefab);

            initiativePrefab.type = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(initiative.type);
            initiativePrefab.title = initiative.initiativeName;
            initiativePrefab.buyInformation = CurrencyUtils.convertWithDecimal(initiative.costPerFan, false, 2, true) + " per fan";
            initiativePrefab.initiativeSprite = initiative.image;
            initiativePrefab.staff = initiative.position.title;

            initiativePrefab.GetComponent<Toggle>().onValueChanged.AddListener((bool isOn) =>
            {
                modal.confirmBtn.gameObject.SetActive(true);
                modal.clearConfirmInvocationList();
                modal.Click += delegate
                {
                    ClickToPuchase(initiatives, initiativePrefab.gameObject.transform.GetSiblingIndex());
                }; 
            });

            initiativePrefab.GetComponent<Toggle>().group = gameObject.GetComponent<ToggleGroup>();
            initiativePrefab.transform.SetParent(gameObject.transform, false);
        }
    }

    public void RenderInitiatives(List<Initiative> initiatives, int spacesAvailable)
    {
        List<Initiative> managed = CommunityService.Instance.managedInitiatives();

        foreach (Initiative initiative in initiatives)
        {
            InitiativeView initiativePrefab = Instantiate(communityInitiativePrefab);

            initiativePrefab.initiativeNameLabel = initiative.initiativeName;
            initiativePrefab.initiativeImageSprite = initiative.image;
            initiativePrefab.weeklyCostLabel = CurrencyUtils.convertWithDecimal(initiative.costPerFan, false, 2, true) + " per fan";
            initiativePrefab.willBeAvailableInWeeksAmount = initiative.availableInWeeks;

            if (initiative.position.employee == null)
            {
                if (initiative.position.isMandatory)
                {
                    initiativePrefab.staffNameLabel = "Required Position Vacant";
                } else
                {
                    initiativePrefab.staffNameLabel = "Position Vacant";
                }
                initiativePrefab.staffPositionLabel = initiative.position.title;
            } else
            {
                initiativePrefab.staffNameLabel = initiative.position.employee.FirstName + " " + initiative.position.employee.LastName;
                initiativePrefab.staffPositionLabel = initiative.position.title;
            }

            if (managed.Contains(initiative) && initiative.position.employee != null)
            {
                initiativePrefab.isClosed = false;
            } else
            {
                initiativePrefab.isClosed = true;
            }

            initiativePrefab.closedPanel.GetComponent<Button>().onClick.AddListener(() =>
            {
                if (Hire != null)
                {
                    Hire(initiatives, initiativePrefab.transform.GetSiblingIndex());
                }
            });

            initiativePrefab.transform.SetParent(gameObject.transform, false);
        }

        for (int i = 0; i < spacesAvailable; i++)
        {
            GameObject buttonPrefab = Instantiate(spaceAvailablePrefab);

            buttonPrefab.transform.SetParent(gameObject.transform, false);

            buttonPrefab.GetComponent<Button>().onClick.AddListener(() =>
            {
                Click();
            });
        }
    }
}
