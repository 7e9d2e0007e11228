/*
 * Fills a layout container with initiative cards. RenderNewInitiatives builds selectable cards in
 * a toggle group, and selecting one wires the modal's confirm button to ClickToPurchase.
 * RenderInitiatives builds cards for existing initiatives, whose closed overlay raises Hire, then
 * adds one empty-slot button per free space that raises Click. Both events pass the list and the
 * card's sibling index, which equals the list position only while the cards are the container's
 * only children, in list order.
 */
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

    public event PurchaseHandler ClickToPurchase;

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
        // With switching off disallowed, once a card is selected the group always keeps one
        // selected.
        gameObject.GetComponent<ToggleGroup>().allowSwitchOff = false;

        foreach(Initiative initiative in initiatives)
        {
            NewInitiativeView newInitiativeView = Instantiate(newInitiativePrefab);

            newInitiativeView.type = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(initiative.type);
            newInitiativeView.title = initiative.initiativeName;
            newInitiativeView.buyInformation = CurrencyUtils.convertWithDecimal(initiative.costPerFan, false, 2, true) + " per fan";
            newInitiativeView.initiativeSprite = initiative.image;
            newInitiativeView.staff = initiative.position.title;

            // Runs on every value change without checking isOn. It clears the confirm handlers
            // before adding one, so the modal holds a single purchase handler, for the last card
            // whose toggle changed.
            newInitiativeView.GetComponent<Toggle>().onValueChanged.AddListener((bool isOn) =>
            {
                modal.confirmBtn.gameObject.SetActive(true);
                modal.clearConfirmInvocationList();
                modal.Click += delegate
                {
                    // The sibling index is read when confirm is clicked, not when the card was
                    // built.
                    ClickToPurchase(initiatives, newInitiativeView.gameObject.transform.GetSiblingIndex());
                }; 
            });

            newInitiativeView.GetComponent<Toggle>().group = gameObject.GetComponent<ToggleGroup>();
            newInitiativeView.transform.SetParent(gameObject.transform, false);
        }
    }

    public void RenderInitiatives(List<Initiative> initiatives, int spacesAvailable)
    {
        // Fetched once per render and used below to decide which cards are open.
        List<Initiative> managed = CommunityService.Instance.managedInitiatives();

        foreach (Initiative initiative in initiatives)
        {
            InitiativeView initiativeView = Instantiate(communityInitiativePrefab);

            initiativeView.initiativeNameLabel = initiative.initiativeName;
            initiativeView.initiativeImageSprite = initiative.image;
            initiativeView.weeklyCostLabel = CurrencyUtils.convertWithDecimal(initiative.costPerFan, false, 2, true) + " per fan";
            initiativeView.willBeAvailableInWeeksAmount = initiative.availableInWeeks;

            // A vacant position shows a placeholder name, worded more strongly when the position
            // is mandatory.
            if (initiative.position.employee == null)
            {
                if (initiative.position.isMandatory)
                {
                    initiativeView.staffNameLabel = "Required Position Vacant";
                } else
                {
                    initiativeView.staffNameLabel = "Position Vacant";
                }
                initiativeView.staffPositionLabel = initiative.position.title;
            } else
            {
                initiativeView.staffNameLabel = initiative.position.employee.FirstName + " " + initiative.position.employee.LastName;
                initiativeView.staffPositionLabel = initiative.position.title;
            }

            // A card is open only when its initiative is managed and its position is staffed;
            // otherwise the closed overlay is shown.
            if (managed.Contains(initiative) && initiative.position.employee != null)
            {
                initiativeView.isClosed = false;
            } else
            {
                initiativeView.isClosed = true;
            }

            // Only the closed overlay raises Hire, so staffing goes through a card that is closed.
            initiativeView.closedPanel.GetComponent<Button>().onClick.AddListener(() =>
            {
                if (Hire != null)
                {
                    Hire(initiatives, initiativeView.transform.GetSiblingIndex());
                }
            });

            initiativeView.transform.SetParent(gameObject.transform, false);
        }

        // Each free space gets its own button, and all of them raise the same parameterless Click.
        for (int i = 0; i < spacesAvailable; i++)
        {
            GameObject spaceAvailableButton = Instantiate(spaceAvailablePrefab);

            spaceAvailableButton.transform.SetParent(gameObject.transform, false);

            spaceAvailableButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                Click();
            });
        }
    }
}
