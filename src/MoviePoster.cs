/*
 * Shows one catalogue tile for a movie, a series or an episode, chosen by which Init overload was
 * called, and enlarges it while the pointer is over it. A click hands the tile's item to
 * GameController: movies and series go through CallMovieInfo or CallSeriesInfo, while an episode
 * starts in the shared UMP_Mov player half a second later. Poster pictures come from
 * SetMoviePoster, or from GetSprite_MoviePoster, which reads or fills a cache file under
 * persistentDataPath.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MoviePoster : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    public UMPUIExample UMP_Mov;
    [SerializeField] Text movieName;
    AvailableChannel channel;
    AvailableChannel_Stream Streamchannel;
    Episode episodes;
    [SerializeField] Image movieImage;
    bool OneTime;
    private void Start()
    {

    }
    /// <summary>
    /// Each overload sets only its own field; OnDisable is what clears the other two, and
    /// OnPointerClick checks channel, then Streamchannel, then episodes.
    /// </summary>
    public void Init(AvailableChannel channel)
    {
        this.channel = channel;
        movieName.text = ArabicSupport.ArabicFixer.Fix(this.channel.name);
    }
    public void Init(AvailableChannel_Stream channel)
    {
        Streamchannel = channel;
        movieName.text = ArabicSupport.ArabicFixer.Fix(Streamchannel.name);

    }
    public void Init(Episode channel)
    {
        episodes = channel;
        movieName.text = ArabicSupport.ArabicFixer.Fix(episodes.title);
    }
    private void OnEnable()
    {

    }

    /// <summary>
    /// Hiding the picture and dropping all three items makes a disabled tile carry nothing into its
    /// next Init.
    /// </summary>
    private void OnDisable()
    {
        movieImage.gameObject.SetActive(false);
        channel = null;
        Streamchannel = null;
        episodes = null;
    }

    /// <summary>
    /// A null sprite is ignored, so the previous picture and its visibility stay as they were.
    /// </summary>
    public void SetMoviePoster(Sprite sp)
    {
        if (sp != null)
        {
            movieImage.sprite = sp;
            movieImage.gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Waits half a second before its cache check. The cache file here ends in ".png", so the same
    /// url gets a separate file from the ".jpg" one written by MovieInformation.
    /// </summary>
    IEnumerator GetSprite_MoviePoster(string url)
    {
        yield return new WaitForSeconds(0.5f);
        if (!GetImagesFromResources(url))
        {
            WWW www = new WWW(url);
            yield return www;

            // A failed download, or an answer that is no picture, is neither shown nor kept.
            Texture2D texture = new Texture2D(50, 50);
            if (!string.IsNullOrEmpty(www.error) || !texture.LoadImage(www.bytes))
            {
                Destroy(texture);
                yield break;
            }
            movieImage.sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0f, 0f));
            movieImage.gameObject.SetActive(true);
            StartCoroutine(SaveImageInResources(texture, url));
            yield return new WaitForSeconds(0);
        }
        else
        {
            string file = url.Replace("/", "");
            file = file.Replace(".", "");
            file = file.Replace(":", "");
            file = file + ".png";
            var bytes = File.ReadAllBytes(Application.persistentDataPath + "/" + file);
            Texture2D texture = new Texture2D(50, 50);
            texture.LoadImage(bytes);
            texture.Apply();
            movieImage.sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0f, 0f));
            movieImage.gameObject.SetActive(true);
            yield return new WaitForSeconds(0);
        }
    }

    /// <summary>
    /// Unlike MovieInformation, this version resolves the path itself and takes the raw url.
    /// </summary>
    bool GetImagesFromResources(string fileName)
    {
        if (!File.Exists(ResolvePath(fileName)))
        {
            return false;
        }
        return true;
    }
    private IEnumerator SaveImageInResources(Texture2D tex, string fileName)
    {
        byte[] byteArray = tex.EncodeToPNG();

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
        Debug.Log(fileName + "  " + movieName.text);
        fileName = fileName.Replace("/", "");
        fileName = fileName.Replace(".", "");
        fileName = fileName.Replace(":", "");
        return Application.persistentDataPath + "/" + fileName + ".png";
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Grows the tile by a tenth while hovered; press and release set it back to normal size,
        // and it stays there until the pointer enters again.
        transform.localScale = Vector3.one * 1.1f;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        transform.localScale = Vector3.one * 1f;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        transform.localScale = Vector3.one * 1.0f;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        transform.localScale = Vector3.one * 1.0f;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (channel != null)
        {
            // MovieIndex is the movie's position in available_channele_Movie, or -1 when it is not
            // there; MovieInformation's next and previous step from it.
            GameController.Instance.currentAvailableChannel = null;
            GameController.Instance.MovieIndex = GameController.Instance.CurrentUserChannels.available_channele_Movie.IndexOf(channel);
            GameController.Instance.currentAvailableChannel = channel;
            GameController.Instance.CallMovieInfo(channel.stream_id.ToString());
        }
        else if (Streamchannel != null)
        {
            GameController.Instance.currentAvailableChannel_Stream = Streamchannel;
            GameController.Instance.CallSeriesInfo();

        }
        else if (episodes != null)
        {
            // The episode plays here directly, with the "series" path and the episode id, instead
            // of going through an info request.
            GameController.Instance.EpisodeIndex = GameController.Instance.CurrentUserChannels.available_episodes.IndexOf(episodes);
            GameController.Instance.currentEpisodes = episodes;
            SeriesInformation.Instance.Seriesname_OnVlcPanel.text = episodes.title;


            GameController.Instance.UIControllerInstance.InnerCircleRawImage.SetActive(true);
            GameController.Instance.UIControllerInstance.ErrorText.SetActive(false);


            GameController.Instance.umpPlayerObj_Mov.SetActive(true);
            GameController.Instance.UMP_Mov.Path = CreateLiveVideoURL(GameController.Instance.currentEpisodes.id.ToString(), "series", GameController.Instance.currentEpisodes.container_extension);
            Invoke("StartPlayback", 0.5f);
        }
    }

    private void StartPlayback()
    {
        GameController.Instance.UMP_Mov.Play();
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

}
