/*
 * Drives the live TV screens of a logged-in user through the scripted Do commands and checks what
 * the scene shows. It covers category rows with channel counts, a category's channels with cached
 * icons, channel search, playback in the live player and the full-screen tool panel. It also
 * covers the programme guide: installed from the panel, shown per channel, and refreshed with the
 * lists once a day while auto update is on. Each assertion reads panel, text and request state, so
 * it follows only from the commands issued before it.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LiveTests : PlayerTest
{
    public LiveTests()
    {
        // xUnit builds a new instance for every test, so each test starts from its own fresh
        // login.
        Login();
    }

    void OpenSports()
    {
        // Row 1 of the category list is Sports, the second of the rows News, Sports, Movies 24/7
        // and UNCATEGORIES.
        Do("call ScreenHandler.OpenCatergotyListPanel Live_Stream", "click Categorys 1");
    }

    [Fact]
    public void LiveCategoriesShowTheirChannelCounts()
    {
        Do("call ScreenHandler.OpenCatergotyListPanel Live_Stream");

        Assert.Equal("LIVE TV", Text("UIController.ChannleListPanelheading"));
        Assert.Equal(new[] { "News | 2", "Sports | 3", "Movies 24/7 | 2", "UNCATEGORIES | 1" }, Texts<Categorys>());
    }

    [Fact]
    public void CategoryShowsItsChannelsWithIconsDownloadedOnce()
    {
        OpenSports();
        Assert.Equal("<size=50>LIVE TV |</size> Sports", Text("UIController.LiveChannelheading"));
        Assert.Equal(new[] { "Stadium Live", "Arena Sports", "Goal TV" }, Texts<CateegoryTemplate>());
        // The first active channel picture in the listing is taken, and its texture must be the
        // 16-pixel-wide download.
        Image icon = Scene.Tree(Scene.Object("ScreenHandler.ChannelListing_Parent")).First(g => g.name == "ChannelImage" && g.activeInHierarchy).GetComponent<Image>();
        Assert.Equal(16, icon.sprite.texture.width);
        // The icon is kept in the data folder under its address with the punctuation dropped and
        // '.png' added.
        Assert.True(File.Exists(Data + "/httprelayaexample8880imagessportspng.png"));

        Do("call ScreenHandler.BackFromChannelListPanelToCategorie");
        Assert.Contains("CategoryList", Panels());
        // Reopening the same category must reuse what the first visit fetched, so no further
        // request reaches the panel.
        int before = Panel.Requests.Count;
        Do("click Categorys 1");
        Assert.Equal(before, Panel.Requests.Count);
    }

    [Fact]
    public void SearchListsTheMatchingChannels()
    {
        OpenSports();
        // The search ignores letter case: 'gOAl' matches Goal TV and nothing else.
        Do("call GameController.ShowHideSearchBox", "set UIController.Search_InputField gOAl", "call GameController.SearchBoxKeyPress");
        Assert.Equal(new[] { "Goal TV" }, Texts<CateegoryTemplate>());

        // A search with no match empties the list and shows the channel list's message text
        // instead.
        Do("set UIController.Search_InputField nothing", "call GameController.SearchBoxKeyPress");
        Assert.Empty(Texts<CateegoryTemplate>());
        Assert.True(Shown("ScreenHandler.channelList_Text"));

        // Closing the search box brings back the whole category and hides the input field.
        Do("call GameController.ShowHideSearchBox");
        Assert.Equal(3, Texts<CateegoryTemplate>().Length);
        Assert.False(Shown("UIController.Search_InputField"));
    }

    [Fact]
    public void ClickedChannelPlaysInTheLivePlayer()
    {
        OpenSports();
        // Row 2 of Sports is Goal TV. Its play address joins the panel host, the user's name and
        // password and stream id 105 with a .ts ending.
        Do("click CateegoryTemplate 2");

        Assert.True(Shown("GameController.umpPlayerObj_Live"));
        Assert.True(Game.UMP_Live.IsPlaying);
        Assert.Equal("http://relaya.example:8880/live/alice/secret/105.ts", Game.UMP_Live.Path);
        Assert.Equal(2, Game.channelIndex);
        Assert.Equal("Goal TV", Game.currentAvailableChannel.name);
    }

    [Fact]
    public void FullScreenShowsTheToolsForSixSeconds()
    {
        OpenSports();
        // A channel must be playing before full screen is turned on for the live player.
        Do("click CateegoryTemplate 0", "call GameController.ToggleFullScreen Live");
        RectTransform panel = Game.RawPanel_Live.GetComponent<RectTransform>();
        // Full screen stretches the player panel to the right edge, anchor 1; leaving restores
        // 0.727.
        Assert.Equal(1f, panel.anchorMax.x);
        Assert.Equal("Press Esc to exit full screen", Text("ErrorManager.ErrorText"));
        Assert.True(Shown("UIController.playerToolsPanel"));

        // The loop runs 420 frames with no input, after which the tool panel must be hidden.
        for (int frame = 0; frame < 7 * 60; frame++) Engine.Frame();
        Assert.False(Shown("UIController.playerToolsPanel"));
        Do("key Escape");
        Assert.False(Game.funscreen_Live);
        Assert.Equal(0.727f, panel.anchorMax.x);
    }

    [Fact]
    public void InstallingTheGuideSavesItAndSwitchesToUpdate()
    {
        // The guide is saved under the user name and panel host run together.
        Do("call APIhandler.InstallEPG");
        Assert.Equal(5, DataHandler.GetEpgData("alicerelaya.example").epgProgramme.Count);
        Assert.Equal("EPG updated. Programmes - 5", Text("ErrorManager.ErrorText"));
        Assert.Equal("UPDATE EPG", Text("UIController.EpgRefreshTextDashbord"));
        Assert.Equal("Update EPG", Text("UIController.EpgRefreshText"));

        // A second install replaces the saved guide rather than adding to it, so there are still
        // five programmes.
        Do("call APIhandler.InstallEPG");
        Assert.Equal(5, DataHandler.GetEpgData("alicerelaya.example").epgProgramme.Count);

        // With the panel gone the install fails with a refusal message, hides the loader and keeps
        // the guide saved before.
        Panel.Dispose();
        Do("call APIhandler.InstallEPG");
        Assert.Contains("refused", Text("ErrorManager.ErrorText"));
        Assert.False(Shown("Loader.LoaderPanel"));
        Assert.Equal(5, DataHandler.GetEpgData("alicerelaya.example").epgProgramme.Count);
    }

    [Fact]
    public void GuideShowsTheProgrammesOfThePlayingChannel()
    {
        // The guide is installed, then News row 0, World News 24, is played before the guide list
        // is built.
        Do("call APIhandler.InstallEPG", "call ScreenHandler.OpenCatergotyListPanel Live_Stream", "click Categorys 0", "click CateegoryTemplate 0", "call ScreenHandler.GenerateEpgList");

        Assert.Equal("World News 24", Text("ScreenHandler.EpgChannelName"));
        Assert.Equal(16, ((Image)Scene.Field("ScreenHandler.EpgChannelImage")).sprite.texture.width);
        // the panel sends this channel's programmes at +0100
        string Local(int hour) { return new DateTimeOffset(2026, 12, 18, hour, 0, 0, TimeSpan.FromHours(1)).LocalDateTime.ToString("dd-MMM-yyyy hh:mm tt"); }
        // Local turns an hour at +01:00 into the machine's local time in the list's format, so on
        // a UTC machine Local(13) shows 12:00 PM. The list holds four header cells, then four
        // cells per programme: 4 + 3 × 4 = 16.
        Assert.Equal(new[] { "START", "END", "TITLE", "DESCRIPTION",
            Local(13), Local(14), "Midday News", "Headlines at noon.",
            Local(14), Local(15), "Business Hour", "Markets and companies.",
            Local(15), Local(16), "Afternoon Report", "News & weather <live>." }, Texts<EpgTemplate>());

        // Channel 1 has no programmes in the guide, so only the four header cells remain and the
        // not-found text and install button show.
        Do("click CateegoryTemplate 1", "call ScreenHandler.GenerateEpgList");
        Assert.Equal(4, Texts<EpgTemplate>().Length);
        Assert.True(Shown("ScreenHandler.EpgRecordNotFound"));
        Assert.True(Shown("ScreenHandler.ObjEpgInstall"));
    }

    [Fact]
    public void ListsAndGuideAreRefreshedOnceADay()
    {
        Do("call APIhandler.InstallEPG");
        // A stamp one day old makes the next opening of the list refresh.
        PlayerPrefs.SetString("ChannelAutoUpdate", DateTime.Now.AddDays(-1).ToString());
        int before = Panel.Requests.Count;
        Do("call ScreenHandler.OpenCatergotyListPanel Live_Stream");

        // Only the requests sent by this opening are kept; both the live stream list and the guide
        // download must be among them.
        string[] asked = Panel.Requests.Skip(before).ToArray();
        Assert.Contains(asked, r => r.EndsWith("get_live_streams"));
        Assert.Contains(asked, r => r.StartsWith("/xmltv.php"));
        // The refresh moves the stamp to today.
        Assert.Equal(DateTime.Now.Date, DateTime.Parse(PlayerPrefs.GetString("ChannelAutoUpdate")).Date);
    }

    [Fact]
    public void WithoutAutoUpdateAnOldListIsKept()
    {
        // Both auto update toggles are turned off and applied, so even a three-day-old stamp
        // triggers no request.
        Do("set GameController.AutoUpdateToggleChannel false", "call GameController.SetAutoUpdateChannels",
            "set GameController.AutoUpdateToggleEpg false", "call GameController.SetAutoUpdateEpg");
        PlayerPrefs.SetString("ChannelAutoUpdate", DateTime.Now.AddDays(-3).ToString());
        int before = Panel.Requests.Count;
        Do("call ScreenHandler.OpenCatergotyListPanel Live_Stream");

        Assert.Equal(before, Panel.Requests.Count);
        Assert.Contains("CategoryList", Panels());
    }
}
