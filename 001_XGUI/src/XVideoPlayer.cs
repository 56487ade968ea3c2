using UnityEngine;

/// <summary>
/// Keeps the video file name and loop flag that XFakeSceneLoader gives it, and whether it plays: PlayerPlay starts it
/// when a file is named, PlayerPause stops it, as the scene's scroll state asks. No video is decoded or shown.
/// </summary>
public class XVideoPlayer : MonoBehaviour
{
    public string fileName;
    public bool isLoop;

    public bool isPlaying { get; private set; }

    public void PlayerPlay()
    {
        isPlaying = !string.IsNullOrEmpty(fileName);
    }

    public void PlayerPause()
    {
        isPlaying = false;
    }
}
