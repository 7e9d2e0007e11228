using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One filled position of the staff roster, with buttons to fire the employee or send them on
/// training. Both handlers get the id given to render.
/// </summary>
public class PositionManagementView : MonoBehaviour
{
    public Text titleText;
    public Text nameText;
    public Text salaryText;
    public Button fireButton;
    public Button trainingButton;

    public delegate void FireHandler(int id);

    public event FireHandler Fire;

    public delegate void SendOnTrainingHandler(int id);

    public event SendOnTrainingHandler SendOnTraining;

    public void render(Position position, int id)
    {
        titleText.text = position.title;
        nameText.text = position.employee.FirstName + " " + position.employee.LastName;
        salaryText.text = position.employee.salary <= 0 ? "Volunteer" : CurrencyUtils.convertDefault(position.employee.salary) + " Per Week";
        // An employee already on training cannot be sent again until it completes.
        trainingButton.interactable = !position.employee.onTraining;
        fireButton.onClick.AddListener(() => Fire?.Invoke(id));
        trainingButton.onClick.AddListener(() => SendOnTraining?.Invoke(id));
    }
}
