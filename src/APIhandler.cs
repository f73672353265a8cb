/*
 * Fetches account, stream, category, series-episode and programme-guide data from a media server
 * over HTTP with Unity's WWW class, and turns each response into objects held on
 * GameController.Instance. A login checks the account status and stores the user under the key
 * username + server url, and in the client app it then asks GameController for the channel
 * download. ChannelAPI requests the three stream lists before the three category lists and hands
 * each body to Processjson_ServerAPI through TryProcessjson_ServerAPI, because category Init runs
 * against the stream lists. The series-category step persists channels and favourites and marks
 * the update complete. Epg downloads an XML guide, and Process_Epg parses and saves it. Progress
 * and failures go through Loader, ErrorManager and the Language component's LoaderText, whose
 * earlier text is kept in GameController.Instance.LoaderOldText and put back when a download ends
 * or fails.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.IO;
using LitJson;
using UnityEngine.UI;
using System.Text;
using System.Xml;

/// <summary>
/// Expects Language and SeriesInformation components on the same GameObject, since methods here
/// fetch them with GetComponent each time they need them.
/// </summary>
public class APIhandler : MonoBehaviour
{
    /// <summary>
    /// Replaced with the server link by Login and with baseUrl by ChannelAPI; ChannelAPI builds all
    /// six of its request URLs from it.
    /// </summary>
    [Header("URL")]
    [SerializeField] [TextArea]
    private string BaseURL;
    [SerializeField]
    string NETWORKURL;

    /// <summary>
    /// Appended after the server link and a slash, with nothing added before "username=", so any
    /// separator the query needs must already be part of this value; Movie_Info and
    /// GetSeries_Channel reuse it.
    /// </summary>
    [SerializeField]
    public string loginApi;
    /// <summary>
    /// Shared path for the six channel requests; each suffix field below is joined directly after
    /// the escaped password value.
    /// </summary>
    [SerializeField]
    private string channelApi;
    [SerializeField]
    private string live_categories;
    [SerializeField]
    private string movie_categories;
    [SerializeField]
    private string series_categories;

    /// <summary>
    /// Suffixes for the three stream-list requests, which ChannelAPI sends before any category
    /// request.
    /// </summary>
    [SerializeField]
    private string live_StreamAPI;
    [SerializeField]
    private string movie_StreamAPI;
    [SerializeField]
    private string series_StreamAPI;

    [SerializeField]
    private string Movie_InfoAPI;

    /// <summary>
    /// Sits between the password and the series id, so the id is always the last part of the
    /// episode URL.
    /// </summary>
    [SerializeField]
    private string Series_EpisodeAPI;

    //EPG
    [SerializeField]
    string EPG_Api;

    /// <summary>
    /// The login response as parsed by JsonUtility; CreateClientUrl reads its server_info, while
    /// later requests read GameController.Instance.CurrentUserData instead.
    /// </summary>
    public USERDATA logininfo;

    private void Start()
    {
    }

    /// <summary>
    /// Entry point for the login form: link is the server address, and nickName is stored on the
    /// user, with a fixed name used when it is empty.
    /// </summary>
    public void Login_Method(string userName, string userpassword, string link, string nickName)
    {
        StartCoroutine(Login(userName, userpassword, link, nickName));
    }

    IEnumerator Login(string userName, string userPassword, string link, string nickName)
    {
        // BaseURL takes the link before the request is built, although the login URL itself is
        // built from link directly.
        BaseURL = link;
        // Both credentials are escaped so that reserved characters stay inside their parameter,
        // e.g. a password "a&b" is sent as "a%26b" and does not start a new query field.
        string url = (link + '/' + loginApi + "username=" + Uri.EscapeDataString(userName) + "&password=" + Uri.EscapeDataString(userPassword));
        using (WWW www = new WWW(url))
        {
            yield return www;
            // An empty error only means the transfer worked; Processjson_login still decides
            // whether the account is accepted.
            if (string.IsNullOrEmpty(www.error))
            {
                Processjson_login(www.text, nickName);
            }
            else
            {
                ErrorManager.Instance.showError(www.error);
                Debug.Log(www.error);
            }
        }
    }
    private void Processjson_login(string jsonString, string nickName)
    {


        // JsonUtility fills only the fields whose names match response keys, and the checks below
        // then decide whether the login counts.
        logininfo = JsonUtility.FromJson<USERDATA>(jsonString);
        // auth 0 means the user name or password was rejected; the method stops before anything is
        // stored.
        if (logininfo.user_info.auth == 0)
        {
            ErrorManager.Instance.showError(GameController.Instance.LoginInvalidUserPass);
            return;
        }


        // Expired is tested before the general Active test so that it gets its own localized
        // message; any other non-Active status shows the server's own message text.
        if (logininfo.user_info.status == "Expired")
        {
            ErrorManager.Instance.showError(GameController.Instance.LoginAccountStatusExpired);
            return;
        }

        if (logininfo.user_info.status != "Active")
        {
            ErrorManager.Instance.showError(logininfo.user_info.message);
            return;
        }

        // The nickname is only kept locally on the stored user; an empty one is replaced by a
        // fixed placeholder.
        if (!string.IsNullOrEmpty(nickName))
        {
            logininfo.user_info.nickName = nickName;
        }
        else
        {
            logininfo.user_info.nickName = "Any Name";
        }


        // Users are keyed by the username followed directly by the server url, e.g. user1 on srv
        // gives "user1srv"; the same pattern keys the channel, favourite and EPG stores.
        Dictionary<string, USERDATA> storedAllUsers = DataHandler.GetUsersdata();
        // Only a first login under this key gets default sort settings, language index 0 and a
        // fresh ChannelAutoUpdate time; an existing entry stays in the dictionary as it was, and
        // the dictionary is saved either way.
        if (!storedAllUsers.ContainsKey(logininfo.user_info.username + logininfo.server_info.url))
        {
            storedAllUsers.Add(logininfo.user_info.username + logininfo.server_info.url, logininfo);
            logininfo.SortData.SortChannelCategory = "Default";
            logininfo.SortData.SortChannels = "Default";
            logininfo.SortData.SortMovies = "Default";
            logininfo.SortData.SortSeries = "Default";
            logininfo.SortData.SortEpisode = "Default";
            PlayerPrefs.SetInt("PlayerLanguage", 0);

            // InstallEPG measures the time since this moment to decide whether a day has passed
            // since the last update.
            PlayerPrefs.SetString("ChannelAutoUpdate", DateTime.Now.ToString());
        }

        DataHandler.SaveUsersdata(storedAllUsers);


        // Without the client-app flag the login only adds the user to the saved list and shows a
        // confirmation; no channels are fetched from here.
        if (!GameController.Instance.blnClientApp)
        {
            ErrorManager.Instance.showError(GameController.Instance.LoginUserAdded);
            PlayerPrefs.SetInt("PlayerLoginOnce", 1);
        }
        else
        {
            // The remember-me toggle decides whether the credentials and the chosen portal index
            // are kept in PlayerPrefs for the next start; when it is off they are cleared and the
            // portal index goes back to 0.
            if (GameController.Instance.UIControllerInstance.toggleCheckbox.GetComponent <Toggle > ().isOn)
            {
                PlayerPrefs.SetInt("PlayerLoginOnce", 1);
                PlayerPrefs.SetString("Userid", logininfo.user_info.username);
                PlayerPrefs.SetString("Password", logininfo.user_info.password);
                PlayerPrefs.SetInt("Portal", GameController.Instance.UIControllerInstance.multiDnsDropdown.value);
            }
            else
            {
                PlayerPrefs.SetInt("PlayerLoginOnce", 0);
                PlayerPrefs.SetString("Userid", null);
                PlayerPrefs.SetString("Password", null);
                PlayerPrefs.SetInt("Portal", 0);
            }

            //CALL FOR CHANNEL API

            GameController.Instance.GetChannels(logininfo.user_info.username + logininfo.server_info.url, CreateClientUrl(), false);
        }

        // Runs in both branches, after the user list has been saved and, in the client app, after
        // the channel fetch has been requested.
        GameController.Instance.Call_LoginSuccessful();


    }

    /// <summary>
    /// Starts the full channel download; the catch applies the same loader cleanup that a failed
    /// request inside ChannelAPI does.
    /// </summary>
    public void GetUserChannels(string userName, string userPassword, string baseUrl)
    {
        try
        {
            StartCoroutine(ChannelAPI(userName, userPassword, baseUrl));
        } catch(Exception e)
        {
            ErrorManager.Instance.showError(e.Message);
            Loader.Instance.Loaderdeactivation();
            this.GetComponent<Language>().LoaderText.text = GameController.Instance.LoaderOldText;
        }
        
    }

    IEnumerator ChannelAPI(string userName, string userPassword, string baseUrl)
    {
        // Stays false until the series-category step has saved everything; a failed request or a
        // processing error leaves it false.
        GameController.Instance.IsUpdationCompleted = false;
        // The current loader text is kept before it is replaced, so that the error paths and the
        // final save step can put it back.
        GameController.Instance.LoaderOldText = this.GetComponent<Language>().LoaderText.text;
        this.GetComponent<Language>().LoaderText.text = GameController.Instance.OldLoader;

        BaseURL = baseUrl;
        // The credentials are escaped once here, and all six URLs below reuse the escaped values.
        userName = Uri.EscapeDataString(userName);
        userPassword = Uri.EscapeDataString(userPassword);
        // Each URL is BaseURL, a slash, channelApi, the credentials and one type-specific suffix.
        string url_live_categories = BaseURL + '/' + channelApi + "username=" + userName + "&password=" + userPassword + live_categories;
        string url_movie_categories = BaseURL + '/' + channelApi + "username=" + userName + "&password=" + userPassword + movie_categories;
        string url_series_categories = BaseURL + '/' + channelApi + "username=" + userName + "&password=" + userPassword + series_categories;

        string url_live_Stream = BaseURL + '/' + channelApi + "username=" + userName + "&password=" + userPassword + live_StreamAPI;
        string url_movie_Stream = BaseURL + '/' + channelApi + "username=" + userName + "&password=" + userPassword + movie_StreamAPI;
        string url_series_Stream = BaseURL + '/' + channelApi + "username=" + userName + "&password=" + userPassword + series_StreamAPI;
        
        // Requests run one after another, and any failure ends the coroutine with yield break so
        // that later lists are not fetched. Stream processing has no yield before it finishes, so
        // it completes inside StartCoroutine and the stream lists are filled before the category
        // steps call Init on them.
        using (WWW www = new WWW(url_live_Stream))
        {
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                StartCoroutine(TryProcessjson_ServerAPI(www.text, "Live_Stream"));

            }
            else
            {
                ErrorManager.Instance.showError(www.error);
                Debug.Log(www.error);
                Loader.Instance.Loaderdeactivation();
                this.GetComponent<Language>().LoaderText.text = GameController.Instance.LoaderOldText;
                yield break;

            }
        }

        using (WWW www = new WWW(url_movie_Stream))
        {
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                StartCoroutine(TryProcessjson_ServerAPI(www.text, "Movie_Stream"));
            }
            else
            {
                ErrorManager.Instance.showError(www.error);
                Debug.Log(www.error);
                Loader.Instance.Loaderdeactivation();
                this.GetComponent<Language>().LoaderText.text = GameController.Instance.LoaderOldText;
                yield break;

            }
        }

        using (WWW www = new WWW(url_series_Stream))
        {
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                StartCoroutine(TryProcessjson_ServerAPI(www.text, "Series_Stream"));
            }
            else
            {
                ErrorManager.Instance.showError(www.error);
                Debug.Log(www.error);
                Loader.Instance.Loaderdeactivation();
                this.GetComponent<Language>().LoaderText.text = GameController.Instance.LoaderOldText;
                yield break;

            }
        }

        // Category processing yields once per category, so it carries on over later frames while
        // the next request is already downloading.
        using (WWW www = new WWW(url_live_categories))
        {
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                StartCoroutine(TryProcessjson_ServerAPI(www.text, "Live_Cat"));
            }
            else
            {
                ErrorManager.Instance.showError(www.error);
                Debug.Log(www.error);
                Loader.Instance.Loaderdeactivation();
                this.GetComponent<Language>().LoaderText.text = GameController.Instance.LoaderOldText;
                yield break;
            }
        }

        using (WWW www = new WWW(url_movie_categories))
        {

            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                StartCoroutine(TryProcessjson_ServerAPI(www.text, "Movie_Cat"));
            }
            else
            {
                ErrorManager.Instance.showError(www.error);
                Debug.Log(www.error);
                Loader.Instance.Loaderdeactivation();
                this.GetComponent<Language>().LoaderText.text = GameController.Instance.LoaderOldText;
                yield break;

            }
        }

        // Series categories come last; their processing is the step that goes on to persist the
        // data and hide the loader.
        using (WWW www = new WWW(url_series_categories))
        {
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                StartCoroutine(TryProcessjson_ServerAPI(www.text, "Series_Cat"));
            }
            else
            {
                ErrorManager.Instance.showError(www.error);
                Debug.Log(www.error);
                Loader.Instance.Loaderdeactivation();
                this.GetComponent<Language>().LoaderText.text = GameController.Instance.LoaderOldText;
                yield break;

            }



        }

        
    }

    // Runs Processjson_ServerAPI; an answer it cannot read stops the whole download, as a failed request does.
    IEnumerator TryProcessjson_ServerAPI(string jsonString, string type)
    {
        IEnumerator process = Processjson_ServerAPI(jsonString, type);
        while (true)
        {
            // MoveNext is called by hand so that each step of the inner coroutine can run inside
            // try, because C# does not allow a yield return inside a try block that has a catch.
            try
            {
                if (!process.MoveNext())
                {
                    yield break;
                }
            }
            catch (Exception e)
            {
                ErrorManager.Instance.showError(e.Message);
                Loader.Instance.Loaderdeactivation();
                this.GetComponent<Language>().LoaderText.text = GameController.Instance.LoaderOldText;
                // This halts every coroutine on this component, including ChannelAPI and any
                // category processing still running.
                StopAllCoroutines();
                yield break;
            }
            // Whatever the inner coroutine yields, a frame wait or a WaitForSeconds, is passed on
            // so that Unity waits on it as usual.
            yield return process.Current;
        }
    }

    /// <summary>
    /// Chooses its work by the type tag that ChannelAPI passes with each body. Of those six tags
    /// only Series_Cat runs on past its branch into the save section at the end; every other branch
    /// ends with yield break.
    /// </summary>
    IEnumerator Processjson_ServerAPI(string jsonString, string type)
    {

        if (type == "Live_Stream")
        {
            // LitJson maps the JSON array straight onto AvailableChannel objects, and the result
            // replaces the earlier list.
            GameController.Instance.CurrentUserChannels.available_channels_LiveStream = JsonMapper.ToObject<List<AvailableChannel>>(jsonString);


            yield break;
        }
      
        else if (type == "Movie_Stream")
        {


            GameController.Instance.CurrentUserChannels.available_channele_Movie = JsonMapper.ToObject<List<AvailableChannel>>(jsonString);
        

            yield break;
        }
        else if (type == "Series_Stream")
        {
           
            // Both lists are emptied before rebuilding; once an earlier run has made
            // Default_availableSeries the same list object, these two Clear calls act on one list.
            GameController.Instance.CurrentUserChannels.available_channels_SeriesStream.Clear();
            

            GameController.Instance.Default_availableSeries.Clear();
            // Series entries are read field by field through JsonData rather than mapped in one
            // call; a field whose value is null becomes null, or 0 for ids.
            JsonData jsonobj = JsonMapper.ToObject(jsonString);
            for (int i = 0; i < jsonobj.Count; i++)
            {
                AvailableChannel_Stream availableChannel_Stream = new AvailableChannel_Stream();

                // num is cast with no null check, so a cast that fails throws and is reported
                // through TryProcessjson_ServerAPI, which stops the download.
                availableChannel_Stream.num = (int)jsonobj[i]["num"];

                if (jsonobj[i]["name"] != null)
                {
                    availableChannel_Stream.name = (jsonobj[i]["name"]).ToString();
                }
                else
                {
                    availableChannel_Stream.name = null;
                }
                // Series entries never carry a stream type.
                availableChannel_Stream.stream_type = null;

                // A missing series_id becomes 0; the id is what favourite series are matched on in
                // the save section.
                if (jsonobj[i]["series_id"] != null)
                {
                    availableChannel_Stream.series_id = (int)jsonobj[i]["series_id"];
                }
                else
                {
                    availableChannel_Stream.series_id = 0;
                }

                if (jsonobj[i]["cover"] != null)
                {
                    availableChannel_Stream.cover = (jsonobj[i]["cover"]).ToString();
                }
                else
                {
                    availableChannel_Stream.cover = null;
                }
                if (jsonobj[i]["plot"] != null)
                {
                    availableChannel_Stream.plot = (jsonobj[i]["plot"]).ToString();
                }
                else
                {
                    availableChannel_Stream.plot = null;
                }
                if (jsonobj[i]["cast"] != null)
                {
                    availableChannel_Stream.cast = (jsonobj[i]["cast"]).ToString();
                }
                else
                {
                    availableChannel_Stream.cast = null;
                }
                if (jsonobj[i]["director"] != null)
                {
                    availableChannel_Stream.director = (jsonobj[i]["director"]).ToString();
                }
                else
                {
                    availableChannel_Stream.director = null;
                }
                if (jsonobj[i]["genre"] != null)
                {
                    availableChannel_Stream.genre = (jsonobj[i]["genre"]).ToString();
                }
                else
                {
                    availableChannel_Stream.genre = null;
                }
                if (jsonobj[i]["releaseDate"] != null)
                {
                    availableChannel_Stream.releaseDate = (jsonobj[i]["releaseDate"]).ToString();
                }
                else
                {
                    availableChannel_Stream.releaseDate = null;
                }
                if (jsonobj[i]["last_modified"] != null)
                {
                    availableChannel_Stream.last_modified = (jsonobj[i]["last_modified"]).ToString();
                }
                else
                {
                    availableChannel_Stream.last_modified = null;
                }
                if (jsonobj[i]["rating"] != null)
                {
                    availableChannel_Stream.rating = (jsonobj[i]["rating"]).ToString();
                }
                else
                {
                    availableChannel_Stream.rating = null;
                }


                // This test looks at the whole response text, not at the entry. If any entry has
                // the key, every entry gets a list, which stays empty unless its own value is a
                // non-empty array, and only the first path is kept. Otherwise the field stays
                // null.
                if (jsonString.Contains("backdrop_path"))
                {
                    availableChannel_Stream.backdrop_path = new List<string>();

                    if (jsonobj[i]["backdrop_path"] != null && jsonobj[i]["backdrop_path"].IsArray && jsonobj[i]["backdrop_path"].Count > 0)
                    {
                        availableChannel_Stream.backdrop_path.Add(jsonobj[i]["backdrop_path"][0].ToString());
                    }
                }
                else
                {
                    availableChannel_Stream.backdrop_path = null;
                }

                // Same whole-response test as for backdrop_path: the value comes from this entry
                // only when the key appears somewhere in the body.
                if (jsonString.Contains("youtube_trailer"))
                {
                    if (jsonobj[i]["youtube_trailer"] != null)
                    {
                        availableChannel_Stream.youtube_trailer = (jsonobj[i]["youtube_trailer"]).ToString();
                    }
                    else
                    {
                        availableChannel_Stream.youtube_trailer = null;
                    }
                }
                else
                {
                    availableChannel_Stream.youtube_trailer = null;
                }

                if (jsonString.Contains("episode_run_time"))
                {
                    if (jsonobj[i]["episode_run_time"] != null)
                    {
                        availableChannel_Stream.episode_run_time = (jsonobj[i]["episode_run_time"]).ToString();
                    }
                    else
                    {
                        availableChannel_Stream.episode_run_time = null;
                    }
                }
                else
                {
                    availableChannel_Stream.episode_run_time = null;
                }
                if (jsonString.Contains("category_id"))
                {
                    if (jsonobj[i]["category_id"] != null)
                    {
                        availableChannel_Stream.category_id = (jsonobj[i]["category_id"]).ToString();
                    }
                    else
                    {
                        availableChannel_Stream.category_id = null;
                    }
                }
                else
                {
                    availableChannel_Stream.category_id = null;
                }

                GameController.Instance.CurrentUserChannels.available_channels_SeriesStream.Add(availableChannel_Stream);

                

            }
            // This points Default_availableSeries at the same list object as the current series
            // list; it is not a copy.
            GameController.Instance.Default_availableSeries = GameController.Instance.CurrentUserChannels.available_channels_SeriesStream;

            

            yield break;
        }
        else if (type == "Live_Cat")
        {
           
            // The server list is wrapped, with a FAV category first and an UNCATEGORIES category
            // with a null id last. For example, three server categories give five entries, and FAV
            // at index 0 is where favourites are added later.
            GameController.Instance.CurrentUserChannels.categories_LiveStream = (JsonMapper.ToObject<List<Categories>>(jsonString));

            GameController.Instance.CurrentUserChannels.categories_LiveStream.Insert(0, new Categories("FAV", "FAVOURITES", 0));


            GameController.Instance.CurrentUserChannels.categories_LiveStream.Add(new Categories(null, "UNCATEGORIES", 0));


            // Every category, including the two added ones, has Init called with the full live
            // stream list; yield return true gives up the frame after each one.
            for (int i = 0; i < GameController.Instance.CurrentUserChannels.categories_LiveStream.Count; i++)
            {
                
                if (i < GameController.Instance.CurrentUserChannels.categories_LiveStream.Count - 1)
                {
                    GameController.Instance.CurrentUserChannels.categories_LiveStream[i].Init(GameController.Instance.CurrentUserChannels.available_channels_LiveStream);
                }
                else
                {
                    GameController.Instance.CurrentUserChannels.categories_LiveStream[i].Init(GameController.Instance.CurrentUserChannels.available_channels_LiveStream);
                   
                }

                yield return true;

            }




            // Assigned after all categories are initialised, and it refers to the same list
            // object.
            GameController.Instance.Default_categories_LiveStream = GameController.Instance.CurrentUserChannels.categories_LiveStream;

            yield break;
        }
        else if (type == "Movie_Cat")
        {
            // Same wrapping as the live categories, with the movie stream list; the movie FAV
            // entry at index 0 receives favourite movies in the save section.
            GameController.Instance.CurrentUserChannels.categories_Movie = (JsonMapper.ToObject<List<Categories>>(jsonString));

            GameController.Instance.CurrentUserChannels.categories_Movie.Insert(0, new Categories("FAV", "FAVOURITES", 0));



            GameController.Instance.CurrentUserChannels.categories_Movie.Add(new Categories(null, "UNCATEGORIES", 0));



            for (int i = 0; i < GameController.Instance.CurrentUserChannels.categories_Movie.Count; i++)
            {
                if (i < GameController.Instance.CurrentUserChannels.categories_Movie.Count - 1)
                {
                    GameController.Instance.CurrentUserChannels.categories_Movie[i].Init(GameController.Instance.CurrentUserChannels.available_channele_Movie);
                }
                else
                {
                    GameController.Instance.CurrentUserChannels.categories_Movie[i].Init(GameController.Instance.CurrentUserChannels.available_channele_Movie);
                   
                }

                GameController.Instance.CurrentUserChannels.categories_Movie[i].Init(GameController.Instance.CurrentUserChannels.available_channele_Movie);

                yield return true;

            }

            yield break;
        }

        else if (type == "Series_Cat")
        {
            // Same wrapping again, with the series list built in the Series_Stream branch; its FAV
            // entry at index 0 receives favourite series.
            GameController.Instance.CurrentUserChannels.categories_SeriesStream = (JsonMapper.ToObject<List<Categories>>(jsonString));

            GameController.Instance.CurrentUserChannels.categories_SeriesStream.Insert(0, new Categories("FAV", "FAVOURITES", 0));


            GameController.Instance.CurrentUserChannels.categories_SeriesStream.Add(new Categories(null, "UNCATEGORIES", 0));


            for (int i = 0; i < GameController.Instance.CurrentUserChannels.categories_SeriesStream.Count; i++)
            {
                if (i < GameController.Instance.CurrentUserChannels.categories_SeriesStream.Count - 1)
                {
                    GameController.Instance.CurrentUserChannels.categories_SeriesStream[i].Init(GameController.Instance.CurrentUserChannels.available_channels_SeriesStream);
                }
                else
                {
                    GameController.Instance.CurrentUserChannels.categories_SeriesStream[i].Init(GameController.Instance.CurrentUserChannels.available_channels_SeriesStream);
                   
                }

                GameController.Instance.CurrentUserChannels.categories_SeriesStream[i].Init(GameController.Instance.CurrentUserChannels.available_channels_SeriesStream);
                yield return true;

            }
        }

        


        // Reached only after the series categories are processed; it waits five seconds before
        // reading the lists this section uses.
        yield return new WaitForSeconds(5f);
        // The channel lists are stored under the current user's key, replacing any earlier
        // snapshot; this key comes from CurrentUserData, not from logininfo.
        Dictionary<string, ServerAPIDATA > storedChannelsInfo = DataHandler.GetChannelInfo();

        if (storedChannelsInfo.ContainsKey(GameController.Instance.CurrentUserData.user_info.username + GameController.Instance.CurrentUserData.server_info.url))
        {
            storedChannelsInfo[GameController.Instance.CurrentUserData.user_info.username + GameController.Instance.CurrentUserData.server_info.url] = GameController.Instance.CurrentUserChannels;
        }
        else
        {
            storedChannelsInfo.Add(GameController.Instance.CurrentUserData.user_info.username + GameController.Instance.CurrentUserData.server_info.url, GameController.Instance.CurrentUserChannels);
        }

        //CHECK IF FAV MOVIE AND SERIES STILL AVAILABLE
        for (int i = 0; i < GameController.Instance.CurrentFavData.FavMovies.Count; i++)
        {
            // Each favourite movie is looked up by stream_id. A match replaces the stored copy
            // with the fresh object and adds it to the FAV category. A miss is removed, and i
            // steps back so the element that moves into slot i is not skipped. With favourites A,
            // B and C where B is gone, B is removed at i = 1, i drops to 0, and the loop resumes
            // at 1 with C.
            if (GameController.Instance.CurrentUserChannels.available_channele_Movie.Find(x => x.stream_id == GameController.Instance.CurrentFavData.FavMovies[i].stream_id) != null)
            {
                GameController.Instance.CurrentFavData.FavMovies[i] = GameController.Instance.CurrentUserChannels.available_channele_Movie.Find(x => x.stream_id == GameController.Instance.CurrentFavData.FavMovies[i].stream_id);
                GameController.Instance.CurrentUserChannels.categories_Movie[0].availableChannel.Add(GameController.Instance.CurrentFavData.FavMovies[i]);
            } else
            {
                GameController.Instance.CurrentFavData.FavMovies.Remove(GameController.Instance.CurrentFavData.FavMovies[i]);
                i--;
            }
        }

        for (int i = 0; i < GameController.Instance.CurrentFavData.FavSeries.Count; i++)
        {
            // Favourite series follow the same rule, matched by series_id and added to the series
            // FAV category.
            if (GameController.Instance.CurrentUserChannels.available_channels_SeriesStream.Find(x => x.series_id == GameController.Instance.CurrentFavData.FavSeries[i].series_id) != null)
            {
                GameController.Instance.CurrentFavData.FavSeries[i] = GameController.Instance.CurrentUserChannels.available_channels_SeriesStream.Find(x => x.series_id == GameController.Instance.CurrentFavData.FavSeries[i].series_id);
                GameController.Instance.CurrentUserChannels.categories_SeriesStream[0].availableChannel_Stream.Add(GameController.Instance.CurrentFavData.FavSeries[i]);
            }
            else
            {
                GameController.Instance.CurrentFavData.FavSeries.Remove(GameController.Instance.CurrentFavData.FavSeries[i]);
                i--;
            }
        }

        


        // Channels and favourites are written only after the favourites pass has refreshed or
        // dropped each entry.
        DataHandler.SaveUsers_ChannelInfo(storedChannelsInfo);

        Dictionary<string, FAVDATA> storedFavInfo = DataHandler.GetFavInfo();
        // The indexer adds or replaces the favourites entry for this key, so no existence check is
        // needed here as it is for the channels.
        storedFavInfo[GameController.Instance.CurrentUserData.user_info.username + GameController.Instance.CurrentUserData.server_info.url] = GameController.Instance.CurrentFavData;
        DataHandler.SaveFav(storedFavInfo);
        
        // After one more second the loader is hidden, success is shown, and the auto-update time
        // is reset before the old loader text returns.
        yield return new WaitForSeconds(1f);
        Loader.Instance.Loaderdeactivation();
        ErrorManager.Instance.showError(GameController.Instance.MovieSeriesSuccess);

        PlayerPrefs.SetString("ChannelAutoUpdate", DateTime.Now.ToString());

        this.GetComponent<Language>().LoaderText.text = GameController.Instance.LoaderOldText;

        // Set last, after every save, so anything waiting on it sees fully stored data.
        GameController.Instance.IsUpdationCompleted = true;

    }

    /// <summary>
    /// Public coroutine that the caller must start itself; the URL comes from CurrentUserData, and
    /// streamId is appended as given, without escaping.
    /// </summary>
    public IEnumerator Movie_Info(string streamId)
    {
        string newUrl = CreateURL();
        string url = newUrl + '/' + loginApi + "username=" + Uri.EscapeDataString(GameController.Instance.CurrentUserData.user_info.username) + "&password=" + Uri.EscapeDataString(GameController.Instance.CurrentUserData.user_info.password) + "&action=get_vod_info&vod_id=" + streamId;
        using (WWW www = new WWW(url))
        {
            
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                Processjson_MovieInfo(www.text);
                // Set only after Processjson_MovieInfo returns; a failed request leaves it as it
                // was.
                GameController.Instance.blnMovieInfo = true;
            }
            else
            {
               
                ErrorManager.Instance.showError(www.error);
                Debug.Log(www.error);
            }
        }


    }
    void Processjson_MovieInfo(string jsonString)
    {

        // The loader is switched on and the success callback runs after the parse; nothing in this
        // method switches the loader off.
        Loader.Instance.LoaderActivation();
        GameController.Instance.currentMovieInfo = JsonUtility.FromJson<Movie_INFO>(jsonString);

        GameController.Instance.Call_MovieInfoGetSuccesFully();
        
    }

    /// <summary>
    /// Turns the loader on before the episode request starts.
    /// </summary>
    public void CallGetSeries_Channel(string seriesID, bool isEpisode)
    {
        Loader.Instance.LoaderActivation();
        StartCoroutine(GetSeries_Channel(seriesID, isEpisode));
    }

    public IEnumerator GetSeries_Channel(string seriesID, bool isEpisode)
    {
       

        string newUrl = CreateURL();

        // The series id ends the URL, right after the Series_EpisodeAPI suffix.
        string url = newUrl + '/' + loginApi + "username=" + Uri.EscapeDataString(GameController.Instance.CurrentUserData.user_info.username) + "&password=" + Uri.EscapeDataString(GameController.Instance.CurrentUserData.user_info.password) + Series_EpisodeAPI + seriesID;
        using (WWW www = new WWW(url))
        {
            
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                Processjson_SeriesEpisode(www.text);

            }
            else
            {
                
                ErrorManager.Instance.showError(www.error);
                Debug.Log(www.error);
            }
        }

        // Runs whether the request succeeded or not.
        GameController.Instance.CallSeasonList(isEpisode);

        yield return new WaitForSeconds(10f);
    }

    /// <summary>
    /// Rebuilds the flat episode list and one season category for each entry of the episodes object
    /// in the response.
    /// </summary>
    void Processjson_SeriesEpisode(string jsonString)
    {
        GameController.Instance.CurrentUserChannels.available_episodes.Clear();
        GameController.Instance.CurrentUserChannels.categories_Seasons.Clear();

        JsonData jsonobj = JsonMapper.ToObject(jsonString);

        

        // i walks the entries of episodes, each a list of episode objects, and j walks the
        // episodes in that entry.
        for (int i = 0; i < jsonobj["episodes"].Count; i++)
        {
            // Sized by the number of entries and written at slot i on every inner pass, so after
            // the inner loop it holds the last episode read for entry i.
            Episode[] tmpEpisode = new Episode[jsonobj["episodes"].Count];
            for (int j = 0; j < jsonobj["episodes"][i].Count; j++)
            {
              
                Episode episode = new Episode();

                // As with the series fields, Contains tests the whole response text, and the
                // episode's own null check then decides the value.
                if (jsonString.Contains("id"))
                {
                    if (jsonobj["episodes"][i][j]["id"] != null)
                    {
                        episode.id = jsonobj["episodes"][i][j]["id"].ToString();
                    }
                    else
                    {
                        episode.id = null;
                    }
                }
                else
                {
                    episode.id = null;
                }

                if (jsonString.Contains("episode_num"))
                {
                    if (jsonobj["episodes"][i][j]["episode_num"] != null)
                    {
                        episode.episode_num = (int)jsonobj["episodes"][i][j]["episode_num"];
                    }
                    else
                    {
                        episode.episode_num = 0;
                    }
                }
                else
                {
                    episode.episode_num = 0;
                }

                if (jsonString.Contains("title"))
                {
                    if (jsonobj["episodes"][i][j]["title"] != null)
                    {
                        episode.title = (jsonobj["episodes"][i][j]["title"]).ToString();
                    }
                    else
                    {
                        episode.title = null;
                    }
                }
                else
                {
                    episode.title = null;
                }

                if (jsonString.Contains("container_extension"))
                {
                    if (jsonobj["episodes"][i][j]["container_extension"] != null)
                    {
                        episode.container_extension = (jsonobj["episodes"][i][j]["container_extension"]).ToString();
                    }
                    else
                    {
                        episode.container_extension = null;
                    }
                }
                else
                {
                    episode.container_extension = null;
                }

                if (jsonString.Contains("custom_sid"))
                {
                    if (jsonobj["episodes"][i][j]["custom_sid"] != null)
                    {
                        episode.custom_sid = (jsonobj["episodes"][i][j]["custom_sid"]).ToString();
                    }
                    else
                    {
                        episode.custom_sid = null;
                    }
                }
                else
                {
                    episode.custom_sid = null;
                }
                if (jsonString.Contains("added"))
                {
                    if (jsonobj["episodes"][i][j]["added"] != null)
                    {
                        // added is read as text and parsed with int.Parse, unlike the direct casts
                        // for episode_num and season, so a non-integer value throws
                        // FormatException.
                        episode.added = int.Parse((jsonobj["episodes"][i][j]["added"]).ToString());
                    }
                    else
                    {
                        episode.added = 0;
                    }
                }
                else
                {
                    episode.added = 0;
                }

                if (jsonString.Contains("season"))
                {
                    if (jsonobj["episodes"][i][j]["season"] != null)
                    {
                        episode.season = (int)jsonobj["episodes"][i][j]["season"];
                    }
                    else
                    {
                        episode.season = 0;
                    }
                }
                else
                {
                    episode.season = 0;
                }

                if (jsonString.Contains("direct_source"))
                {
                    if (jsonobj["episodes"][i][j]["direct_source"] != null)
                    {
                        episode.direct_source = (jsonobj["episodes"][i][j]["direct_source"]).ToString();
                    }
                    else
                    {
                        episode.direct_source = null;
                    }
                }
                else
                {
                    episode.direct_source = null;
                }

                tmpEpisode[i] = episode;
                GameController.Instance.CurrentUserChannels.available_episodes.Add(episode);
                

            }


            // The season category's id and label come from the last episode read in this entry,
            // e.g. season 2 gives id "2" and label "SEASON 2".
            GameController.Instance.CurrentUserChannels.categories_Seasons.Add(new Categories(tmpEpisode[i].season.ToString(), "SEASON " + tmpEpisode[i].season.ToString(), 0));

        }

        // The first episode overall becomes the current one and its title goes on the player
        // panel; with no episodes the previous selection stays.
        if (GameController.Instance.CurrentUserChannels.available_episodes.Count > 0)
        {
            GameController.Instance.currentEpisodes = GameController.Instance.CurrentUserChannels.available_episodes[0];
            this.GetComponent<SeriesInformation>().Seriesname_OnVlcPanel.text = GameController.Instance.currentEpisodes.title;
            GameController.Instance.EpisodeIndex = 0;
        }
       


        // Each season category's Init receives the full episode list.
        for (int i = 0; i < GameController.Instance.CurrentUserChannels.categories_Seasons.Count; i++)
        {
            if (i < GameController.Instance.CurrentUserChannels.categories_Seasons.Count - 1)
            {
                GameController.Instance.CurrentUserChannels.categories_Seasons[i].Init(GameController.Instance.CurrentUserChannels.available_episodes);

            }
            else
            {
                GameController.Instance.CurrentUserChannels.categories_Seasons[i].Init(GameController.Instance.CurrentUserChannels.available_episodes);

            }
            GameController.Instance.CurrentUserChannels.categories_Seasons[i].Init(GameController.Instance.CurrentUserChannels.available_episodes);
        }
      

    }
    


    public string CreateLiveVideoURL(string streamID, string api, string extension)
    {
        // Any protocol other than exactly "http", including an empty one, gives https.
        if (GameController.Instance.CurrentUserData.server_info.server_protocol == "http")
        {
            return "http://" + GameController.Instance.CurrentUserData.server_info.url + ":" + GameController.Instance.CurrentUserData.server_info.port + "/" + api + "/" + GameController.Instance.CurrentUserData.user_info.username + "/" + GameController.Instance.CurrentUserData.user_info.password + "/" + streamID + "." + extension;
        }
        else
        {
            return "https://" + GameController.Instance.CurrentUserData.server_info.url + ":" + GameController.Instance.CurrentUserData.server_info.port + "/" + api + "/" + GameController.Instance.CurrentUserData.user_info.username + "/" + GameController.Instance.CurrentUserData.user_info.password + "/" + streamID + "." + extension;

        }

    }

    /// <summary>
    /// Built from logininfo, which Processjson_login passes on to GetChannels; CreateURL builds the
    /// same form from CurrentUserData.
    /// </summary>
    string CreateClientUrl()
    {

        if (logininfo.server_info.server_protocol == "http")
        {
            return "http://" + logininfo.server_info.url + ":" + logininfo.server_info.port;
        }
        else
        {
            return "https://" + logininfo.server_info.url + ":" + logininfo.server_info.port;
        }
    }

    string CreateURL()
    {

        if (GameController.Instance.CurrentUserData.server_info.server_protocol == "http")
        {
            return "http://" + GameController.Instance.CurrentUserData.server_info.url + ":" + GameController.Instance.CurrentUserData.server_info.port;
        }
        else
        {
            return "https://" + GameController.Instance.CurrentUserData.server_info.url + ":" + GameController.Instance.CurrentUserData.server_info.port;
        }
    }

   

    /// <summary>
    /// tmpchannels is the caller's list itself, so the removals change it; what is left is given to
    /// a new UNCATEGORIES category appended after the live categories.
    /// </summary>
    void FindNonCategoryChannel(List<AvailableChannel> channels)
    {
        List<AvailableChannel> tmpchannels = channels;
        for (int i = 0; i < GameController.Instance.CurrentUserChannels.categories_LiveStream.Count; i++)
        {
            for (int j = 0; j < tmpchannels.Count; j++)
            {
                    tmpchannels.RemoveAt(j);

            }
        }

        GameController.Instance.CurrentUserChannels.categories_LiveStream.Add(new Categories(null, "UNCATEGORIES", 0));

        GameController.Instance.CurrentUserChannels.categories_LiveStream[GameController.Instance.CurrentUserChannels.categories_LiveStream.Count - 1].Init(tmpchannels);

        
    }




    /// <summary>
    /// Shows the dashboard first, then either starts the channel update or loads the programme
    /// guide.
    /// </summary>
    public void InstallEPG()
    {
        GameController.Instance.ScreenHandlerInstance.ShowDashBoard();
        //check auto update epg

        if(PlayerPrefs.GetInt("PlayerChannelAutoUpdate") == 0)
        {
            // PlayerPrefs.GetInt gives 0 when the setting was never saved, so auto update is on by
            // default. A missing timestamp defaults to now and gives a zero difference. ToString
            // and Parse both use the current culture, so the stored time reads back under the same
            // culture. Stored at 10:00 yesterday and read at 11:00 today gives Days = 1.
            TimeSpan difference = DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("ChannelAutoUpdate", DateTime.Now.ToString()));

            // After a day or more the channel update runs instead, and this method returns without
            // starting Epg.
            if(difference.Days >= 1)
            {
                GameController.Instance.ScreenHandlerInstance.CheckUpdation(true, true);
                return;
            }
        }
  

        StartCoroutine(Epg());
    }


    /// <summary>
    /// Public coroutine that downloads the guide for the current user and hands the XML to
    /// Process_Epg.
    /// </summary>
    public IEnumerator Epg()
    {

        
        // Whether the file exists chooses between the update text and the first-install text for
        // the loader.
        if (File.Exists(Application.persistentDataPath + "/EPGDATA.bin"))
        {
            this.GetComponent<Language>().LoaderText.text = GameController.Instance.LoaderEpgTextUpdate;
        }
        else
        {
            this.GetComponent<Language>().LoaderText.text = GameController.Instance.LoaderEpgTextInstall;
        }

            Loader.Instance.LoaderActivation();

        string newUrl = CreateURL();

        string url_EPG = newUrl + '/' + EPG_Api + "username=" + Uri.EscapeDataString(GameController.Instance.CurrentUserData.user_info.username) + "&password=" + Uri.EscapeDataString(GameController.Instance.CurrentUserData.user_info.password);
        using (WWW www = new WWW(url_EPG))
        {

            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                // The old guide file is deleted only after a successful download, so a failed
                // request keeps the existing one.
                GameController.Instance.DeleteEpgBinFile();
                Process_Epg(www.text);

            }
            else
            {

                ErrorManager.Instance.showError(www.error);
                Debug.Log(www.error);
                Loader.Instance.Loaderdeactivation();
                this.GetComponent<Language>().LoaderText.text = GameController.Instance.LoaderOldText;
            }
        }


    }

    /// <summary>
    /// Parses the guide XML into programme entries, stores them under the user key, and updates the
    /// guide labels and message.
    /// </summary>
    void Process_Epg(string xmlString)
    {
        try
        {

            // The programme list is emptied in place and then refilled below.
            if(GameController.Instance.CurrentEPGData != null)
            {
                GameController.Instance.CurrentEPGData.epgProgramme.Clear();
            }

            
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities named in the XML are not fetched while
            // it loads.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlString);
            // The path is relative to the document, so only programme elements directly under a
            // root tv element are read.
            XmlNodeList programmes = xmlDoc.SelectNodes("tv/programme");
            
            for (int i = 0; i < programmes.Count; i++)
            {
                programme progr = new programme();
                // channel, start and stop are required. If one is missing, SelectSingleNode
                // returns null and reading Value throws, which the catch turns into the error
                // message, while title and desc fall back to empty text.
                progr.channel = programmes[i].SelectSingleNode("@channel").Value;
                progr.start = programmes[i].SelectSingleNode("@start").Value;
                progr.stop = programmes[i].SelectSingleNode("@stop").Value;
                progr.title = programmes[i].SelectSingleNode("title")?.InnerText ?? "";
                progr.desc = programmes[i].SelectSingleNode("desc")?.InnerText ?? "";

                GameController.Instance.CurrentEPGData.epgProgramme.Add(progr);

            }

            Dictionary<string, EPGDATA > storedEPGInfo = DataHandler.GetEpgInfo();
            // Add requires the key to be absent from the stored dictionary; if it is already
            // there, the exception goes to the catch below.
            storedEPGInfo.Add(GameController.Instance.CurrentUserData.user_info.username + GameController.Instance.CurrentUserData.server_info.url, GameController.Instance.CurrentEPGData);

            DataHandler.SaveEPG(storedEPGInfo);

            Debug.Log(GameController.Instance.CurrentEPGData.epgProgramme.Count);

            this.GetComponent<Language>().LoaderText.text = GameController.Instance.LoaderOldText;

            // A successful guide load also resets the time InstallEPG measures from.
            PlayerPrefs.SetString("ChannelAutoUpdate", DateTime.Now.ToString());

            Loader.Instance.Loaderdeactivation();

            // The message and label texts depend on whether the guide file exists at this point,
            // after DeleteEpgBinFile and SaveEPG have both run.
            if (File.Exists(Application.persistentDataPath + "/EPGDATA.bin"))
            {
                ErrorManager.Instance.showError(GameController.Instance.EpgPopupMsgUpdate + " - " + GameController.Instance.CurrentEPGData.epgProgramme.Count);
                GameController.Instance.UIControllerInstance.EpgRefreshText.text = GameController.Instance.EpgPopupTextUpdate;
                GameController.Instance.UIControllerInstance.EpgRefreshTextDashbord.text = GameController.Instance.DashboardEpgTextUpdate;
                GameController.Instance.UIControllerInstance.MenuEpgRefreshTextWithoutSort.text = GameController.Instance.EpgMenuTextUpdate; 
                GameController.Instance.UIControllerInstance.EpgRefreshTextWithSort.text = GameController.Instance.EpgMenuTextUpdate;
            }
            else
            {
                ErrorManager.Instance.showError(GameController.Instance.EpgPopupMsg + " - " + GameController.Instance.CurrentEPGData.epgProgramme.Count);
                GameController.Instance.UIControllerInstance.EpgRefreshText.text = GameController.Instance.EpgPopupText;
                GameController.Instance.UIControllerInstance.EpgRefreshTextDashbord.text = GameController.Instance.DashboardEpgText;
                GameController.Instance.UIControllerInstance.MenuEpgRefreshTextWithoutSort.text = GameController.Instance.EpgMenuText;
                GameController.Instance.UIControllerInstance.EpgRefreshTextWithSort.text = GameController.Instance.EpgMenuText;
            }
        } catch(Exception e)
        {
            // Any failure in parsing or saving lands here; the loader is hidden and its earlier
            // text restored, as on a failed download.
            ErrorManager.Instance.showError(e.Message + " Please delete appdata and try again!");
            Loader.Instance.Loaderdeactivation();
            this.GetComponent<Language>().LoaderText.text = GameController.Instance.LoaderOldText;
        }

    }

   

}
