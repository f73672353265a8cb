using System;
using System.Collections.Generic;

/// <summary>
/// A series as the panel lists it.
/// </summary>
[Serializable]
public class AvailableChannel_Stream
{
    public int num;
    public int series_id;
    public string name;
    public string stream_type;
    public string cover;
    public string plot;
    public string cast;
    public string director;
    public string genre;
    public string releaseDate;
    public string last_modified;
    public string rating;
    public string youtube_trailer;
    public string episode_run_time;
    public string category_id;
    public List<string> backdrop_path;
}
