/*
 * One line of match commentary on the home or away side. Assigning matchGamePlayEventNode stores
 * the node and renders it: the text comes from the event type's name, the icon goes on the
 * holder's side, and the other side's text and image objects are destroyed. Any holder other than
 * Away is treated as home.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchGamePlayEventView : MonoBehaviour
{
	public Text     timeText;
    public Text     homeEventText;
    public Text     awayEventText;
    public Image    homeEventImage;
    public Image    awayEventImage;

    public Sprite redCardSprite;
    public Sprite yellowCardSprite;
    public Sprite missSprite;
    public Sprite nearMissSprite;
    public Sprite injurySprite;
    public Sprite goalSprite;
    public Sprite cornerSprite;
	public Sprite counterSprite;
	public Sprite offsideSprite;
	public Sprite penaltySprite;
	public Sprite pressureSprite;
	public Sprite freekickSprite;

    /// <summary>
    /// Chooses the side from the stored node, so a node must be assigned first; after rendering,
    /// only that side's text still exists.
    /// </summary>
    public string matchDescriptionText
    {
        get
        {
            if (_node.holder == MatchEventHolderType.Away)
            {
                return awayEventText.text;
            } else
            {
                return homeEventText.text;
            }
        }
        set
        {
            if (_node.holder == MatchEventHolderType.Away)
            {
                awayEventText.text = value;
            } else
            {
                homeEventText.text = value;
            }
        }
    }

	public int timeInSeconds
	{
		set
		{
			// Write-only; the value is shown as given with a minute mark, so 45 shows "45'".
			timeText.text = string.Format("{0}'", value.ToString());
		}
	}

    private MatchEventNode _node;

    public MatchEventNode matchGamePlayEventNode
    {
        get
        {
            return _node;
        }
        // Rendering destroys the opposite side's objects, so each instance supports one node; a
        // later node with the other holder would reach destroyed objects.
        set
        {
            _node = value;
            RenderMatchEventNode(value);
        }
    }

    private void RenderMatchEventNode(MatchEventNode node)
    {
        if (node.holder == MatchEventHolderType.Away)
        {
            awayEventText.text = node.type.ToString();
			RenderMatchEventNodeSprite(awayEventImage, node.type);
            // Destroyed immediately, so the away event is laid out in the same frame without the
            // home objects.
            DestroyImmediate(homeEventText.gameObject);
            DestroyImmediate(homeEventImage.gameObject);
        } else
        {
            homeEventText.text = node.type.ToString();
			RenderMatchEventNodeSprite(homeEventImage, node.type);
            DestroyImmediate(awayEventText.gameObject);
            DestroyImmediate(awayEventImage.gameObject);
        }
    }

    /// <summary>
    /// Maps each listed event type to its sprite; any other type destroys the Image component
    /// itself, leaving its GameObject and the text in place.
    /// </summary>
    private void RenderMatchEventNodeSprite(Image image, MatchEventType type)
    {
        switch(type)
        {
            case MatchEventType.Goal:
                image.sprite = goalSprite;
                break;
            case MatchEventType.Miss:
                image.sprite = missSprite;
                break;
            case MatchEventType.NearMiss:
                image.sprite = nearMissSprite;
                break;
            case MatchEventType.Injury:
                image.sprite = injurySprite;
                break;
            case MatchEventType.RedCard:
                image.sprite = redCardSprite;
                break;
            case MatchEventType.YellowCard:
                image.sprite = yellowCardSprite;
                break;
            case MatchEventType.Corner:
                image.sprite = cornerSprite;
                break;
			case MatchEventType.CounterAttack:
				image.sprite = counterSprite;
				break;
			case MatchEventType.OffSide:
				image.sprite = offsideSprite;
				break;
			case MatchEventType.Penalty:
				image.sprite = penaltySprite;
				break;
			case MatchEventType.Pressure:
				image.sprite = pressureSprite;
				break;
			case MatchEventType.FreeKick:
				image.sprite = freekickSprite;
				break;
			default:
				DestroyImmediate(image);
				break;
		}
    }
}
