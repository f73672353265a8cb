/*
 * Checks what a fresh start shows and what a login attempt without a user name does.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : PlayerTest
{
    [Fact]
    public void FreshStartShowsTheClientLoginWithDefaultSettings()
    {
        Assert.Equal(new[] { "ClientLoginPanel" }, Panels());
        Assert.Equal("", ((InputField)Scene.Field("UIController.ClientUserName_InputField")).text);
        Assert.Equal("", ((InputField)Scene.Field("UIController.ClientPassword_InputField")).text);
        // On a fresh start both auto-update keys read 0 while their toggles are on, and the time
        // format is "hh" with the 12-hour toggle ticked.
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerChannelAutoUpdate"));
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerAutoUpdateEpg"));
        Assert.True(Game.AutoUpdateToggleChannel.isOn);
        Assert.True(Game.AutoUpdateToggleEpg.isOn);
        Assert.Equal("hh", PlayerPrefs.GetString("PlayerTimeFormat"));
        Assert.True(Game.ToggleTimeFormat12.isOn);
        Assert.False(Game.ToggleTimeFormat24.isOn);
    }

    [Fact]
    public void LoginWithoutAUserNameAsksForTheCredentials()
    {
        // Only the password is filled in, so login opens the error popup over the login panel.
        Do("set UIController.ClientPassword_InputField secret", "call GameController.LoginUser");
        Assert.Equal(new[] { "ClientLoginPanel", "ErrorPopup" }, Panels());
        Assert.Equal("Please fill in all the credentials", Text("ErrorManager.ErrorText"));
    }
}
