using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// An asset holding a set of animation clips, loaded once instead of one file per clip.
/// </summary>
public class AnimationPack : ScriptableObject
{
    public List<AnimationClip> clips = new List<AnimationClip>();

    public int Count
    {
        get { return clips.Count; }
    }

    /// <summary>
    /// The clip named nameOrPath, or named after its file name without folders and extension
    /// ("anim/hero_Run.anim" finds "hero_Run"); null when the pack has none.
    /// </summary>
    public AnimationClip GetClip(string nameOrPath)
    {
        if (string.IsNullOrEmpty(nameOrPath))
        {
            return null;
        }
        string fileName = Path.GetFileNameWithoutExtension(nameOrPath);
        for (int i = 0; i < clips.Count; i++)
        {
            AnimationClip clip = clips[i];
            if (clip != null && (clip.name == nameOrPath || clip.name == fileName))
            {
                return clip;
            }
        }
        return null;
    }
}
