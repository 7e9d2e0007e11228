/*
 * Static factory methods that build the game's alert dialogs. Each method instantiates a prefab
 * from Resources and fills in its title, body and button labels. Most of that text is looked up by
 * key in Singleton<StaticDataService>.Instance.content, and some methods substitute runtime values
 * into it. Four view types are produced: FullPageAlertView for full-screen notices,
 * FullPageAlertViewWithContent and AlertViewTwoButton (which host a second instantiated prefab
 * passed to RenderContent), and AlertView for small validation pop-ups. Methods that return the
 * view let the caller attach handlers or adjust it; the void methods hand back nothing, so those
 * alerts run only on what their prefab carries.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Inherits from MonoBehaviour so the static methods can call Object.Instantiate unqualified. The
/// class declares no fields, so no instance of it has to exist in a scene for these methods to
/// work.
/// </summary>
public class AlertUtils : MonoBehaviour {

	/// <summary>
	/// Full-screen notice for the CEO being fired. The subtitle template receives the club name as
	/// {0}. The description template receives the club name as {0} and the player's full name as
	/// {1}. It reads Singleton&lt;GameService&gt;.Instance.progress.club and .player, so both must
	/// be set before the call. The sprite path is itself a table entry, and both invokeEventOnNext
	/// and the other labels come from fixed keys.
	/// </summary>
	public static FullPageAlertView DisplayCEOFiredAlert(){

		// Every full-screen notice here starts from the same "Prefabs/FullScreenNotification"
		// prefab. Each GetComponent call below resolves to the one FullPageAlertView on this
		// single instance.
		GameObject t_fullScreen = Instantiate (Resources.Load("Prefabs/FullScreenNotification")as GameObject);

        // The title is a plain table entry. Only the subtitle and description below are treated as
        // format templates.
        t_fullScreen.GetComponent<FullPageAlertView> ().title = Singleton<StaticDataService>.Instance.content ["CEOFiredAlertTitle"];

		string t_subTitle = Singleton<StaticDataService>.Instance.content ["CEOFiredAlertSubtitle"];
		// Only the club name is supplied here, so String.Format throws FormatException if the
		// subtitle template uses any index above {0}. The description below supplies two
		// arguments.
		t_subTitle = String.Format (t_subTitle, Singleton<GameService>.Instance.progress.club.Name);

		t_fullScreen.GetComponent<FullPageAlertView> ().subTitle = t_subTitle;
		
		t_fullScreen.GetComponent<FullPageAlertView> ().nextText = Singleton<StaticDataService>.Instance.content ["CEOFiredAlertNextText"];

		string t_description = Singleton<StaticDataService>.Instance.content ["CEOFiredAlertDescription"];
		// string.Concat joins first and last name with one space; a first name "A" and last name
		// "B" give "A B" as argument {1} of the description template.
		t_description = String.Format (t_description, Singleton<GameService>.Instance.progress.club.Name, string.Concat(Singleton<GameService>.Instance.progress.player.FirstName," ",Singleton<GameService>.Instance.progress.player.LastName));
			
		t_fullScreen.GetComponent<FullPageAlertView> ().description = t_description;

		// The image path is read from the table, so the picture follows the string table.
		// Resources.Load returns null when no asset exists at that path.
		t_fullScreen.GetComponent<FullPageAlertView> ().imageSprite = Resources.Load<Sprite> (Singleton<StaticDataService>.Instance.content ["CEOFiredAlertImageSprite"]);

		t_fullScreen.GetComponent<FullPageAlertView> ().invokeEventOnNext = true;

		return t_fullScreen.GetComponent<FullPageAlertView>();	
	}

    /// <summary>
    /// Transfer-news notice. Only the title and button text come from the table. The subtitle and
    /// description are the caller's headline and content, used as given. The image always loads
    /// from the fixed path "Images/transferIn". It sets invokeEventOnNext false and cloneOnNext
    /// true.
    /// </summary>
    public static FullPageAlertView DisplayTransferNewsAlert(string headline, string content)
    {

        GameObject t_fullScreen = Instantiate(Resources.Load("Prefabs/FullScreenNotification") as GameObject);

        t_fullScreen.GetComponent<FullPageAlertView>().title = Singleton<StaticDataService>.Instance.content["transferNewsAlertTitle"];

        t_fullScreen.GetComponent<FullPageAlertView>().subTitle = headline;

        t_fullScreen.GetComponent<FullPageAlertView>().description = content;

        t_fullScreen.GetComponent<FullPageAlertView>().nextText = Singleton<StaticDataService>.Instance.content["continueButtonText"];

        t_fullScreen.GetComponent<FullPageAlertView>().imageSprite = Resources.Load<Sprite>("Images/transferIn");

        t_fullScreen.GetComponent<FullPageAlertView>().invokeEventOnNext = false;

        t_fullScreen.GetComponent<FullPageAlertView>().cloneOnNext = true;

        return t_fullScreen.GetComponent<FullPageAlertView>();
    }

	/// <summary>
	/// Bankruptcy notice built entirely from fixed table keys, with no formatting. Unlike the CEO
	/// notice it also sets cloneOnNext, so both cloneOnNext and invokeEventOnNext are true on the
	/// returned view.
	/// </summary>
	public static FullPageAlertView DisplayBankruptAlert(){

		GameObject t_fullScreen = Instantiate (Resources.Load("Prefabs/FullScreenNotification")as GameObject);

		t_fullScreen.GetComponent<FullPageAlertView> ().title = Singleton<StaticDataService>.Instance.content ["bankruptAlertTitle"];

		t_fullScreen.GetComponent<FullPageAlertView> ().subTitle = Singleton<StaticDataService>.Instance.content ["bankruptAlertSubtitle"];

		t_fullScreen.GetComponent<FullPageAlertView> ().description = Singleton<StaticDataService>.Instance.content ["bankruptAlertDescription"];

		t_fullScreen.GetComponent<FullPageAlertView> ().nextText = Singleton<StaticDataService>.Instance.content ["bankruptAlertNextText"];

		t_fullScreen.GetComponent<FullPageAlertView> ().imageSprite = Resources.Load<Sprite>(Singleton<StaticDataService>.Instance.content ["bankruptAlertImageSprite"]);

        t_fullScreen.GetComponent<FullPageAlertView>().cloneOnNext = true;

        t_fullScreen.GetComponent<FullPageAlertView> ().invokeEventOnNext = true;

		return t_fullScreen.GetComponent<FullPageAlertView>();
	}

	/// <summary>
	/// Validation alert warning of approaching bankruptcy. The continue button is switched on,
	/// giving two choices. Its labels are literal English strings, not table entries: "View
	/// Accounts" for continue and "Continue" for close. The AlertView is returned to the caller.
	/// </summary>
	public static AlertView DisplayApproachingBankruptcyAlert(){

		GameObject t_alert = Instantiate (Resources.Load("Prefabs/ValidationAlert") as GameObject);

		t_alert.GetComponent<AlertView> ().title = Singleton<StaticDataService>.Instance.content ["approachingBankruptcyAlertTitle"];

		t_alert.GetComponent<AlertView> ().description = Singleton<StaticDataService>.Instance.content ["approachingBankruptcyAlertDescription"];

		t_alert.GetComponent<AlertView> ().continueBtn.gameObject.SetActive (true); 

		t_alert.GetComponent<AlertView> ().continueTxt = "View Accounts";

		t_alert.GetComponent<AlertView> ().closeTxt = "Continue";

		return t_alert.GetComponent<AlertView>();
	}
	
    /// <summary>
    /// Login-error alert whose title and description are literals written in this method rather
    /// than table entries, so changes to the string table do not affect them. The continue button
    /// is left as the prefab has it.
    /// </summary>
    public static AlertView DisplayGPGSErrorAlert()
    {
        GameObject t_alert = Instantiate(Resources.Load("Prefabs/ValidationAlert") as GameObject);
        t_alert.GetComponent<AlertView>().title = "Login Error";
        t_alert.GetComponent<AlertView>().description = "An error has been detected while logging in with Google Play. Please retry again later. If the problem persists please contact us at info@studio.example. ";
        return t_alert.GetComponent<AlertView>();
    }

    /// <summary>
    /// Full-screen warning that hosts the "Prefabs/SevereBankruptcyWarning" prefab as its body. The
    /// content instance is created first and passed to RenderContent, then the title, subtitle and
    /// button text are set. No description is assigned. cloneOnNext is false and invokeEventOnNext
    /// true.
    /// </summary>
    public static FullPageAlertViewWithContent DisplaySevereBankruptcyWarningAlert()
    {
        // Loading the prefab by component type and instantiating it clones the whole prefab
        // GameObject and returns the clone's FullPageAlertViewWithContent, so no GetComponent call
        // is needed afterwards.
        FullPageAlertViewWithContent t_fullScreenNotification = UnityEngine.GameObject.Instantiate(Resources.Load<FullPageAlertViewWithContent>("Prefabs/FullScreenNotificationWithContent"));

        GameObject t_severeBankruptcyWarningAlert = Instantiate(Resources.Load("Prefabs/SevereBankruptcyWarning") as GameObject);
        // The content object is created on its own and placed in the notification only through
        // RenderContent; every content-hosting alert below follows this order.
        t_fullScreenNotification.RenderContent(t_severeBankruptcyWarningAlert);

        t_fullScreenNotification.title = Singleton<StaticDataService>.Instance.content["severeBankruptcyWarningAlertTitle"];
        t_fullScreenNotification.subTitle = Singleton<StaticDataService>.Instance.content["severeBankruptcyWarningAlertSubtitle"];
        // The button text is a table entry, like the title and subtitle above.
        t_fullScreenNotification.nextText = Singleton<StaticDataService>.Instance.content["severeBankruptcyWarningAlertNextText"];
        t_fullScreenNotification.cloneOnNext = false;
        t_fullScreenNotification.invokeEventOnNext = true;

        return t_fullScreenNotification;
    }

    /// <summary>
    /// Full-screen view of one high-importance message. A "SenderMessage" prefab, loaded from the
    /// Resources root rather than the Prefabs folder, is filled with the message text and, when
    /// available, the sender's picture. It is then hosted as the body. The subtitle and divider are
    /// hidden, so only the title, the message and the next button remain.
    /// </summary>
    public static FullPageAlertViewWithContent DisplayHighImportanceMessageView(Message message)
    {
		FullPageAlertViewWithContent t_fullScreenNotification = UnityEngine.GameObject.Instantiate(Resources.Load<FullPageAlertViewWithContent>("Prefabs/FullScreenNotificationWithContent"));
		t_fullScreenNotification.cloneOnNext = false;
		GameObject t_content;

		// The cast comes after Instantiate, so the asset at this path must be a GameObject prefab
		// for the child lookups below to find anything.
		t_content = Instantiate(Resources.Load("SenderMessage")) as GameObject;

		// Update content

		TextMeshProUGUI t_messageText = t_content.transform.FindChild ("MessageContent").transform.FindChild ("Text").GetComponent<TextMeshProUGUI> ();
		// message.contents must hold at least one entry, because an empty one throws here. Only
		// the first entry's text is shown.
		t_messageText.text = message.contents [0].messageText;

		// Both senderCV and sender must be non-null before the picture is replaced, although only
		// senderCV.imageFileName is read. Otherwise the prefab's default sender image stays. The
		// file name is used directly as a Resources path.
		if (message.senderCV != null && message.sender != null) {
			t_content.transform.FindChild ("Panel").FindChild ("SenderImage").GetComponent<Image> ().sprite = Resources.Load<Sprite> (message.senderCV.imageFileName);
		}

		// Keeps the current world x and sets world y to 0 before the content is handed to
		// RenderContent.
		t_content.transform.position = new Vector2(t_content.transform.position.x, 0);

        t_fullScreenNotification.RenderContent(t_content.gameObject);

		//title
        t_fullScreenNotification.title = Singleton<StaticDataService>.Instance.content["displayHighImportanceMessageViewTitle"];

        //sub title
		t_fullScreenNotification.subTitleObject.SetActive (false);

		//divider
		t_fullScreenNotification.divider.SetActive (false);

		//button next text
        t_fullScreenNotification.nextText = Singleton<StaticDataService>.Instance.content["displayHighImportanceMessageViewNextText"];

        // This replaces the false assigned just after instantiation, so the returned view has
        // cloneOnNext true. invokeEventOnNext is true as well.
        t_fullScreenNotification.cloneOnNext = true;
        t_fullScreenNotification.invokeEventOnNext = true;

		return t_fullScreenNotification;
    }

    /// <summary>
    /// Full-screen objectives summary. The ObjectivesAlert prefab renders the objectives dictionary
    /// before being placed as the body, so the objectives are already drawn when RenderContent
    /// receives the object. invokeEventOnNext is not assigned here and stays as the instantiated
    /// view has it.
    /// </summary>
    public static FullPageAlertViewWithContent DisplayObjectivesView(Dictionary<string, List<Objective>> objectives)
    {
        FullPageAlertViewWithContent t_fullScreenNotification = UnityEngine.GameObject.Instantiate(Resources.Load<FullPageAlertViewWithContent>("Prefabs/FullScreenNotificationWithContent"));
        ObjectivesAlertView t_objectiveAlert = UnityEngine.GameObject.Instantiate(Resources.Load<ObjectivesAlertView>("Prefabs/ObjectivesAlert"));

        // Rendering happens on the content's own component, before the notification holds it.
        t_objectiveAlert.RenderObjectivesView(objectives);
        
        t_fullScreenNotification.RenderContent(t_objectiveAlert.gameObject);

        t_fullScreenNotification.title = Singleton<StaticDataService>.Instance.content["objectivesViewTitle"];
        t_fullScreenNotification.subTitle = Singleton<StaticDataService>.Instance.content["objectivesViewSubtitle"];
        t_fullScreenNotification.nextText = Singleton<StaticDataService>.Instance.content["objectivesViewNextText"];

        t_fullScreenNotification.cloneOnNext = true;

        return t_fullScreenNotification;
    }
    
    /// <summary>
    /// Level-up notice with two sets of table keys. For level 7 or below, every key carries level +
    /// 1 as a suffix, so the table needs suffixes 1 to 8 for levels 0 to 7. Above 7, generic
    /// unsuffixed keys are used and the next level number is written into the subtitle. Both
    /// branches pass the description through StringHelperUtils.replacePreDefinedStrings and set
    /// invokeEventOnNext false and cloneOnNext true.
    /// </summary>
    public static FullPageAlertView DisplayLevelUpAlert(int level){

        if (level <= 7)
        {

            GameObject t_levelUpAlert = Instantiate(Resources.Load("Prefabs/FullScreenNotification") as GameObject);

            // The suffix is level + 1, not level: a level of 3 reads "levelUpAlertTitle_4",
            // "levelUpAlertSubtitle_4", "levelUpAlertDescription_4" and "levelUpAlertNextText_4".
            t_levelUpAlert.GetComponent<FullPageAlertView>().title = Singleton<StaticDataService>.Instance.content[string.Format("levelUpAlertTitle_{0}", (level + 1))];

            t_levelUpAlert.GetComponent<FullPageAlertView>().subTitle = Singleton<StaticDataService>.Instance.content[string.Format("levelUpAlertSubtitle_{0}", (level + 1))];

            string t_description = Singleton<StaticDataService>.Instance.content[string.Format("levelUpAlertDescription_{0}", (level + 1))];
            // replacePreDefinedStrings runs on the looked-up template itself, after the key is
            // chosen, so the tokens it handles can appear in any per-level description.
            t_description = StringHelperUtils.replacePreDefinedStrings(t_description);
            
            t_levelUpAlert.GetComponent<FullPageAlertView>().description = t_description;

            t_levelUpAlert.GetComponent<FullPageAlertView>().invokeEventOnNext = false;

            // The button text is also chosen per level here, whereas the generic branch uses a
            // single "levelUpAlertNextText" entry.
            t_levelUpAlert.GetComponent<FullPageAlertView>().nextText = Singleton<StaticDataService>.Instance.content[string.Format("levelUpAlertNextText_{0}", (level + 1))];

            t_levelUpAlert.GetComponent<FullPageAlertView>().cloneOnNext = true;

            return t_levelUpAlert.GetComponent<FullPageAlertView>();

        }
        else
        {

            GameObject t_levelUpAlert = Instantiate(Resources.Load("Prefabs/FullScreenNotification") as GameObject);

            t_levelUpAlert.GetComponent<FullPageAlertView>().title = Singleton<StaticDataService>.Instance.content["levelUpAlertTitle"];


            // Uses Replace rather than String.Format, so only the exact text "{0}" is swapped and
            // other braces in the template cannot throw. Every occurrence is replaced; a level of
            // 9 writes "10".
            t_levelUpAlert.GetComponent<FullPageAlertView>().subTitle = Singleton<StaticDataService>.Instance.content["levelUpAlertSubtitle"].Replace("{0}", ((level + 1).ToString()));

            // The generic description passes through replacePreDefinedStrings too, matching the
            // per-level branch.
            t_levelUpAlert.GetComponent<FullPageAlertView>().description = StringHelperUtils.replacePreDefinedStrings(Singleton<StaticDataService>.Instance.content["levelUpAlertDescription"]);

            t_levelUpAlert.GetComponent<FullPageAlertView>().invokeEventOnNext = false;

            t_levelUpAlert.GetComponent<FullPageAlertView>().nextText = Singleton<StaticDataService>.Instance.content["levelUpAlertNextText"];

            t_levelUpAlert.GetComponent<FullPageAlertView>().cloneOnNext = true;

            return t_levelUpAlert.GetComponent<FullPageAlertView>();
        }
    }

    /// <summary>
    /// Full-screen notice hosting "Prefabs/HospitalContent" as its body. Title, subtitle and button
    /// text come from the "inHospitalAlert" keys, and cloneOnNext is true. No description or
    /// invokeEventOnNext value is set here.
    /// </summary>
    public static FullPageAlertViewWithContent DisplayInHospitalAlert()
    {
        FullPageAlertViewWithContent t_fullScreenNotification = UnityEngine.GameObject.Instantiate(Resources.Load<FullPageAlertViewWithContent>("Prefabs/FullScreenNotificationWithContent"));

        GameObject t_hospitalContent = Instantiate(Resources.Load("Prefabs/HospitalContent") as GameObject);

        t_fullScreenNotification.RenderContent(t_hospitalContent);

        t_fullScreenNotification.title = Singleton<StaticDataService>.Instance.content["inHospitalAlertTitle"];
        t_fullScreenNotification.subTitle = Singleton<StaticDataService>.Instance.content["inHospitalAlertSubtitle"];
        t_fullScreenNotification.nextText = Singleton<StaticDataService>.Instance.content["inHospitalAlertNextText"];

        t_fullScreenNotification.cloneOnNext = true;

        return t_fullScreenNotification;
    }

    /// <summary>
    /// Same shape as the in-hospital notice, but the body is "Prefabs/HospitalRecovery" and the
    /// keys start with "outHospitalAlert".
    /// </summary>
    public static FullPageAlertViewWithContent DisplayOutOfHospitalAlert()
    {
        FullPageAlertViewWithContent t_fullScreenNotification = UnityEngine.GameObject.Instantiate(Resources.Load<FullPageAlertViewWithContent>("Prefabs/FullScreenNotificationWithContent"));

        GameObject t_hospitalRecovery = Instantiate(Resources.Load("Prefabs/HospitalRecovery") as GameObject);

        t_fullScreenNotification.RenderContent(t_hospitalRecovery);

        t_fullScreenNotification.title = Singleton<StaticDataService>.Instance.content["outHospitalAlertTitle"];
        t_fullScreenNotification.subTitle = Singleton<StaticDataService>.Instance.content["outHospitalAlertSubtitle"];
        t_fullScreenNotification.nextText = Singleton<StaticDataService>.Instance.content["outHospitalAlertNextText"];

        t_fullScreenNotification.cloneOnNext = true;

        return t_fullScreenNotification;
    }

    /// <summary>
    /// Same shape again, hosting "Prefabs/CounsellingContent" with the "inCounsellingAlert" keys.
    /// </summary>
    public static FullPageAlertViewWithContent DisplayInCounsellingAlert()
    {
        FullPageAlertViewWithContent t_fullScreenNotification = UnityEngine.GameObject.Instantiate(Resources.Load<FullPageAlertViewWithContent>("Prefabs/FullScreenNotificationWithContent"));

        GameObject t_counsellingContent = Instantiate(Resources.Load("Prefabs/CounsellingContent") as GameObject);

        t_fullScreenNotification.RenderContent(t_counsellingContent);

        t_fullScreenNotification.title = Singleton<StaticDataService>.Instance.content["inCounsellingAlertTitle"];
        t_fullScreenNotification.subTitle = Singleton<StaticDataService>.Instance.content["inCounsellingAlertSubtitle"];
        t_fullScreenNotification.nextText = Singleton<StaticDataService>.Instance.content["inCounsellingAlertNextText"];

        t_fullScreenNotification.cloneOnNext = true;

        return t_fullScreenNotification;
    }

    /// <summary>
    /// Counterpart for leaving counselling: it hosts "Prefabs/CounsellingRecovery" and reads the
    /// "outOfCounsellingAlert" keys.
    /// </summary>
    public static FullPageAlertViewWithContent DisplayOutOfCounsellingAlert()
    {
        FullPageAlertViewWithContent t_fullScreenNotification = UnityEngine.GameObject.Instantiate(Resources.Load<FullPageAlertViewWithContent>("Prefabs/FullScreenNotificationWithContent"));

        GameObject t_counsellingRecovery = Instantiate(Resources.Load("Prefabs/CounsellingRecovery") as GameObject);

        t_fullScreenNotification.RenderContent(t_counsellingRecovery);

        t_fullScreenNotification.title = Singleton<StaticDataService>.Instance.content["outOfCounsellingAlertTitle"];
        t_fullScreenNotification.subTitle = Singleton<StaticDataService>.Instance.content["outOfCounsellingAlertSubtitle"];
        t_fullScreenNotification.nextText = Singleton<StaticDataService>.Instance.content["outOfCounsellingAlertNextText"];

        t_fullScreenNotification.cloneOnNext = true;

        return t_fullScreenNotification;
    }

    /// <summary>
    /// League-promotion notice. Each key takes the league number unchanged as its suffix, unlike
    /// the level-up notice, which adds one. League 2 reads "leaguePromotionAlertTitle_2", the
    /// matching subtitle, description and button text, and an image path stored under
    /// "leaguePromotionAlertImageSprite_2". invokeEventOnNext is false and cloneOnNext true.
    /// </summary>
    public static FullPageAlertView DisplayLeaguePromotionAlert(int league)
    {

        GameObject t_leaguePromotionAlert = Instantiate(Resources.Load("Prefabs/FullScreenNotification") as GameObject);

        t_leaguePromotionAlert.GetComponent<FullPageAlertView>().title = Singleton<StaticDataService>.Instance.content[string.Format("leaguePromotionAlertTitle_{0}", (league))];

        t_leaguePromotionAlert.GetComponent<FullPageAlertView>().subTitle = Singleton<StaticDataService>.Instance.content[string.Format("leaguePromotionAlertSubtitle_{0}", (league))];

        t_leaguePromotionAlert.GetComponent<FullPageAlertView>().description = Singleton<StaticDataService>.Instance.content[string.Format("leaguePromotionAlertDescription_{0}", (league))];

        t_leaguePromotionAlert.GetComponent<FullPageAlertView>().nextText = Singleton<StaticDataService>.Instance.content[string.Format("leaguePromotionAlertNextText_{0}", (league))];

        t_leaguePromotionAlert.GetComponent<FullPageAlertView>().imageSprite = Resources.Load<Sprite>(Singleton<StaticDataService>.Instance.content[string.Format("leaguePromotionAlertImageSprite_{0}", (league))]);

        t_leaguePromotionAlert.GetComponent<FullPageAlertView>().invokeEventOnNext = false;

        t_leaguePromotionAlert.GetComponent<FullPageAlertView>().cloneOnNext = true;

        return t_leaguePromotionAlert.GetComponent<FullPageAlertView>();

    }

    /// <summary>
    /// Relegation counterpart of the promotion notice. It applies the same unchanged league-number
    /// suffix to the "leagueRelegationAlert" keys and ends with the same invokeEventOnNext false
    /// and cloneOnNext true.
    /// </summary>
    public static FullPageAlertView DisplayLeagueRelegationAlert(int league)
    {

        GameObject t_leagueRelegationAlert = Instantiate(Resources.Load("Prefabs/FullScreenNotification") as GameObject);

        t_leagueRelegationAlert.GetComponent<FullPageAlertView>().title = Singleton<StaticDataService>.Instance.content[string.Format("leagueRelegationAlertTitle_{0}", (league))];

        t_leagueRelegationAlert.GetComponent<FullPageAlertView>().subTitle = Singleton<StaticDataService>.Instance.content[string.Format("leagueRelegationAlertSubtitle_{0}", (league))];

        t_leagueRelegationAlert.GetComponent<FullPageAlertView>().nextText = Singleton<StaticDataService>.Instance.content[string.Format("leagueRelegationAlertNextText_{0}", (league))];

        t_leagueRelegationAlert.GetComponent<FullPageAlertView>().description = Singleton<StaticDataService>.Instance.content[string.Format("leagueRelegationAlertDescription_{0}", (league))];

        t_leagueRelegationAlert.GetComponent<FullPageAlertView>().imageSprite = Resources.Load<Sprite>(Singleton<StaticDataService>.Instance.content[string.Format("leagueRelegationAlertImageSprite_{0}", (league))]);

        t_leagueRelegationAlert.GetComponent<FullPageAlertView>().invokeEventOnNext = false;

        t_leagueRelegationAlert.GetComponent<FullPageAlertView>().cloneOnNext = true;

        return t_leagueRelegationAlert.GetComponent<FullPageAlertView>();
    }

	/// <summary>
	/// Two-button confirmation for a stadium purchase. The three values arrive as already formatted
	/// strings and are assigned to the hosted StadiumValidationAlertContent as they are. The title
	/// goes on the alert, while the description goes on the content.
	/// </summary>
	public static AlertViewTwoButton DisplayStadiumPurchaseAlert(string newCapacity, string cost, string availableFunds){
		AlertViewTwoButton t_stadiumAlert = UnityEngine.GameObject.Instantiate(Resources.Load<AlertViewTwoButton>("Prefabs/ValidationAlertTwoAction"));

	    StadiumValidationAlertContent t_stadiumContent = UnityEngine.GameObject.Instantiate(Resources.Load<StadiumValidationAlertContent>("Prefabs/StadiumValidationContent"));
		// RenderContent is called before the content's fields are filled; they are then set on the
		// same instance whose GameObject was passed in.
		t_stadiumAlert.RenderContent (t_stadiumContent.gameObject);

		t_stadiumAlert.title = Singleton<StaticDataService>.Instance.content["stadiumPurchaseAlertTitle"];
		t_stadiumContent.description = Singleton<StaticDataService>.Instance.content["stadiumPurchaseAlertDescription"];
		t_stadiumContent.cost = cost;
		t_stadiumContent.newCapacity = newCapacity;
		t_stadiumContent.availableFunds = availableFunds;

		return t_stadiumAlert;
	}
    
    /// <summary>
    /// Two-button confirmation for a generic purchase. Its body is a bare GameObject built at
    /// runtime with a UI Text component rather than a prefab. The cost is passed to string.Format
    /// as {0}, so any format specifier written in the template's placeholder, such as {0:N0}, is
    /// applied to the float under the current culture.
    /// </summary>
    public static AlertViewTwoButton DisplayPurchaseAlert(float cost)
    {
        AlertViewTwoButton t_purchaseAlert = UnityEngine.GameObject.Instantiate(Resources.Load<AlertViewTwoButton>("Prefabs/ValidationAlertTwoAction"));

		GameObject t_content = new GameObject ("description");
		t_content.AddComponent<Text>();
		t_content.GetComponent<Text>().text = string.Format (Singleton<StaticDataService>.Instance.content["purchaseAlertDescription"],cost);
        // The runtime Text object is handed to RenderContent before the alert's title is set.
        t_purchaseAlert.RenderContent(t_content);
        t_purchaseAlert.title = Singleton<StaticDataService>.Instance.content["purchaseAlertTitle"];

        return t_purchaseAlert;
    }

    /// <summary>
    /// Scrolling purchase dialog listing facilities that can be built. A NewFacilitySpaces view
    /// renders the facilities, receiving the alert and stand type as well, and the caller's handler
    /// is wired to its ClickToPurchase event.
    /// </summary>
    public static AlertViewTwoButton DisplayFacilityPurchaseAlert(List<Facility> facilities, FacilitySpacesView.PurchaseHandler purchaseHandler, StandType type)
    {
        AlertViewTwoButton t_purchaseAlert = UnityEngine.GameObject.Instantiate(Resources.Load<AlertViewTwoButton>("Prefabs/ValidationAlertTwoActionScroll"));

        // A fixed preferred height of 1000 is set on the scroll layout before any content is
        // added; the property and initiative dialogs use the same value.
        t_purchaseAlert.scrollViewLayout.preferredHeight = 1000;

        FacilitySpacesView t_facilityConstructView = UnityEngine.GameObject.Instantiate(Resources.Load<FacilitySpacesView>("Prefabs/NewFacilitySpaces"));
        t_facilityConstructView.RenderNewFacilities(facilities, t_purchaseAlert, type);
        // The handler is subscribed after RenderNewFacilities returns, so any ClickToPurchase
        // raised during rendering does not reach it. Each call builds a fresh view, so the handler
        // is attached once per alert.
        t_facilityConstructView.ClickToPurchase += purchaseHandler;

        t_purchaseAlert.RenderContent(t_facilityConstructView.gameObject);
        t_purchaseAlert.title = Singleton<StaticDataService>.Instance.content["facilityPurchaseAlertTitle"];

        // The shared confirm button is hidden, so the only purchase path wired here is the view's
        // ClickToPurchase event.
        t_purchaseAlert.GetComponent<AlertViewTwoButton>().confirmBtn.gameObject.SetActive(false);

        return t_purchaseAlert;
    }

    /// <summary>
    /// Property variant of the facility dialog. It uses the same NewFacilitySpaces prefab and fixed
    /// scroll height, but RenderNewProperty draws the properties, no stand type is passed, and the
    /// caller's handler goes on PropertyPurchase rather than ClickToPurchase.
    /// </summary>
    public static AlertViewTwoButton DisplayPropertyPurchaseAlert(List<Property> properties, FacilitySpacesView.PropertyPurchaseHandler purchaseHandler)
    {
        AlertViewTwoButton t_purchaseAlert = UnityEngine.GameObject.Instantiate(Resources.Load<AlertViewTwoButton>("Prefabs/ValidationAlertTwoActionScroll"));

        t_purchaseAlert.scrollViewLayout.preferredHeight = 1000;

        FacilitySpacesView t_facilityConstructView = UnityEngine.GameObject.Instantiate(Resources.Load<FacilitySpacesView>("Prefabs/NewFacilitySpaces"));
        t_facilityConstructView.RenderNewProperty(properties, t_purchaseAlert);
        // As in the facility dialog, the handler is added only after RenderNewProperty has run, on
        // a view created fresh for this alert.
        t_facilityConstructView.PropertyPurchase += purchaseHandler;

        t_purchaseAlert.RenderContent(t_facilityConstructView.gameObject);
        t_purchaseAlert.title = Singleton<StaticDataService>.Instance.content["propertyPurchaseAlertTitle"];

        // With the shared confirm button hidden, PropertyPurchase is the only purchase path this
        // method wires up.
        t_purchaseAlert.GetComponent<AlertViewTwoButton>().confirmBtn.gameObject.SetActive(false);

        return t_purchaseAlert;
    }

    /// <summary>
    /// Two-choice alert about the manager, with text from the "managerAlert" keys. The continue
    /// button is shown with the literal labels "Continue" and "Cancel", and the AlertView is
    /// returned to the caller.
    /// </summary>
    public static AlertView DisplayManagerAlert()
    {

        GameObject t_managerAlert = Instantiate(Resources.Load("Prefabs/ValidationAlert") as GameObject);
        t_managerAlert.GetComponent<AlertView>().title = Singleton<StaticDataService>.Instance.content["managerAlertTitle"];
        t_managerAlert.GetComponent<AlertView>().description = Singleton<StaticDataService>.Instance.content["managerAlertDescription"];
        t_managerAlert.GetComponent<AlertView>().continueBtn.gameObject.SetActive(true);
        t_managerAlert.GetComponent<AlertView>().continueTxt = "Continue";
        t_managerAlert.GetComponent<AlertView>().closeTxt = "Cancel";
        return t_managerAlert.GetComponent<AlertView>();
    }

    /// <summary>
    /// Same layout and literal labels as the manager alert, with text from the "doItMyselfAlert"
    /// keys.
    /// </summary>
    public static AlertView DisplayDoItMyselfAlert()
    {
        GameObject t_managerAlert = Instantiate(Resources.Load("Prefabs/ValidationAlert") as GameObject);
        t_managerAlert.GetComponent<AlertView>().title = Singleton<StaticDataService>.Instance.content["doItMyselfAlertTitle"];
        t_managerAlert.GetComponent<AlertView>().description = Singleton<StaticDataService>.Instance.content["doItMyselfAlertDescription"];
        t_managerAlert.GetComponent<AlertView>().continueBtn.gameObject.SetActive(true);
        t_managerAlert.GetComponent<AlertView>().continueTxt = "Continue";
        t_managerAlert.GetComponent<AlertView>().closeTxt = "Cancel";
        return t_managerAlert.GetComponent<AlertView>();
    }

    /// <summary>
    /// Same two-choice layout with the "rememberFacilityManagerAlert" text and the literal labels
    /// "View Applicants" and "Continue to match".
    /// </summary>
    public static AlertView DisplayRememberFacilityManagerAlert()
    {
        GameObject t_managerAlert = Instantiate(Resources.Load("Prefabs/ValidationAlert") as GameObject);
        t_managerAlert.GetComponent<AlertView>().title = Singleton<StaticDataService>.Instance.content["rememberFacilityManagerAlertTitle"];
        t_managerAlert.GetComponent<AlertView>().description = Singleton<StaticDataService>.Instance.content["rememberFacilityManagerAlertDescription"];
        t_managerAlert.GetComponent<AlertView>().continueBtn.gameObject.SetActive(true);
        t_managerAlert.GetComponent<AlertView>().continueTxt = "View Applicants";
        t_managerAlert.GetComponent<AlertView>().closeTxt = "Continue to match";
        return t_managerAlert.GetComponent<AlertView>();
    }

    /// <summary>
    /// Single-button alert showing an educational message from
    /// Singleton&lt;MessagesService&gt;.Instance.educationalMessages. The first entry whose id
    /// equals hashcode supplies the title and text. A matching entry must exist, because its
    /// members are read straight after the lookup.
    /// </summary>
    public static void DisplayEducationalMessage(string hashcode)
    {
        GameObject alert = Instantiate(Resources.Load("Prefabs/ValidationAlert") as GameObject);
        EducationalMessage educationalMessage = Singleton<MessagesService>.Instance.educationalMessages.Find(x => x.id == hashcode);
        alert.GetComponent<AlertView>().title = educationalMessage.title;
        alert.GetComponent<AlertView>().description = educationalMessage.text;
    }

    /// <summary>
    /// This and the following void methods share one pattern: a ValidationAlert instance receives a
    /// title and description from fixed table keys, and the caller gets no reference to it.
    /// </summary>
    public static void DisplayConcessionSelectionAlert()
    {
        GameObject alert = Instantiate(Resources.Load("Prefabs/ValidationAlert") as GameObject);
        alert.GetComponent<AlertView>().title = Singleton<StaticDataService>.Instance.content["concessionSelectionAlertTitle"];
        alert.GetComponent<AlertView>().description = Singleton<StaticDataService>.Instance.content["concessionSelectionAlertDescription"];
    }

    public static void DisplayPersonalBalanceAlert()
    {
        GameObject alert = Instantiate(Resources.Load("Prefabs/ValidationAlert") as GameObject);
        alert.GetComponent<AlertView>().title = Singleton<StaticDataService>.Instance.content["personalBalanceAlertTitle"];
        alert.GetComponent<AlertView>().description = Singleton<StaticDataService>.Instance.content["personalBalanceAlertDescription"];
    }

    /// <summary>
    /// Injury alert. Every occurrence of the literal token "ITEM" in the description template is
    /// replaced with item, using String.Replace's ordinal, case-sensitive match. A template "ITEM
    /// lost" with item "car" becomes "car lost". The title is used unchanged.
    /// </summary>
    public static void DisplayInjuryAlert(string item)
    {
        GameObject alert = Instantiate(Resources.Load("Prefabs/ValidationAlert") as GameObject);
        alert.GetComponent<AlertView>().title = Singleton<StaticDataService>.Instance.content["injuryAlertTitle"];
        string t_description = Singleton<StaticDataService>.Instance.content["injuryAlertDescription"].Replace("ITEM", item);
        alert.GetComponent<AlertView>().description = t_description;
    }

    /// <summary>
    /// Trauma alert: title and description come straight from the "traumaAlert" keys with no
    /// substitution.
    /// </summary>
    public static void DisplayTraumaAlert(string item)
    {
        GameObject alert = Instantiate(Resources.Load("Prefabs/ValidationAlert") as GameObject);
        alert.GetComponent<AlertView>().title = Singleton<StaticDataService>.Instance.content["traumaAlertTitle"];
        alert.GetComponent<AlertView>().description = Singleton<StaticDataService>.Instance.content["traumaAlertDescription"];
    }

    public static void DisplayMoneyAlert()
    {
        GameObject alert = Instantiate(Resources.Load("Prefabs/ValidationAlert") as GameObject);
        alert.GetComponent<AlertView>().title = Singleton<StaticDataService>.Instance.content["moneyAlertTitle"];
        alert.GetComponent<AlertView>().description = Singleton<StaticDataService>.Instance.content["moneyAlertDescription"];
    }

    /// <summary>
    /// Picks one of four key pairs from the two flags, checked in this order: both true uses the
    /// "CounsellingAndHospital" keys, then counselling alone, then hospital alone, otherwise the
    /// plain "energyAlert" keys. For example, isInHospital true with isInCounselling false reads
    /// "energyAlertTitleHospital" and "energyAlertDescriptionHospital".
    /// </summary>
    public static void DisplayEnergyAlert(bool isInHospital, bool isInCounselling)
    {
        GameObject alert = Instantiate(Resources.Load("Prefabs/ValidationAlert") as GameObject);
        if (isInHospital && isInCounselling)
        {
            alert.GetComponent<AlertView>().title = Singleton<StaticDataService>.Instance.content["energyAlertTitleCounsellingAndHospital"];
            alert.GetComponent<AlertView>().description = Singleton<StaticDataService>.Instance.content["energyAlertDescriptionCounsellingAndHospital"];
        }else if (isInCounselling)
        {
            alert.GetComponent<AlertView>().title = Singleton<StaticDataService>.Instance.content["energyAlertTitleCounselling"];
            alert.GetComponent<AlertView>().description = Singleton<StaticDataService>.Instance.content["energyAlertDescriptionCounselling"];
        }
        else if (isInHospital)
        {
            alert.GetComponent<AlertView>().title = Singleton<StaticDataService>.Instance.content["energyAlertTitleHospital"];
            alert.GetComponent<AlertView>().description = Singleton<StaticDataService>.Instance.content["energyAlertDescriptionHospital"];
        }
        else
        {
            alert.GetComponent<AlertView>().title = Singleton<StaticDataService>.Instance.content["energyAlertTitle"];
            alert.GetComponent<AlertView>().description = Singleton<StaticDataService>.Instance.content["energyAlertDescription"];
        }
    }

    /// <summary>
    /// Repossession alert with item substituted for every "ITEM" in both the title and the
    /// description templates.
    /// </summary>
    public static void DisplayRepossessionAlert(string item)
    {
        GameObject alert = Instantiate(Resources.Load("Prefabs/ValidationAlert") as GameObject);
        string t_title = Singleton<StaticDataService>.Instance.content["repossessionAlertTitle"].Replace("ITEM",item);
        alert.GetComponent<AlertView>().title = t_title;
        string t_description = Singleton<StaticDataService>.Instance.content["repossessionAlertDescription"].Replace("ITEM", item);
        alert.GetComponent<AlertView>().description = t_description;
    }

    /// <summary>
    /// Damaged-item alert. Only the title is a table template with "ITEM" replaced; the description
    /// is the caller's text shown as given.
    /// </summary>
    public static void DisplayDamagedItemAlert(string item, string description)
    {
        GameObject alert = Instantiate(Resources.Load("Prefabs/ValidationAlert") as GameObject);
        alert.GetComponent<AlertView>().title = Singleton<StaticDataService>.Instance.content["damagedItemAlertTitle"].Replace("ITEM", item);
        alert.GetComponent<AlertView>().description = description;
    }

    /// <summary>
    /// Combined money-and-energy alert using its own key pair, separate from the money and energy
    /// alerts above.
    /// </summary>
    public static void DisplayMoneyAndEnergyAlert()
    {
        GameObject alert = Instantiate(Resources.Load("Prefabs/ValidationAlert") as GameObject);
        alert.GetComponent<AlertView>().title = Singleton<StaticDataService>.Instance.content["moneyAndEnergyAlertTitle"];
        alert.GetComponent<AlertView>().description = Singleton<StaticDataService>.Instance.content["moneyAndEnergyAlertDescription"];
    }

    public static void DisplayTooManyJobsAlert()
    {
        GameObject alert = Instantiate(Resources.Load("Prefabs/ValidationAlert") as GameObject);
        alert.GetComponent<AlertView>().title = Singleton<StaticDataService>.Instance.content["tooManyJobsAlertTitle"];
        alert.GetComponent<AlertView>().description = Singleton<StaticDataService>.Instance.content["tooManyJobsAlertDescription"];
    }

    public static void DisplayUnderlineHelp()
    {
        GameObject alert = Instantiate(Resources.Load("Prefabs/ValidationAlert") as GameObject);
        alert.GetComponent<AlertView>().title = Singleton<StaticDataService>.Instance.content["underlineHelpTitle"];
        alert.GetComponent<AlertView>().description = Singleton<StaticDataService>.Instance.content["underlineHelpDescription"];
    }

    /// <summary>
    /// Two-argument overload. Its title is the "RepossessionAlertTitle" entry used unchanged, with
    /// no "ITEM" substitution. The description is built exactly as in the one-argument overload.
    /// </summary>
    public static void DisplayRepossessionAlert(string item, string expiryText)
    {
        GameObject alert = Instantiate(Resources.Load("Prefabs/ValidationAlert") as GameObject);
        alert.GetComponent<AlertView>().title = Singleton<StaticDataService>.Instance.content["RepossessionAlertTitle"];
        string t_description = Singleton<StaticDataService>.Instance.content["repossessionAlertDescription"].Replace("ITEM", item);
        alert.GetComponent<AlertView>().description = t_description;
    }

    /// <summary>
    /// Confirmation for a price change. The prefab's description object is hidden, and a
    /// "Prefabs/ChangeConfirm" block holding the consequence text and the one-off cost is inserted
    /// into the alert's "Alert" child. The time cost appears in the confirmTime element. The
    /// continue button is shown with the literal labels "Confirm" and "Cancel".
    /// </summary>
    public static AlertView DisplayPriceChangeConfirmation(float oneOffCost, int timeCost, string consequenceText){

        GameObject t_alert = Instantiate(Resources.Load("Prefabs/ValidationAlert") as GameObject);

        t_alert.GetComponent<AlertView>().title = "Change Confirmation";

        t_alert.GetComponent<AlertView>().descriptionObject.SetActive(false);

        GameObject t_content = Instantiate(Resources.Load<GameObject>("Prefabs/ChangeConfirm"));

        Text t_consequenceText = t_content.transform.FindChild("ConsequenceText").GetComponent<Text>();
        t_consequenceText.text = consequenceText;
		
		// Each FindChild step looks only among direct children, so the prefab must hold the path
		// Costs, OneOffCost, Value exactly.
		Text t_oneOffCostValue = t_content.transform.FindChild("Costs").FindChild("OneOffCost").FindChild("Value").GetComponent<Text>();
        t_oneOffCostValue.text = CurrencyUtils.convertDefault(oneOffCost);

        // The formatted value is written first. The whole OneOffCost row is then hidden when the
        // cost compares exactly equal to 0; any non-zero float, however small, keeps the row
        // visible.
        if (oneOffCost == 0)
        {
            t_content.transform.FindChild("Costs").FindChild("OneOffCost").gameObject.SetActive(false);
        }

        // SetParent with one argument keeps the block's world position. Sibling index 1 makes it
        // the second child of the "Alert" object, so a layout group there would place it right
        // after the first child.
        t_content.transform.SetParent(t_alert.transform.FindChild("Alert"));
        t_content.transform.SetSiblingIndex(1);

        t_alert.GetComponent<AlertView>().continueBtn.gameObject.SetActive(true);
        t_alert.GetComponent<AlertView>().confirmTime.SetActive(true);
        // timeCost is shown as a plain integer string: 3 becomes "3", with no unit added here.
        t_alert.GetComponent<AlertView>().confirmTimeValue.text = timeCost.ToString();

        t_alert.GetComponent<AlertView>().continueTxt = "Confirm";

        t_alert.GetComponent<AlertView>().closeTxt = "Cancel";

        return t_alert.GetComponent<AlertView>();
    }

    /// <summary>
    /// Out-of-time alert that proposes dropping an activity, chosen by TimeAllocationType. Exercise
    /// and Social each pick one random string from what StringHelperUtils.findEligibleStrings
    /// returns for their prefix and place it in the "proposedActivityCancelSingle" template.
    /// ExerciseAndSocial picks one of each for "proposedActivityCancelDouble". Sleep uses a fixed
    /// entry. The continue label comes from the table; the title and close label are literals.
    /// </summary>
    public static AlertView DisplayAlternativeAction(TimeAllocationType type)
    {
        GameObject t_alert = Instantiate(Resources.Load("Prefabs/ValidationAlert") as GameObject);
        t_alert.GetComponent<AlertView>().title = "Out of Time";


        string t_description = "";
        // There is no default case, so a TimeAllocationType not listed here leaves t_description as it
        // was initialised.
        switch (type)
        {
            case TimeAllocationType.Exercise:
                List<string> t_exerciseActivities = StringHelperUtils.findEligibleStrings("activity_Exercise_text_");
                // The random index is requested with bounds 0 and Count - 1, for example 0 and 4
                // when five strings are found. The chosen string becomes {0} of the single
                // template.
                string t_randomExercise = t_exerciseActivities[Singleton<RandomNumberService>.Instance.Range(0, t_exerciseActivities.Count - 1)];

                t_description = string.Format(Singleton<StaticDataService>.Instance.content["proposedActivityCancelSingle"], t_randomExercise);
                break;
            case TimeAllocationType.Social:
                List<string> t_socialActivities = StringHelperUtils.findEligibleStrings("activity_Social_text_");
                string t_randomSocial = t_socialActivities[Singleton<RandomNumberService>.Instance.Range(0, t_socialActivities.Count - 1)];

                t_description = string.Format(Singleton<StaticDataService>.Instance.content["proposedActivityCancelSingle"], t_randomSocial);
                break;
            // The social string is drawn before the exercise string, but the exercise string is
            // passed as {0} and the social string as {1} to the double template.
            case TimeAllocationType.ExerciseAndSocial:
                List<string> t_socialActivities2 = StringHelperUtils.findEligibleStrings("activity_Social_text_");
                string t_randomSocial2 = t_socialActivities2[Singleton<RandomNumberService>.Instance.Range(0, t_socialActivities2.Count - 1)];

                List<string> t_exerciseActivities2 = StringHelperUtils.findEligibleStrings("activity_Exercise_text_");
                string t_randomExercise2 = t_exerciseActivities2[Singleton<RandomNumberService>.Instance.Range(0, t_exerciseActivities2.Count - 1)];
                t_description = string.Format(Singleton<StaticDataService>.Instance.content["proposedActivityCancelDouble"], t_randomExercise2, t_randomSocial2);
                break;
            case TimeAllocationType.Sleep:
                // Sleep needs no random pick: its description is a single table entry with no
                // formatting.
                t_description = Singleton<StaticDataService>.Instance.content["proposedActivityCancelSleep"];
                break;
        }

        t_alert.GetComponent<AlertView>().description = t_description;
        t_alert.GetComponent<AlertView>().continueBtn.gameObject.SetActive(true);
        t_alert.GetComponent<AlertView>().continueTxt = Singleton<StaticDataService>.Instance.content["proposedActivityBtnTxt"];
        t_alert.GetComponent<AlertView>().closeTxt = "Cancel";
        return t_alert.GetComponent<AlertView>();
    }

    //WarningsAlert
    public static FullPageAlertViewWithContent DisplayWarningsView(List<Warning> warnings, bool offSeason = false)
    {
        // Full-screen list of warnings. The next label is "Continue to Match", or "Continue to
        // Off-Season" when offSeason is true. When RenderWarningsView returns true the next button
        // is hidden. Both next and back are set to invoke events, the divider is hidden and
        // cloneOnNext is true.
        FullPageAlertViewWithContent t_fullScreenNotification = GameObject.Instantiate(Resources.Load<FullPageAlertViewWithContent>("Prefabs/FullScreenNotificationWithContent"));

        WarningsAlertView t_warningsAlert = GameObject.Instantiate(Resources.Load<WarningsAlertView>("Prefabs/WarningsAlert"));
        // RenderWarningsView fills the warning list and returns a flag; true hides the next button
        // before the content is hosted.
        if (t_warningsAlert.RenderWarningsView(warnings))
        {
            t_fullScreenNotification.buttonNext.gameObject.SetActive(false);
        }

        t_fullScreenNotification.RenderContent(t_warningsAlert.gameObject);

        t_fullScreenNotification.divider.gameObject.SetActive(false);

        t_fullScreenNotification.title = Singleton<StaticDataService>.Instance.content["warningsViewTitle"];
        t_fullScreenNotification.subTitle = Singleton<StaticDataService>.Instance.content["warningsViewSubtitle"];

        // Back is shown whatever the flag was, so when next is hidden, back is the one of the two
        // buttons left visible.
        t_fullScreenNotification.buttonBack.gameObject.SetActive(true);
        t_fullScreenNotification.nextText = "Continue to " + (offSeason ? "Off-Season" : "Match");

        t_fullScreenNotification.invokeEventOnNext = true;
        t_fullScreenNotification.invokeEventOnBack = true;

        t_fullScreenNotification.cloneOnNext = true;

        return t_fullScreenNotification;
    }

    /// <summary>
    /// Scrolling purchase dialog for initiatives, built like the facility dialog. A
    /// NewInitiativeSpaces view renders the initiatives with the alert passed in, and the caller's
    /// handler is added to its ClickToPurchase afterwards. The shared confirm button is hidden, so
    /// that event is the purchase path wired here.
    /// </summary>
    public static AlertViewTwoButton DisplayInitiativePurchaseAlert(List<Initiative> initiatives, InitiativeSpacesView.PurchaseHandler purchaseHandler)
    {
        AlertViewTwoButton t_purchaseAlert = GameObject.Instantiate(Resources.Load<AlertViewTwoButton>("Prefabs/ValidationAlertTwoActionScroll"));

        t_purchaseAlert.scrollViewLayout.preferredHeight = 1000;

        InitiativeSpacesView t_initiativeConstructView = GameObject.Instantiate(Resources.Load<InitiativeSpacesView>("Prefabs/NewInitiativeSpaces"));
        t_initiativeConstructView.RenderNewInitiatives(initiatives, t_purchaseAlert);
        t_initiativeConstructView.ClickToPurchase += purchaseHandler;

        t_purchaseAlert.RenderContent(t_initiativeConstructView.gameObject);
        t_purchaseAlert.title = Singleton<StaticDataService>.Instance.content["initiativePurchaseAlertTitle"];

        t_purchaseAlert.GetComponent<AlertViewTwoButton>().confirmBtn.gameObject.SetActive(false);
        return t_purchaseAlert;
    }

    /// <summary>
    /// The new-job, additional-job, fill-a-job and no-initiative-options alerts below all follow
    /// the single-button pattern, each reading its own title and description key pair.
    /// </summary>
    public static void DisplayNewJobCreated()
    {
        GameObject alert = Instantiate(Resources.Load("Prefabs/ValidationAlert") as GameObject);
        alert.GetComponent<AlertView>().title = Singleton<StaticDataService>.Instance.content["newJobTitle"];
        alert.GetComponent<AlertView>().description = Singleton<StaticDataService>.Instance.content["newJobDescription"];
    }

    public static void DisplayAdditionalJobNeeded()
    {
        GameObject alert = Instantiate(Resources.Load("Prefabs/ValidationAlert") as GameObject);
        alert.GetComponent<AlertView>().title = Singleton<StaticDataService>.Instance.content["additionalJobTitle"];
        alert.GetComponent<AlertView>().description = Singleton<StaticDataService>.Instance.content["additionalJobDescription"];
    }

    public static void DisplayFillAJob()
    {
        GameObject alert = Instantiate(Resources.Load("Prefabs/ValidationAlert") as GameObject);
        alert.GetComponent<AlertView>().title = Singleton<StaticDataService>.Instance.content["fillAJobTitle"];
        alert.GetComponent<AlertView>().description = Singleton<StaticDataService>.Instance.content["fillAJobDescription"];
    }

    public static void DisplayNoMoreInitiativeOptions()
    {
        GameObject alert = Instantiate(Resources.Load("Prefabs/ValidationAlert") as GameObject);
        alert.GetComponent<AlertView>().title = Singleton<StaticDataService>.Instance.content["noInitiativeOptionsTitle"];
        alert.GetComponent<AlertView>().description = Singleton<StaticDataService>.Instance.content["noInitiativeOptionsDescription"];
    }
}
