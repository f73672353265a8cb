/*
 * Fills a movie detail panel from GameController.Instance.currentMovieInfo each time
 * GameController raises MovieInfoGetSuccesFully, and plays the movie list in the shared UMP_Mov
 * player. Init writes the texts, star rating, poster and backdrop. Its GetSprite coroutines read
 * each picture from a cache file under persistentDataPath, or download it and then store it there.
 * AddToFav and RemoveToFav change the favourite lists held in memory and write them back through
 * DataHandler under a key made of username plus server url. SetVideo, SetNextVideo and
 * SetPreviousVideo set GameController.Instance.MovieIndex and build the stream address with
 * CreateLiveVideoURL; next and previous first wait for blnMovieInfo before playing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class MovieInformation : MonoBehaviour
{
    /// <summary>
    /// Channel that PlayVideo or PlayPreviousVideo is moving to; it is also written into
    /// gameController.currentAvailableChannel.
    /// </summary>
    AvailableChannel mChannel;
    [SerializeField] Text MovieName, Description, DirectedBy, Duration, Releasedate, Genre, StarCast;
    [SerializeField] Image movieImage, backdropImage;
    [SerializeField] Image[] MovieRating;
    [SerializeField] Sprite blankMovieImg, fullstar, halfStar;
    [SerializeField] Sprite DefaultSprite;
    GameController gameController;

    private void Awake()
    {
        // Sets the static Instance in Awake, so it exists before any OnEnable or Start that reads
        // it.
        Instance = this;
    }

    private void OnEnable()
    {
        // Looked up on each enable; OnDisable uses this same reference to unsubscribe, so Init is
        // registered at most once per enable.
        gameController = FindObjectOfType<GameController>();
        gameController.MovieInfoGetSuccesFully += Init;
    }

    private void OnDisable()
    {
        gameController.MovieInfoGetSuccesFully -= Init;
    }

    /// <summary>
    /// Runs whenever movie info has arrived, so every field is reset or overwritten here; nothing
    /// from the previous movie is assumed to be cleared.
    /// </summary>
    void Init()
    {
        // Starts in the "add" state and flips to "remove" when the current channel is found in the
        // first movie category list, which holds the favourites, compared with ==.
        AddToFavBtn.gameObject.SetActive(true);
        RemoveToFavBtn.gameObject.SetActive(false);
        foreach (var favMovie in gameController.CurrentUserChannels.categories_Movie[0].availableChannel)
        {
            if (favMovie == gameController.currentAvailableChannel)
            {
                AddToFavBtn.gameObject.SetActive(false);
                RemoveToFavBtn.gameObject.SetActive(true);
            }
        }
        // Both posters stay hidden until one of the picture branches below turns them back on.
        movieImage.gameObject.SetActive(false);
        movieImage_OnVlcPanel.gameObject.SetActive(false);
        MovieName.text = ArabicSupport.ArabicFixer.Fix(gameController.currentAvailableChannel.name);

        // An empty description hides its text object; other empty fields stay visible and show
        // "N/A".
        if (string.IsNullOrEmpty(GameController.Instance.currentMovieInfo.info.description))
        {
            Description.text = "";
            Description.gameObject.SetActive(false);
        }
        else
        {

            Description.text = ArabicSupport.ArabicFixer.Fix(GameController.Instance.currentMovieInfo.info.description);
            Description.gameObject.SetActive(true);
        }
        

        if (string.IsNullOrEmpty(GameController.Instance.currentMovieInfo.info.director))
        {
            DirectedBy.text = "N/A";
        }
        else
        {
            DirectedBy.text = ArabicSupport.ArabicFixer.Fix(GameController.Instance.currentMovieInfo.info.director);
        }

        if (string.IsNullOrEmpty(GameController.Instance.currentMovieInfo.info.video.duration))
        {
            Duration.text = "N/A";
        }
        else
        {
            // A duration in seconds is shown as hours, minutes and seconds; one in time notation as it comes.
            float seconds;
            if (float.TryParse(GameController.Instance.currentMovieInfo.info.video.duration, out seconds))
            {
                // For example "5400" parses to 5400 seconds, and TimeSpan prints it as "01:30:00".
                Duration.text = TimeSpan.FromSeconds(seconds).ToString();
            }
            else
            {
                Duration.text = GameController.Instance.currentMovieInfo.info.video.duration;
            }
        }

        if (string.IsNullOrEmpty(GameController.Instance.currentMovieInfo.info.releasedate))
        {
            Releasedate.text = "N/A";
        }
        else
        {
            Releasedate.text = GameController.Instance.currentMovieInfo.info.releasedate;
        }

        if (string.IsNullOrEmpty(GameController.Instance.currentMovieInfo.info.genre))
        {
            Genre.text = "N/A";
        }
        else
        {
            Genre.text = GameController.Instance.currentMovieInfo.info.genre;
        }

        if (string.IsNullOrEmpty(GameController.Instance.currentMovieInfo.info.actors))
        {
            StarCast.text = "N/A";
        }
        else
        {
            StarCast.text = GameController.Instance.currentMovieInfo.info.actors;
        }

        if (!string.IsNullOrEmpty(GameController.Instance.currentMovieInfo.info.rating))
        {
            // An empty rating still goes through RatingUI, which then hides every star.
            RatingUI(GameController.Instance.currentMovieInfo.info.rating);
        }
        else
        {
            RatingUI("");
        }

        // When both cover_big and movie_image are set, each image gets two GetSprite coroutines. A
        // cached picture is applied at once on StartCoroutine, so movie_image, started later,
        // wins. For downloads, the request that finishes last sets the sprite.
        if (!string.IsNullOrEmpty(GameController.Instance.currentMovieInfo.info.cover_big))
        {
            movieImage.sprite = blankMovieImg;
            movieImage_OnVlcPanel.sprite = blankMovieImg;
            movieImage.gameObject.SetActive(true);
            StartCoroutine(GetSprite(GameController.Instance.currentMovieInfo.info.cover_big, movieImage));

            movieImage_OnVlcPanel.gameObject.SetActive(true);
            StartCoroutine(GetSprite(GameController.Instance.currentMovieInfo.info.cover_big, movieImage_OnVlcPanel));
        }

        if (!string.IsNullOrEmpty(GameController.Instance.currentMovieInfo.info.movie_image))
        {
            movieImage.sprite = blankMovieImg;
            movieImage_OnVlcPanel.sprite = blankMovieImg;
            StartCoroutine(GetSprite(GameController.Instance.currentMovieInfo.info.movie_image, movieImage));
            StartCoroutine(GetSprite(GameController.Instance.currentMovieInfo.info.movie_image, movieImage_OnVlcPanel));
            movieImage.gameObject.SetActive(true);
            movieImage_OnVlcPanel.gameObject.SetActive(true);
        }
        else if (string.IsNullOrEmpty(GameController.Instance.currentMovieInfo.info.cover_big))
        {
            movieImage.gameObject.SetActive(false);
            movieImage_OnVlcPanel.gameObject.SetActive(false);

        }

        // Cleared first so the previous movie's backdrop never shows while the new one loads; only
        // the first backdrop_path entry is used.
        backdropImage.sprite = null;
        if (GameController.Instance.currentMovieInfo.info.backdrop_path.Count > 0)
        {
            if (!string.IsNullOrEmpty(GameController.Instance.currentMovieInfo.info.backdrop_path[0]))
            {
                StartCoroutine(GetSprite(GameController.Instance.currentMovieInfo.info.backdrop_path[0], backdropImage));
                backdropImage.gameObject.SetActive(true);
            }
            else { backdropImage.gameObject.SetActive(false); }
        }
        else { backdropImage.gameObject.SetActive(false); }

        // Listeners are removed before being added, so calling Init again does not make one click
        // add or remove the favourite several times.
        AddToFavBtn.onClick.RemoveAllListeners();
        AddToFavBtn.onClick.AddListener(AddToFav);

        RemoveToFavBtn.onClick.RemoveAllListeners();
        RemoveToFavBtn.onClick.AddListener(RemoveToFav);

        // The loader is hidden one second later by name through Invoke, whether or not the
        // pictures have finished.
        Invoke("DeativeLoader", 1);
    }

    /// <summary>
    /// Adds the current channel to the favourites category and to FavMovies, then reads each stored
    /// dictionary, replaces this user's entry and saves it. For example username "user" and url
    /// "host" give the key "userhost".
    /// </summary>
    void AddToFav()
    {
        gameController.CurrentUserChannels.categories_Movie[0].availableChannel.Add(GameController.Instance.currentAvailableChannel);
        Dictionary<string, ServerAPIDATA> storedChannelsInfo = DataHandler.GetChannelInfo();
        storedChannelsInfo[gameController.CurrentUserData.user_info.username + gameController.CurrentUserData.server_info.url] = gameController.CurrentUserChannels;
        DataHandler.SaveUsers_ChannelInfo(storedChannelsInfo);

        Dictionary<string, FAVDATA> storedFavInfo = DataHandler.GetFavInfo();
        gameController.CurrentFavData.FavMovies.Add(GameController.Instance.currentAvailableChannel);
        storedFavInfo[gameController.CurrentUserData.user_info.username + gameController.CurrentUserData.server_info.url] = gameController.CurrentFavData;
        DataHandler.SaveFav(storedFavInfo);
        AddToFavBtn.gameObject.SetActive(false);
        RemoveToFavBtn.gameObject.SetActive(true);
    }

    void RemoveToFav()
    {
        // The channel list removes the one entry equal to the current channel, while FavMovies
        // drops every entry with the same stream_id.
        gameController.CurrentUserChannels.categories_Movie[0].availableChannel.Remove(GameController.Instance.currentAvailableChannel);
        Dictionary<string, ServerAPIDATA> storedChannelsInfo = DataHandler.GetChannelInfo();
        storedChannelsInfo[gameController.CurrentUserData.user_info.username + gameController.CurrentUserData.server_info.url] = gameController.CurrentUserChannels;
        DataHandler.SaveUsers_ChannelInfo(storedChannelsInfo);

        Dictionary<string, FAVDATA> storedFavInfo = DataHandler.GetFavInfo();
        gameController.CurrentFavData.FavMovies.RemoveAll(x => x.stream_id == GameController.Instance.currentAvailableChannel.stream_id);
        storedFavInfo[gameController.CurrentUserData.user_info.username + gameController.CurrentUserData.server_info.url] = gameController.CurrentFavData;
        DataHandler.SaveFav(storedFavInfo);
        AddToFavBtn.gameObject.SetActive(true);
        RemoveToFavBtn.gameObject.SetActive(false);
    }

    public static MovieInformation Instance;
    /// <summary>
    /// MovieIndex becomes the current channel's position in available_channele_Movie, or -1 when it
    /// is not there; next and previous step from this value.
    /// </summary>
    public void SetVideo()
    {
        // Turns on InnerCircleRawImage and hides ErrorText before the new stream starts.
        GameController.Instance.UIControllerInstance.InnerCircleRawImage.SetActive(true);
        GameController.Instance.UIControllerInstance.ErrorText.SetActive(false);
        GameController.Instance.MovieIndex = GameController.Instance.CurrentUserChannels.available_channele_Movie.IndexOf(GameController.Instance.currentAvailableChannel);

        moviename_OnVlcPanel.text = ArabicSupport.ArabicFixer.Fix(gameController.currentAvailableChannel.name);


        GameController.Instance.umpPlayerObj_Mov.SetActive(true);
        GameController.Instance.UMP_Mov.Path = CreateLiveVideoURL(GameController.Instance.currentAvailableChannel.stream_id.ToString(), "movie", GameController.Instance.currentAvailableChannel.container_extension);
        // Play is delayed half a second after the path is set, through Invoke by method name.
        Invoke("StartPlayback", 0.5f);

    }

    private void StartPlayback()
    {
        GameController.Instance.UMP_Mov.Play();
    }



    [SerializeField] Image movieImage_OnVlcPanel;
    [SerializeField] Text moviename_OnVlcPanel;
    [SerializeField] Button play_Btn;
    [SerializeField] Button AddToFavBtn;
    [SerializeField] Button RemoveToFavBtn;
    /// <summary>
    /// Set true after any picture download that succeeds; nothing in this class sets it back to
    /// false.
    /// </summary>
    public bool blnImgDownloaded;

    /// <summary>
    /// The order matters: PlayVideo first yields to the end of the frame, so the increment below is
    /// already in place when it reads MovieIndex. blnMovieInfo is cleared first so that its wait
    /// loop holds until the new movie's info arrives.
    /// </summary>
    public void SetNextVideo()
    {
        GameController.Instance.blnMovieInfo = false;
        GameController.Instance.UIControllerInstance.InnerCircleRawImage.SetActive(true);
        GameController.Instance.UIControllerInstance.ErrorText.SetActive(false);
        GameController.Instance.UMP_Mov.Stop();
        StartCoroutine(PlayVideo());
        GameController.Instance.MovieIndex = GameController.Instance.MovieIndex + 1;
    }

    IEnumerator PlayVideo()
    {
        yield return new WaitForEndOfFrame();

        // Past the end of the list nothing is played, the stopped player stays stopped, and
        // MovieIndex returns to the position of the movie that was current.
        if (GameController.Instance.CurrentUserChannels.available_channele_Movie.Count > GameController.Instance.MovieIndex)
        {
            mChannel = GameController.Instance.CurrentUserChannels.available_channele_Movie[GameController.Instance.MovieIndex];
            gameController.currentAvailableChannel = mChannel;
            moviename_OnVlcPanel.text = ArabicSupport.ArabicFixer.Fix(mChannel.name);
            StartCoroutine(GameController.Instance.APIhandlerInstance.Movie_Info(mChannel.stream_id.ToString()));
            // Checked once per frame; the Movie_Info request started above must end with
            // blnMovieInfo set true, or the coroutine keeps waiting and never plays.
            while (!GameController.Instance.blnMovieInfo)
            {
                yield return null;
            }


            GameController.Instance.umpPlayerObj_Mov.SetActive(true);
            GameController.Instance.UMP_Mov.Path = CreateLiveVideoURL(mChannel.stream_id.ToString(), "movie", mChannel.container_extension);
            Invoke("StartPlayback", 0.5f);

        }
        else
        {
            GameController.Instance.MovieIndex = GameController.Instance.CurrentUserChannels.available_channele_Movie.IndexOf(GameController.Instance.currentAvailableChannel);
        }
    }

    /// <summary>
    /// MovieIndex is clamped at 0, so "previous" on the first movie, or from -1, loads index 0
    /// again. PlayPreviousVideo reads the value after the end of the frame.
    /// </summary>
    public void SetPreviousVideo()
    {
        GameController.Instance.blnMovieInfo = false;
        GameController.Instance.UIControllerInstance.InnerCircleRawImage.SetActive(true);
        GameController.Instance.UIControllerInstance.ErrorText.SetActive(false);
        GameController.Instance.UMP_Mov.Stop();
        StartCoroutine(PlayPreviousVideo());
        if (GameController.Instance.MovieIndex > 0)
        {
            GameController.Instance.MovieIndex = GameController.Instance.MovieIndex - 1;
        }
        else
        {
            GameController.Instance.MovieIndex = 0;
        }
    }

    IEnumerator PlayPreviousVideo()
    {
        yield return new WaitForEndOfFrame();

        // Unlike PlayVideo there is no bounds check here; the clamp in SetPreviousVideo keeps the
        // index from going below zero.
        mChannel = GameController.Instance.CurrentUserChannels.available_channele_Movie[(GameController.Instance.MovieIndex)];
        StartCoroutine(GameController.Instance.APIhandlerInstance.Movie_Info(mChannel.stream_id.ToString()));
        gameController.currentAvailableChannel = mChannel;

        moviename_OnVlcPanel.text = ArabicSupport.ArabicFixer.Fix(mChannel.name);

        while (!GameController.Instance.blnMovieInfo)
        {
            yield return null;
        }


        GameController.Instance.umpPlayerObj_Mov.SetActive(true);
        GameController.Instance.UMP_Mov.Path = CreateLiveVideoURL(mChannel.stream_id.ToString(), "movie", mChannel.container_extension);
        Invoke("StartPlayback", 0.5f);
    }

    private string CreateLiveVideoURL(string streamID, string api, string extension)
    {
        if (GameController.Instance.CurrentUserData.server_info.server_protocol == "http")
        {
            return ("http://" + GameController.Instance.CurrentUserData.server_info.url + ":" + GameController.Instance.CurrentUserData.server_info.port + "/" + api + "/" + GameController.Instance.CurrentUserData.user_info.username + "/" + GameController.Instance.CurrentUserData.user_info.password + "/" + streamID + "." + extension);
        }
        else
        {
            return ("https://" + GameController.Instance.CurrentUserData.server_info.url + ":" + GameController.Instance.CurrentUserData.server_info.port + "/" + api + "/" + GameController.Instance.CurrentUserData.user_info.username + "/" + GameController.Instance.CurrentUserData.user_info.password + "/" + streamID + "." + extension);
        }
    }

    void DeativeLoader()
    {
        Loader.Instance.Loaderdeactivation();
    }

    /// <summary>
    /// The cache name comes from ResolvePath. A cached file is read and applied within
    /// StartCoroutine itself, before the first yield; a download is applied only after the request
    /// completes.
    /// </summary>
    IEnumerator GetSprite(string url, Image img)
    {
        if (string.IsNullOrEmpty(url)) yield break;
        if (!GetImagesFromResources(ResolvePath(url)))
        {
            WWW www = new WWW(url);
            yield return www;

            // A failed download, or an answer that is no picture, is neither shown nor kept.
            Texture2D texture = new Texture2D(50, 50);
            if (string.IsNullOrEmpty(www.error) && texture.LoadImage(www.bytes))
            {
                blnImgDownloaded = true;

                // The pivot (0,0) puts the sprite's origin at its bottom-left corner.
                img.sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0f, 0f));
                yield return new WaitForSeconds(0);
                // The texture is stored PNG-encoded, though the file name ends in ".jpg";
                // LoadImage reads it back either way.
                StartCoroutine(SaveImageInResources(texture, url));
            }
            else
            {
                Destroy(texture);
            }
            www.Dispose();
        }
        else
        {
            // Builds the same name as ResolvePath, inline.
            string file = url.Replace("/", "");
            file = file.Replace(".", "");
            file = file.Replace(":", "");
            file = file + ".jpg";
            var bytes = File.ReadAllBytes(Application.persistentDataPath + "/" + file);
            Texture2D texture = new Texture2D(50, 50);
            texture.LoadImage(bytes);
            texture.Apply();
            img.sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0f, 0f));
            yield return new WaitForSeconds(0);
        }
    }

    /// <summary>
    /// Expects a path that is already resolved; GetSprite passes ResolvePath(url).
    /// </summary>
    bool GetImagesFromResources(string fileName)
    {
        if (!File.Exists(fileName))
        {
            return false;
        }
        return true;
    }

    private IEnumerator SaveImageInResources(Texture2D tex, string fileName)
    {
        byte[] byteArray = tex.EncodeToPNG();

        // An existing cache file is never overwritten, so the first stored copy of a url is kept.
        if (!File.Exists(ResolvePath(fileName)))
        {
            FileStream saveImage = File.Open(ResolvePath(fileName), FileMode.OpenOrCreate);
            BinaryWriter binary = new BinaryWriter(saveImage);
            binary.Write(byteArray);
            binary.Close();
            saveImage.Close();
            yield return new WaitForEndOfFrame();
        }
    }


    private string ResolvePath(string fileName)
    {
        fileName = fileName.Replace("/", "");
        fileName = fileName.Replace(".", "");
        fileName = fileName.Replace(":", "");
        return Application.persistentDataPath + "/" + fileName + ".jpg";
    }


    /// <summary>
    /// Maps a score before "/" onto star images at half its integer value: every star is hidden
    /// first, then full stars are laid and one extra star may be added at index stars.
    /// </summary>
    void RatingUI(string rating)
    {
        for (int i = 0; i < MovieRating.Length; i++)
        {
            MovieRating[i].gameObject.SetActive(false);
        }

        // For example "7.5/10" gives ["7","5"]: stars 7 makes half 5 and stars 3, the fraction
        // adds 5 to make half 10, so index 3 also gets fullstar, for four stars. "8.2" gives four
        // full stars and a halfStar at index 4.
        string[] result = rating.Split('/')[0].Split('.');
        int stars = 0;
        // A value that does not parse, including the empty string, leaves stars at 0.
        int.TryParse(result[0], out stars);
        // An odd integer part leaves half a star; the first digit of the fraction adds to it.
        int half = stars % 2 * 5;
        stars = stars / 2;
        for (int i = 0; i < stars; i++)
        {
            MovieRating[i].sprite = fullstar;
            MovieRating[i].gameObject.SetActive(true);
        }

        if (result.Length > 1)
        {
            int fraction = 0;
            int.TryParse(result[1].Substring(0, Math.Min(1, result[1].Length)), out fraction);
            half += fraction;
        }
        // A nonzero half uses MovieRating[stars], so the array needs more entries than the number
        // of full stars.
        if (half != 0)
        {
            MovieRating[stars].gameObject.SetActive(true);
            if (half <= 5)
            {
                MovieRating[stars].sprite = halfStar;
            }
            else
            {
                MovieRating[stars].sprite = fullstar;
            }
        }

    }
}
