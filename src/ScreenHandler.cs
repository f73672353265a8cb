/*
 * Drives screen navigation for a streaming client UI. It switches which panels are active and
 * rebuilds list content by instantiating templates under parent transforms: user profiles, live
 * categories and channels, movie, series and episode categories, and EPG rows. It also persists
 * the sort choices. Shared state lives on the GameController singleton, including the current user
 * data, channel collections, current category and sort settings; the builders reorder that state
 * in place before creating rows. Builders run as coroutines that destroy the old children first
 * and then yield per item or per batch, so large lists spread across frames. Before the category,
 * movie or series lists open, a daily auto-update check may start a channel or EPG refresh and
 * return without building anything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using System.IO;
using frame8.Logic.Misc.Visual.UI;
using frame8.ScrollRectItemsAdapter;
using System.Linq;
using UnityEngine.EventSystems;
using ScrollRectItemsAdapter = frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;

/// <summary>
/// Expects GameController and UIController on the same GameObject, since both are fetched with
/// GetComponent; list data and most settings are still reached through GameController.Instance.
/// </summary>
public class ScreenHandler : MonoBehaviour
{
    /// <summary>
    /// Set when the episode list is opened with isEpisode true; BackMovieListPanelToDeshBoard reads
    /// it to return to the series info panel instead of the dashboard, then clears it.
    /// </summary>
    public bool blnEpisode;
    /// <summary>
    /// Root panels toggled with SetActive; most navigation methods hide a set of these and show
    /// one.
    /// </summary>
    [Header("Panels")]
    [SerializeField] private GameObject loginPanel;
    [SerializeField] private GameObject ManageUserPanel;
    [SerializeField] private GameObject DashBoardPanel;
    [SerializeField] private GameObject CatergoryListPanel;
    [SerializeField] private GameObject ChannelListPanel;
    [SerializeField] private GameObject MovieListPanel;
    [SerializeField] private GameObject MovieInfoPanel;
    [SerializeField] private GameObject SeriesInfoPanel;
    [SerializeField] private GameObject UserInfoPanel;
    [SerializeField] private GameObject AboutUsPanel;
    [SerializeField] private GameObject ClientLoginPanel;

    /// <summary>
    /// Cached in OnEnable and used only to add and remove the event handlers; everything else goes
    /// through GameController.Instance.
    /// </summary>
    GameController gameController;


    [Header("ManageUserList")]
    public GameObject ManageUserListTemplate;
    public Transform ManageUserList_Parent;

    /// <summary>
    /// Grid of category tiles; its width is the value Update watches to decide when every grid's
    /// cell size is recomputed.
    /// </summary>
    [Header("CategoryList")]
    public GameObject ChannelTemplate;
    public Transform ChannelList_Parent;
    /// <summary>
    /// Shown when there are no live channels at all, regardless of how many categories get tiles.
    /// </summary>
    public GameObject channel_Text;

    [Header("ChannelList")]
    public GameObject ChannelLISTTemplate;
    public Transform ChannelListing_Parent;
    /// <summary>
    /// Shown when the channel list being built is empty, after search filtering when a search text
    /// is set.
    /// </summary>
    public GameObject channelList_Text;

    [Header("MovieList")]
    public GameObject MovieListTemplate;
    public Transform MovieList_Parent;

    [Header("SeasonList")]
    public GameObject SeasonListTemplate;
    public Transform SeasonList_Parent;

    [Header("MovieListcategory")]
    public GameObject MovieListTemplate_category;
    public Transform MovieList_Parent_category;
    /// <summary>
    /// Empty-result message shared by the movie, series and episode lists; hidden once any category
    /// row has been created.
    /// </summary>
    public GameObject MovieListCategory_Text;

    [Header("Userinfo")]
    [SerializeField] private Text Username;
    [SerializeField] private Text AccountStatus;
    [SerializeField] private Text ExpiryDate;
    [SerializeField] private Text IsTrial;
    [SerializeField] private Text ActiveConnection;
    [SerializeField] private Text CreatedAt;
    [SerializeField] private Text MaxConnection;
    [SerializeField] private Text TimeTxt;
    [SerializeField] private Text DateTxt;

    [Header("EpgList")]
    public GameObject EpgPanel;
    public Transform Epg_Parent;
    public GameObject EpgStartTemplate;
    public GameObject EpgEndTimeTemplate;
    public GameObject EpgTitleTemplate;
    public GameObject EpgDescTemplate;
    [SerializeField] private Text EpgChannelName;
    [SerializeField] public Image EpgChannelImage;
    [SerializeField] public Sprite EpgChannelImageBlank;
    public Transform Epg_StartImg;
    public Transform Epg_EndImg;
    public Transform Epg_TitleImg;
    public Transform Epg_Descimg;
    /// <summary>
    /// Shown together with ObjEpgInstall when the selected channel has no programmes in the loaded
    /// EPG data.
    /// </summary>
    public GameObject EpgRecordNotFound;
    public GameObject ObjEpgInstall;

    /// <summary>
    /// Label whose text switches between the install and update captions depending on whether the
    /// EPG file is on disk.
    /// </summary>
    [SerializeField] private Text btnEpgInstall;

    [SerializeField] private GameObject RefreshLiveMoviesSeries;
    [SerializeField] private GameObject LogoutPopupPanel;

    [SerializeField] GameObject SortingPanel;
    [SerializeField] GameObject SortTopAdded;

    [SerializeField] public GameObject ExitPopup;

    [SerializeField]
    public GameObject Menu;
    public bool blnMenu;

    [SerializeField]
    public Dropdown menuDropDown;
    public Sprite[] menuimage;

    [SerializeField] public Image imgDefault;
    [SerializeField] public Image imgAtoZ;
    [SerializeField] public Image imgZtoA;
    [SerializeField] public Image imgTopAdded;
    /// <summary>
    /// Index 0 is the selected toggle sprite and index 1 the unselected one, as SortDefault uses
    /// them, so at least two entries are required.
    /// </summary>
    [SerializeField] public Sprite[] ToggleImg;
    public string strSort;
    public bool blnPageChanged;
    /// <summary>
    /// Holds MOVIES, SERIES or EPISODE, set by the list openers, so that the sorting methods know
    /// which sort setting and which rebuild apply while the shared movie list panel is active.
    /// </summary>
    public string strPanelHeading = "";
    /// <summary>
    /// Search matches cached by the builders. The movie, series and episode lists are overwritten
    /// for every category filtered, so each holds the matches of the category being checked at that
    /// moment; OpenMovieListPanel reads them when a search text is set.
    /// </summary>
    List<AvailableChannel> AvailableChannelLive = new List<AvailableChannel>();
    List<AvailableChannel> AvailableChannelMovie = new List<AvailableChannel>();
    List<AvailableChannel_Stream> AvailableChannelSeries = new List<AvailableChannel_Stream>();
    List<Episode> AvailableChannelEpisode = new List<Episode>();

    /// <summary>
    /// Category index used by CreateCatergotyList for movie and series rows; it stays two behind
    /// the loop counter because the first two rows are ALL and FAVOURITES.
    /// </summary>
    public int x = 0;
    /// <summary>
    /// Last width seen for ChannelList_Parent; it starts at 0, so the first Update with a non-zero
    /// width computes all cell sizes.
    /// </summary>
    private float fltCellSize;

    private ScrollRectItemsAdapter.ISRIA[] _Adapters;

 

    /// <summary>
    /// Adds the handlers each time the component is enabled. Pairing this with OnDisable keeps a
    /// disable and enable cycle from leaving duplicate handlers. A missing GameController component
    /// makes the += throw a NullReferenceException. The menu starts hidden.
    /// </summary>
    private void OnEnable()
    {
        gameController = GetComponent<GameController>();
        gameController.LoginSuccessful += LoginSuccessful;
        gameController.MovieInfoGetSuccesFully += OpenMovieInfoPanel;
        gameController.SeiesInfoGetSuccessFully += OpenSeriesInfoPanel;
        Menu.SetActive(false);
    }
    /// <summary>
    /// Removes the same three handlers through the reference cached in OnEnable.
    /// </summary>
    private void OnDisable()
    {
        gameController.LoginSuccessful -= LoginSuccessful;
        gameController.MovieInfoGetSuccesFully -= OpenMovieInfoPanel;
        gameController.SeiesInfoGetSuccessFully -= OpenSeriesInfoPanel;
    }

    /// <summary>
    /// Login handler: hides the content panels but leaves DashBoardPanel as it is. Outside the
    /// client build it shows the profile manager and rebuilds its list; in both builds the
    /// switch-user control is hidden.
    /// </summary>
    public void LoginSuccessful() //on Login succesfull
    {
        loginPanel.SetActive(false);
        CatergoryListPanel.SetActive(false);
        ChannelListPanel.SetActive(false);
        MovieListPanel.SetActive(false);
        MovieInfoPanel.SetActive(false);
        SeriesInfoPanel.SetActive(false);
        UserInfoPanel.SetActive(false);
        AboutUsPanel.SetActive(false);
        ClientLoginPanel.SetActive(false);
        if (!GameController.Instance.blnClientApp)
        {
            ManageUserPanel.SetActive(true);
            StartCoroutine(Genrateuser());
        }
        GameController.Instance.UIControllerInstance.HideSwitchUser();
    }

    /// <summary>
    /// Used when a remembered login skips the profile list; it only shows the dashboard and does
    /// not hide any other panel.
    /// </summary>
    public void LoginSuccessfulWithRemeberMe() //on Login succesfull
    {
        DashBoardPanel.SetActive(true);
        GameController.Instance.UIControllerInstance.HideSwitchUser();
    }
    /// <summary>
    /// Rebuilds the profile tiles from stored data, so a deleted profile disappears from the list.
    /// </summary>
    public void Deleteuser()
    {
        StartCoroutine(Genrateuser());
    }
    /// <summary>
    /// Reads all saved profiles, removes the old tiles and instantiates one ManageUser tile per
    /// profile, yielding a frame after each one.
    /// </summary>
    private IEnumerator Genrateuser() // USER PROFILECREATE
    {
        Dictionary<string, USERDATA> userDataDictionary = DataHandler.GetUsersdata();
        // Destroy is deferred to the end of the frame, so childCount does not shrink during this
        // loop and every old child is visited; old and new tiles share the parent until then.
        for (int i = 0; i < ManageUserList_Parent.childCount; i++)     //DESTROY LIST
        {
            Destroy(ManageUserList_Parent.GetChild(i).gameObject);
        }
        foreach (KeyValuePair<string, USERDATA> data in userDataDictionary) // CREATE LIST
        {
            GameObject user = Instantiate(ManageUserListTemplate, ManageUserList_Parent);
            // Instantiate with a parent keeps world scale, so under a scaled canvas the local
            // scale would differ from one; this restores it. The same reset follows every
            // instantiation below.
            user.transform.localScale = Vector3.one;
            user.GetComponent<ManageUser>().Init(data.Value);
            // Yielding any ordinary object waits a single frame, so one tile appears per frame.
            yield return true;
        }
    }

    /// <summary>
    /// Returns to the dashboard. StopAllCoroutines runs first and stops every coroutine on this
    /// component, including list builders, EPG generation and the EPG wait, so none keeps adding
    /// rows to hidden panels. Then every other panel and both player objects are hidden.
    /// </summary>
    public void ShowDashBoard() // ON DASHBOARD PANEL ACTIVE
    {
        StopAllCoroutines();
        loginPanel.SetActive(false);
        ManageUserPanel.SetActive(false);
        CatergoryListPanel.SetActive(false);
        ChannelListPanel.SetActive(false);
        MovieInfoPanel.SetActive(false);
        SeriesInfoPanel.SetActive(false);
        UserInfoPanel.SetActive(false);
        AboutUsPanel.SetActive(false);
        ClientLoginPanel.SetActive(false);
        MovieListPanel.SetActive(false);
        EpgPanel.SetActive(false);

        GameController.Instance.umpPlayerObj_Mov.SetActive(false);
        GameController.Instance.umpPlayerObj_Live.SetActive(false);
        DashBoardPanel.SetActive(true);
    }
    public void OpenManageuser() //On Manage User Profile
    {
        DashBoardPanel.SetActive(false);
        ManageUserPanel.SetActive(true);
        loginPanel.SetActive(false);
    }
    /// <summary>
    /// Shows the login form, hiding only the dashboard, profile manager and user info panels.
    /// </summary>
    public void OpenLoginPanel() // ON LOGIN PANEL
    {
        DashBoardPanel.SetActive(false);
        ManageUserPanel.SetActive(false);
        UserInfoPanel.SetActive(false);
        loginPanel.SetActive(true);
    }
    /// <summary>
    /// Client-build login screen: hides the content panels and prefills the form from PlayerPrefs.
    /// Missing keys give empty text and portal index 0, so the first dropdown entry is selected on
    /// a first run.
    /// </summary>
    public void OpenLoginPanelClient() // ON LOGIN PANEL CLIENT
    {
        loginPanel.SetActive(false);
        ManageUserPanel.SetActive(false);
        CatergoryListPanel.SetActive(false);
        ChannelListPanel.SetActive(false);
        MovieInfoPanel.SetActive(false);
        SeriesInfoPanel.SetActive(false);
        UserInfoPanel.SetActive(false);
        AboutUsPanel.SetActive(false);
        MovieListPanel.SetActive(false);
        DashBoardPanel.SetActive(false);
        ClientLoginPanel.SetActive(true);
        GameController.Instance.UIControllerInstance.ClientPassword_InputField.text = PlayerPrefs.GetString("Password");
        GameController.Instance.UIControllerInstance.ClientUserName_InputField.text = PlayerPrefs.GetString("Userid");
        GameController.Instance.UIControllerInstance.multiDnsDropdown.value = PlayerPrefs.GetInt("Portal");
    }
    /// <summary>
    /// Leaves the channel list for the category grid, hiding the live search box and clearing its
    /// flag before switching panels.
    /// </summary>
    public void BackFromChannelListPanelToCategorie() //Back From Channel List PAnel To Cateorie
    {
        GetComponent<UIController>().ShowHideSearchBox(false);
        GetComponent<UIController>().blnSearch = false;
        DashBoardPanel.SetActive(false);
        ManageUserPanel.SetActive(false);
        loginPanel.SetActive(false);
        CatergoryListPanel.SetActive(true);
        ChannelListPanel.SetActive(false);
    }
    /// <summary>
    /// Returns from the movie or series list to the category grid; unlike the channel version it
    /// leaves the movie search state as it is.
    /// </summary>
    public void BackTomoviePanelToCategorie() //Back from movie ist to cateorey list
    {
        DashBoardPanel.SetActive(false);
        ManageUserPanel.SetActive(false);
        loginPanel.SetActive(false);
        CatergoryListPanel.SetActive(true);
        MovieListPanel.SetActive(false);


    }
    /// <summary>
    /// Handler for MovieInfoGetSuccesFully. Stopping coroutines first keeps a movie, series or
    /// episode builder from instantiating more rows into MovieList_Parent_category after it is
    /// cleared here. Then the movie search is cleared and the panels are swapped.
    /// </summary>
    public void OpenMovieInfoPanel() // ON MOVIE INFO PANEL ACTIVE
    {
        StopAllCoroutines();
        GetComponent<UIController>().ShowHideMovieSearchBox(false);
        GetComponent<UIController>().blnSearchMovie = false;
        for (int i = 0; i < MovieList_Parent_category.childCount; i++)     //DESTROY LIST
        {
            Destroy(MovieList_Parent_category.GetChild(i).gameObject);
        }
        MovieListPanel.SetActive(false);
        MovieInfoPanel.SetActive(true);

    }
    /// <summary>
    /// Same steps as OpenMovieInfoPanel, ending on the series info panel; it handles
    /// SeiesInfoGetSuccessFully.
    /// </summary>
    public void OpenSeriesInfoPanel()// ON SERIES INFO PANEL ACTIVE
    {

        StopAllCoroutines();
        GetComponent<UIController>().ShowHideMovieSearchBox(false);
        GetComponent<UIController>().blnSearchMovie = false;
        for (int i = 0; i < MovieList_Parent_category.childCount; i++)     //DESTROY LIST
        {
            Destroy(MovieList_Parent_category.GetChild(i).gameObject);
        }
        MovieListPanel.SetActive(false);
        SeriesInfoPanel.SetActive(true);

    }
    /// <summary>
    /// Rebuilds the movie list before showing it. If the daily auto-update check in
    /// Call_CreateMovieListbyCategory fires, no rows are built, but this method still activates the
    /// list panel.
    /// </summary>
    public void BackMovieListPanel() // BACK TO MOVIES LIST PANEL
    {
        Loader.Instance.LoaderActivation();
        Call_CreateMovieListbyCategory();
        MovieListPanel.SetActive(true);
        MovieInfoPanel.SetActive(false);
        SeriesInfoPanel.SetActive(false);

    }
    /// <summary>
    /// Series counterpart of BackMovieListPanel; it also calls Loaderdeactivation with 2f itself.
    /// </summary>
    public void BackSeriesToMovieListPanel()// BACK TO SERIES LIST PANEL
    {
        Loader.Instance.LoaderActivation();
        Call_CreateSeriesStreambyCategory();
        MovieListPanel.SetActive(true);
        MovieInfoPanel.SetActive(false);
        SeriesInfoPanel.SetActive(false);
        Loader.Instance.Loaderdeactivation(2f);
    }
    /// <summary>
    /// Back action of the shared list panel. After an episode list (blnEpisode true) it goes to the
    /// series info panel and clears the flag; otherwise it returns to the dashboard. Coroutines are
    /// stopped and the movie search is cleared in both cases.
    /// </summary>
    public void BackMovieListPanelToDeshBoard()// BACK TO DASHBOARD PANEL
    {
        StopAllCoroutines();
        GetComponent<UIController>().ShowHideMovieSearchBox(false);
        GetComponent<UIController>().blnSearchMovie = false;
        if (blnEpisode == false)
        {
            Loader.Instance.LoaderActivation();
            DashBoardPanel.SetActive(true);
            Loader.Instance.Loaderdeactivation(2f);
            MovieListPanel.SetActive(false);
            
        }
        else
        {
            blnEpisode = false;
            DashBoardPanel.SetActive(false);
            MovieInfoPanel.SetActive(false);
            MovieListPanel.SetActive(false);
            SeriesInfoPanel.SetActive(true);

        }
    }
    public void OpenDashBoard()
    {
        
    }

    /// <summary>
    /// Updates the four sort toggle sprites to match the stored sort for whichever list is on
    /// screen. GameObject.Find only returns active objects, so the checks run in order: the
    /// category grid first, then the channel list, then the movie list. For the movie list,
    /// strPanelHeading picks movies, series or episodes. A sort value that matches no case leaves
    /// the sprites unchanged.
    /// </summary>
    public void SortDefault()
    {
        GameObject CategoryList = GameObject.Find("CategoryList");
        GameObject ChannelList = GameObject.Find("ChannelList");
        GameObject MovieList = GameObject.Find("MovieList");

        if (CategoryList)
        {
            // Categories have no TopAdded case; ShowHideTopAdded and MenuOption hide that option
            // while the category grid is shown.
            if (GameController.Instance.CurrentUserData.SortData.SortChannelCategory == "Default") //Default
            {
                // Exactly one toggle gets ToggleImg[0]; for Ascending, for example, imgAtoZ gets
                // the selected sprite and the other three get the unselected one.
                imgDefault.sprite = ToggleImg[0];
                imgAtoZ.sprite = ToggleImg[1];
                imgZtoA.sprite = ToggleImg[1];
                imgTopAdded.sprite = ToggleImg[1];
            }
            else if (GameController.Instance.CurrentUserData.SortData.SortChannelCategory == "Ascending") //A to z
            {
                imgDefault.sprite = ToggleImg[1];
                imgAtoZ.sprite = ToggleImg[0];
                imgZtoA.sprite = ToggleImg[1];
                imgTopAdded.sprite = ToggleImg[1];
            }
            else if (GameController.Instance.CurrentUserData.SortData.SortChannelCategory == "Descending") //z to az
            {
                imgDefault.sprite = ToggleImg[1];
                imgAtoZ.sprite = ToggleImg[1];
                imgZtoA.sprite = ToggleImg[0];
                imgTopAdded.sprite = ToggleImg[1];
            }
        }
        else if (ChannelList)
        {
            if (GameController.Instance.CurrentUserData.SortData.SortChannels == "Default") //Default
            {
                imgDefault.sprite = ToggleImg[0];
                imgAtoZ.sprite = ToggleImg[1];
                imgZtoA.sprite = ToggleImg[1];
                imgTopAdded.sprite = ToggleImg[1];
            }
            else if (GameController.Instance.CurrentUserData.SortData.SortChannels == "Ascending") //A to z
            {
                imgDefault.sprite = ToggleImg[1];
                imgAtoZ.sprite = ToggleImg[0];
                imgZtoA.sprite = ToggleImg[1];
                imgTopAdded.sprite = ToggleImg[1];
            }
            else if (GameController.Instance.CurrentUserData.SortData.SortChannels == "Descending") //z to az
            {
                imgDefault.sprite = ToggleImg[1];
                imgAtoZ.sprite = ToggleImg[1];
                imgZtoA.sprite = ToggleImg[0];
                imgTopAdded.sprite = ToggleImg[1];
            }
            else if (GameController.Instance.CurrentUserData.SortData.SortChannels == "TopAdded") //TopAdded
            {
                imgDefault.sprite = ToggleImg[1];
                imgAtoZ.sprite = ToggleImg[1];
                imgZtoA.sprite = ToggleImg[1];
                imgTopAdded.sprite = ToggleImg[0];
            }
        }
        else if (MovieList)
        {
            if (strPanelHeading == "MOVIES")
            {
                if (GameController.Instance.CurrentUserData.SortData.SortMovies == "Default") //Default
                {
                    imgDefault.sprite = ToggleImg[0];
                    imgAtoZ.sprite = ToggleImg[1];
                    imgZtoA.sprite = ToggleImg[1];
                    imgTopAdded.sprite = ToggleImg[1];
                }
                else if (GameController.Instance.CurrentUserData.SortData.SortMovies == "Ascending") //A to z
                {
                    imgDefault.sprite = ToggleImg[1];
                    imgAtoZ.sprite = ToggleImg[0];
                    imgZtoA.sprite = ToggleImg[1];
                    imgTopAdded.sprite = ToggleImg[1];
                }
                else if (GameController.Instance.CurrentUserData.SortData.SortMovies == "Descending") //z to az
                {
                    imgDefault.sprite = ToggleImg[1];
                    imgAtoZ.sprite = ToggleImg[1];
                    imgZtoA.sprite = ToggleImg[0];
                    imgTopAdded.sprite = ToggleImg[1];
                }
                else if (GameController.Instance.CurrentUserData.SortData.SortMovies == "TopAdded") //TopAdded
                {
                    imgDefault.sprite = ToggleImg[1];
                    imgAtoZ.sprite = ToggleImg[1];
                    imgZtoA.sprite = ToggleImg[1];
                    imgTopAdded.sprite = ToggleImg[0];
                }
            }
            else if (strPanelHeading == "SERIES")
            {
                if (GameController.Instance.CurrentUserData.SortData.SortSeries == "Default") //Default
                {
                    imgDefault.sprite = ToggleImg[0];
                    imgAtoZ.sprite = ToggleImg[1];
                    imgZtoA.sprite = ToggleImg[1];
                    imgTopAdded.sprite = ToggleImg[1];
                }
                else if (GameController.Instance.CurrentUserData.SortData.SortSeries == "Ascending") //A to z
                {
                    imgDefault.sprite = ToggleImg[1];
                    imgAtoZ.sprite = ToggleImg[0];
                    imgZtoA.sprite = ToggleImg[1];
                    imgTopAdded.sprite = ToggleImg[1];
                }
                else if (GameController.Instance.CurrentUserData.SortData.SortSeries == "Descending") //z to az
                {
                    imgDefault.sprite = ToggleImg[1];
                    imgAtoZ.sprite = ToggleImg[1];
                    imgZtoA.sprite = ToggleImg[0];
                    imgTopAdded.sprite = ToggleImg[1];
                }
                else if (GameController.Instance.CurrentUserData.SortData.SortSeries == "TopAdded") //TopAdded
                {
                    imgDefault.sprite = ToggleImg[1];
                    imgAtoZ.sprite = ToggleImg[1];
                    imgZtoA.sprite = ToggleImg[1];
                    imgTopAdded.sprite = ToggleImg[0];
                }
            }
            else if (strPanelHeading == "EPISODE")
            {
                if (GameController.Instance.CurrentUserData.SortData.SortEpisode == "Default") //Default
                {
                    imgDefault.sprite = ToggleImg[0];
                    imgAtoZ.sprite = ToggleImg[1];
                    imgZtoA.sprite = ToggleImg[1];
                    imgTopAdded.sprite = ToggleImg[1];
                }
                else if (GameController.Instance.CurrentUserData.SortData.SortEpisode == "Ascending") //A to z
                {
                    imgDefault.sprite = ToggleImg[1];
                    imgAtoZ.sprite = ToggleImg[0];
                    imgZtoA.sprite = ToggleImg[1];
                    imgTopAdded.sprite = ToggleImg[1];
                }
                else if (GameController.Instance.CurrentUserData.SortData.SortEpisode == "Descending") //z to az
                {
                    imgDefault.sprite = ToggleImg[1];
                    imgAtoZ.sprite = ToggleImg[1];
                    imgZtoA.sprite = ToggleImg[0];
                    imgTopAdded.sprite = ToggleImg[1];
                }
                else if (GameController.Instance.CurrentUserData.SortData.SortEpisode == "TopAdded") //TopAdded
                {
                    imgDefault.sprite = ToggleImg[1];
                    imgAtoZ.sprite = ToggleImg[1];
                    imgZtoA.sprite = ToggleImg[1];
                    imgTopAdded.sprite = ToggleImg[0];
                }
            }
        }
    }

    /// <summary>
    /// Applies a sort chosen in the sorting panel. It stores the value on the current user, writes
    /// it into the saved profile dictionary and rebuilds the visible list. The same Find-based
    /// screen detection as SortDefault decides which of the five sort settings changes; when none
    /// of the three lists is active, nothing happens.
    /// </summary>
    public void SortCategoryChannelsMoviesSeries(string strSortingType)
    {
        GameObject CategoryList = GameObject.Find("CategoryList");
        GameObject ChannelList = GameObject.Find("ChannelList");
        GameObject MovieList = GameObject.Find("MovieList");


        if (CategoryList)
        {
            GameController.Instance.CurrentUserData.SortData.SortChannelCategory = strSortingType;
            Dictionary<string, USERDATA> userDataList = DataHandler.GetUsersdata();
            // Profiles are keyed by the username joined to the server URL with no separator; user
            // "tv" on server "srv" gives "tvsrv". The entry must already exist, because the
            // dictionary indexer throws KeyNotFoundException on a missing key.
            userDataList[GameController.Instance.CurrentUserData.user_info.username + GameController.Instance.CurrentUserData.server_info.url].SortData.SortChannelCategory = strSortingType;
            DataHandler.SaveUsersdata(userDataList);
            // The grid is rebuilt with the Live_Stream type.
            OpenCatergotyListPanel("Live_Stream");
        }
        else if (ChannelList)
        {
            GameController.Instance.CurrentUserData.SortData.SortChannels = strSortingType;
            Dictionary<string, USERDATA> userDataList = DataHandler.GetUsersdata();
            userDataList[GameController.Instance.CurrentUserData.user_info.username + GameController.Instance.CurrentUserData.server_info.url].SortData.SortChannels = strSortingType;
            DataHandler.SaveUsersdata(userDataList);
            // Rebuilds from GameController.Instance.CurrentCategories, the category the channel
            // list is showing.
            OpenChannelListPanel(GameController.Instance.CurrentCategories);
        }
        else if (MovieList)
        {
            if (strPanelHeading == "MOVIES")
            {
                GameController.Instance.CurrentUserData.SortData.SortMovies = strSortingType;
                Dictionary<string, USERDATA> userDataList = DataHandler.GetUsersdata();
                userDataList[GameController.Instance.CurrentUserData.user_info.username + GameController.Instance.CurrentUserData.server_info.url].SortData.SortMovies = strSortingType;
                DataHandler.SaveUsersdata(userDataList);
                Call_CreateMovieListbyCategory();
            }
            else if (strPanelHeading == "SERIES")
            {
                GameController.Instance.CurrentUserData.SortData.SortSeries = strSortingType;
                Dictionary<string, USERDATA> userDataList = DataHandler.GetUsersdata();
                userDataList[GameController.Instance.CurrentUserData.user_info.username + GameController.Instance.CurrentUserData.server_info.url].SortData.SortSeries = strSortingType;
                DataHandler.SaveUsersdata(userDataList);
                Call_CreateSeriesStreambyCategory();
            }
            else if (strPanelHeading == "EPISODE")
            {
                GameController.Instance.CurrentUserData.SortData.SortEpisode = strSortingType;
                Dictionary<string, USERDATA> userDataList = DataHandler.GetUsersdata();
                userDataList[GameController.Instance.CurrentUserData.user_info.username + GameController.Instance.CurrentUserData.server_info.url].SortData.SortEpisode = strSortingType;
                DataHandler.SaveUsersdata(userDataList);
                // Passing true switches the panels and sets blnEpisode again, as when episodes
                // were first opened.
                CallCreateEpisodeListPanel(true);
            }
        }
    }

    /// <summary>
    /// Hides the TopAdded option on the category grid, where category sorting has no TopAdded case,
    /// and shows it on every other screen.
    /// </summary>
    public void ShowHideTopAdded()
    {
        GameObject CategoryList = GameObject.Find("CategoryList");
        if (CategoryList)
        {
            SortTopAdded.SetActive(false);
        }
        else
        {
            SortTopAdded.SetActive(true);
        }
    }

    /// <summary>
    /// Starts the refresh work chosen by the auto-update checks. Without a channel refresh,
    /// IsUpdationCompleted is set true at once so a pending EPG wait does not block. With a channel
    /// refresh, UpdateEpg waits for that flag, which nothing in this class sets on that path.
    /// </summary>
    public void CheckUpdation(bool blnUpdateChanel, bool blnUpdateEpg)
    {
        if (blnUpdateChanel)
        {
            StartCoroutine(UpdateLive());
        }
        else
        {
            GameController.Instance.IsUpdationCompleted = true;
        }
        if (blnUpdateEpg)
        {
            StartCoroutine(UpdateEpg());
        }
    }

    /// <summary>
    /// Wraps the synchronous UpdateMovieLiveSeries call in a coroutine; the zero-second wait only
    /// delays the coroutine's end to a later frame.
    /// </summary>
    public IEnumerator UpdateLive()
    {
        GameController.Instance.UpdateMovieLiveSeries();
        yield return new WaitForSeconds(0);
    }

    /// <summary>
    /// Polls once per frame until the channel update reports completion, then starts the API
    /// handler's Epg coroutine, so the EPG step always follows the channel step.
    /// </summary>
    public IEnumerator UpdateEpg()
    {
        while (!GameController.Instance.IsUpdationCompleted)
        {
            yield return null;
        }
        StartCoroutine(GameController.Instance.APIhandlerInstance.Epg());
    }

    /// <summary>
    /// Entry point for the category grid. Three auto-update cases are checked first, and each one
    /// needs the stored ChannelAutoUpdate time to be at least a whole day old. If one applies, the
    /// refresh starts and the method returns without building the grid. Otherwise the loader is
    /// shown and the grid is built by a coroutine.
    /// </summary>
    public void OpenCatergotyListPanel(string streamType) // ON CATEGORY PANEL ACTIVE
    {
        // Both prefs at 0, which is also their value when never set: refresh channels, and also
        // the EPG when the EPG file already exists.
        if (PlayerPrefs.GetInt("PlayerAutoUpdateEpg") == 0 && PlayerPrefs.GetInt("PlayerChannelAutoUpdate") == 0)
        {
            // TimeSpan.Days counts whole days, so 30 hours gives 1 and triggers the update, while
            // 23 hours gives 0. A missing key defaults to the current time and gives 0 days.
            if ((System.DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("ChannelAutoUpdate", DateTime.Now.ToString()))).Days >= 1)
            {
                if (File.Exists(Application.persistentDataPath + "/" + "EPGDATA.bin"))
                {
                    CheckUpdation(true, true);
                }
                else
                {
                    CheckUpdation(true, false);
                }
                return;
            }
        }
        // EPG pref 1 and channel pref 0: refresh channels only.
        if (PlayerPrefs.GetInt("PlayerAutoUpdateEpg") == 1 && PlayerPrefs.GetInt("PlayerChannelAutoUpdate") == 0)
        {
            if ((System.DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("ChannelAutoUpdate", DateTime.Now.ToString()))).Days >= 1)
            {
                CheckUpdation(true, false);
                return;
            }
        }
        // EPG pref 0, channel pref 1 and an EPG file present: refresh the EPG only. Any other
        // combination, or a stored time under a day old, falls through to building the grid.
        if (File.Exists(Application.persistentDataPath + "/" + "EPGDATA.bin") && PlayerPrefs.GetInt("PlayerAutoUpdateEpg") == 0 && PlayerPrefs.GetInt("PlayerChannelAutoUpdate") == 1)
        {
            if ((System.DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("ChannelAutoUpdate", DateTime.Now.ToString()))).Days >= 1)
            {
                CheckUpdation(false, true);
                return;
            }
        }
        Loader.Instance.LoaderActivation();
        StartCoroutine(CreateCatergotyList(streamType));
    }
    /// <summary>
    /// Clears the grid, switches from the dashboard to the category panel and instantiates
    /// Categorys tiles, one frame per tile. streamType must be Live_Stream, Movie_Stream or
    /// Series_Stream; any other value leaves the grid empty and only hides the loader.
    /// </summary>
    private IEnumerator CreateCatergotyList(string streamType) // CREATE CATERGORY
    {
        for (int i = 0; i < ChannelList_Parent.childCount; i++)     //DESTROY LIST
        {
            Destroy(ChannelList_Parent.GetChild(i).gameObject);
        }
        DashBoardPanel.SetActive(false);
        CatergoryListPanel.SetActive(true);
        if (streamType == "Live_Stream")
        {
            if (GameController.Instance.CurrentUserData.SortData.SortChannelCategory == "Default")
            {
                // Default restores the list held in Default_categories_LiveStream. The other cases
                // replace the live list with a new sorted one; OrderBy is stable, so categories
                // with equal names keep their current relative order.
                GameController.Instance.CurrentUserChannels.categories_LiveStream = GameController.Instance.Default_categories_LiveStream;
            }
            else if (GameController.Instance.CurrentUserData.SortData.SortChannelCategory == "Ascending")
            {
                GameController.Instance.CurrentUserChannels.categories_LiveStream =
                    GameController.Instance.CurrentUserChannels.categories_LiveStream.OrderBy(o => o.category_name).ToList();
            }
            else if (GameController.Instance.CurrentUserData.SortData.SortChannelCategory == "Descending")
            {
                GameController.Instance.CurrentUserChannels.categories_LiveStream =
                    GameController.Instance.CurrentUserChannels.categories_LiveStream.OrderByDescending(o => o.category_name).ToList();
            }

            GetComponent<UIController>().SetChannelListHeading(GameController.Instance.LiveTvHeading);
            // The empty message depends on the total live channel count, not on how many category
            // tiles are shown.
            if (GameController.Instance.CurrentUserChannels.available_channels_LiveStream.Count == 0)
            {
                channel_Text.SetActive(true);
            }
            else
            {
                channel_Text.SetActive(false);
            }
            for (int i = 0; i < GameController.Instance.CurrentUserChannels.categories_LiveStream.Count; i++) // CREATE LIST
            {
                // Categories with no channels get no tile.
                if (GameController.Instance.CurrentUserChannels.categories_LiveStream[i].availableChannel.Count > 0)
                {
                    GameObject temp = Instantiate(ChannelTemplate, ChannelList_Parent);
                    temp.transform.localScale = Vector3.one;

                    temp.GetComponent<Categorys>().Init(GameController.Instance.CurrentUserChannels.categories_LiveStream[i].category_name,
                    GameController.Instance.CurrentUserChannels.categories_LiveStream[i].availableChannel.Count.ToString(),
                    GameController.Instance.CurrentUserChannels.categories_LiveStream[i],
                    "Live");
                    yield return true;
                }
            }
        }
        else if (streamType == "Movie_Stream")
        {

            x = 0;
            GetComponent<UIController>().SetChannelListHeading("MOVIES");
            // Two extra iterations add the ALL and FAVOURITES tiles at i 0 and 1, and categories
            // follow with x equal to i minus 2. With three movie categories, i runs from 0 to 4
            // and x from 0 to 2.
            for (int i = 0; i < GameController.Instance.CurrentUserChannels.categories_Movie.Count + 2; i++) // CREATE LIST
            {
                if (i == 0)
                {
                    GameObject temp = Instantiate(ChannelTemplate, ChannelList_Parent);
                    temp.transform.localScale = Vector3.one;

                    temp.GetComponent<Categorys>().Init("ALL",
                    GameController.Instance.CurrentUserChannels.available_channele_Movie.Count.ToString(),
                    null,
                    "Movie");
                    yield return true;
                }
                else if (i == 1)
                {
                    GameObject temp = Instantiate(ChannelTemplate, ChannelList_Parent);
                    temp.transform.localScale = Vector3.one;

                    // Passes the count "0" and a null category for this tile.
                    temp.GetComponent<Categorys>().Init("FAVOURITES",
                    "0",
                    null,
                    "Movie");
                    yield return true;
                }
                else
                {
                    // x still advances for an empty category, which gets no tile, so it stays in
                    // step with i.
                    if (GameController.Instance.CurrentUserChannels.categories_Movie[x].availableChannel.Count > 0)
                    {
                        GameObject temp = Instantiate(ChannelTemplate, ChannelList_Parent);
                        temp.transform.localScale = Vector3.one;
                        temp.GetComponent<Categorys>().Init(GameController.Instance.CurrentUserChannels.categories_Movie[x].category_name,
                                GameController.Instance.CurrentUserChannels.categories_Movie[x].availableChannel.Count.ToString(),
                                GameController.Instance.CurrentUserChannels.categories_Movie[x],
                                "Movie");
                    }


                    x++;
                    yield return true;
                }

            }
        }
        else if (streamType == "Series_Stream")
        {
            x = 0;
            GetComponent<UIController>().SetChannelListHeading("SERIES");
            // Same layout as movies, but every series category gets a tile, even an empty one, and
            // the type argument is null.
            for (int i = 0; i < GameController.Instance.CurrentUserChannels.categories_SeriesStream.Count + 2; i++) // CREATE LIST
            {
                if (i == 0)
                {
                    GameObject temp = Instantiate(ChannelTemplate, ChannelList_Parent);
                    temp.transform.localScale = Vector3.one;

                    temp.GetComponent<Categorys>().Init("ALL",
                    GameController.Instance.CurrentUserChannels.available_channels_SeriesStream.Count.ToString(),
                    null,
                    null);
                    yield return true;

                }
                else if (i == 1)
                {
                    GameObject temp = Instantiate(ChannelTemplate, ChannelList_Parent);
                    temp.transform.localScale = Vector3.one;

                    temp.GetComponent<Categorys>().Init("FAVOURITES",
                    "0",
                    null,
                    null);
                    yield return true;

                }
                else
                {
                    GameObject temp = Instantiate(ChannelTemplate, ChannelList_Parent);
                    temp.transform.localScale = Vector3.one;

                    temp.GetComponent<Categorys>().Init(GameController.Instance.CurrentUserChannels.categories_SeriesStream[x].category_name,
                    GameController.Instance.CurrentUserChannels.categories_SeriesStream[x].availableChannel.Count.ToString(),
                    GameController.Instance.CurrentUserChannels.categories_SeriesStream[x],
                    null);
                    x++;
                    yield return true;
                }
            }
        }
        // Runs only after the last tile; if the coroutine is stopped earlier, this line is never
        // reached.
        Loader.Instance.Loaderdeactivation();
    }

    /// <summary>
    /// Shows the loader and builds the channel list for catergory; a null argument lists every live
    /// channel.
    /// </summary>
    public void OpenChannelListPanel(Categories catergory)  //On Channel Panel Open 
    {
        Loader.Instance.LoaderActivation();
        StartCoroutine(CreateChannelList(catergory));
    }
    /// <summary>
    /// Clears the channel grid, swaps panels, sets the heading, applies the stored channel sort and
    /// instantiates one CateegoryTemplate row per channel.
    /// </summary>
    private IEnumerator CreateChannelList(Categories catergory) // CREATE CHANELS LIST
    {
        for (int i = 0; i < ChannelListing_Parent.childCount; i++)     //DESTROY LIST
        {
            Destroy(ChannelListing_Parent.GetChild(i).gameObject);
        }
        CatergoryListPanel.SetActive(false);
        ChannelListPanel.SetActive(true);
        if (catergory == null)
        {
            GetComponent<UIController>().SetLiveChannelHeading("ALL");
        }
        else
        {
            // The heading uses rich text: a size tag shrinks the live TV prefix ahead of the
            // category name, which is read from CurrentCategories rather than from the argument.
            GetComponent<UIController>().SetLiveChannelHeading("<size=50>" + GameController.Instance.LiveTvHeading + " |</size> " + GameController.Instance.CurrentCategories.category_name);
        }



        // The sorts read GameController.Instance.CurrentCategories and write to catergory, so the
        // result is that category's own list only when both refer to the same object. Default
        // restores Default_availableChannel, and TopAdded orders by added, descending.
        if (catergory != null && GameController.Instance.CurrentUserData.SortData.SortChannels == "Default")
        {
            catergory.availableChannel = GameController.Instance.Default_availableChannel;
        }
        else if (catergory != null && GameController.Instance.CurrentUserData.SortData.SortChannels == "Ascending")
        {
            catergory.availableChannel =
                GameController.Instance.CurrentCategories.availableChannel.OrderBy(o => o.name).ToList();
        }
        else if (catergory != null && GameController.Instance.CurrentUserData.SortData.SortChannels == "Descending")
        {
            catergory.availableChannel =
                GameController.Instance.CurrentCategories.availableChannel.OrderByDescending(o => o.name).ToList();
        }
        else if (catergory != null && GameController.Instance.CurrentUserData.SortData.SortChannels == "TopAdded")
        {
            catergory.availableChannel =
                GameController.Instance.CurrentCategories.availableChannel.OrderByDescending(o => o.added).ToList();
        }



        if (catergory != null)
        {
            if (GetComponent<UIController>().SearchText() != "")
            {
                // Case-insensitive substring match on the channel name; the search text is read
                // again for each channel tested.
                var result = catergory.availableChannel.Where(x => x.name.ToLower().Contains(GetComponent<UIController>().SearchText().ToLower()));
                AvailableChannelLive = result.ToList();
                if (AvailableChannelLive.Count == 0)
                {
                    channelList_Text.SetActive(true);
                }
                else
                {
                    channelList_Text.SetActive(false);
                }
                for (int i = 0; i < AvailableChannelLive.Count; i++)
                {
                    GameObject temp = Instantiate(ChannelLISTTemplate, ChannelListing_Parent);
                    temp.transform.localScale = Vector3.one;

                    temp.GetComponent<CateegoryTemplate>().Init(AvailableChannelLive[i]);
                    // Yields when i is 0, 100, 200 and so on, so 250 channels take three yields,
                    // after the 1st, 101st and 201st rows.
                    if (i % 100 == 0)
                    {
                        yield return true;
                    }

                }
            }
            else
            {
                if (catergory.availableChannel.Count == 0)
                {
                    channelList_Text.SetActive(true);
                }
                else
                {
                    channelList_Text.SetActive(false);
                }
                for (int i = 0; i < catergory.availableChannel.Count; i++)
                {

                    GameObject temp = Instantiate(ChannelLISTTemplate, ChannelListing_Parent);
                    temp.transform.localScale = Vector3.one;

                    temp.GetComponent<CateegoryTemplate>().Init(catergory.availableChannel[i]);
                    if (i % 100 == 0)
                    {
                        yield return true;
                    }
                }
            }
        }
        else
        {
            // ALL view: every live channel with no sort or search applied, yielding every 50 rows
            // instead of every 100.
            if (GameController.Instance.CurrentUserChannels.available_channels_LiveStream.Count == 0)
            {
                channelList_Text.SetActive(true);
            }
            else
            {
                channelList_Text.SetActive(false);
            }
            for (int i = 0; i < GameController.Instance.CurrentUserChannels.available_channels_LiveStream.Count; i++)
            {

                GameObject temp = Instantiate(ChannelLISTTemplate, ChannelListing_Parent);
                temp.transform.localScale = Vector3.one;

                temp.GetComponent<CateegoryTemplate>().Init(GameController.Instance.CurrentUserChannels.available_channels_LiveStream[i]);
                if (i % 50 == 0)
                {
                    yield return true;
                }

            }
        }
        Loader.Instance.Loaderdeactivation();

    }



    /// <summary>
    /// Fills a scroll view with one category's items. With a search text set, it uses the cached
    /// match list of that kind; otherwise it uses the category's full list of that kind.
    /// OnItemCountChangeRequested then sets how many items the view shows. Any type other than
    /// MOVIE or SERIES is treated as episodes.
    /// </summary>
    public void OpenMovieListPanel(Categories catergory, IPTVScroolView_MovieCategory iptv, TypeOfChannels typeOfChannels)
    {
        DashBoardPanel.SetActive(false);
        if (typeOfChannels == TypeOfChannels.MOVIE)
        {
            if (GetComponent<UIController>().SearchTextMovie() != "")
            {
                iptv.Init(AvailableChannelMovie.ToArray());
                iptv.OnItemCountChangeRequested(AvailableChannelMovie.Count);
            }
            else
            {
                iptv.Init(catergory.availableChannel.ToArray());
                    iptv.OnItemCountChangeRequested(catergory.availableChannel.Count);
            }
        }
        else if (typeOfChannels == TypeOfChannels.SERIES)
        {
            if (GetComponent<UIController>().SearchTextMovie() != "")
            {
                iptv.Init(AvailableChannelSeries.ToArray());
                iptv.OnItemCountChangeRequested(AvailableChannelSeries.Count);
            }
            else
            {
                iptv.Init(catergory.availableChannel_Stream.ToArray());
                iptv.OnItemCountChangeRequested(catergory.availableChannel_Stream.Count);
            }

        }
        else
        {
            if (GetComponent<UIController>().SearchTextMovie() != "")
            {
                iptv.Init(AvailableChannelEpisode.ToArray());
                iptv.OnItemCountChangeRequested(AvailableChannelEpisode.Count);
            }
            else
            {
                iptv.Init(catergory.availableEpisode.ToArray());
                iptv.OnItemCountChangeRequested(catergory.availableEpisode.Count);
            }

        }

    }



    /// <summary>
    /// Opens the movie list. After the same auto-update checks as OpenCatergotyListPanel, it sets
    /// the heading, clears old rows, shows the panel and starts the builder. Loaderdeactivation is
    /// called with 4f while the builder is still running.
    /// </summary>
    public void Call_CreateMovieListbyCategory()
    {
        if (PlayerPrefs.GetInt("PlayerAutoUpdateEpg") == 0 && PlayerPrefs.GetInt("PlayerChannelAutoUpdate") == 0)
        {
            if ((System.DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("ChannelAutoUpdate", DateTime.Now.ToString()))).Days >= 1)
            {
                if (File.Exists(Application.persistentDataPath + "/" + "EPGDATA.bin"))
                {
                    CheckUpdation(true, true);
                }
                else
                {
                    CheckUpdation(true, false);
                }
                return;
            }
        }
        if (PlayerPrefs.GetInt("PlayerAutoUpdateEpg") == 1 && PlayerPrefs.GetInt("PlayerChannelAutoUpdate") == 0)
        {
            if ((System.DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("ChannelAutoUpdate", DateTime.Now.ToString()))).Days >= 1)
            {
                CheckUpdation(true, false);
                return;
            }
        }
        if (File.Exists(Application.persistentDataPath + "/" + "EPGDATA.bin") && PlayerPrefs.GetInt("PlayerAutoUpdateEpg") == 0 && PlayerPrefs.GetInt("PlayerChannelAutoUpdate") == 1)
        {
            if ((System.DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("ChannelAutoUpdate", DateTime.Now.ToString()))).Days >= 1)
            {
                CheckUpdation(false, true);
                return;
            }
        }
        // Set before the panel shows, because SortDefault and SortCategoryChannelsMoviesSeries
        // route on it.
        strPanelHeading = "MOVIES";
        DashBoardPanel.SetActive(false);
        GetComponent<UIController>().SetMovieChannelheading(GameController.Instance.MoviesHeading);
        for (int i = 0; i < MovieList_Parent_category.childCount; i++)     //DESTROY OLD LIST
        {
            Destroy(MovieList_Parent_category.GetChild(i).gameObject);
        }

        MovieListPanel.SetActive(true);
        StartCoroutine(CreateMovieListbyCategory());
        Loader.Instance.Loaderdeactivation(4f);
    }

    /// <summary>
    /// Waits half a second, sorts every movie category in place by the stored sort, then
    /// instantiates one movieCategory row per category that has content, one frame per category.
    /// </summary>
    public IEnumerator CreateMovieListbyCategory() //CREATE MOVIES LIST
    {
        bool blnNotFound = false;
        yield return new WaitForSeconds(0.5f);

        // Default orders by stream_id ascending and TopAdded by added descending; each branch
        // replaces every category's list with a new sorted list.
        if (GameController.Instance.CurrentUserData.SortData.SortMovies == "Default") //Default
        {
            for (int i = 0; i < GameController.Instance.CurrentUserChannels.categories_Movie.Count; i++)
            {
                GameController.Instance.CurrentUserChannels.categories_Movie[i].availableChannel =
                GameController.Instance.CurrentUserChannels.categories_Movie[i].availableChannel.OrderBy(o => o.stream_id).ToList();
            }
        }
        else if (GameController.Instance.CurrentUserData.SortData.SortMovies == "Ascending") //A to z
        {
            for (int i = 0; i < GameController.Instance.CurrentUserChannels.categories_Movie.Count; i++)
            {
                GameController.Instance.CurrentUserChannels.categories_Movie[i].availableChannel =
                GameController.Instance.CurrentUserChannels.categories_Movie[i].availableChannel.OrderBy(o => o.name).ToList();
            }
        }
        else if (GameController.Instance.CurrentUserData.SortData.SortMovies == "Descending") //z to az
        {
            for (int i = 0; i < GameController.Instance.CurrentUserChannels.categories_Movie.Count; i++)
            {
                GameController.Instance.CurrentUserChannels.categories_Movie[i].availableChannel =
                GameController.Instance.CurrentUserChannels.categories_Movie[i].availableChannel.OrderByDescending(o => o.name).ToList();
            }
        }
        else if (GameController.Instance.CurrentUserData.SortData.SortMovies == "TopAdded") //TopAdded
        {
            for (int i = 0; i < GameController.Instance.CurrentUserChannels.categories_Movie.Count; i++)
            {
                GameController.Instance.CurrentUserChannels.categories_Movie[i].availableChannel =
                GameController.Instance.CurrentUserChannels.categories_Movie[i].availableChannel.OrderByDescending(o => o.added).ToList();
            }
        }

        for (int i = 0; i < GameController.Instance.CurrentUserChannels.categories_Movie.Count; i++)
        {
            if (GetComponent<UIController>().SearchTextMovie() != "")
            {

                // The matches overwrite AvailableChannelMovie for each category, so while row i is
                // being initialised the field holds category i's matches; a category with no
                // matches gets no row.
                var result = GameController.Instance.CurrentUserChannels.categories_Movie[i].availableChannel.Where(x => x.name.ToLower().Contains(GetComponent<UIController>().SearchTextMovie().ToLower()));
                AvailableChannelMovie = result.ToList();
                if (AvailableChannelMovie.Count > 0)
                {
                    // blnNotFound turns true once any row exists, which hides the empty message;
                    // for movies it is checked after every category.
                    blnNotFound = true;
                    GameObject temp = Instantiate(MovieListTemplate_category, MovieList_Parent_category);
                    temp.GetComponent<movieCategory>().Init_Movie(GameController.Instance.CurrentUserChannels.categories_Movie[i]);
                }
            }
            else
            {
                if (GameController.Instance.CurrentUserChannels.categories_Movie[i].availableChannel.Count > 0)
                {
                    blnNotFound = true;
                    GameObject temp = Instantiate(MovieListTemplate_category, MovieList_Parent_category);
                    temp.GetComponent<movieCategory>().Init_Movie(GameController.Instance.CurrentUserChannels.categories_Movie[i]);
                }
            }
           
            if (blnNotFound)
            {
                MovieListCategory_Text.SetActive(false);
            }
            else
            {
                MovieListCategory_Text.SetActive(true);
            }
            yield return new WaitForSeconds(0);
        }

    }


    /// <summary>
    /// Series version of Call_CreateMovieListbyCategory, with the same update checks; the heading
    /// comes from SeriesHeading.
    /// </summary>
    public void Call_CreateSeriesStreambyCategory()
    {
        if (PlayerPrefs.GetInt("PlayerAutoUpdateEpg") == 0 && PlayerPrefs.GetInt("PlayerChannelAutoUpdate") == 0)
        {
            if ((System.DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("ChannelAutoUpdate", DateTime.Now.ToString()))).Days >= 1)
            {
                if (File.Exists(Application.persistentDataPath + "/" + "EPGDATA.bin"))
                {
                    CheckUpdation(true, true);
                }
                else
                {
                    CheckUpdation(true, false);
                }
                return;
            }
        }
        if (PlayerPrefs.GetInt("PlayerAutoUpdateEpg") == 1 && PlayerPrefs.GetInt("PlayerChannelAutoUpdate") == 0)
        {
            if ((System.DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("ChannelAutoUpdate", DateTime.Now.ToString()))).Days >= 1)
            {
                CheckUpdation(true, false);
                return;
            }
        }
        if (File.Exists(Application.persistentDataPath + "/" + "EPGDATA.bin") && PlayerPrefs.GetInt("PlayerAutoUpdateEpg") == 0 && PlayerPrefs.GetInt("PlayerChannelAutoUpdate") == 1)
        {
            if ((System.DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("ChannelAutoUpdate", DateTime.Now.ToString()))).Days >= 1)
            {
                CheckUpdation(false, true);
                return;
            }
        }
        strPanelHeading = "SERIES";
        GetComponent<UIController>().SetMovieChannelheading(GameController.Instance.SeriesHeading);
        for (int i = 0; i < MovieList_Parent_category.childCount; i++)     //DESTROY OLD LIST
        {
            Destroy(MovieList_Parent_category.GetChild(i).gameObject);
        }
        DashBoardPanel.SetActive(false);
        MovieListPanel.SetActive(true);
        StartCoroutine(CreateSeriesStreambyCategory());
        Loader.Instance.Loaderdeactivation(4f);
    }
    /// <summary>
    /// Same flow as the movie builder, over categories_SeriesStream and availableChannel_Stream.
    /// Default sorts by series_id ascending and TopAdded by series_id descending. The empty message
    /// is set once, after the loop.
    /// </summary>
    public IEnumerator CreateSeriesStreambyCategory() //CREATE SERIES  STREAM LIST
    {
        bool blnNotFound = false;
        yield return new WaitForSeconds(0.5f);

        if (GameController.Instance.CurrentUserData.SortData.SortSeries == "Default") //Default
        {
            for (int i = 0; i < GameController.Instance.CurrentUserChannels.categories_SeriesStream.Count; i++)
            {
                GameController.Instance.CurrentUserChannels.categories_SeriesStream[i].availableChannel_Stream =
                GameController.Instance.CurrentUserChannels.categories_SeriesStream[i].availableChannel_Stream.OrderBy(o => o.series_id).ToList();
            }
        }
        else if (GameController.Instance.CurrentUserData.SortData.SortSeries == "Ascending") //A to z
        {
            for (int i = 0; i < GameController.Instance.CurrentUserChannels.categories_SeriesStream.Count; i++)
            {
                GameController.Instance.CurrentUserChannels.categories_SeriesStream[i].availableChannel_Stream =
                GameController.Instance.CurrentUserChannels.categories_SeriesStream[i].availableChannel_Stream.OrderBy(o => o.name).ToList();
            }
        }
        else if (GameController.Instance.CurrentUserData.SortData.SortSeries == "Descending") //z to az
        {
            for (int i = 0; i < GameController.Instance.CurrentUserChannels.categories_SeriesStream.Count; i++)
            {
                GameController.Instance.CurrentUserChannels.categories_SeriesStream[i].availableChannel_Stream =
                GameController.Instance.CurrentUserChannels.categories_SeriesStream[i].availableChannel_Stream.OrderByDescending(o => o.name).ToList();
            }

        }
        else if (GameController.Instance.CurrentUserData.SortData.SortSeries == "TopAdded") //TopAdded
        {
            for (int i = 0; i < GameController.Instance.CurrentUserChannels.categories_SeriesStream.Count; i++)
            {
                GameController.Instance.CurrentUserChannels.categories_SeriesStream[i].availableChannel_Stream =
                GameController.Instance.CurrentUserChannels.categories_SeriesStream[i].availableChannel_Stream.OrderByDescending(o => o.series_id).ToList();
            }
        }


        for (int i = 0; i < GameController.Instance.CurrentUserChannels.categories_SeriesStream.Count; i++)
        {
            if (GetComponent<UIController>().SearchTextMovie() != "")
            {
                var result = GameController.Instance.CurrentUserChannels.categories_SeriesStream[i].availableChannel_Stream.Where(x => x.name.ToLower().Contains(GetComponent<UIController>().SearchTextMovie().ToLower()));
                AvailableChannelSeries = result.ToList();
                // The search branch has no per-category yield, so all matching rows are created in
                // the same frame.
                if (AvailableChannelSeries.Count > 0)
                {
                    blnNotFound = true;
                    GameObject temp = Instantiate(MovieListTemplate_category, MovieList_Parent_category);
                    temp.GetComponent<movieCategory>().Init_Series(GameController.Instance.CurrentUserChannels.categories_SeriesStream[i]);
                }

            }
            else
            {
                if (GameController.Instance.CurrentUserChannels.categories_SeriesStream[i].availableChannel_Stream.Count > 0)
                {
                    blnNotFound = true;
                    GameObject temp = Instantiate(MovieListTemplate_category, MovieList_Parent_category);
                    temp.GetComponent<movieCategory>().Init_Series(GameController.Instance.CurrentUserChannels.categories_SeriesStream[i]);
                }
                yield return new WaitForSeconds(0);
            }
           
        }

        if (blnNotFound)
        {
            MovieListCategory_Text.SetActive(false);
        }
        else
        {
            MovieListCategory_Text.SetActive(true);
        }
    }

    /// <summary>
    /// Opens the episode list for GameController.Instance.currentAvailableChannel_Stream, whose
    /// name becomes the heading. With isEpisode true it also sets blnEpisode, shows the loader and
    /// switches to the list panel; with false it only clears and rebuilds the rows.
    /// </summary>
    public void CallCreateEpisodeListPanel(bool isEpisode)
    {
        strPanelHeading = "EPISODE";
        if (isEpisode)
        {
            blnEpisode = true;
        }
        GetComponent<UIController>().SetMovieChannelheading(GameController.Instance.currentAvailableChannel_Stream.name);
        for (int i = 0; i < MovieList_Parent_category.childCount; i++)     //DESTROY OLD LIST
        {
            Destroy(MovieList_Parent_category.GetChild(i).gameObject);
        }

        if (isEpisode)
        {
            Loader.Instance.LoaderActivation();
            DashBoardPanel.SetActive(false);
            MovieInfoPanel.SetActive(false);
            SeriesInfoPanel.SetActive(false);
            MovieListPanel.SetActive(true);
        }
        StartCoroutine(CreateEpisodeList());



    }

    /// <summary>
    /// Episode builder over categories_Seasons: one row per season that has episodes. Default sorts
    /// by id and TopAdded by id descending, the alphabetical cases sort by title, and search
    /// matches on title. After the loop the empty message is set and Loaderdeactivation is called
    /// with 2f.
    /// </summary>
    private IEnumerator CreateEpisodeList() //CREATE EPISODE LIST
    {
        bool blnNotFound = false;
        yield return new WaitForSeconds(0.5f);

        if (GameController.Instance.CurrentUserData.SortData.SortEpisode == "Default") //Default
        {
            for (int i = 0; i < GameController.Instance.CurrentUserChannels.categories_Seasons.Count; i++)
            {
                GameController.Instance.CurrentUserChannels.categories_Seasons[i].availableEpisode =
                GameController.Instance.CurrentUserChannels.categories_Seasons[i].availableEpisode.OrderBy(o => o.id).ToList();
            }
        }
        else if (GameController.Instance.CurrentUserData.SortData.SortEpisode == "Ascending") //A to z
        {
            for (int i = 0; i < GameController.Instance.CurrentUserChannels.categories_Seasons.Count; i++)
            {
                GameController.Instance.CurrentUserChannels.categories_Seasons[i].availableEpisode =
                GameController.Instance.CurrentUserChannels.categories_Seasons[i].availableEpisode.OrderBy(o => o.title).ToList();
            }
        }
        else if (GameController.Instance.CurrentUserData.SortData.SortEpisode == "Descending") //z to az
        {
            for (int i = 0; i < GameController.Instance.CurrentUserChannels.categories_Seasons.Count; i++)
            {
                GameController.Instance.CurrentUserChannels.categories_Seasons[i].availableEpisode =
                GameController.Instance.CurrentUserChannels.categories_Seasons[i].availableEpisode.OrderByDescending(o => o.title).ToList();
            }
        }
        else if (GameController.Instance.CurrentUserData.SortData.SortEpisode == "TopAdded") //TopAdded
        {
            for (int i = 0; i < GameController.Instance.CurrentUserChannels.categories_Seasons.Count; i++)
            {
                GameController.Instance.CurrentUserChannels.categories_Seasons[i].availableEpisode =
                GameController.Instance.CurrentUserChannels.categories_Seasons[i].availableEpisode.OrderByDescending(o => o.id).ToList();
            }
        }

        for (int i = 0; i < GameController.Instance.CurrentUserChannels.categories_Seasons.Count; i++)
        {
            if (GetComponent<UIController>().SearchTextMovie() != "")
            {
                var result = GameController.Instance.CurrentUserChannels.categories_Seasons[i].availableEpisode.Where(x => x.title.ToLower().Contains(GetComponent<UIController>().SearchTextMovie().ToLower()));
                AvailableChannelEpisode = result.ToList();
                if (AvailableChannelEpisode.Count > 0)
                {
                    blnNotFound = true;
                    GameObject temp = Instantiate(MovieListTemplate_category, MovieList_Parent_category);
                    temp.GetComponent<movieCategory>().Init_Episode(GameController.Instance.CurrentUserChannels.categories_Seasons[i]);
                }
            }
            else
            {
                if (GameController.Instance.CurrentUserChannels.categories_Seasons[i].availableEpisode.Count > 0)
                {
                    blnNotFound = true;
                    GameObject temp = Instantiate(MovieListTemplate_category, MovieList_Parent_category);
                    temp.GetComponent<movieCategory>().Init_Episode(GameController.Instance.CurrentUserChannels.categories_Seasons[i]);
                }
            }
            
            yield return new WaitForSeconds(0);
        }
        if (blnNotFound)
        {
            MovieListCategory_Text.SetActive(false);
        }
        else
        {
            MovieListCategory_Text.SetActive(true);
        }
        Loader.Instance.Loaderdeactivation(2f);
    }




    /// <summary>
    /// Fills the account panel from the current user's user_info strings. An empty exp_date shows
    /// Unlimited; otherwise it and created_at are read as Unix timestamps. A non-numeric value
    /// throws FormatException from float.Parse, and a non-integer is_trial does the same from
    /// int.Parse.
    /// </summary>
    public void UserInfo()
    {
        Loader.Instance.LoaderActivation();
        DashBoardPanel.SetActive(false);
        UserInfoPanel.SetActive(true);

        Username.text = GameController.Instance.CurrentUserData.user_info.username;
        AccountStatus.text = GameController.Instance.CurrentUserData.user_info.status;
        if (GameController.Instance.CurrentUserData.user_info.exp_date == "")
        {
            ExpiryDate.text = "Unlimited";
        }
        else
        {
            ExpiryDate.text = UIController.UnixTimeStampToDateTime(float.Parse(GameController.Instance.CurrentUserData.user_info.exp_date)).ToString("MMMM dd,yyyy");
        }
        // is_trial "0" shows NO; any other integer, such as "1", shows YES.
        if (int.Parse(GameController.Instance.CurrentUserData.user_info.is_trial) == 0)
        {
            IsTrial.text = "NO";
        }
        else
        {
            IsTrial.text = "YES";
        }
        ActiveConnection.text = GameController.Instance.CurrentUserData.user_info.active_cons;
        CreatedAt.text = UIController.UnixTimeStampToDateTime(float.Parse(GameController.Instance.CurrentUserData.user_info.created_at)).ToString("MMMM dd,yyyy");
        MaxConnection.text = GameController.Instance.CurrentUserData.user_info.max_connections;
        Loader.Instance.Loaderdeactivation();
    }
    public void BacktoDashboardFromUserInfo()
    {
        UserInfoPanel.SetActive(false);
        DashBoardPanel.SetActive(true);
    }
    public void OpenAboutUs()
    {
        DashBoardPanel.SetActive(false);
        AboutUsPanel.SetActive(true);
    }
    public void BaxkToDashboardFromAboutUs()
    {
        DashBoardPanel.SetActive(true);
        AboutUsPanel.SetActive(false);
    }
    /// <summary>
    /// Runs every frame: refreshes the clock and date labels, then recomputes the grid cell sizes
    /// only when the category grid's width has changed.
    /// </summary>
    private void Update()
    {
        // The h:mm tt format gives a 12-hour clock such as 9:05 PM.
        TimeTxt.text = DateTime.Now.ToString("h:mm tt");
        DateTxt.text = DateTime.Now.ToString("MMMM dd,yyyy");
        float tempWidth = ChannelList_Parent.GetComponent<RectTransform>().rect.width;
        if (fltCellSize != tempWidth)
        {
            fltCellSize = tempWidth;
            // Dividing by 2.15 rather than 2 leaves room for spacing, so two cells fit per row; a
            // width of 860 gives cells 400 wide. The height is fixed at 155.6.
            Vector2 size = new Vector2(tempWidth / 2.15f, 155.6f);
            ChannelList_Parent.GetComponent<GridLayoutGroup>().cellSize = size;

            // The channel, profile and EPG grids are only resized on this trigger, so a width
            // change in one of them alone is not picked up.
            float tempWidth2 = ChannelListing_Parent.GetComponent<RectTransform>().rect.width;
            Vector2 size2 = new Vector2(tempWidth2 / 2.15f, 155.6f);
            ChannelListing_Parent.GetComponent<GridLayoutGroup>().cellSize = size2;

            float tempWidth3 = ManageUserList_Parent.GetComponent<RectTransform>().rect.width;
            Vector2 size3 = new Vector2(tempWidth3 / 2.15f, 160f);
            ManageUserList_Parent.GetComponent<GridLayoutGroup>().cellSize = size3;

            float tempWidth4 = Epg_Parent.GetComponent<RectTransform>().rect.width;
            // Four columns, one each for start, end, title and description, matching the four
            // cells GenerateList adds per programme; a width of 820 gives cells 200 wide.
            Vector2 size4 = new Vector2(tempWidth4 / 4.1f, 150f);
            Epg_Parent.GetComponent<GridLayoutGroup>().cellSize = size4;
        }



    }




    /// <summary>
    /// Each link method passes a fixed address to Application.OpenURL, which hands it to the
    /// platform's browser or, for the mailto address, its mail client.
    /// </summary>
    public void OpenAndroidAppLink()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.tvbox");
    }
    public void OpenSmarterPlayerLink()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.player&rdid=com.example.player");
    }
    public void OpeniOsAppLink()
    {
        Application.OpenURL("https://itunes.apple.com/us/app/example-tv/id0000000000?mt=8");
    }
    public void OpenWindowsLink()
    {
        Application.OpenURL("https://www.vendor.example/clients/cart.php?gid=29");
    }
    public void OpenMacLink()
    {
        Application.OpenURL("https://www.vendor.example/clients/dl.php?type=d&id=70");
    }
    public void OpenWebTvLink()
    {
        Application.OpenURL("https://www.vendor.example/clients/cart.php?gid=25");
    }
    public void OpenBillingSolutionLink()
    {
        Application.OpenURL("https://www.vendor.example/billing-solution/");
    }
    public void OpenWebsiteLink()
    {
        Application.OpenURL("http://vendor.example/");
    }
    public void OpenEmailLink()
    {
        Application.OpenURL("mailto:help@vendor.example");
    }

    /// <summary>
    /// Acts on the dropdown selection: 0 returns to the dashboard, 1 opens the refresh popup, 2
    /// opens the sorting panel with TopAdded hidden on the category grid, and 3 opens the logout
    /// popup. Other values do nothing.
    /// </summary>
    public void MenuOption()
    {

        if (menuDropDown.value == 0)
        {
            Loader.Instance.LoaderActivation();
            ShowDashBoard();
            Loader.Instance.Loaderdeactivation();
        }
        else if (menuDropDown.value == 1)
        {
            RefreshLiveMoviesSeries.SetActive(true);
        }
        else if (menuDropDown.value == 2)
        {
            GameObject CategoryList = GameObject.Find("CategoryList");
            if (CategoryList)
            {
                SortTopAdded.SetActive(false);
            }
            else
            {
                SortTopAdded.SetActive(true);
            }
            SortingPanel.SetActive(true);
        }
        else if (menuDropDown.value == 3)
        {
            LogoutPopupPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Toggles Menu based on whether an active object named MenuPanel exists; GameObject.Find skips
    /// inactive objects.
    /// </summary>
    public void ShowHideMenu()
    {
        GameObject MenuPanel = GameObject.Find("MenuPanel");
        if (MenuPanel)
        {
            Menu.SetActive(false);
        }
        else
        {
            Menu.SetActive(true);
        }

    }
    // Use this for initialization
    void Start()
    {


    }
    /// <summary>
    /// Opens the EPG panel for the selected channel. The install button reads as update when the
    /// EPG file is already on disk.
    /// </summary>
    public void GenerateEpgList()
    {
        if (File.Exists(Application.persistentDataPath + "/" + "EPGDATA.bin"))
        {
            btnEpgInstall.text = GameController.Instance.EpgPanelBtnUpdateEpg;
        }
        else
        {
            btnEpgInstall.text = GameController.Instance.EpgPanelBtnInstallEpg;
        }
        EpgPanel.SetActive(true);
        StartCoroutine(GenerateList());
    }

    /// <summary>
    /// True when a cached icon file exists at the path ResolvePath builds.
    /// </summary>
    private bool GetImagesFromResources(string fileName)
    {
        string path = ResolvePath(fileName);
        if (!File.Exists(path))
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Turns an icon address into a cache path: it removes slashes, dots, colons, equals signs and
    /// question marks and appends .png under persistentDataPath. For example, img/a.b?c=1 becomes
    /// imgabc1.png.
    /// </summary>
    public string ResolvePath(string fileName)
    {
        fileName = fileName.Replace("/", "");
        fileName = fileName.Replace(".", "");
        fileName = fileName.Replace(":", "");
        fileName = fileName.Replace("=", "");
        fileName = fileName.Replace("?", "");
        return Application.persistentDataPath + "/" + fileName + ".png";
    }
    /// <summary>
    /// Builds the EPG grid for the channel at channelIndex in the current category. It selects that
    /// channel's programmes, sets the name and icon, then adds four header cells and four cells per
    /// programme, one frame per programme.
    /// </summary>
    private IEnumerator GenerateList()
    {
        GameController.Instance.EpgPrograme.Clear();
        // EpgPrograme must be non-null on entry, because Clear is called on it before it is
        // replaced.
        GameController.Instance.EpgPrograme = null;
        // channelIndex indexes the category's current list, so it has to follow the order the
        // channel list was built in after sorting.
        GameController.Instance.currentAvailableChannel = GameController.Instance.CurrentCategories.availableChannel[GameController.Instance.channelIndex];
        // Programmes match on epg_channel_id and are ordered by their start text; the fixed-width
        // yyyyMMddHHmmss prefix makes this text order follow time order when the offsets agree.
        GameController.Instance.EpgPrograme = GameController.Instance.CurrentEPGData.epgProgramme.FindAll(x => x.channel == GameController.Instance.currentAvailableChannel.epg_channel_id).OrderBy(o => o.start).ToList();

        EpgChannelName.text = GameController.Instance.currentAvailableChannel.name;
        if (!string.IsNullOrEmpty(GameController.Instance.currentAvailableChannel.stream_icon))
        {
            if (GetImagesFromResources(GameController.Instance.currentAvailableChannel.stream_icon))
            {
                // Repeats ResolvePath's character removal inline, so both must change together to
                // find the same file.
                string fileName = GameController.Instance.currentAvailableChannel.stream_icon.Replace("/", "");
                fileName = fileName.Replace(".", "");
                fileName = fileName.Replace(":", "");
                fileName = fileName.Replace("=", "");
                fileName = fileName.Replace("?", "");

                fileName += ".png";
                byte[] bytes = File.ReadAllBytes(Application.persistentDataPath + "/" + fileName);
                // LoadImage resizes the texture to the decoded image, so the initial 50x50 size
                // does not limit it.
                Texture2D texture = new Texture2D(50, 50);
                texture.LoadImage(bytes);
                texture.Apply();

                // The sprite covers the whole texture, with its pivot at the bottom-left corner.
                EpgChannelImage.sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.0f, 0.0f));
            }
            else
            {
                EpgChannelImage.sprite = EpgChannelImageBlank;
            }
        }
        else
        {
            EpgChannelImage.sprite = EpgChannelImageBlank;
        }

        for (int i = 0; i < Epg_Parent.childCount; i++)     //DESTROY LIST
        {
            Destroy(Epg_Parent.GetChild(i).gameObject);
        }


        // Header row: four cells from EpgStartTemplate holding the column titles provided by
        // GameController.
        GameObject EpgStart = Instantiate(EpgStartTemplate, Epg_Parent);
        EpgStart.transform.localScale = Vector3.one;
        EpgStart.GetComponent<EpgTemplate>().Init(GameController.Instance.EpgStartTime);

        GameObject EpgEnd = Instantiate(EpgStartTemplate, Epg_Parent);
        EpgEnd.transform.localScale = Vector3.one;
        EpgEnd.GetComponent<EpgTemplate>().Init(GameController.Instance.EpgEndTime);

        GameObject EpgTitle = Instantiate(EpgStartTemplate, Epg_Parent);
        EpgTitle.transform.localScale = Vector3.one;
        EpgTitle.GetComponent<EpgTemplate>().Init(GameController.Instance.EpgTitle);

        GameObject EpgDesc = Instantiate(EpgStartTemplate, Epg_Parent);
        EpgDesc.transform.localScale = Vector3.one;
        EpgDesc.GetComponent<EpgTemplate>().Init(GameController.Instance.EpgDesc);

        if (GameController.Instance.EpgPrograme.Count > 0)
        {
            EpgRecordNotFound.SetActive(false);
            ObjEpgInstall.SetActive(false);
            // Start and stop values are read as yyyyMMddHHmmss, a space, then a UTC offset such as
            // +0200; Substring(0,3) gives +02 hours and Substring(3,2) gives 00 minutes. The first
            // programme's offset is used for every row.
            TimeSpan PlsOffset = new TimeSpan(int.Parse(GameController.Instance.EpgPrograme[0].start.Split(' ')[1].Substring(0, 3)), int.Parse(GameController.Instance.EpgPrograme[0].start.Split(' ')[1].Substring(3, 2)), 0);
            foreach (programme program in GameController.Instance.EpgPrograme)
            {
                // Reformats the 14-digit part into yyyy/MM/dd HH:mm:ss text for
                // Convert.ToDateTime; the stop time gets the same treatment.
                string startdate = program.start.Split(' ')[0].Substring(0, 4) + "/" + program.start.Split(' ')[0].Substring(4, 2) + "/" + program.start.Split(' ')[0].Substring(6, 2) + " " + program.start.Split(' ')[0].Substring(8, 2) + ":" + program.start.Split(' ')[0].Substring(10, 2) + ":" + program.start.Split(' ')[0].Substring(12, 2);
                string EndDate = program.stop.Split(' ')[0].Substring(0, 4) + "/" + program.stop.Split(' ')[0].Substring(4, 2) + "/" + program.stop.Split(' ')[0].Substring(6, 2) + " " + program.stop.Split(' ')[0].Substring(8, 2) + ":" + program.stop.Split(' ')[0].Substring(10, 2) + ":" + program.stop.Split(' ')[0].Substring(12, 2);

                // Shifts each time from the listing's offset to the device's: with a local offset
                // of +05:30 and a listing offset of +02:00, 3 hours 30 minutes are added.
                var CurentTimeStartTime = Convert.ToDateTime(startdate).Add(TimeZoneInfo.Local.GetUtcOffset(DateTime.Now) - PlsOffset);
                var CurentTimeStopTime = Convert.ToDateTime(EndDate).Add(TimeZoneInfo.Local.GetUtcOffset(DateTime.Now) - PlsOffset);
                GameObject start = Instantiate(EpgStartTemplate, Epg_Parent);
                start.transform.localScale = Vector3.one;
                // A PlayerTimeFormat of hh selects 12-hour display with AM/PM; any other value,
                // including an unset key, gives 24-hour display.
                if (PlayerPrefs.GetString("PlayerTimeFormat") == "hh")
                {
                    start.GetComponent<EpgTemplate>().Init(CurentTimeStartTime.ToString("dd-MMM-yyyy hh:mm tt"));
                }
                else
                {
                    start.GetComponent<EpgTemplate>().Init(CurentTimeStartTime.ToString("dd-MMM-yyyy HH:mm"));
                }

                GameObject end = Instantiate(EpgEndTimeTemplate, Epg_Parent);
                end.transform.localScale = Vector3.one;
                if (PlayerPrefs.GetString("PlayerTimeFormat") == "hh")
                {
                    end.GetComponent<EpgTemplate>().Init(CurentTimeStopTime.ToString("dd-MMM-yyyy hh:mm tt"));
                }
                else
                {
                    end.GetComponent<EpgTemplate>().Init(CurentTimeStopTime.ToString("dd-MMM-yyyy HH:mm"));
                }

                GameObject eTitle = Instantiate(EpgTitleTemplate, Epg_Parent);
                eTitle.transform.localScale = Vector3.one;
                eTitle.GetComponent<EpgTemplate>().Init(program.title);

                GameObject eDesc = Instantiate(EpgDescTemplate, Epg_Parent);
                eDesc.transform.localScale = Vector3.one;
                eDesc.GetComponent<EpgTemplate>().Init(program.desc);
                // One frame per programme, so long schedules fill in progressively.
                yield return true;
            }
        }
        else
        {
            // No programmes for this channel: the not-found message and the install control are
            // shown.
            EpgRecordNotFound.SetActive(true);
            ObjEpgInstall.SetActive(true);
        }
    }


    /// <summary>
    /// Wraps a single adapter in a one-element array and forwards to the array overload with the
    /// same flags.
    /// </summary>
    public void Init(ScrollRectItemsAdapter.ISRIA adapter, bool addGravityCommand = true, bool addItemEdgeFreezeCommand = true, bool addContentEdgeFreezeCommand = true, bool addServerDelaySetting = true, bool addOneItemAddRemovePanel = true)
    {
        Init(new ScrollRectItemsAdapter.ISRIA[] { adapter }, addGravityCommand, addItemEdgeFreezeCommand, addContentEdgeFreezeCommand, addServerDelaySetting, addOneItemAddRemovePanel);
    }

    /// <summary>
    /// Keeps the given adapter array in _Adapters.
    /// </summary>
    public void Init(ScrollRectItemsAdapter.ISRIA[] adapters, bool addGravityCommand = true, bool addItemEdgeFreezeCommand = true, bool addContentEdgeFreezeCommand = true, bool addServerDelaySetting = true, bool addOneItemAddRemovePanel = true)
    {
        _Adapters = adapters;
       
    }


}
