/*
 * Fills a series details panel from GameController's currently selected stream each time
 * GameController raises its series-info event, and drives episode playback on the movie player.
 * Init sets the text fields, the favourite buttons and the rating stars, and starts the picture
 * downloads. AddToFav and RemoveToFav edit both the user's channel list and the favourites list,
 * then save each store under the key username plus server url. The play, next and previous methods
 * share GameController.EpisodeIndex to choose an episode and build its stream URL. Downloaded
 * pictures are cached in the persistent data folder under a name derived from their URL.
 */
using ArabicSupport;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SeriesInformation : MonoBehaviour
{
    /// <summary>
    /// Episode last chosen by PlayVideo or PlayPreviousVideo.
    /// </summary>
    private Episode mEpisode;
    /// <summary>
    /// Set in Awake, so a later instance replaces an earlier one.
    /// </summary>
    public static SeriesInformation Instance;
    [SerializeField]
    private Text SeriesName,
                Description,
                DirectedBy,
                Duration,
                Releasedate,
                Genre,
                StarCast;

    [SerializeField]
    private Image SeriesImage, backdropImage;

    [SerializeField]
    private Image[] SeriesRating;

    [SerializeField]
    private Sprite fullstar, halfStar, DefaultSprite;

    /// <summary>
    /// Looked up again on every OnEnable. Init and the favourite methods read channel and user data
    /// through it, while the rest of the class uses GameController.Instance.
    /// </summary>
    GameController gameController;

    [SerializeField]
    private Image SeriesImage_OnVlcPanel;

    [SerializeField]
    public Text Seriesname_OnVlcPanel;

    [SerializeField]
    private Button AddToFavBtn;

    [SerializeField]
    private Button RemoveToFavBtn;

    [SerializeField]
    private Button SeasonButton;
    [SerializeField]
    private Button PlayButton;

    [SerializeField]
    private Text TextSeasson;


    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Subscribes Init each time the panel is enabled, and OnDisable removes it. A hidden panel is
    /// then not refreshed, and repeated enabling does not add Init twice.
    /// </summary>
    private void OnEnable()
    {
        gameController = FindObjectOfType<GameController>();
        gameController.SeiesInfoGetSuccessFully += Init;
    }

    private void OnDisable()
    {
        gameController.SeiesInfoGetSuccessFully -= Init;
    }

    private void Init()
    {
        // Starts in the add state. The loop below switches to the remove state when the current
        // stream is found in the list that AddToFav appends to.
        AddToFavBtn.gameObject.SetActive(true);
        RemoveToFavBtn.gameObject.SetActive(false);

        // Requires categories_SeriesStream to hold at least one entry. Element 0 is the list that
        // AddToFav and RemoveToFav edit.
        foreach (AvailableChannel_Stream availableChannel_Stream in gameController.CurrentUserChannels.categories_SeriesStream[0].availableChannel_Stream)
        {
            if (availableChannel_Stream == gameController.currentAvailableChannel_Stream)
            {
                AddToFavBtn.gameObject.SetActive(false);
                RemoveToFavBtn.gameObject.SetActive(true);
            }
        }

        SeriesImage.gameObject.SetActive(false);
        SeriesImage_OnVlcPanel.gameObject.SetActive(false);
        SeriesName.text = GameController.Instance.currentAvailableChannel_Stream.name;
        // Cleared here, and filled with the playing episode's title by SetVideo and the episode
        // coroutines.
        Seriesname_OnVlcPanel.text = "";

        //Description
        if (string.IsNullOrEmpty(GameController.Instance.currentAvailableChannel_Stream.plot))
        {
            Description.text = "";
            Description.gameObject.SetActive(false);
        }
        else
        {
            // The plot, director, duration, genre and cast pass through ArabicFixer.Fix. The
            // release date is shown as received.
            Description.text = ArabicFixer.Fix(GameController.Instance.currentAvailableChannel_Stream.plot, true, false);
            Description.gameObject.SetActive(true);
        }

        // Forces the canvas layout to update at once after the description's visibility and text
        // change.
        Canvas.ForceUpdateCanvases();

        //DirectedBy
        if (string.IsNullOrEmpty(GameController.Instance.currentAvailableChannel_Stream.director))
        {
            // The description is hidden when empty, but other missing fields show N/A instead.
            DirectedBy.text = "N/A";
        }
        else
        {
            DirectedBy.text = ArabicFixer.Fix(GameController.Instance.currentAvailableChannel_Stream.director, true, false);
        }

        //Duration
        if (string.IsNullOrEmpty(GameController.Instance.currentAvailableChannel_Stream.episode_run_time))
        {
            Duration.text = "N/A";
        }

        else
        {
            Duration.text = ArabicFixer.Fix(GameController.Instance.currentAvailableChannel_Stream.episode_run_time, true, false);
        }



        //Releasedate
        if (string.IsNullOrEmpty(GameController.Instance.currentAvailableChannel_Stream.releaseDate))
        {
            Releasedate.text = "N/A";
        }
        else
        {
            Releasedate.text = GameController.Instance.currentAvailableChannel_Stream.releaseDate;
        }

        //Genre
        if (string.IsNullOrEmpty(GameController.Instance.currentAvailableChannel_Stream.genre))
        {
            Genre.text = "N/A";
        }
        else
        {
            Genre.text = ArabicFixer.Fix(GameController.Instance.currentAvailableChannel_Stream.genre, true, false);
        }


        //StarCast
        if (string.IsNullOrEmpty(GameController.Instance.currentAvailableChannel_Stream.cast))
        {
            StarCast.text = "N/A";
        }
        else
        {
            StarCast.text = ArabicFixer.Fix(GameController.Instance.currentAvailableChannel_Stream.cast, true, false);
        }

        // An empty rating still goes through RatingUI, so stars left from the previous series are
        // hidden. With no digits to parse it shows no stars.
        if (!string.IsNullOrEmpty(GameController.Instance.currentAvailableChannel_Stream.rating))
        {
            RatingUI(GameController.Instance.currentAvailableChannel_Stream.rating);
        }
        else
        {
            RatingUI("");
        }



        // Downloads still running for the previous series are stopped, so they cannot set its
        // pictures here. Cleared before the new download starts, so the previous series' backdrop
        // is not shown while the request runs.
        StopAllCoroutines();
        backdropImage.sprite = null;

        // Only the first backdrop path is used. The image is made visible before its download
        // finishes, and it has no sprite until then.
        if (GameController.Instance.currentAvailableChannel_Stream.backdrop_path != null && GameController.Instance.currentAvailableChannel_Stream.backdrop_path.Count > 0)
        {
            if (!string.IsNullOrEmpty(GameController.Instance.currentAvailableChannel_Stream.backdrop_path[0]))
            {
                StartCoroutine(GetSprite(GameController.Instance.currentAvailableChannel_Stream.backdrop_path[0], backdropImage));
                backdropImage.gameObject.SetActive(true);
            }

            else
            {
                backdropImage.gameObject.SetActive(false);
            }
        }
        else
        {
            backdropImage.gameObject.SetActive(false);
        }

        //Image
        StartCoroutine(GetSprite(GameController.Instance.currentAvailableChannel_Stream.cover, SeriesImage));
        StartCoroutine(GetSprite(GameController.Instance.currentAvailableChannel_Stream.cover, SeriesImage_OnVlcPanel));

        // Listeners are cleared before adding, so repeated Init calls do not stack handlers on
        // these buttons.
        SeasonButton.onClick.RemoveAllListeners();
        SeasonButton.onClick.AddListener(GetSeriesEpisode);

        AddToFavBtn.onClick.RemoveAllListeners();
        AddToFavBtn.onClick.AddListener(AddToFav);

        RemoveToFavBtn.onClick.RemoveAllListeners();
        RemoveToFavBtn.onClick.AddListener(RemoveToFav);

        Canvas.ForceUpdateCanvases();

        // Hides the loading indicator one second later through a call by method name, so the
        // string must match DeativeLoader exactly.
        Invoke("DeativeLoader", 1);
    }

    private void AddToFav()
    {
        // Adds the stream to the in-memory list, loads the whole stored dictionary, replaces this
        // account's entry and saves it back. The favourites store is updated the same way.
        // Example: username user1 with url srv gives the key user1srv.
        gameController.CurrentUserChannels.categories_SeriesStream[0].availableChannel_Stream.Add(GameController.Instance.currentAvailableChannel_Stream);
        Dictionary<string, ServerAPIDATA> mChannelData = DataHandler.GetChannelInfo();
        mChannelData[gameController.CurrentUserData.user_info.username + gameController.CurrentUserData.server_info.url] = gameController.CurrentUserChannels;
        DataHandler.SaveUsers_ChannelInfo(mChannelData);

        Dictionary<string, FAVDATA> mFAVData = DataHandler.GetFavInfo();
        gameController.CurrentFavData.FavSeries.Add(GameController.Instance.currentAvailableChannel_Stream);
        mFAVData[gameController.CurrentUserData.user_info.username + gameController.CurrentUserData.server_info.url] = gameController.CurrentFavData;
        DataHandler.SaveFav(mFAVData);


        AddToFavBtn.gameObject.SetActive(false);
        RemoveToFavBtn.gameObject.SetActive(true);
    }

    private void RemoveToFav()
    {
        // The channel list uses List.Remove, which drops only the first entry equal to the stream.
        // The favourites list drops every entry with the same series_id.
        gameController.CurrentUserChannels.categories_SeriesStream[0].availableChannel_Stream.Remove(GameController.Instance.currentAvailableChannel_Stream);
        Dictionary<string, ServerAPIDATA> mChannelData = DataHandler.GetChannelInfo();
        mChannelData[gameController.CurrentUserData.user_info.username + gameController.CurrentUserData.server_info.url] = gameController.CurrentUserChannels;
        DataHandler.SaveUsers_ChannelInfo(mChannelData);

        Dictionary<string, FAVDATA> mFAVData = DataHandler.GetFavInfo();
        gameController.CurrentFavData.FavSeries.RemoveAll(x => x.series_id == GameController.Instance.currentAvailableChannel_Stream.series_id);
        mFAVData[gameController.CurrentUserData.user_info.username + gameController.CurrentUserData.server_info.url] = gameController.CurrentFavData;
        DataHandler.SaveFav(mFAVData);

        AddToFavBtn.gameObject.SetActive(true);
        RemoveToFavBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the episode list only when at least one episode is loaded; otherwise the click does
    /// nothing.
    /// </summary>
    private void GetSeriesEpisode()
    {
        if (GameController.Instance.CurrentUserChannels.available_episodes.Count > 0)
        {
            GameController.Instance.ScreenHandlerInstance.CallCreateEpisodeListPanel(true);
        }
    }

    /// <summary>
    /// Plays the first episode and resets EpisodeIndex to 0. It needs a ScreenHandler on this same
    /// GameObject, whose episode flag is cleared here.
    /// </summary>
    public void SetVideo()
    {
        GameController.Instance.UIControllerInstance.InnerCircleRawImage.SetActive(true);
        GameController.Instance.UIControllerInstance.ErrorText.SetActive(false);
        GetComponent<ScreenHandler>().blnEpisode = false;
        GameController.Instance.EpisodeIndex = 0;

        if (GameController.Instance.CurrentUserChannels.available_episodes.Count > 0)
        {
            GameController.Instance.umpPlayerObj_Mov.SetActive(true);
            Seriesname_OnVlcPanel.text = GameController.Instance.CurrentUserChannels.available_episodes[0].title;
            GameController.Instance.UMP_Mov.Path = CreateLiveVideoURL(GameController.Instance.CurrentUserChannels.available_episodes[0].id.ToString(), "series", GameController.Instance.CurrentUserChannels.available_episodes[0].container_extension);
            // Play is deferred by half a second after the path is set, through the method named
            // StartPlayback.
            Invoke("StartPlayback", 0.5f);
        }
    }

    private void StartPlayback()
    { GameController.Instance.UMP_Mov.Play(); }

    /// <summary>
    /// StopAllCoroutines also ends any picture download or cache write still running from Init.
    /// </summary>
    public void SetNextVideo()
    {
        GameController.Instance.UIControllerInstance.InnerCircleRawImage.SetActive(true);
        GameController.Instance.UIControllerInstance.ErrorText.SetActive(false);
        StopAllCoroutines();

        GameController.Instance.UMP_Mov.Stop();
        StartCoroutine(PlayVideo());
        // This increment runs before PlayVideo resumes at the end of the frame, so the coroutine
        // reads the new index. Example with 5 episodes: index 2 becomes 3 and episode 3 plays.
        // Index 4 becomes 5, PlayVideo finds no episode and sets the index back to 4.
        GameController.Instance.EpisodeIndex++;
    }

    private IEnumerator PlayVideo()
    {
        yield return new WaitForEndOfFrame();
        if (GameController.Instance.CurrentUserChannels.available_episodes.Count > GameController.Instance.EpisodeIndex)
        {
            mEpisode = GameController.Instance.CurrentUserChannels.available_episodes[GameController.Instance.EpisodeIndex];

            Seriesname_OnVlcPanel.text = mEpisode.title;
            GameController.Instance.umpPlayerObj_Mov.SetActive(true);
            GameController.Instance.UMP_Mov.Path = CreateLiveVideoURL(mEpisode.id.ToString(), "series", mEpisode.container_extension);
            GameController.Instance.UMP_Mov.Play();
        }
        else
        {
            // Past the last episode, the index steps back to the last one. Nothing plays, because
            // the player was already stopped.
            GameController.Instance.EpisodeIndex = GameController.Instance.EpisodeIndex - 1;
        }
    }

    public void SetPreviousVideo()
    {
        GameController.Instance.UIControllerInstance.InnerCircleRawImage.SetActive(true);
        GameController.Instance.UIControllerInstance.ErrorText.SetActive(false);
        StopAllCoroutines();

        GameController.Instance.UMP_Mov.Stop();
        StartCoroutine(PlayPreviousVideo());

        // The index is clamped at 0 before PlayPreviousVideo resumes at the end of the frame.
        // Example: index 3 plays episode 2, and index 0 replays episode 0.
        if (GameController.Instance.EpisodeIndex > 0)
        {
            GameController.Instance.EpisodeIndex--;
        }
        else
        {
            GameController.Instance.EpisodeIndex = 0;
        }
    }

    private IEnumerator PlayPreviousVideo()
    {
        yield return new WaitForEndOfFrame();
        // Requires a non-empty episode list. The index is at least 0 because SetPreviousVideo
        // clamps it.
        mEpisode = GameController.Instance.CurrentUserChannels.available_episodes[GameController.Instance.EpisodeIndex];

        Seriesname_OnVlcPanel.text = mEpisode.title;
        GameController.Instance.umpPlayerObj_Mov.SetActive(true);
        GameController.Instance.UMP_Mov.Path = CreateLiveVideoURL(mEpisode.id.ToString(), "series", mEpisode.container_extension);
        GameController.Instance.UMP_Mov.Play();
    }

    private string CreateLiveVideoURL(string streamID, string api, string extension)
    {
        if (GameController.Instance.CurrentUserData.server_info.server_protocol == "http")
        {
            return "http://" + GameController.Instance.CurrentUserData.server_info.url +
                   ":" + GameController.Instance.CurrentUserData.server_info.port +
                   "/" +
                   api +
                   "/" +
                   GameController.Instance.CurrentUserData.user_info.username +
                   "/" +
                   GameController.Instance.CurrentUserData.user_info.password +
                   "/" +
                   streamID + "." + extension;
        }
        else
        {
            return "https://" + GameController.Instance.CurrentUserData.server_info.url +
                   ":" + GameController.Instance.CurrentUserData.server_info.port +
                   "/" +
                   api +
                   "/" +
                   GameController.Instance.CurrentUserData.user_info.username +
                   "/" +
                   GameController.Instance.CurrentUserData.user_info.password +
                   "/" +
                   streamID + "." + extension;
        }

    }

    private void DeativeLoader()
    {
        Loader.Instance.Loaderdeactivation();
        Canvas.ForceUpdateCanvases();
    }

    /// <summary>
    /// These pointer handlers set the season label's text to white on enter and black on exit.
    /// </summary>
    public void OnPointerEnter()
    {
        TextSeasson.color = Color.white;
    }

    public void OnPointerExit()
    {
        TextSeasson.color = Color.black;
    }

    /// <summary>
    /// A null or empty url leaves the image as it is. A failed download, or an answer that is no
    /// picture, hides it. A cached file is read instead of downloading.
    /// </summary>
    IEnumerator GetSprite(string url, Image img)
    {
        if (string.IsNullOrEmpty(url))
        {
            yield break;
        }

        // The cache check uses the file path that ResolvePath derives from the URL.
        if (!GetImagesFromResources(ResolvePath(url)))
        {
            WWW webRequest = new WWW(url);
            yield return webRequest;

            // The 50x50 size is only initial, because LoadImage resizes the texture to the decoded
            // picture.
            Texture2D tex = new Texture2D(50, 50);
            if (webRequest.error != null || !tex.LoadImage(webRequest.bytes))
            {
                Destroy(tex);
                img.gameObject.SetActive(false);
            }
            else
            {
                // Pivot (0,0) is the sprite's bottom-left corner.
                img.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
                img.gameObject.SetActive(true);
                yield return new WaitForSeconds(0);
                // Caches the texture as PNG bytes under the .jpg path from ResolvePath. LoadImage
                // reads either format back.
                StartCoroutine(SaveImageInResources(tex, url));
            }
            // Disposed in both branches, after the bytes have been read.
            webRequest.Dispose();
        }
        else
        {
            // Rebuilds the same path that ResolvePath returned for the cache check, then reads the
            // file synchronously.
            string newFileName = url.Replace("/", "");
            newFileName = newFileName.Replace(".", "");
            newFileName = newFileName.Replace(":", "");
            newFileName += ".jpg";
            byte[] data = System.IO.File.ReadAllBytes(Application.persistentDataPath + "/" + newFileName);
            Texture2D tex = new Texture2D(50, 50);
            tex.LoadImage(data);
            tex.Apply();
            img.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
            img.gameObject.SetActive(true);
            yield return new WaitForSeconds(0);
        }
    }

    /// <summary>
    /// Reports only whether a file exists at the given full path; it reads nothing.
    /// </summary>
    bool GetImagesFromResources(string fileName)
    {
        if (!System.IO.File.Exists(fileName))
        {
            return false;
        }
        else return true;
    }

    IEnumerator SaveImageInResources(Texture2D tex, string fileName)
    {
        // The texture is encoded even when the file already exists and nothing gets written.
        byte[] bytes = tex.EncodeToPNG();

        // An existing file is never overwritten, so the first cached copy is kept.
        if (!System.IO.File.Exists(ResolvePath(fileName)))
        {
            System.IO.FileStream fs = System.IO.File.Open(ResolvePath(fileName), System.IO.FileMode.OpenOrCreate);
            System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fs);
            bw.Write(bytes);
            bw.Close();
            fs.Close();
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Strips every slash, dot and colon from the URL and appends .jpg inside the persistent data
    /// folder. Example: a/b.c:d becomes abcd.jpg.
    /// </summary>
    string ResolvePath(string fileName)
    {
        fileName = fileName.Replace("/", "");
        fileName = fileName.Replace(".", "");
        fileName = fileName.Replace(":", "");
        return Application.persistentDataPath + "/" + fileName + ".jpg";
    }

    /// <summary>
    /// Takes the integer part before any "/" and halves it into full stars; an odd integer part
    /// leaves half a star. The first digit of the fraction adds to that and picks the next star: 1–5
    /// gives a half star, above 5 a full one. Example: "6.5/10" → 3 full + 1 half; "8.6" → 5 full;
    /// "9" → 4 full + 1 half; "7.5" → 4 full.
    /// </summary>
    void RatingUI(string rating)
    {
        for (int i = 0; i < SeriesRating.Length; i++)
        {
            // Every star is hidden first, so a lower rating leaves none showing from the previous
            // series.
            SeriesRating[i].gameObject.SetActive(false);
        }

        int Star = 0;
        int Halfstar = 0;

        string[] values = rating.Split('/');

        string charRating = values[0];

        string[] valuesChar = charRating.Split('.');

        int.TryParse(valuesChar[0], out Star);

        // A non-numeric integer part leaves Star at 0. An odd integer part puts 5 into Halfstar,
        // on the same scale as the fraction digit added later. Example: "7.3" gives Star 3 and
        // Halfstar 5 + 3 = 8, so the fourth star is drawn full.
        Halfstar = Star % 2 * 5;
        Star = Star / 2;

        //Fullstars
        for (int i = 0; i < Star; i++)
        {
            // Requires SeriesRating to hold at least Star images.
            SeriesRating[i].sprite = fullstar;
            SeriesRating[i].gameObject.SetActive(true);
        }

        //halfstars
        if (valuesChar.Length > 1)
        {
            Debug.Log(valuesChar);
            int fraction = 0;
            // Only the first fraction digit counts. "6.05" reads 0 and adds nothing, and "6."
            // reads an empty string, which also adds 0.
            int.TryParse(valuesChar[1].Substring(0, System.Math.Min(1, valuesChar[1].Length)), out fraction);
            Halfstar += fraction;
        }
        if (Halfstar != 0)
        {
            // SeriesRating must hold at least Star + 1 images when a half star is shown.
            // Example: "10.5" needs 6.
            SeriesRating[Star].gameObject.SetActive(true);
            // Halfstar ranges from 1 to 14 here. A value up to 5 draws a half star, and 6 or more
            // draws a full one.
            if (Halfstar <= 5)
            {
                SeriesRating[Star].sprite = halfStar;
            }
            else
                SeriesRating[Star].sprite = fullstar;
        }
    }
}
