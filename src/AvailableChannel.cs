using System;

/// <summary>
/// A live channel or a movie as the panel lists it.
/// </summary>
[Serializable]
public class AvailableChannel
{
    public int num;
    public string name;
    public string stream_type;
    public int stream_id;
    public string stream_icon;
    public string epg_channel_id;
    public string added;
    public string category_id;
    public string container_extension;
}
