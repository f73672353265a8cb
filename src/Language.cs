/*
 * Sets every screen text to fixed English. ChangeLanguage takes the GameController on its own
 * GameObject, writes a literal into each of its text fields, then sets the loader label. The
 * result depends on no input, so calling it again changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The texts of the screens. English is the only language.
/// </summary>
public class Language : MonoBehaviour
{
    public Text LoaderText;
    public Slider LanguageSlider;

    /// <summary>
    /// Needs a GameController on this same GameObject, because GetComponent looks at neither
    /// parents nor children.
    /// </summary>
    public void ChangeLanguage()
    {
        GameController gameController = GetComponent<GameController>();
        // Each EPG text has an install form and an update form. The dashboard and panel-button
        // forms are in capitals; the popup and menu forms are not.
        gameController.DashboardEpgText = "INSTALL EPG";
        gameController.EpgPopupMsg = "EPG installed. Programmes";
        gameController.EpgPopupText = "Install EPG";
        gameController.EpgMenuText = "Install EPG";
        gameController.DashboardEpgTextUpdate = "UPDATE EPG";
        gameController.EpgPopupMsgUpdate = "EPG updated. Programmes";
        gameController.EpgPopupTextUpdate = "Update EPG";
        gameController.EpgMenuTextUpdate = "Update EPG";
        gameController.MoviesHeading = "MOVIES";
        gameController.SeriesHeading = "SERIES";
        gameController.EpisodeHeading = "EPISODES";
        gameController.LoginInvalidUserPass = "Invalid username or password";
        gameController.LoginAccountStatusExpired = "Your account has expired";
        gameController.LoginUserAdded = "User added successfully";
        gameController.MovieSeriesSuccess = "Live TV, movies and series are up to date";
        gameController.ExitFullScreen = "Press Esc to exit full screen";
        gameController.FillAllCredential = "Please fill in all the credentials";
        gameController.ItsComingSoon = "It's coming soon";
        gameController.LiveTvHeading = "LIVE TV";
        // Both end in a colon and a space, as prefixes for a value.
        gameController.LoggedIn = "Logged in: ";
        gameController.Expiration = "Expiration: ";
        gameController.EpgStartTime = "START";
        gameController.EpgEndTime = "END";
        gameController.EpgTitle = "TITLE";
        gameController.EpgDesc = "DESCRIPTION";
        gameController.LoaderOldText = "Loading...";
        gameController.OldLoader = "Downloading live TV, movies and series...";
        gameController.LoaderEpgTextInstall = "Installing EPG...";
        gameController.LoaderEpgTextUpdate = "Updating EPG...";
        gameController.EpgPanelBtnInstallEpg = "INSTALL EPG";
        gameController.EpgPanelBtnUpdateEpg = "UPDATE EPG";
        // The UI label is set directly, besides LoaderOldText above, which holds the same text.
        LoaderText.text = "Loading...";
    }
}
