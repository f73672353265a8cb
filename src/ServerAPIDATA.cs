using System;
using System.Collections.Generic;

/// <summary>
/// Everything the panel lists for one user: live channels, movies, series and their categories, and
/// the episodes and seasons of the series opened last.
/// </summary>
[Serializable]
public class ServerAPIDATA
{
    public List<AvailableChannel> available_channels_LiveStream = new List<AvailableChannel>();
    public List<AvailableChannel> available_channele_Movie = new List<AvailableChannel>();
    public List<AvailableChannel_Stream> available_channels_SeriesStream = new List<AvailableChannel_Stream>();
    public List<Episode> available_episodes = new List<Episode>();
    public List<Categories> categories_LiveStream = new List<Categories>();
    public List<Categories> categories_Movie = new List<Categories>();
    public List<Categories> categories_SeriesStream = new List<Categories>();
    public List<Categories> categories_Seasons = new List<Categories>();
}
