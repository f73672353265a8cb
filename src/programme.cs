using System;

/// <summary>
/// A programme of the guide (XMLTV).
/// </summary>
[Serializable]
public class programme
{
    public string channel;
    public string start;
    public string stop;
    public string title;
    public string desc;
}
