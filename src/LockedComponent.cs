using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Carried by a scene's control that is locked until the CEO reaches the level that the
/// LockedComponents data gives its key, or, for a key of the custom locks, while that lock holds.
/// While locked, the control is not interactable and its LockedComponentView shows the description.
/// </summary>
public class LockedComponent : MonoBehaviour
{
    public string lockKey;
    public string lockDescription;
    public LockedComponentView lockedView;

    void Start()
    {
        INavigationService navigationService = ServiceFactory.getInstance<INavigationService>();
        IGameService gameService = ServiceFactory.getInstance<IGameService>();
        bool locked = navigationService.lockedComponentSettings.ContainsKey(lockKey)
            ? gameService.progress.player.level < navigationService.lockedComponentSettings[lockKey]
            : navigationService.lockedCustomComponentSettings[lockKey]();

        GetComponent<Button>().interactable = !locked;
        lockedView.gameObject.SetActive(locked);
        if (locked)
        {
            lockedView.lockDescription = lockDescription;
        }
    }
}
