/*
 * Covers logging in from the client login screen and what follows. That includes the saved user,
 * the downloaded live, movie and series lists with their FAVOURITES and UNCATEGORIES categories,
 * and logins that are refused or fail. It also covers the remember-me fields on a later start, a
 * second login that reads the lists from the saved file, logout and the user information panel.
 * Start is called wherever a test checks what a later start of the player reads back.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoginTests : PlayerTest
{
    [Fact]
    public void LoginSavesTheUserDownloadsTheListsAndShowsTheDashboard()
    {
        Login();

        // Users are kept under the user name and panel host run together.
        Assert.True(DataHandler.GetUsersdata().ContainsKey("alicerelaya.example"));
        Assert.Equal(new[] { "DashBoardPanel", "ErrorPopup" }, Panels());
        Assert.Equal("Logged in: Developer", Text("UIController.Dasboard_LoggedInNicKNameTxt"));
        Assert.Equal("Expiration: Unlimited", Text("UIController.Dasboard_ExpDateTxt"));
        Assert.Equal("Live TV, movies and series are up to date", Text("ErrorManager.ErrorText"));
        ServerAPIDATA saved = DataHandler.GetChannelInfo("alicerelaya.example");
        // FAVOURITES leads every list and UNCATEGORIES ends the live and movie lists. Index 2 of
        // the live list is therefore Sports, and index 4 holds the one uncategorised channel.
        Assert.Equal(new[] { "FAVOURITES", "News", "Sports", "Movies 24/7", "UNCATEGORIES" }, saved.categories_LiveStream.Select(c => c.category_name));
        Assert.Equal(new[] { "Stadium Live", "Arena Sports", "Goal TV" }, saved.categories_LiveStream[2].availableChannel.Select(c => c.name));
        Assert.Equal("Zen Radio", saved.categories_LiveStream[4].availableChannel.Single().name);
        Assert.Equal(new[] { "FAVOURITES", "Action", "Comedy", "UNCATEGORIES" }, saved.categories_Movie.Select(c => c.category_name));
        Assert.Equal(new[] { "Lucky Mishap", "Office Party" }, saved.categories_Movie[2].availableChannel.Select(c => c.name));
        // Index 1 of the series list is its first real category, the one after FAVOURITES.
        Assert.Equal(new[] { "Harbor Lights", "Quiet Valley" }, saved.categories_SeriesStream[1].availableChannel_Stream.Select(c => c.name));
        Assert.NotNull(DataHandler.GetFavData("alicerelaya.example"));
    }

    [Theory]
    [InlineData("alice", "wrong", "Invalid username or password")]
    [InlineData("carol", "expired1", "Your account has expired")]
    [InlineData("dave", "disabled1", "Your account is disabled")]
    public void RefusedLoginsStayOnTheLoginScreen(string user, string password, string message)
    {
        Login(user, password);

        Assert.Equal(new[] { "ClientLoginPanel", "ErrorPopup" }, Panels());
        Assert.Equal(message, Text("ErrorManager.ErrorText"));
        // A refused login writes no user file to the data folder.
        Assert.False(File.Exists(Data + "/USERDATA.bin"));
    }

    [Fact]
    public void UnreachablePanelShowsTheDownloadError()
    {
        // With the test panel closed the connection fails, and the error text carries the refusal.
        Panel.Dispose();
        Login();

        Assert.Equal(new[] { "ClientLoginPanel", "ErrorPopup" }, Panels());
        Assert.Contains("refused", Text("ErrorManager.ErrorText"));
    }

    [Theory]
    [InlineData("live_streams", "stream_id")] // the panel cannot answer get_live_streams
    [InlineData("series", "series_id")] // get_series sends an id that is not a number
    public void AListThatFailsStopsTheDownload(string list, string field)
    {
        // Serve edits the catalog before the panel answers: the first entry of the named list gets
        // 'x' in its id field.
        Serve(catalog => catalog[list][0][field] = "x");
        Login();

        // The failing list ends the whole download: no success message, the loader is hidden and
        // no lists are saved for the user.
        Assert.NotEqual("Live TV, movies and series are up to date", Text("ErrorManager.ErrorText"));
        Assert.False(Shown("Loader.LoaderPanel"));
        Assert.Null(DataHandler.GetChannelInfo("alicerelaya.example"));
    }

    [Fact]
    public void RememberMeFillsTheNextStart()
    {
        // Dropdown entry 2 is chosen before logging in with the second test account, and the next
        // start must restore all three fields.
        Do("set UIController.multiDnsDropdown 2");
        Login("bob", "builder");
        Start();
        Assert.Equal("bob", ((InputField)Scene.Field("UIController.ClientUserName_InputField")).text);
        Assert.Equal("builder", ((InputField)Scene.Field("UIController.ClientPassword_InputField")).text);
        Assert.Equal(2, ((Dropdown)Scene.Field("UIController.multiDnsDropdown")).value);

        // Unticking remember me and logging in again clears the saved fields, so the next start
        // shows an empty name and dropdown entry 0.
        Do("set UIController.toggleCheckbox false", "call GameController.LoginUser");
        Start();
        Assert.Equal("", ((InputField)Scene.Field("UIController.ClientUserName_InputField")).text);
        Assert.Equal(0, ((Dropdown)Scene.Field("UIController.multiDnsDropdown")).value);
    }

    [Fact]
    public void NextLoginReadsTheListsFromTheSavedFile()
    {
        Login();
        Start();
        int before = Panel.Requests.Count;
        Do("call GameController.LoginUser");

        // Only the account check goes to the panel: the lists come from the file saved by the
        // first login, and no status popup is shown.
        Assert.Equal(new[] { "/player_api.php?username=alice&password=secret" }, Panel.Requests.Skip(before));
        Assert.Equal(new[] { "DashBoardPanel" }, Panels());
        Assert.Equal("Logged in: Developer", Text("UIController.Dasboard_LoggedInNicKNameTxt"));
        Assert.Equal(5, Game.CurrentUserChannels.categories_LiveStream.Count);
    }

    [Fact]
    public void LogoutReturnsToTheClientLogin()
    {
        Login();
        Do("call GameController.Logout");

        Assert.Equal(new[] { "ClientLoginPanel", "ErrorPopup" }, Panels());
    }

    [Fact]
    public void UserInfoShowsTheAccount()
    {
        // Date turns Unix seconds into local time as month name, day and year, the format of the
        // expiry and creation texts.
        string Date(long seconds) { return DateTimeOffset.FromUnixTimeSeconds(seconds).LocalDateTime.ToString("MMMM dd,yyyy"); }
        Login("bob", "builder");
        // This account has an expiry time, unlike the default account, which shows Unlimited.
        Assert.Equal("Expiration: " + Date(1893456000), Text("UIController.Dasboard_ExpDateTxt"));
        Do("call ScreenHandler.UserInfo");

        Assert.Equal(new[] { "UserInfoPanel", "ErrorPopup" }, Panels());
        Assert.Equal("bob", Text("ScreenHandler.Username"));
        Assert.Equal("Active", Text("ScreenHandler.AccountStatus"));
        Assert.Equal(Date(1893456000), Text("ScreenHandler.ExpiryDate"));
        Assert.Equal("YES", Text("ScreenHandler.IsTrial"));
        Assert.Equal("1", Text("ScreenHandler.ActiveConnection"));
        Assert.Equal("2", Text("ScreenHandler.MaxConnection"));
        Assert.Equal(Date(1640995200), Text("ScreenHandler.CreatedAt"));

        // Going back from the user info panel returns to the dashboard.
        Do("call ScreenHandler.BacktoDashboardFromUserInfo");
        Assert.Equal(new[] { "DashBoardPanel", "ErrorPopup" }, Panels());
    }
}
