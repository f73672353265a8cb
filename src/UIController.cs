/*
 * Holds references to the login, dashboard, list and player UI elements, and exposes getters that
 * read the credentials and server address from whichever login form applies, chosen by
 * GameController.Instance.blnClientApp. Setters write headings, the logged-in name and the expiry
 * date, which arrives as a Unix-seconds string and is shown in local time. Update redraws the
 * dashboard clock every frame in a 12- or 24-hour format read from PlayerPrefs. The full-screen
 * toggle resizes the player panels and starts a one-second repeating countdown that hides the
 * player tools. Hover callbacks switch label colours between white and black.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class UIController : MonoBehaviour {
	[SerializeField] private Text Search_Text;
	[SerializeField] private GameObject Search_InputField;
	[SerializeField] private InputField UserName_InputField;
	[SerializeField] private InputField Password_InputField;
	[SerializeField] public InputField ClientUserName_InputField;
	[SerializeField] public InputField ClientPassword_InputField;
	[SerializeField] public Toggle toggleCheckbox;
	[SerializeField] public Sprite[] check_uncheck;
	[SerializeField] private InputField Link_InputField;
	[SerializeField] private InputField NickName_InputField;
	[SerializeField] private Dropdown LinkDropDown;
	[SerializeField] private Text LiveChannelheading;
	[SerializeField] private Text MovieChannelheading;
	[SerializeField] private Text Episodeheading;
	[SerializeField] private GameObject ManageUserBTN;

	[SerializeField] private Text Search_Movie;
	[SerializeField] private GameObject Search_InputFieldMovie;

	[SerializeField] public Dropdown multiDnsDropdown;
	[Header ("DasboardPanel")]
	[SerializeField] private Text Dasboard_TimeTxt;
	[SerializeField] private Text Dasboard_DateTxt;
	[SerializeField] private Text Dasboard_LoggedInNicKNameTxt;
	[SerializeField] private Text Dasboard_ExpDateTxt;
	[SerializeField] private GameObject btnSwitchUser;
	[SerializeField] private GameObject ClientDasboard_LoggedInNicKNameTxt;

	[SerializeField] private GameObject DashboardAboutus;
	[SerializeField] public Text EpgRefreshTextDashbord;
	[Header ("CategoryListPanel")]
	[SerializeField] private Text ChannleListPanelheading;
	[SerializeField] private Text ChannleList_TimeTxt;
	[SerializeField] private Text ChannleList_DateTxt;
	[SerializeField] public GameObject ErrorText;
	[SerializeField] public GameObject InnerCircleRawImage;
	[SerializeField] public GameObject ErrorTextLive;
	[SerializeField] public GameObject InnerCircleRawImageLive;
	[SerializeField] public Toggle toggleMute;
	[SerializeField] public Toggle toggleMuteMov;
	/// <summary>
	/// Needs at least two sprites, because Mute and MuteMov read indices 0 and 1.
	/// </summary>
	[SerializeField] public Sprite[] muteUnmute;
	public bool blnSearch = false;
	public bool blnSearchMovie = false;
	[Header ("CategoryListPanel")]
	[SerializeField] public GameObject playerToolsPanel;
	[SerializeField] public Text NowPlaying;
	[SerializeField] public Text nextProgramme;
	[SerializeField] public Text NowProgrammeTime;

	[SerializeField] public Text NextProgrammeTime;
	[SerializeField] public Slider LiveSlider;
	[SerializeField] public GameObject objNowPlaying;
	[SerializeField] public GameObject objNextPlaying;
	[SerializeField] public Text EpgRefreshText;
	[SerializeField] public Text MenuEpgRefreshTextWithoutSort;
	[SerializeField] public Text EpgRefreshTextWithSort;
	[SerializeField] public Text SeasonsText;
	[SerializeField] public Text AddFavTextSeries;
	[SerializeField] public Text RemoveFavTextSeries;
	[SerializeField] public Text AddFavTextMov;
	[SerializeField] public Text RemoveFavTextMov;
	[SerializeField] public Text WatchMov;

	/// <summary>
	/// Tick counter for DisblePlayerToolPanel. InvokeToolPnael resets it to zero, and each repeated
	/// call adds one.
	/// </summary>
	public int intC = 0;
	/// <summary>
	/// Client builds read the client login form and other builds read the regular one; Password
	/// follows the same rule.
	/// </summary>
	public string UserName () {
		if (GameController.Instance.blnClientApp) {
			return ClientUserName_InputField.text;
		}
		return UserName_InputField.text;
	}

	public string Password () {
		if (GameController.Instance.blnClientApp) {
			return ClientPassword_InputField.text;
		}
		return Password_InputField.text;
	}
	public string Link () {
		if (!GameController.Instance.blnClientApp) {
			if (LinkDropDown.value == 0) {
				return "http://"+Link_InputField.text;
			} else {
				return "https://"+Link_InputField.text;
			}
		} else {
			if(multiDnsDropdown.value == 0){
                return "http://relaya.example:8880";
            }
            if (multiDnsDropdown.value == 1) {
                return "http://relayb-cc.example:8880";
            }
            if (multiDnsDropdown.value == 2) {
                return "http://relayc.example:8880";
            }
            if (multiDnsDropdown.value == 3) {
                return "http://relayb-co.example:4444";
            }
            return "http://relayd.example:4444";
		}
	}

	/// <summary>
	/// Client builds report a fixed nickname instead of reading NickName_InputField.
	/// </summary>
	public string NickName () {
		if (!GameController.Instance.blnClientApp) {
			return NickName_InputField.text;
		}
		return "Developer";
	}

	public void SetLoggedIn (string nickname) {
		Dasboard_LoggedInNicKNameTxt.text = GameController.Instance.LoggedIn + nickname;
	}
	/// <summary>
	/// A null or empty value shows "Unlimited". Otherwise exp must be numeric Unix seconds, since
	/// double.Parse throws on other text. For example, "86400" is January 02,1970 at UTC, but after
	/// conversion to local time it can show as January 01 in zones west of UTC.
	/// </summary>
	public void SetExpDate (string exp = null) {
        if (string.IsNullOrEmpty(exp))
        {
            exp = "Unlimited";
            Dasboard_ExpDateTxt.text = GameController.Instance.Expiration + exp;
        }
        else
        {

            double timeStamp = double.Parse(exp);
            Dasboard_ExpDateTxt.text = GameController.Instance.Expiration + UnixTimeStampToDateTime(timeStamp).ToString("MMMM dd,yyyy");
        }
	}

	public void SetChannelListHeading (string name) {
		ChannleListPanelheading.text = name;
	}

	public void SetLiveChannelHeading (string name) {
		LiveChannelheading.text = name;
	}

	public void SetMovieChannelheading(string name){
		MovieChannelheading.text = name;
	}

	public void SetEpisodeListheading (string name) {
		Episodeheading.text = name;
	}

	/// <summary>
	/// Adds the seconds to the UTC epoch, then converts to the device's local time zone; fractional
	/// values add partial seconds.
	/// </summary>
	public static DateTime UnixTimeStampToDateTime(double unixTimeStamp){
        // Unix timestamp is seconds past epoch
        System.DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
        dtDateTime = dtDateTime.AddSeconds(unixTimeStamp).ToLocalTime();
        return dtDateTime;
    }

	public void ManageUserVisiablity (bool flag) {
		ManageUserBTN.SetActive (flag);
	}
	/// <summary>
	/// A stored "hh" gives a 12-hour clock with an AM/PM marker, so 14:05 shows as "02:05 PM". Any
	/// other stored value, or none, gives the 24-hour "14:05".
	/// </summary>
	private void Update () {
		if (PlayerPrefs.GetString ("PlayerTimeFormat") == "hh") {
			Dasboard_TimeTxt.text = System.DateTime.Now.ToString ("hh:mm tt");
		} else {

			Dasboard_TimeTxt.text = System.DateTime.Now.ToString ("HH:mm");
		}
		Dasboard_DateTxt.text = System.DateTime.Now.ToString ("MMMM dd,yyyy");
	}

	/// <summary>
	/// Full screen anchors both transforms to their whole parent and zeroes the vertical offsets
	/// while keeping the horizontal ones. The windowed branch restores fixed fractional anchors.
	/// RawPanel takes its horizontal offsets from rectTrns, so both panels match. Only entering
	/// full screen shows the exit hint and the tools panel and starts the auto-hide countdown.
	/// </summary>
	public void PlayToFullScreenToggle (bool isFullScreen, RectTransform rectTrns, RectTransform RawPanel) {
		if (isFullScreen) {
			rectTrns.anchorMax = new Vector2 (1f, 1f);
			rectTrns.anchorMin = new Vector2 (0f, 0f);

			rectTrns.offsetMin = new Vector2 (rectTrns.offsetMin.x, 0);
			rectTrns.offsetMax = new Vector2 (rectTrns.offsetMax.x, 0);

			RawPanel.anchorMax = new Vector2 (1f, 1f);
			RawPanel.anchorMin = new Vector2 (0f, 0f);


			RawPanel.offsetMin = new Vector2 (rectTrns.offsetMin.x, 0);
			RawPanel.offsetMax = new Vector2 (rectTrns.offsetMax.x, 0);
			ErrorManager.Instance.showError (GameController.Instance.ExitFullScreen);
			playerToolsPanel.SetActive (true);
			InvokeToolPnael ();
		} else {
			rectTrns.anchorMax = new Vector2 (0.727f, 0.95f);
			rectTrns.anchorMin = new Vector2 (0.03f, 0.1467347f);

			rectTrns.offsetMin = new Vector2 (rectTrns.offsetMin.x, 0);
			rectTrns.offsetMax = new Vector2 (rectTrns.offsetMax.x, 0);

			RawPanel.anchorMax = new Vector2 (0.727f, 0.95f);
			RawPanel.anchorMin = new Vector2 (0.03f, 0.1467347f);

			RawPanel.offsetMin = new Vector2 (rectTrns.offsetMin.x, 0);
			RawPanel.offsetMax = new Vector2 (rectTrns.offsetMax.x, 0);
		}
	}

	public void InvokeToolPnael () {
		// Repeats every second with no initial delay. intC is reset right after scheduling so that
		// each full-screen entry restarts the count before the first tick runs.
		InvokeRepeating ("DisblePlayerToolPanel", 0, 1.0f);
		intC = 0;
	}

	/// <summary>
	/// Starting from 0, the sixth call raises intC to 6, which exceeds 5, so the repeat is
	/// cancelled and the tools panel hides about five to six seconds after InvokeToolPnael.
	/// </summary>
	public void DisblePlayerToolPanel () {
		intC++;
		if (intC > 5) {
			CancelInvoke ("DisblePlayerToolPanel");
			playerToolsPanel.SetActive (false);
		}
	}

	/// <summary>
	/// For Channel
	/// </summary>
	public void ShowHideSearchBox (bool flag) {
		// Clearing runs before the box is shown or hidden, so a reopened box starts empty.
		ClearChannelSearchBox ();
		Search_InputField.SetActive (flag);
	}

	public string SearchText () {
		return Search_Text.text;
	}

	public void ClearChannelSearchBox () {
		// Finds the first active object named "InputField" by name rather than through a
		// serialized reference. If none is active, nothing is cleared; if one is found, it is also
		// given focus.
		GameObject searchField = GameObject.Find ("InputField");
		if (searchField) {
			InputField inputField = searchField.GetComponent<InputField> ();
			inputField.text = "";
			inputField.ActivateInputField ();
		}
	}
	/// <summary>
	/// For Movie Channel
	/// </summary>
	public void ShowHideMovieSearchBox (bool flag) {
		// The movie box is also cleared through the channel helper, so it acts on whichever active
		// object is named "InputField".
		ClearChannelSearchBox ();
		Search_InputFieldMovie.SetActive (flag);
	}

	public string SearchTextMovie () {
		return Search_Movie.text;
	}

	/// <summary>
	/// Client builds hide the switch-user button, the second nickname label and the about panel;
	/// other builds show all three.
	/// </summary>
	public void HideSwitchUser () {
		if (GameController.Instance.blnClientApp) {
			btnSwitchUser.SetActive (false);
			ClientDasboard_LoggedInNicKNameTxt.SetActive(false);
			DashboardAboutus.SetActive(false);
		} else {
			btnSwitchUser.SetActive (true);
			ClientDasboard_LoggedInNicKNameTxt.SetActive(true);
			DashboardAboutus.SetActive(true);
		}
	}

	/// <summary>
	/// Focuses the client username field in client builds, then wires both mute toggles to their
	/// sprite-swap handlers.
	/// </summary>
	void Start () {
		if (GameController.Instance.blnClientApp) {
			ClientUserName_InputField.ActivateInputField ();
		}
		toggleMute.onValueChanged.AddListener (Mute);
		toggleMuteMov.onValueChanged.AddListener (MuteMov);
	}
	/// <summary>
	/// Sprite index 1 shows while the toggle is on and index 0 while it is off. overrideSprite
	/// changes what is drawn without replacing Image.sprite. Nothing happens if the toggle's target
	/// graphic is not an Image.
	/// </summary>
	void Mute (bool newValue) {
		var image = toggleMute.targetGraphic as Image;
		if (image != null) {
			if (newValue) {
				image.overrideSprite = muteUnmute [1];
			} else {
				image.overrideSprite = muteUnmute [0];
			}
		}
	}
	/// <summary>
	/// Same as Mute, but for the movie player's toggle, sharing the muteUnmute sprites.
	/// </summary>
	void MuteMov (bool newValue) {
		var image = toggleMuteMov.targetGraphic as Image;
		if (image != null) {
			if (newValue) {
				image.overrideSprite = muteUnmute [1];
			} else {
				image.overrideSprite = muteUnmute [0];
			}
		}
	}


	/// <summary>
	/// Each enter/exit pair below turns its label white on hover and back to black when the pointer
	/// leaves.
	/// </summary>
	public void OnPointerEnterSeason () {
		SeasonsText.color = Color.white;
	}
	public void OnPointerExitSeason () {
		SeasonsText.color = Color.black;
	}

	public void OnPointerEnterSerFavAdd () {
		AddFavTextSeries.color = Color.white;
	}
	public void OnPointerExitSerFavAdd () {
		AddFavTextSeries.color = Color.black;
	}

	public void OnPointerEnterSerFavRemove () {
		RemoveFavTextSeries.color = Color.white;
	}
	public void OnPointerExitSerRemove () {
		RemoveFavTextSeries.color = Color.black;
	}

	public void OnPointerEnterMovFavAdd () {
		AddFavTextMov.color = Color.white;
	}
	public void OnPointerExitMovFavAdd () {
		AddFavTextMov.color = Color.black;
	}

	public void OnPointerEnterMovFavRemove () {
		RemoveFavTextMov.color = Color.white;
	}
	public void OnPointerExitMovFavRemove () {
		RemoveFavTextMov.color = Color.black;
	}


	public void OnPointerEnterMovWatch () {
		WatchMov.color = Color.white;
	}
	public void OnPointerExitMovWatch () {
		WatchMov.color = Color.black;
	}
}
