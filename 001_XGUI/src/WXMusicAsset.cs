/*
 * Timeline clip asset that copies its Inspector music name and volume into the template behaviour,
 * which ScriptPlayable.Create uses to build each playable.
 */
using UnityEngine;
using UnityEngine.Playables;

public class WXMusicAsset : PlayableAsset
{
    public string WXMusicName;
    public float WXMusicvolume;
    public WXMusicBehaviour template = new WXMusicBehaviour();

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        template.wxMusicName = WXMusicName;
        template.wxMusicvolume = WXMusicvolume;
        return ScriptPlayable<WXMusicBehaviour>.Create(graph, template);
    }
}
