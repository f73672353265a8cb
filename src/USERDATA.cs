/*
 * Groups one saved user's data into three serializable parts: the user fields, the server fields
 * and the sort choices. Most fields are strings, even counts and dates such as max_connections,
 * exp_date and port; only auth is a number.
 */
using System;

/// <summary>
/// A saved user: the panel's answer to the login request, with the nickname and the sort choices.
/// </summary>
[Serializable]
public class USERDATA
{
    public UserInfo user_info;
    public ServerInfo server_info;
    public SortInfo SortData;

    [Serializable]
    public class UserInfo
    {
        public string username;
        public string password;
        public string message;
        public int auth;
        public string status;
        public string exp_date;
        public string is_trial;
        public string active_cons;
        public string created_at;
        public string max_connections;
        /// <summary>
        /// ManageUser shows nickName on the saved user's tile.
        /// </summary>
        public string nickName;
    }

    [Serializable]
    public class ServerInfo
    {
        public string url;
        public string port;
        public string server_protocol;
    }

    [Serializable]
    public class SortInfo
    {
        public string SortChannelCategory;
        public string SortChannels;
        public string SortMovies;
        public string SortSeries;
        public string SortEpisode;
    }
}
