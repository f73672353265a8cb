/*
 * Walks through the movie and series screens of a logged-in user. It covers one row of posters per
 * category, search, the detail panels with star ratings and pictures, playback with next and
 * previous, the season and episode lists, and favourites that survive a restart until removed.
 * Rows, Posters and PosterImages read the scene for row names, poster captions and the pictures of
 * active posters. A second class checks that series still land in their categories when the
 * catalog leaves out episode_run_time.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MovieTests : PlayerTest
{
    public MovieTests()
    {
        Login();
    }

    /// <summary>
    /// Only the text before the first ' | ' is kept, which is the row's name.
    /// </summary>
    static string[] Rows() { return Texts<movieCategory>().Select(row => row.Split(" | ")[0]).ToArray(); }

    static string[] Posters() { return Texts<MoviePoster>(); }

    static Image[] PosterImages()
    {
        // Only active objects named movieImage count, searched through every root of the scene.
        return Engine.Roots.SelectMany(Scene.Tree).Where(g => g.activeInHierarchy && g.name == "movieImage").Select(g => g.GetComponent<Image>()).ToArray();
    }

    [Fact]
    public void MoviesScreenShowsARowOfPostersPerCategory()
    {
        Do("call ScreenHandler.Call_CreateMovieListbyCategory");

        Assert.Equal("MOVIES", Text("UIController.MovieChannelheading"));
        // FAVOURITES shows as a row only once it holds an entry, as the favourite tests below
        // confirm.
        Assert.Equal(new[] { "Action", "Comedy" }, Rows());
        Assert.Equal(new[] { "Thunder Road", "Night Chase", "Iron Harbor", "Lucky Mishap", "Office Party" }, Posters());
        // Lucky Mishap's picture is missing on the panel: no poster, and nothing kept for it
        Assert.Equal(3, PosterImages().Length);
        // Every shown poster is the 120-pixel-wide download, stored under its address with the
        // punctuation dropped.
        Assert.All(PosterImages(), image => Assert.Equal(120, image.sprite.texture.width));
        Assert.True(File.Exists(Data + "/httprelayaexample8880imagesposterpng.png"));
        Assert.False(File.Exists(Data + "/httprelayaexample8880imagesluckypngpng.png"));

        // Opening the screen again sends one request and shows the same three pictures, so the
        // cached posters are not fetched again.
        int before = Panel.Requests.Count;
        Do("call ScreenHandler.Call_CreateMovieListbyCategory");
        Assert.Equal(before + 1, Panel.Requests.Count);
        Assert.Equal(3, PosterImages().Length);
    }

    [Fact]
    public void SearchKeepsTheMatchingMovies()
    {
        // Search ignores case, so 'PARTY' keeps only Office Party and its Comedy row.
        Do("call ScreenHandler.Call_CreateMovieListbyCategory", "call GameController.ShowHideSearchBoxMovie",
            "set UIController.Search_InputFieldMovie PARTY", "call GameController.MovieSearchBoxKeyPress");
        Assert.Equal(new[] { "Comedy" }, Rows());
        Assert.Equal(new[] { "Office Party" }, Posters());

        // No match hides every row and shows the category list's message text.
        Do("set UIController.Search_InputFieldMovie nothing", "call GameController.MovieSearchBoxKeyPress");
        Assert.Empty(Rows());
        Assert.True(Shown("ScreenHandler.MovieListCategory_Text"));
    }

    [Fact]
    public void ClickedMovieShowsItsDetails()
    {
        // Poster 1 is Night Chase, the second poster in the Action row.
        Do("call ScreenHandler.Call_CreateMovieListbyCategory", "click MoviePoster 1");

        Assert.Equal(new[] { "MovieInfoPanel", "ErrorPopup" }, Panels());
        Assert.Equal("Night Chase", Text("MovieInformation.MovieName"));
        Assert.Equal("Two detectives chase a thief through the city at night.", Text("MovieInformation.Description"));
        Assert.Equal("Lee Park", Text("MovieInformation.DirectedBy"));
        // A movie's duration is shown as hours, minutes and seconds.
        Assert.Equal("01:42:00", Text("MovieInformation.Duration"));
        Assert.Equal("2021-10-15", Text("MovieInformation.Releasedate"));
        Assert.Equal("Action, Crime", Text("MovieInformation.Genre"));
        Assert.Equal("Sam Cole, Ruth Vega", Text("MovieInformation.StarCast"));
        Image[] stars = (Image[])Scene.Field("MovieInformation.MovieRating");
        // Only active star images count, and this movie shows four full stars.
        Assert.Equal(new[] { "fullstar", "fullstar", "fullstar", "fullstar" }, stars.Where(s => s.gameObject.activeSelf).Select(s => s.sprite.name));
        Assert.Equal(16, ((Image)Scene.Field("MovieInformation.movieImage")).sprite.texture.width);
        Assert.Equal(16, ((Image)Scene.Field("MovieInformation.backdropImage")).sprite.texture.width);

        // Each poster click refills the detail texts, so nothing is kept from the movie shown
        // before.
        Do("call ScreenHandler.BackMovieListPanel");
        Assert.Equal(new[] { "MovieList", "ErrorPopup" }, Panels());
        Do("click MoviePoster 0");
        Assert.Equal("Thunder Road", Text("MovieInformation.MovieName"));
        Assert.Equal("01:30:00", Text("MovieInformation.Duration"));
    }

    [Fact]
    public void WatchPlaysTheMovieAndNextAndPreviousMoveThroughTheList()
    {
        Do("call ScreenHandler.Call_CreateMovieListbyCategory", "click MoviePoster 1", "call MovieInformation.SetVideo");
        // The play address joins the panel host, the user's name and password, the stream id and
        // the file's own extension, here 202 and mkv.
        Assert.Equal("http://relaya.example:8880/movie/alice/secret/202.mkv", Game.UMP_Mov.Path);
        Assert.True(Game.UMP_Mov.IsPlaying);

        // Next follows the poster order (Thunder Road 201, Night Chase 202, Iron Harbor 203) and
        // updates the details too.
        Do("call GameController.PlayNextVideo");
        Assert.Equal("http://relaya.example:8880/movie/alice/secret/203.mp4", Game.UMP_Mov.Path);
        Assert.Equal("Iron Harbor", Text("MovieInformation.MovieName"));
        // Three steps back from 203 pass 202 and 201; the third finds nothing before the first
        // movie and leaves 201 playing.
        Do("call GameController.PlayPreviousVideo", "call GameController.PlayPreviousVideo", "call GameController.PlayPreviousVideo");
        Assert.Equal("http://relaya.example:8880/movie/alice/secret/201.mp4", Game.UMP_Mov.Path);
        Assert.True(Game.UMP_Mov.IsPlaying);

        // Poster 4, Office Party, is the last one, so Next past it stops playback and keeps its
        // details shown.
        Do("call ScreenHandler.BackMovieListPanel", "click MoviePoster 4", "call MovieInformation.SetVideo", "call GameController.PlayNextVideo");
        Assert.False(Game.UMP_Mov.IsPlaying);
        Assert.Equal("Office Party", Text("MovieInformation.MovieName"));
    }

    [Fact]
    public void FavouriteMovieStaysOneUntilItIsRemoved()
    {
        // Adding Night Chase to favourites swaps in the remove button and puts a FAVOURITES row
        // first.
        Do("call ScreenHandler.Call_CreateMovieListbyCategory", "click MoviePoster 1", "press MovieInformation.AddToFavBtn");
        Assert.True(Shown("MovieInformation.RemoveToFavBtn"));
        Do("call ScreenHandler.BackMovieListPanel");
        Assert.Equal(new[] { "FAVOURITES", "Action", "Comedy" }, Rows());

        Start();
        // After a restart and a list update, FAVOURITES holds index 0 and Thunder Road index 1, so
        // poster 2 is Night Chase in Action; it must still show as a favourite.
        Do("call GameController.LoginUser", "call GameController.UpdateMovieLiveSeries", "call ScreenHandler.Call_CreateMovieListbyCategory", "click MoviePoster 2");
        Assert.Equal("Night Chase", Text("MovieInformation.MovieName"));
        Assert.True(Shown("MovieInformation.RemoveToFavBtn"));

        Start();
        // Poster 0 is now the copy in the FAVOURITES row. Removing it drops that row, and the row
        // stays gone after a list update.
        Do("call GameController.LoginUser", "call ScreenHandler.Call_CreateMovieListbyCategory", "click MoviePoster 0", "press MovieInformation.RemoveToFavBtn");
        Assert.True(Shown("MovieInformation.AddToFavBtn"));
        Do("call ScreenHandler.BackMovieListPanel");
        Assert.Equal(new[] { "Action", "Comedy" }, Rows());
        Do("call GameController.UpdateMovieLiveSeries", "call ScreenHandler.Call_CreateMovieListbyCategory");
        Assert.Equal(new[] { "Action", "Comedy" }, Rows());
    }

    [Fact]
    public void SeriesScreenShowsRowsOfCoversAndSearches()
    {
        // Series reuse the movie list screen and its heading text.
        Do("call ScreenHandler.Call_CreateSeriesStreambyCategory");
        Assert.Equal("SERIES", Text("UIController.MovieChannelheading"));
        Assert.Equal(new[] { "Drama", "Documentary" }, Rows());
        Assert.Equal(new[] { "Harbor Lights", "Quiet Valley", "Deep Oceans" }, Posters());
        Assert.Equal(3, PosterImages().Length);

        // 'ocean' finds Deep Oceans, the only Documentary cover.
        Do("call GameController.ShowHideSearchBoxMovie", "set UIController.Search_InputFieldMovie ocean", "call GameController.MovieSearchBoxKeyPress");
        Assert.Equal(new[] { "Documentary" }, Rows());
    }

    [Fact]
    public void ClickedSeriesShowsItsDetailsAndSeasons()
    {
        Do("call ScreenHandler.Call_CreateSeriesStreambyCategory", "click MoviePoster 0");

        Assert.Equal(new[] { "SeriesInfoPanel", "ErrorPopup" }, Panels());
        Assert.Equal("Harbor Lights", Text("SeriesInformation.SeriesName"));
        Assert.Equal("Lives of a small fishing town.", Text("SeriesInformation.Description"));
        Assert.Equal("Mona Hart", Text("SeriesInformation.DirectedBy"));
        // The series run time is shown as given, without the hour format used for movies.
        Assert.Equal("45", Text("SeriesInformation.Duration"));
        Assert.Equal("2020-01-10", Text("SeriesInformation.Releasedate"));
        Assert.Equal("Drama", Text("SeriesInformation.Genre"));
        Assert.Equal("Eva Lind, Carl Berg", Text("SeriesInformation.StarCast"));
        Image[] stars = (Image[])Scene.Field("SeriesInformation.SeriesRating");
        // This series rates four and a half stars: four full images and one half image.
        Assert.Equal(new[] { "fullstar", "fullstar", "fullstar", "fullstar", "halfStar" }, stars.Where(s => s.gameObject.activeSelf).Select(s => s.sprite.name));
        Assert.Equal(16, ((Image)Scene.Field("SeriesInformation.SeriesImage")).sprite.texture.width);
        // Opening a series fills the season categories, each with its episodes by id.
        Assert.Equal(new[] { "SEASON 1", "SEASON 2" }, Game.CurrentUserChannels.categories_Seasons.Select(c => c.category_name));
        Assert.Equal(new[] { "1001", "1002" }, Game.CurrentUserChannels.categories_Seasons[0].availableEpisode.Select(e => e.id));
    }

    [Fact]
    public void EpisodesPlayAndTheBackButtonsReturn()
    {
        // The season button lists seasons as rows and every episode as a poster named by series,
        // season-episode code and title.
        Do("call ScreenHandler.Call_CreateSeriesStreambyCategory", "click MoviePoster 0", "press SeriesInformation.SeasonButton");
        Assert.Equal(new[] { "SEASON 1", "SEASON 2" }, Rows());
        Assert.Equal(new[] { "Harbor Lights - S01E01 - Arrival", "Harbor Lights - S01E02 - The Storm", "Harbor Lights - S02E01 - New Tides" }, Posters());

        // Episode poster 1 is the second episode of season 1, id 1002. Next crosses into season 2
        // at 1003, and Previous comes back to 1002.
        Do("click MoviePoster 1");
        Assert.Equal("http://relaya.example:8880/series/alice/secret/1002.mp4", Game.UMP_Mov.Path);
        Do("call GameController.PlayNextVideo");
        Assert.Equal("http://relaya.example:8880/series/alice/secret/1003.mkv", Game.UMP_Mov.Path);
        Do("call GameController.PlayPreviousVideo");
        Assert.Equal("http://relaya.example:8880/series/alice/secret/1002.mp4", Game.UMP_Mov.Path);

        // From the episode list this back command returns to the series panel, not the dashboard.
        Do("call ScreenHandler.BackMovieListPanelToDeshBoard");
        Assert.Contains("SeriesInfoPanel", Panels());
        // SetVid plays the series' first episode, 1001.
        Do("call GameController.SetVid");
        Assert.Equal("http://relaya.example:8880/series/alice/secret/1001.mkv", Game.UMP_Mov.Path);
        Assert.True(Game.UMP_Mov.IsPlaying);

        Do("call ScreenHandler.BackSeriesToMovieListPanel");
        Assert.Equal(new[] { "Drama", "Documentary" }, Rows());
        // From the series rows the same command goes to the dashboard and closes the movie list.
        Do("call ScreenHandler.BackMovieListPanelToDeshBoard");
        Assert.Contains("DashBoardPanel", Panels());
        Assert.DoesNotContain("MovieList", Panels());
    }

    [Fact]
    public void FavouriteSeriesStaysOneUntilItIsRemoved()
    {
        // Poster 2 is Deep Oceans, and adding it as a favourite puts a FAVOURITES row first.
        Do("call ScreenHandler.Call_CreateSeriesStreambyCategory", "click MoviePoster 2", "press SeriesInformation.AddToFavBtn");
        Assert.True(Shown("SeriesInformation.RemoveToFavBtn"));
        Do("call ScreenHandler.BackSeriesToMovieListPanel");
        Assert.Equal(new[] { "FAVOURITES", "Drama", "Documentary" }, Rows());

        Start();
        Do("call GameController.LoginUser", "call ScreenHandler.Call_CreateSeriesStreambyCategory");
        Assert.Equal(new[] { "FAVOURITES", "Drama", "Documentary" }, Rows());
        // After the restart Deep Oceans is poster 3, behind the FAVOURITES copy at 0 and the two
        // Drama covers. Removing it and updating the lists leaves no FAVOURITES row.
        Do("click MoviePoster 3", "press SeriesInformation.RemoveToFavBtn", "call GameController.UpdateMovieLiveSeries", "call ScreenHandler.Call_CreateSeriesStreambyCategory");
        Assert.Equal(new[] { "Drama", "Documentary" }, Rows());
    }
}

/// <summary>
/// Has no logged-in constructor, so the test can change the catalog before it logs in.
/// </summary>
public class SeriesWithoutRunTimeTests : PlayerTest
{
    [Fact]
    public void SeriesLandInTheirOwnCategories()
    {
        // Every series in the served catalog loses its episode_run_time field before the login
        // downloads it.
        Serve(catalog => { foreach (JsonNode series in catalog["series"].AsArray()) series.AsObject().Remove("episode_run_time"); });
        Login();
        Do("call ScreenHandler.Call_CreateSeriesStreambyCategory");

        // Both categories still appear when the run time is missing.
        Assert.Equal(new[] { "Drama", "Documentary" }, Texts<movieCategory>().Select(row => row.Split(" | ")[0]));
    }
}
