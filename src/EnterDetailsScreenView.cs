/*
 * Collects the manager's first name, last name and club name, plus an optional profile photo, and
 * uses them to start a new game. Start connects each input's end-edit event to a setter that
 * stores the text, and pre-fills the names from the signed-in social user. onAddProfilePhoto opens
 * the image picker, and its callback OnImageLoad shows the chosen photo and records its path.
 * onContinue checks the stored strings, then passes the trimmed values and the photo path to the
 * game service and routes to shield selection. Start must run before OnImageLoad, because Start
 * records the photo slot size that the new sprite is fitted to.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using System.IO;
using FenteNix;

public class EnterDetailsScreenView : MonoBehaviour
{
    /// <summary>
    /// Given to the picker as both the maximum width and the maximum height of the chosen image.
    /// </summary>
    private const int maxTextureSize = 332;
    
    private GameObject enterDetailsScreenPanel;
    private IGameService gameService;
    private IGPGSService gpgsService;
    private INavigationService navigationService;

    public Image profilePhoto;
    
    public InputField firstNameInput;
    public InputField lastNameInput;
    public InputField clubNameInput;
    public InputField homeTownNameInput;
    public LoadingView loadingViewPrefab;

    private LoadingView loadingView;
    private string firstName;
    private string lastName;
    private string clubName;

    /// <summary>
    /// Path of the chosen image. It stays null until a photo is picked and is passed unchanged to
    /// createNewGame.
    /// </summary>
    private string imageFileName;
    /// <summary>
    /// Read once in Start from the photo's rect, so every replacement sprite is fitted to the same
    /// slot size rather than to the previous image.
    /// </summary>
    private float originalWidth;
    private float originalHeight;
    private ImagePickerData data;
    private ImagePicker picker;
    private string subDir = "temp";

    // Use this for initialization
    void Start()
    {
        gameService = ServiceFactory.getInstance<IGameService>();
        gpgsService = ServiceFactory.getInstance<IGPGSService>();
        enterDetailsScreenPanel = GameObject.Find("EnterDetailsScreenPanel");

        var inputs = enterDetailsScreenPanel.GetComponentsInChildren<InputField>();
        navigationService = ServiceFactory.getInstance<INavigationService>();
        navigationService.title = "Enter Details";

        // Values are stored only when editing ends, and onContinue reads these fields rather than
        // the inputs' text.
        firstNameInput.onEndEdit.AddListener(SubmitFirstName);
        lastNameInput.onEndEdit.AddListener(SubmitLastName);
        clubNameInput.onEndEdit.AddListener(SubmitClubName);

        if(gpgsService.isAuthenticated){

            // Splits the display name on spaces: "A B C" gives first name "A" and last name "B",
            // and later words are dropped. A single word leaves lastName unset.
            var names = Social.localUser.userName.Split(' ');
            var hasLastName = names.Length > 1;
            
            // Setting text from code does not raise onEndEdit, so the stored field is set here as
            // well.
            firstNameInput.text = names[0];
            firstName = names[0];
            
            if (hasLastName)
            {
                lastNameInput.text = names[1];
                lastName = names[1];
            }
        }

        originalWidth = profilePhoto.GetComponent<RectTransform>().rect.width;
        originalHeight = profilePhoto.GetComponent<RectTransform>().rect.height;
    }
    
    private void SubmitFirstName(string firstName)
    {
        this.firstName = firstName;
    }
    
    private void SubmitLastName(string lastName)
    {
        this.lastName = lastName;
    }
    
    private void SubmitClubName(string clubName)
    {
        this.clubName = clubName;
    }

    public void onAddProfilePhoto()
    {
        // A new request is built on each press, with OnImageLoad as its callback and this object's
        // name passed along.
        data = new ImagePickerData();
        data.fileName = "photo.png";
        data.bestFit = true;
        data.showCamera = true;
        data.useDefault = false;
        data.fileSubDir = subDir;
        data.maxWidth = maxTextureSize;
        data.maxHeight = maxTextureSize;
        data.quality = -1;
        data.gameObject = gameObject.name;
        data.callback = OnImageLoad;
        picker = new ImagePicker();
        picker.StartImagePicker (data);
    }


    void OnImageLoad(string path)
    {
        // The 100x100 size is a placeholder, because LoadImage resizes the texture to match the
        // decoded image.
        Texture2D texture = new Texture2D(100,100);
        // Reads the whole file synchronously. If the read throws, imageFileName and the sprite
        // stay unchanged.
        texture.LoadImage(System.IO.File.ReadAllBytes(path));
        imageFileName = path;
        ImageUtils.ReplaceSprite(profilePhoto, texture,originalWidth,originalHeight);
    }

    public void onGPGSLogin()
    {
    }


    public void onContinue()
    {
            // Each of the three names must be non-blank and at most 20 characters. The blank
            // checks come first, so Length is only read on non-null strings. Length is measured
            // before trimming, so spaces count toward the limit: a 21-character club name shows
            // the alert.
            if(string.IsNullOrWhiteSpace(firstName) || string.IsNullOrWhiteSpace(lastName) || string.IsNullOrWhiteSpace(clubName) || clubName.Length > 20 || lastName.Length > 20 || firstName.Length > 20)
            {
                ShowValidationAlert();
            }else
            {
                // The loading view is left in place while the game is created and the scene
                // changes; it is not destroyed here.
                loadingView = Instantiate(loadingViewPrefab);
                loadingView.description = "Preparing for kick off...";
                // Trimming happens only here, after validation.
                gameService.createNewGame(firstName.Trim(), lastName.Trim(), clubName.Trim(),imageFileName);
                navigationService.provideOrphanRouteToScene("ShieldSelection");
            }


    }
    
    #region Validation
        private void ShowValidationAlert()
        {
            // Loads and instantiates a new alert from Resources each time validation fails.
            GameObject alert = (GameObject)Instantiate(Resources.Load("Prefabs/ValidationAlert"));
            alert.GetComponent<AlertView>().title = "Required or Incorrect Fields";
            alert.GetComponent<AlertView>().description = "All fields are mandatory (First Name, Last Name and ClubName). All fields must be a maximum of 20 characters long. Please complete or correct these and try again.";


        }
    #endregion


}
