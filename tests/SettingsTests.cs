/*
 * Drives the player through its settings and navigation, mostly after a login: list sorting,
 * refresh, auto-update and time-format choices, the menu, leaving the program, the about screen,
 * checkbox and mute sprites, and Tab focus. Each test sends text commands through Do and then
 * reads back shown texts, active panels, sprite names, PlayerPrefs or the stored user data.
 * Several tests call Start again on the same data folder to check that a choice survives a
 * restart.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : PlayerTest
{
    /// <summary>
    /// Joins the texts of every shown movieCategory row with "; ". Within a row, Texts already
    /// joins the shown child texts with " | ", so the first row reads like "Action | Iron Harbor |
    /// ...;".
    /// </summary>
    static string Rows() { return string.Join("; ", Texts<movieCategory>()); }

    /// <summary>
    /// Gives the name of the sprite on the named Image field, which tells which sort marker is lit
    /// ("ToggleOn") and which are not ("ToggleOff").
    /// </summary>
    static string Sprite(string spec) { return ((Image)Scene.Field(spec)).sprite.name; }

    [Fact]
    public void SortingRelistsTheLiveListsAndMarksTheChoice()
    {
        Login();
        Do("call ScreenHandler.OpenCatergotyListPanel Live_Stream", "call ScreenHandler.SortCategoryChannelsMoviesSeries Descending", "call ScreenHandler.SortDefault", "call ScreenHandler.ShowHideTopAdded");
        // With Descending order, "UNCATEGORIES" comes first, followed by the named categories from
        // Z to A.
        Assert.Equal(new[] { "UNCATEGORIES | 1", "Sports | 3", "News | 2", "Movies 24/7 | 2" }, Texts<Categorys>());
        // The chosen order is stored in the per-user data under SortChannelCategory, so it is kept
        // apart from the movie, series and episode choices.
        Assert.Equal("Descending", DataHandler.GetUsersdata()["alicerelaya.example"].SortData.SortChannelCategory);
        // Only the Z-to-A marker is lit, even after SortDefault and ShowHideTopAdded have run.
        Assert.Equal(new[] { "ToggleOff", "ToggleOff", "ToggleOn" }, new[] { Sprite("ScreenHandler.imgDefault"), Sprite("ScreenHandler.imgAtoZ"), Sprite("ScreenHandler.imgZtoA") });
        // The TopAdded option stays hidden while live categories are listed.
        Assert.False(Scene.Object("ScreenHandler.SortTopAdded").activeSelf);

        // In the Descending list, index 1 is "Sports | 3", so three channels are listed. Each
        // following sort call relists the same three channels in its own order.
        Do("click Categorys 1", "call ScreenHandler.SortCategoryChannelsMoviesSeries TopAdded");
        Assert.Equal(new[] { "Stadium Live", "Goal TV", "Arena Sports" }, Texts<CateegoryTemplate>());
        Do("call ScreenHandler.SortCategoryChannelsMoviesSeries Default");
        Assert.Equal(new[] { "Stadium Live", "Arena Sports", "Goal TV" }, Texts<CateegoryTemplate>());
        Do("call ScreenHandler.SortCategoryChannelsMoviesSeries Ascending");
        Assert.Equal(new[] { "Arena Sports", "Goal TV", "Stadium Live" }, Texts<CateegoryTemplate>());
    }

    [Fact]
    public void SortingRelistsMoviesSeriesAndEpisodesAndIsKept()
    {
        Login();
        // Top-added order for movies puts the Action row first, with its titles in that order.
        Do("call ScreenHandler.Call_CreateMovieListbyCategory", "call ScreenHandler.SortCategoryChannelsMoviesSeries TopAdded");
        Assert.StartsWith("Action | Iron Harbor | Thunder Road | Night Chase;", Rows());
        Do("call ScreenHandler.Call_CreateSeriesStreambyCategory", "call ScreenHandler.SortCategoryChannelsMoviesSeries Descending");
        Assert.StartsWith("Drama | Quiet Valley | Harbor Lights;", Rows());
        // The first poster's season button lists its episodes. With Descending order, S01E02 comes
        // ahead of S01E01 under the "SEASON 1" heading.
        Do("click MoviePoster 1", "press SeriesInformation.SeasonButton", "call ScreenHandler.SortCategoryChannelsMoviesSeries Descending");
        Assert.StartsWith("SEASON 1 | Harbor Lights - S01E02 - The Storm | Harbor Lights - S01E01 - Arrival;", Rows());

        // The player is rebuilt on the same data folder, and login is called without setting the
        // fields again.
        Start();
        Do("call GameController.LoginUser");
        // Each list keeps its own choice after the restart: movies stay top-added, while series
        // and episodes stay descending.
        Assert.Equal(new[] { "TopAdded", "Descending", "Descending" }, new[] { Game.CurrentUserData.SortData.SortMovies, Game.CurrentUserData.SortData.SortSeries, Game.CurrentUserData.SortData.SortEpisode });
    }

    [Fact]
    public void RefreshDownloadsEverythingAgainAndDropsCachedPictures()
    {
        Login();
        Do("call ScreenHandler.Call_CreateMovieListbyCategory");
        // Opening the movie list caches poster pictures as .png files in the data folder.
        Assert.NotEmpty(Directory.GetFiles(Data, "*.png"));
        // The request count is noted first, so only the requests made by the refresh are counted.
        int before = Panel.Requests.Count;
        Do("call GameController.UpdateMovieLiveSeries");

        Assert.Empty(Directory.GetFiles(Data, "*.png"));
        // The refresh issues six requests whose query contains "&action=get_".
        Assert.Equal(6, Panel.Requests.Skip(before).Count(r => r.Contains("&action=get_")));
        Assert.Equal("Live TV, movies and series are up to date", Text("ErrorManager.ErrorText"));
        // Only the dashboard and the popup carrying the message are active under the canvas.
        Assert.Equal(new[] { "DashBoardPanel", "ErrorPopup" }, Panels());
    }

    [Fact]
    public void AutoUpdateChoicesAreKept()
    {
        Login();
        Do("set GameController.AutoUpdateToggleChannel false", "call GameController.SetAutoUpdateChannels",
            "set GameController.AutoUpdateToggleEpg false", "call GameController.SetAutoUpdateEpg");
        // Switching a toggle off saves 1 for its key. A fresh start reads 0 with the toggles on.
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerChannelAutoUpdate"));
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerAutoUpdateEpg"));

        Start();
        // After the restart, both toggles are read back as off from the saved values.
        Assert.False(Game.AutoUpdateToggleChannel.isOn);
        Assert.False(Game.AutoUpdateToggleEpg.isOn);
    }

    [Fact]
    public void TimeFormatSwitchesClockAndGuideAndIsKept()
    {
        Login();
        // Choosing 24 hours stores "HH", unticks the 12-hour toggle and swaps the two markers. The
        // dashboard clock then shows a two-digit hour and minute with no AM/PM.
        Do("set GameController.ToggleTimeFormat24 true", "call GameController.SetTimeFormat24");
        Assert.Equal("HH", PlayerPrefs.GetString("PlayerTimeFormat"));
        Assert.False(Game.ToggleTimeFormat12.isOn);
        Assert.Equal(new[] { "ToggleOff", "ToggleOn" }, new[] { Game.SpriteTimeFormat12.sprite.name, Game.SpriteTimeFormat24.sprite.name });
        Assert.Matches(new Regex("^\\d\\d:\\d\\d$"), Text("UIController.Dasboard_TimeTxt"));
        // Loads the guide, opens the first live category and its first channel, and builds the
        // guide list for it.
        Do("call APIhandler.InstallEPG", "call ScreenHandler.OpenCatergotyListPanel Live_Stream", "click Categorys 0", "click CateegoryTemplate 0", "call ScreenHandler.GenerateEpgList");
        // The fifth guide entry is a UTC time shown in local time as "dd-MMM-yyyy HH:mm". The
        // expected text is built the same way, so it holds in any time zone.
        Assert.Equal(new DateTime(2026, 12, 18, 12, 0, 0, DateTimeKind.Utc).ToLocalTime().ToString("dd-MMM-yyyy HH:mm"), Texts<EpgTemplate>()[4]);

        Start();
        Assert.True(Game.ToggleTimeFormat24.isOn);
        // Switching back stores "hh". After logging in again, the clock ends in AM or PM.
        Do("set GameController.ToggleTimeFormat12 true", "call GameController.SetTimeFormat12", "call GameController.LoginUser");
        Assert.Equal("hh", PlayerPrefs.GetString("PlayerTimeFormat"));
        Assert.Matches(new Regex("^\\d\\d:\\d\\d (AM|PM)$"), Text("UIController.Dasboard_TimeTxt"));
    }

    [Fact]
    public void MenuOpensTheDashboardRefreshSortAndLogout()
    {
        Login();
        Do("call ScreenHandler.ShowHideMenu");
        Assert.True(Shown("ScreenHandler.Menu"));
        Do("call ScreenHandler.ShowHideMenu");
        Assert.False(Shown("ScreenHandler.Menu"));

        // Options 1 and 3 open the refresh and logout popups, and both stay shown together.
        Do("set ScreenHandler.menuDropDown 1", "call ScreenHandler.MenuOption", "set ScreenHandler.menuDropDown 3", "call ScreenHandler.MenuOption");
        Assert.True(Shown("ScreenHandler.RefreshLiveMoviesSeries"));
        Assert.True(Shown("ScreenHandler.LogoutPopupPanel"));
        // Outside the live list, option 2 shows the sorting panel with its TopAdded choice.
        Do("set ScreenHandler.menuDropDown 2", "call ScreenHandler.MenuOption");
        Assert.True(Shown("ScreenHandler.SortingPanel"));
        Assert.True(Shown("ScreenHandler.SortTopAdded"));
        // Running the same option again on the live list hides TopAdded.
        Do("call ScreenHandler.OpenCatergotyListPanel Live_Stream", "call ScreenHandler.MenuOption");
        Assert.False(Shown("ScreenHandler.SortTopAdded"));
        // Option 0 returns to the dashboard and closes the category list.
        Do("set ScreenHandler.menuDropDown 0", "call ScreenHandler.MenuOption");
        Assert.True(Shown("ScreenHandler.DashBoardPanel"));
        Assert.False(Shown("ScreenHandler.CatergoryListPanel"));
    }

    [Fact]
    public void EscapeAsksToLeaveAndQuitEndsTheProgram()
    {
        // Escape on the login screen opens the exit popup.
        Do("key Escape");
        Assert.True(Shown("ScreenHandler.ExitPopup"));
        // The command run reports false, and the engine only flags the quit request, so the test
        // process keeps running.
        Assert.False(Commands.Run("call GameController.Quit", Output));
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void AboutUsLinksAndComingSoon()
    {
        Login();
        Do("call ScreenHandler.OpenAboutUs");
        Assert.Equal(new[] { "AboutUsPanel", "ErrorPopup" }, Panels());
        // Console output is redirected while the two links are opened, because the URLs are
        // printed there. It is restored in finally, so a failing call cannot leave later output
        // going into the buffer.
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try { Do("call ScreenHandler.OpenWebsiteLink", "call ScreenHandler.OpenEmailLink"); }
        finally { Console.SetOut(console); }
        // Carriage returns are removed so the comparison holds with either line ending.
        Assert.Equal("OpenURL http://vendor.example/\nOpenURL mailto:help@vendor.example\n", printed.ToString().Replace("\r", ""));
        Do("call ScreenHandler.BaxkToDashboardFromAboutUs", "call GameController.ComingSoon");
        Assert.Equal(new[] { "DashBoardPanel", "ErrorPopup" }, Panels());
        // ComingSoon reuses the error popup for its message.
        Assert.Equal("It's coming soon", Text("ErrorManager.ErrorText"));
    }

    [Fact]
    public void CheckBoxesAndMuteTogglesSwapTheirSprites()
    {
        Toggle remember = (Toggle)Scene.Field("UIController.toggleCheckbox");
        Do("set UIController.toggleCheckbox false");
        // Turning the toggle off sets its target graphic's override sprite to "Unchecked".
        Assert.Equal("Unchecked", ((Image)remember.targetGraphic).overrideSprite.name);
        // checkUncheck writes the toggle's own Image sprite opposite to the toggle state:
        // "Checked" when off and "Unchecked" when on.
        Do("call GameController.checkUncheck");
        Assert.Equal("Checked", remember.GetComponent<Image>().sprite.name);
        Do("set UIController.toggleCheckbox true", "call GameController.checkUncheck");
        Assert.Equal("Checked", ((Image)remember.targetGraphic).overrideSprite.name);
        Assert.Equal("Unchecked", remember.GetComponent<Image>().sprite.name);

        // The two mute toggles are separate. The movie one ends up on and shows "Muted", while the
        // other stays "Unmuted".
        Do("set UIController.toggleMute false", "set UIController.toggleMuteMov false", "set UIController.toggleMuteMov true");
        Assert.Equal("Unmuted", ((Image)((Toggle)Scene.Field("UIController.toggleMute")).targetGraphic).overrideSprite.name);
        Assert.Equal("Muted", ((Image)((Toggle)Scene.Field("UIController.toggleMuteMov")).targetGraphic).overrideSprite.name);
    }

    [Fact]
    public void TabMovesThroughTheLoginFields()
    {
        GameObject user = Scene.Object("UIController.ClientUserName_InputField"), password = Scene.Object("UIController.ClientPassword_InputField");
        // The user name field is selected right after start.
        Assert.Same(user, EventSystem.current.currentSelectedGameObject);
        Do("key Tab");
        Assert.Same(password, EventSystem.current.currentSelectedGameObject);
        Do("key Shift+Tab");
        Assert.Same(user, EventSystem.current.currentSelectedGameObject);

        // Pressing Tab from the last selectable wraps around to the user name field.
        EventSystem.current.SetSelectedGameObject(Selectable.allSelectables.Last().gameObject);
        Do("key Tab");
        Assert.Same(user, EventSystem.current.currentSelectedGameObject);
    }
}
