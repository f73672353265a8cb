// Stand-in for the Universal Media Player plug-in (a video player, which is a renderer): it keeps the
// path, and Play / Stop only mark it playing or stopped and log it. Nothing is decoded or shown.
using UnityEngine;

public class UniversalMediaPlayer : MonoBehaviour
{
    public string Path { get; set; }

    public bool IsPlaying { get; private set; }

    public void Play()
    {
        IsPlaying = true;
        Debug.Log("playing " + Path);
    }

    public void Stop()
    {
        IsPlaying = false;
        Debug.Log("stopped " + Path);
    }
}

/// <summary>Stand-in for the player's example UI: only named as a field type.</summary>
public class UMPUIExample : MonoBehaviour
{
}
