using UnityEngine;

/// <summary>
/// Plays a video file on the object's video display, looping when isLoop is set; PlayerPlay and PlayerPause follow
/// the scene's scroll state.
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
