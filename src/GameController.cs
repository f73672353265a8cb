/*
 * Runs the app's top-level flow as a scene-wide singleton. Awake publishes the instance, and Start
 * copies saved settings from PlayerPrefs into the toggles and opens the login screen. Button
 * handlers then send login, logout, user deletion and catalog refresh to APIhandler,
 * ScreenHandler, UIController and DataHandler. After login, GetChannels looks up the stored user
 * and loads favourites. It then either reuses the cached channel and EPG files under
 * persistentDataPath or deletes them and asks APIhandler for fresh data. Other components read
 * shared state such as CurrentUserData, CurrentUserChannels and CurrentEPGData from these public
 * fields.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using frame8.ScrollRectItemsAdapter;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. If a second GameController awakes, it overwrites this reference, so the last
    /// one to awake wins.
    /// </summary>
    public static GameController Instance;
    public bool clearPlayerPrefs;
    public UIController UIControllerInstance;
    public APIhandler APIhandlerInstance;
    public ScreenHandler ScreenHandlerInstance;

    //Live Tv
    [HideInInspector] public USERDATA CurrentUserData;
    /// <summary>
    /// Channel, category, movie, series, episode and season lists for the signed-in user.
    /// GetChannels fills this from the local cache, or leaves the server fetch to APIhandler.
    /// </summary>
    [HideInInspector] public ServerAPIDATA CurrentUserChannels;
    [HideInInspector] public Categories CurrentCategories;
    [HideInInspector] public AvailableChannel currentAvailableChannel;
    [HideInInspector] public AvailableChannel_Stream currentAvailableChannel_Stream;
    /// <summary>
    /// GetChannels sets these lists to the same list objects held in CurrentUserChannels, not to
    /// copies, so changing one list changes the other. Default_availableChannel and
    /// Default_availableEpisode are not assigned in this class.
    /// </summary>
    [HideInInspector] public Episode currentEpisodes;
    public string LiveVideoPlayAPI;
    public string LiveVideoPlayLink;
    /// <summary>
    /// Fullscreen state of the live player. ToggleFullScreen flips it, and Update reads it to
    /// decide what Escape does.
    /// </summary>
    public bool funscreen_Live;

    //Movie
    public bool funscreen_Mov;
    [HideInInspector] public Movie_INFO currentMovieInfo;

    public string currentDeleteUser;
    public GameObject logout;
    public int channelIndex = 0;
    public int MovieIndex = 0;
    public int EpisodeIndex = 0;
    public bool blnClientApp;

    #region Local Data for Search
    [HideInInspector] public List<Categories> Default_categories_LiveStream;
    [HideInInspector] public List<AvailableChannel> Default_availableChannel;
    [HideInInspector] public List<AvailableChannel> Default_availableMovies;
    [HideInInspector] public List<AvailableChannel_Stream> Default_availableSeries;
    [HideInInspector] public List<Episode> Default_availableEpisode;
    #endregion

    public List<programme> EpgPrograme;
    /// <summary>
    /// GetChannels clears epgProgramme on this object, so it must already be non-null when no EPG
    /// file exists.
    /// </summary>
    [HideInInspector] public EPGDATA CurrentEPGData;
    [HideInInspector] public FAVDATA CurrentFavData;
    /// <summary>
    /// Fallback used by GetChannels when DataHandler has no favourites saved for the user and
    /// server key.
    /// </summary>
    [HideInInspector] public FAVDATA NullFavData;

    //Movies Player
    public UniversalMediaPlayer UMP_Mov;
    public GameObject umpPlayerObj_Mov;
    public GameObject umpRawImage_Mov;
    public GameObject RawPanel_Mov;
    [SerializeField] public Text MediaPlayedTime;
    [SerializeField] public Text MediaTotalTime;
    [SerializeField] public Slider MedaiSlider;

    //Live Player
    public UniversalMediaPlayer UMP_Live;
    public GameObject umpPlayerObj_Live;
    public GameObject umpRawImage_Live;
    public GameObject RawPanel_Live;
    #region Multilang
    public bool blnMovieInfo;
    [HideInInspector] public string DashboardEpgText;
    [HideInInspector] public string EpgPopupMsg;
    [HideInInspector] public string EpgPopupText;
    [HideInInspector] public string EpgMenuText;

    /// <summary>
    /// The Update variants of the EPG labels are shown when an EPGDATA.bin file exists. The plain
    /// variants are shown when EPG data still has to be downloaded.
    /// </summary>
    [HideInInspector] public string DashboardEpgTextUpdate;
    [HideInInspector] public string EpgPopupMsgUpdate;
    [HideInInspector] public string EpgPopupTextUpdate;
    public string EpgMenuTextUpdate;

    public string MoviesHeading;
    public string SeriesHeading;
    public string EpisodeHeading;
    public string LoginInvalidUserPass;
    public string LoginAccountStatusExpired;
    public string LoginUserAdded;
    public string MovieSeriesSuccess;
    public string ExitFullScreen;
    public string FillAllCredential;
    public string ItsComingSoon;
    public string LiveTvHeading;
    public string LoggedIn;
    public string Expiration;

    public string EpgStartTime;
    public string EpgEndTime;
    public string EpgTitle;
    public string EpgDesc;

    public string LoaderOldText;
    public string OldLoader;
    public string LoaderEpgTextInstall;
    public string LoaderEpgTextUpdate;
    #endregion

    public bool IsUpdationCompleted;
    //for channel auto update
    public Toggle AutoUpdateToggleChannel;
    public Toggle AutoUpdateToggleEpg;

    #region TimeFormat
    public Toggle ToggleTimeFormat12;
    public Image SpriteTimeFormat12;
    public Toggle ToggleTimeFormat24;
    public Image SpriteTimeFormat24;
    #endregion

    [SerializeField] public Dropdown SubtitleDropdown;
    [SerializeField] public Dropdown TrackDropdown;
    public string EpgPanelBtnInstallEpg;
    public string EpgPanelBtnUpdateEpg;
    public void Awake()
    {
        // Set before Start runs, so Start takes the client login branch instead of LoginUIProcess.
        blnClientApp = true;
        Instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        Screen.fullScreen = false;
        // A missing user file means any stored preferences belong to no user, so they are all
        // cleared first. The GetInt and GetString reads below then return Unity's defaults: 0 and
        // an empty string.
        if (!File.Exists(Application.persistentDataPath + "/USERDATA.bin"))
        {
            //if user data is not exist then delete all playerprefs. it is created just for some cases
            PlayerPrefs.DeleteAll();
        }
        #region >> Getting Player Preferences
        //Language
        if (PlayerPrefs.GetInt("PlayerLanguage") == 0)
        {
            //initialize default with english.
            GetComponent<Language>().ChangeLanguage();
        }
        // A stored index of 0, or a missing key, first runs ChangeLanguage for the default
        // language. In every case the slider then shows the stored index.
        GetComponent<Language>().LanguageSlider.value = PlayerPrefs.GetInt("PlayerLanguage");

        // Auto update Settings
        if (PlayerPrefs.GetInt("PlayerChannelAutoUpdate") == 0)
        {
            // The auto-update flag is stored inverted: 0 means on and 1 means off. A missing key
            // reads as 0, so auto-update starts enabled.
            AutoUpdateToggleChannel.isOn = true;
        }
        else if (PlayerPrefs.GetInt("PlayerChannelAutoUpdate") == 1)
        {
            AutoUpdateToggleChannel.isOn = false;
        }
        else
        {
            //If there is no setting.
            PlayerPrefs.SetInt("PlayerChannelAutoUpdate", 0);
        }
        // Uses the same inverted 0/1 encoding as the channel setting. Values other than 0 and 1
        // are rewritten to 0.
        if (PlayerPrefs.GetInt("PlayerAutoUpdateEpg") == 0)
        {
            AutoUpdateToggleEpg.isOn = true;
        }
        else if (PlayerPrefs.GetInt("PlayerAutoUpdateEpg") == 1)
        {
            AutoUpdateToggleEpg.isOn = false;
        }
        else
        {
            //If there is no setting.
            PlayerPrefs.SetInt("PlayerAutoUpdateEpg", 0);
        }

        // Time format Settings
        if (String.IsNullOrEmpty(PlayerPrefs.GetString("PlayerTimeFormat")) || PlayerPrefs.GetString("PlayerTimeFormat") == "hh")
        {
            // An empty or missing value is saved as "hh", so the 12-hour format becomes the stored
            // default. Values other than "hh" and "HH" leave both toggles unchanged.
            if (String.IsNullOrEmpty(PlayerPrefs.GetString("PlayerTimeFormat")))
                PlayerPrefs.SetString("PlayerTimeFormat", "hh");

            ToggleTimeFormat24.isOn = false;
            ToggleTimeFormat12.isOn = true;
            // ToggleImg[0] is the sprite for the selected format and ToggleImg[1] the sprite for
            // the unselected one. SetTimeFormat12 and SetTimeFormat24 use the same mapping.
            SpriteTimeFormat12.sprite = ScreenHandlerInstance.ToggleImg[0];
            SpriteTimeFormat24.sprite = ScreenHandlerInstance.ToggleImg[1];
        }
        else if (PlayerPrefs.GetString("PlayerTimeFormat") == "HH")
        {
            ToggleTimeFormat24.isOn = true;
            ToggleTimeFormat12.isOn = false;
            SpriteTimeFormat12.sprite = ScreenHandlerInstance.ToggleImg[1];
            SpriteTimeFormat24.sprite = ScreenHandlerInstance.ToggleImg[0];
        }
        #endregion
        
        if (blnClientApp)
        {
            GetComponent<ScreenHandler>().OpenLoginPanelClient();
            // A stored value of 1 pre-ticks the client login checkbox. The listener is added
            // afterwards, so this initial tick does not call OnTargetToggleValueChanged.
            if (PlayerPrefs.GetInt("PlayerLoginOnce") == 1) {
                UIControllerInstance.toggleCheckbox.GetComponent<Toggle>().isOn = true;
            }
            UIControllerInstance.toggleCheckbox.onValueChanged.AddListener(OnTargetToggleValueChanged);
        }
        else {
            //Managing user login and user process
            LoginUIProcess();
        }
        
        
    }
    /// <summary>
    /// Swaps the checkbox graphic with overrideSprite: check_uncheck[0] when ticked and
    /// check_uncheck[1] when cleared. It does nothing if the target graphic is not an Image.
    /// </summary>
    private void OnTargetToggleValueChanged(bool newValue)
    {
        Image targetGraphic = UIControllerInstance.toggleCheckbox.targetGraphic as Image;
        if (targetGraphic != null)
        {
            if (newValue)
            {
                targetGraphic.overrideSprite = UIControllerInstance.check_uncheck[0];
            }
            else
            {
                targetGraphic.overrideSprite = UIControllerInstance.check_uncheck[1];
            }
        }
    }
    /// <summary>
    /// PlayerLoginOnce decides the screen. A value of 1 with at least one saved user skips to the
    /// logged-in screen. Any other case shows the login panel, and 1 with no users is reset to 0.
    /// On first run the key is created as 0, so the final else opens the login panel a second time.
    /// </summary>
    public void LoginUIProcess()
    {
        if (!PlayerPrefs.HasKey("PlayerLoginOnce"))
        {
            GetComponent<ScreenHandler>().OpenLoginPanel();
            UIControllerInstance.ManageUserVisiablity(false);
            PlayerPrefs.SetInt("PlayerLoginOnce", 0);
        }
        if (PlayerPrefs.GetInt("PlayerLoginOnce") == 1)
        {
            if (DataHandler.GetUsersdata().Count > 0)
            {
                GetComponent<ScreenHandler>().LoginSuccessful();
                UIControllerInstance.ManageUserVisiablity(true);
            }
            else
            {
                GetComponent<ScreenHandler>().OpenLoginPanel();
                PlayerPrefs.SetInt("PlayerLoginOnce", 0);
                UIControllerInstance.ManageUserVisiablity(false);
            }
        }
        else
        {
            GetComponent<ScreenHandler>().OpenLoginPanel();
            UIControllerInstance.ManageUserVisiablity(false);
        }
    }
    /// <summary>
    /// All four fields (user name, password, link and nick name) must be non-empty. Otherwise no
    /// request is sent and the localized FillAllCredential message is shown.
    /// </summary>
    public void LoginUser()
    {
        //method calls for login user with given User Name, Password, and URL
        if (!string.IsNullOrEmpty(UIControllerInstance.UserName()) &&
            !string.IsNullOrEmpty(UIControllerInstance.Password()) &&
            !string.IsNullOrEmpty(UIControllerInstance.Link()) &&
            !string.IsNullOrEmpty(UIControllerInstance.NickName()))
        {
            APIhandlerInstance.Login_Method(UIControllerInstance.UserName(), UIControllerInstance.Password(), UIControllerInstance.Link(), UIControllerInstance.NickName());
        }
        else
        {
            ErrorManager.Instance.showError(FillAllCredential);
        }
    }

    /// <summary>
    /// Non-client builds return to the saved-users screen if any user remains, or fall back to
    /// LoginUIProcess. Client builds always go straight back to the client login panel.
    /// </summary>
    public void Logout()
    {
        if (!blnClientApp) { 
            if (DataHandler.GetUsersdata().Count > 0)
            {
                GetComponent<ScreenHandler>().LoginSuccessful();
            }
            else
            {
                LoginUIProcess();
            }
        }
        else
        {
            GetComponent<ScreenHandler>().OpenLoginPanelClient();
        }
    }
    #region >> Delete functionality

    public delegate void UserDelete(USERDATA userdata);
    //count delegate event for calling delete functinality
    public event UserDelete DeleteUserSuccessful;

    /// <summary>
    /// Removes the user keyed by currentDeleteUser and saves the dictionary back. Removing a
    /// missing key leaves the dictionary unchanged, and it is still saved.
    /// </summary>
    public void Delete()
    {
        Loader.Instance.LoaderActivation();

        Dictionary<string, USERDATA> users = DataHandler.GetUsersdata();
        users.Remove(currentDeleteUser);
        DataHandler.SaveUsersdata(users);

        // When the last user is gone, LoginUIProcess finds an empty store and shows the login
        // panel.
        if (users.Count > 0)
        {
            GetComponent<ScreenHandler>().LoginSuccessful();
        }
        else
        {
            LoginUIProcess();
        }
        Loader.Instance.Loaderdeactivation(1f);
    }
    #endregion
    #region >> Server related Methods

    public delegate void GameHandler();
    //Count deligate event for Movie info
    public event GameHandler MovieInfoGetSuccesFully;
    //Count deligate event for Series info
    public event GameHandler SeiesInfoGetSuccessFully;
    //Count deligate event for Login successfully
    public event GameHandler LoginSuccessful;

    /// <summary>
    /// The username argument is used as the key into the saved-users dictionary.
    /// UpdateMovieLiveSeries passes user name plus server url as that key. The key must be present,
    /// because the lines after the lookup dereference CurrentUserData.
    /// </summary>
    public void GetChannels(string username, string URL, bool isRefresh)
    {
        //calls method for get the user channels
        //also get the UserChannels data from here
        //we will get user dataof CurrentUserData
        Loader.Instance.LoaderActivation();
        GetComponent<ScreenHandler>().ShowDashBoard();
        // The loader started above is hidden by GetChannelfromLocally on the cached path. On the
        // server paths this method does not hide it.
        DataHandler.GetUsersdata().TryGetValue(username, out CurrentUserData);
        UIControllerInstance.SetLoggedIn(CurrentUserData.user_info.nickName);
        UIControllerInstance.SetExpDate(CurrentUserData.user_info.exp_date);
        //Getting user fav ep locally
        CurrentFavData = DataHandler.GetFavData(CurrentUserData.user_info.username + CurrentUserData.server_info.url);
        if (CurrentFavData == null)
        {
            CurrentFavData = NullFavData;
        }
        //get channels from server.
        if (!isRefresh)
        {
            //call locally.
            if (DataHandler.GetChannelInfo(CurrentUserData.user_info.username + CurrentUserData.server_info.url) != null)
            {
                // Hides the loader 1.5 seconds later through Invoke, while the cached data is
                // assigned synchronously below.
                Invoke("GetChannelfromLocally", 1.5f);
                CurrentUserChannels = DataHandler.GetChannelInfo(CurrentUserData.user_info.username + CurrentUserData.server_info.url);

                //checking if hte file exist or there is any epg data is available
                if (System.IO.File.Exists(Application.persistentDataPath + "/EPGDATA.bin"))
                {
                    // Whether any EPG data exists is decided by the shared EPGDATA.bin file. The
                    // data itself is then read for this user's key.
                    CurrentEPGData = DataHandler.GetEpgData(CurrentUserData.user_info.username + CurrentUserData.server_info.url);
                    UIControllerInstance.EpgRefreshTextDashbord.text = DashboardEpgTextUpdate;
                    UIControllerInstance.EpgRefreshText.text = EpgPopupTextUpdate;
                    UIControllerInstance.MenuEpgRefreshTextWithoutSort.text = EpgMenuTextUpdate;
                    UIControllerInstance.EpgRefreshTextWithSort.text = EpgMenuTextUpdate;
                }
                else //else will request for epg when user click the epg button
                {
                    // Emptying the list makes the EPG screens treat the data as not yet
                    // downloaded.
                    CurrentEPGData.epgProgramme.Clear(); //cleaning EPG list so it will take reference from dashbaord button epg
                                                         // make the data empty
                    UIControllerInstance.EpgRefreshTextDashbord.text = DashboardEpgText;
                    UIControllerInstance.EpgRefreshText.text = EpgPopupText;
                    UIControllerInstance.MenuEpgRefreshTextWithoutSort.text = EpgMenuText;
                    UIControllerInstance.EpgRefreshTextWithSort.text = EpgMenuText;
                }

                Default_categories_LiveStream = CurrentUserChannels.categories_LiveStream;
                Default_availableMovies = CurrentUserChannels.available_channele_Movie;
                Default_availableSeries = CurrentUserChannels.available_channels_SeriesStream;
            }
            else
            {
                // With no cached channel data, both the channel cache (with its images) and the
                // EPG file are deleted before refetching, so stale EPG is not paired with new
                // channels.
                DeleteServerAPIBinFile();
                DeleteEpgBinFile();
                UIControllerInstance.EpgRefreshTextDashbord.text = DashboardEpgText;
                UIControllerInstance.EpgRefreshText.text = EpgPopupText;
                UIControllerInstance.MenuEpgRefreshTextWithoutSort.text = EpgMenuText;
                UIControllerInstance.EpgRefreshTextWithSort.text = EpgMenuText;
                // make the data empty
                CurrentEPGData.epgProgramme.Clear();

                APIhandlerInstance.GetUserChannels(CurrentUserData.user_info.username, CurrentUserData.user_info.password, URL);
            }
        }
        else
        {
            // A refresh deletes only the channel cache and images. The EPG file and CurrentEPGData
            // are kept.
            DeleteServerAPIBinFile();
            // call from the server
            APIhandlerInstance.GetUserChannels(CurrentUserData.user_info.username, CurrentUserData.user_info.password, URL);
        }
    }
    //refresh server api data -- channels,categories, episodes and all 
    public void DeleteServerAPIBinFile()
    {
        // Images are deleted only when USERCHANNELDATA.bin exists. Only files directly in
        // persistentDataPath are scanned.
        string GameControllerFilepath = Application.persistentDataPath;
        if (File.Exists(GameControllerFilepath + "/USERCHANNELDATA.bin"))
        {
            File.Delete(GameControllerFilepath + "/USERCHANNELDATA.bin");
            DirectoryInfo di = new DirectoryInfo(GameControllerFilepath);

            foreach (FileInfo file in di.GetFiles())
            {
                // checking for only images created.
                if (file.Extension.EndsWith(".png") || file.Extension.EndsWith(".jpg"))
                {
                    file.Delete();
                }
            }
        }
    }
    //refresh EPG data 
    public void DeleteEpgBinFile()
    {
        string GameControllerFilepath = Application.persistentDataPath;
        if (File.Exists(GameControllerFilepath + "/EPGDATA.bin"))
        {
            File.Delete(GameControllerFilepath + "/EPGDATA.bin");
        }
    }
    /// <summary>
    /// Target of the delayed Invoke in GetChannels. The method name string there must match this
    /// name.
    /// </summary>
    void GetChannelfromLocally()
    { //calls the handler for ui control.
        Loader.Instance.Loaderdeactivation();
    }
    /// <summary>
    /// Raises LoginSuccessful only when at least one handler is subscribed, so a call with no
    /// listeners does nothing.
    /// </summary>
    public void Call_LoginSuccessful()
    {
        //calls Login successful event.
        if (LoginSuccessful != null)
        {
            LoginSuccessful();
        }
    }
    public void Call_MovieInfoGetSuccesFully()
    {
        //calls movie info event.
        if (MovieInfoGetSuccesFully != null)
        {
            MovieInfoGetSuccesFully();
        }
    }
    public void OpenChannels()
    {

    }
    public void Quit()
    {

        // called when app quits
        Application.Quit();
    }

    public void OpenChannelListPanel(Categories catergory)
    {
        ScreenHandlerInstance.OpenChannelListPanel(catergory);
    }

    public void OpenMovieListPanel(Categories catergory, IPTVScroolView_MovieCategory iptv, TypeOfChannels typeOfChannels)
    { 
        ScreenHandlerInstance.OpenMovieListPanel(catergory, iptv, typeOfChannels);
    }
    /// <summary>
    /// Stops ScreenHandler's coroutines before the request, then runs Movie_Info on APIhandler, so
    /// the request is not stopped by that StopAllCoroutines call.
    /// </summary>
    public void CallMovieInfo(string streamId)
    { 
        //calls from movie click
        Loader.Instance.LoaderActivation();
        ScreenHandlerInstance.StopAllCoroutines();
        APIhandlerInstance.StartCoroutine(APIhandlerInstance.Movie_Info(streamId));
    }
    /// <summary>
    /// Episodes and seasons are cleared before the request so the new series does not mix with the
    /// previous one. SeiesInfoGetSuccessFully is raised as soon as CallGetSeries_Channel returns.
    /// </summary>
    public void CallSeriesInfo()
    {//calls from series click 
        ScreenHandlerInstance.StopAllCoroutines();
        //call this before doing any further operation as need to clear old data
        Instance.CurrentUserChannels.available_episodes.Clear();
        Instance.CurrentUserChannels.categories_Seasons.Clear(); 
        // Finds the APIhandler with FindObjectOfType instead of using APIhandlerInstance.
        FindObjectOfType<APIhandler>().CallGetSeries_Channel(currentAvailableChannel_Stream.series_id.ToString(), false);

        if (SeiesInfoGetSuccessFully != null)
        {
            SeiesInfoGetSuccessFully();
        }
    }
    public void CallSeasonList(bool isEpisode)
    {//calls the method for creting season list
        ScreenHandlerInstance.CallCreateEpisodeListPanel(isEpisode);
    }
    private void Update()
    {
        // While a player is fullscreen, Escape leaves fullscreen on the active player, checking
        // live before movie. If a flag is set but neither player object is active, nothing
        // happens. Otherwise Escape opens the exit popup.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            //if panel are active then only toggle fullscreen else quit popup
            if (funscreen_Mov || funscreen_Live)
            {
                if (umpPlayerObj_Live.activeInHierarchy)
                {
                    ToggleFullScreen("Live");
                }
                else if (umpPlayerObj_Mov.activeInHierarchy)
                {
                    ToggleFullScreen("Movie");
                }
            }
            else
            {
                Instance.ScreenHandlerInstance.ExitPopup.SetActive(true);
            }
        }

    }
    /// <summary>
    /// Only the exact strings "Live" and "Movie" have an effect. Each flips its own flag and passes
    /// the new state, the video image rect and its panel rect to UIController.
    /// </summary>
    public void ToggleFullScreen(string typeOfplayer)
    {
        switch (typeOfplayer)
        {
            case "Live":
                funscreen_Live = !funscreen_Live;
                UIControllerInstance.PlayToFullScreenToggle(funscreen_Live, umpRawImage_Live.GetComponent<RectTransform>(), RawPanel_Live.GetComponent<RectTransform>());

                break;
            case "Movie":
                funscreen_Mov = !funscreen_Mov;
                UIControllerInstance.PlayToFullScreenToggle(funscreen_Mov, umpRawImage_Mov.GetComponent<RectTransform>(), RawPanel_Mov.GetComponent<RectTransform>());
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The first call opens an empty search box. The second clears it and rebuilds the channel list
    /// for CurrentCategories before hiding the box, so the list shows the category again.
    /// </summary>
    public void ShowHideSearchBox()
    {
        //Channel List Search

        if (!UIControllerInstance.blnSearch)
        {
            UIControllerInstance.blnSearch = true;
            UIControllerInstance.ShowHideSearchBox(true);
            UIControllerInstance.ClearChannelSearchBox();
        }
        else
        {
            UIControllerInstance.ClearChannelSearchBox();
            ScreenHandlerInstance.OpenChannelListPanel(CurrentCategories);
            UIControllerInstance.blnSearch = false;
            UIControllerInstance.ShowHideSearchBox(false);
        }
    }

    /// <summary>
    /// Rebuilds the channel list for the current category each time it is called.
    /// </summary>
    public void SearchBoxKeyPress()
    {
        ScreenHandlerInstance.OpenChannelListPanel(CurrentCategories);
    }

    /// <summary>
    /// Uses the same open and close cycle as the channel search. On close, MovieSearchBoxKeyPress
    /// rebuilds whichever list the current panel heading selects.
    /// </summary>
    public void ShowHideSearchBoxMovie()
    {//movie search
        if (!UIControllerInstance.blnSearchMovie)
        {
            UIControllerInstance.blnSearchMovie = true;
            UIControllerInstance.ShowHideMovieSearchBox(true);
            UIControllerInstance.ClearChannelSearchBox();
        }
        else
        {
            UIControllerInstance.ClearChannelSearchBox();
            MovieSearchBoxKeyPress();
            UIControllerInstance.blnSearchMovie = false;
            UIControllerInstance.ShowHideMovieSearchBox(false);
        }
    }

    /// <summary>
    /// Matches the heading exactly and is case-sensitive. Any heading other than "SERIES", "MOVIES"
    /// or "EPISODE" does nothing.
    /// </summary>
    public void MovieSearchBoxKeyPress()
    {
        // for searching movie/ series / episode
        // check if panel heading is series call the series list
        // or check if panel heading is movies call the movie list
        // or check if panel heading is episode call the episode list

        if (ScreenHandlerInstance.strPanelHeading == "SERIES")
        {
            ScreenHandlerInstance.Call_CreateSeriesStreambyCategory();
        }
        else if (ScreenHandlerInstance.strPanelHeading == "MOVIES")
        {
            ScreenHandlerInstance.Call_CreateMovieListbyCategory();
        }
        else if (ScreenHandlerInstance.strPanelHeading == "EPISODE")
        {
            ScreenHandlerInstance.CallCreateEpisodeListPanel(true);
        }
    }
    /// <summary>
    /// Only the "EPISODE" and "MOVIES" headings move playback. On any other heading, such as
    /// "SERIES", nothing happens. PlayPreviousVideo follows the same rule.
    /// </summary>
    public void PlayNextVideo()
    {
        if (ScreenHandlerInstance.strPanelHeading == "EPISODE")
        {
            SeriesInformation.Instance.SetNextVideo();
        }
        else if (ScreenHandlerInstance.strPanelHeading == "MOVIES")
        {
            MovieInformation.Instance.SetNextVideo();
        }
    }

    public void PlayPreviousVideo()
    {
        if (ScreenHandlerInstance.strPanelHeading == "EPISODE")
        {
            SeriesInformation.Instance.SetPreviousVideo();
        }
        else if (ScreenHandlerInstance.strPanelHeading == "MOVIES")
        {
            MovieInformation.Instance.SetPreviousVideo();
        }
    }

    public void SetVid()
    {
        SeriesInformation.Instance.SetVideo();
    }
    #endregion

    #region UI Controls
    /// <summary>
    /// Win32 window calls from user32.dll. They are only available where that library exists.
    /// </summary>
    [DllImport("user32.dll")]
    private static extern bool ShowWindow(IntPtr hwnd, int nCmdShow);
    [DllImport("user32.dll")]
    private static extern IntPtr GetActiveWindow();

    public void MinimizeApplication()
    {
        // SW_MINIMIZE is the ShowWindow command value 2. It minimizes the window that
        // GetActiveWindow returns for the calling thread.
        const int SW_MINIMIZE = 2;
        ShowWindow(GetActiveWindow(), SW_MINIMIZE);
    }
    public void CloseApplication()
    {
        Application.Quit();
    }
    #endregion

    public void ComingSoon()
    {
        ErrorManager.Instance.showError(Instance.ItsComingSoon);
    }
    /// <summary>
    /// Sets Image.sprite to check_uncheck[1] when ticked and check_uncheck[0] when cleared. This is
    /// the opposite index mapping from OnTargetToggleValueChanged, which sets overrideSprite.
    /// </summary>
    public void checkUncheck()
    {
        if (UIControllerInstance.toggleCheckbox.GetComponent<Toggle>().isOn)
        {
            UIControllerInstance.toggleCheckbox.GetComponent<Image>().sprite = UIControllerInstance.check_uncheck[1];
        }
        else
        {
            UIControllerInstance.toggleCheckbox.GetComponent<Image>().sprite = UIControllerInstance.check_uncheck[0];
        }
    }
    string CreateClientUrl()
    {
        if (CurrentUserData.server_info.server_protocol == "http")
        {
            return "http://" + CurrentUserData.server_info.url + ":" + CurrentUserData.server_info.port;
        }
        else
        {
            return "https://" + CurrentUserData.server_info.url + ":" + CurrentUserData.server_info.port;
        }

    }
    /// <summary>
    /// Forces a server refresh. The user key is built as user name plus server url, to match the
    /// saved-users dictionary, and the request url comes from CreateClientUrl.
    /// </summary>
    public void UpdateMovieLiveSeries()
    {
        Instance.GetChannels(CurrentUserData.user_info.username + CurrentUserData.server_info.url, CreateClientUrl(), true);
    }

    /// <summary>
    /// Saves 0 when the toggle is on and 1 when it is off, matching the inverted encoding Start
    /// reads. SetAutoUpdateEpg uses the same encoding.
    /// </summary>
    public void SetAutoUpdateChannels()
    {
        if (AutoUpdateToggleChannel.isOn)
        {
            PlayerPrefs.SetInt("PlayerChannelAutoUpdate", 0);
        }
        else
        {
            PlayerPrefs.SetInt("PlayerChannelAutoUpdate", 1);
        }
    }
    public void SetAutoUpdateEpg()
    {
        if (AutoUpdateToggleEpg.isOn)
        {
            PlayerPrefs.SetInt("PlayerAutoUpdateEpg", 0);
        }
        else
        {
            PlayerPrefs.SetInt("PlayerAutoUpdateEpg", 1);
        }
    }

    /// <summary>
    /// Acts only when this toggle becomes on. It saves "hh", clears the 24-hour toggle and swaps
    /// the sprites. Turning the toggle off here changes nothing, so the 24-hour handler must do
    /// that work.
    /// </summary>
    public void SetTimeFormat12()
    {
        if (ToggleTimeFormat12.isOn)
        {
            PlayerPrefs.SetString("PlayerTimeFormat", "hh");
            ToggleTimeFormat24.isOn = false;
            SpriteTimeFormat12.sprite = ScreenHandlerInstance.ToggleImg[0];
            SpriteTimeFormat24.sprite = ScreenHandlerInstance.ToggleImg[1];
        }
    }
    /// <summary>
    /// Mirror of SetTimeFormat12. It saves "HH", the value Start maps back to the 24-hour toggle.
    /// </summary>
    public void SetTimeFormat24()
    {
        if (ToggleTimeFormat24.isOn)
        {
            PlayerPrefs.SetString("PlayerTimeFormat", "HH");
            ToggleTimeFormat12.isOn = false;
            SpriteTimeFormat12.sprite = ScreenHandlerInstance.ToggleImg[1];
            SpriteTimeFormat24.sprite = ScreenHandlerInstance.ToggleImg[0];
        }
    }
}
