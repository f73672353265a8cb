using System;
using System.Collections.Generic;

/// <summary>
/// A category of the panel (or a season of a series) with the items that belong to it.
/// </summary>
[Serializable]
public class Categories
{
    public string category_id;
    public string category_name;
    public int parent_id;
    public List<AvailableChannel> availableChannel = new List<AvailableChannel>();
    public List<AvailableChannel_Stream> availableChannel_Stream = new List<AvailableChannel_Stream>();
    public List<Episode> availableEpisode = new List<Episode>();

    public Categories()
    {
    }

    public Categories(string category_id, string category_name, int parent_id)
    {
        this.category_id = category_id;
        this.category_name = category_name;
        this.parent_id = parent_id;
    }

    // Keeps the channels (or movies) of this category, the same objects as in the list.
    public void Init(List<AvailableChannel> channels)
    {
        availableChannel = channels.FindAll(x => x.category_id == category_id);
    }

    public void Init(List<AvailableChannel_Stream> channels)
    {
        availableChannel_Stream = channels.FindAll(x => x.category_id == category_id);
    }

    // A season's id is its number.
    public void Init(List<Episode> episodes)
    {
        availableEpisode = episodes.FindAll(x => x.season.ToString() == category_id);
    }
}
