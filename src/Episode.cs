using System;

/// <summary>
/// An episode of a series.
/// </summary>
[Serializable]
public class Episode
{
    public string id;
    public int episode_num;
    public string title;
    public string container_extension;
    public string custom_sid;
    public int added;
    public int season;
    public string direct_source;
}
