/*
 * Controls one Timeline on the same GameObject for a single avatar. Awake prepares the listed
 * cameras, then takes the clip shown as "player" from root tracks whose names contain "player",
 * searching the children of a group track. Outfits change in two steps: GetPart queues PartInfo
 * entries for part types the clip already has, and StartChangePart loads each queued part in order
 * and hands it to the clip. After each hand-off, the loaded prefabs go to DestroyAsset; the
 * callback runs once all parts are done. Update fires onPlayableFinish once when playback reaches
 * its end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using XNode;

public class XTimelineAvatarSimpleControl : MonoBehaviour
{
    /// <summary>
    /// 模型控制器
    /// </summary>
    private AvatarControlClip controlClip = null;

    /// <summary>
    /// 播放器
    /// </summary>
    private PlayableDirector playableDirector = null;


    public Action onPlayableFinish;

    /// <summary>
    /// Cameras changed by SetCamera at the start of Awake.
    /// </summary>
    public Camera[] m_camera;

    void Awake()
    {
        SetCamera();
        playableDirector = GetComponent<PlayableDirector>();
        // Only a TimelineAsset is scanned. With any other asset controlClip stays null, so GetPart
        // queues nothing and the colour methods do nothing.
        TimelineAsset asset = playableDirector.playableAsset as TimelineAsset;

        if (asset) //遍历所有track
        {
            foreach (TrackAsset track in asset.GetRootTracks())
            {

                if (track.name.Contains("player"))
                {
                    // This is an exact type check: a group has each child track searched, and a
                    // plain track is searched itself. Tracks that are not AvatarControlTrack are
                    // ignored.
                    if (track.GetType() == typeof(GroupTrack))
                    {
                        GroupTrack group = track as GroupTrack;
                        foreach (TrackAsset child in group.GetChildTracks())
                        {
                            GetControl(child);
                        }
                    }
                    else
                    {
                        GetControl(track);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 换装
    /// </summary>
    public IEnumerator ChangePart(System.Action callback, string pName = "player")
    {
        if (controlClip == null) yield return null;
        // Each part's load coroutine is waited on before the next one starts, so parts are applied
        // in list order and callback runs after the last one.
        for (int i = 0; i < parts.Count; i++)
        {
            yield return StartCoroutine(XSInterface.gameInterface.LoadStoryPartCoroutine(parts[i], (info) =>
            {
                AvatarControlBehaviour.AvatarPartInfo partInfo = new AvatarControlBehaviour.AvatarPartInfo();
                partInfo.sklPrefab = info.assetPrefab;
                partInfo.bodyPrefab = info.bodyAssetPrefab;
                partInfo.hairPrefab = info.hairAssetPrefab;
                partInfo.facePrefab = info.faceAssetPrefab;
                partInfo.boneEffectPrefab = info.boneEffectAssetPrefab;
                partInfo.attType = (AvatarControlBehaviour.AvatarPartType)info.attType;
                partInfo.ptype = (AvatarControlBehaviour.AvatarPartType)info.ptype;
                partInfo.attBoneName = info.attBoneName;
                controlClip.RepalceParts(partInfo);

                // Once RepalceParts returns, each non-null loaded prefab is passed straight to
                // DestroyAsset with 0 instead of being kept until this object is destroyed.
                if (info.assetPrefab != null)
                {

                    XSInterface.gameInterface.DestroyAsset(info.assetPrefab, 0);
                }
                if (info.bodyAssetPrefab != null)
                {

                    XSInterface.gameInterface.DestroyAsset(info.bodyAssetPrefab, 0);

                }
                if (info.hairAssetPrefab != null)
                {
                    XSInterface.gameInterface.DestroyAsset(info.hairAssetPrefab, 0);

                }
                if (info.faceAssetPrefab != null)
                {

                    XSInterface.gameInterface.DestroyAsset(info.faceAssetPrefab, 0);
                }
                if (info.boneEffectAssetPrefab != null)
                {

                    XSInterface.gameInterface.DestroyAsset(info.boneEffectAssetPrefab, 0);

                }
            }));
        }
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Queue parts with GetPart first. The list is never cleared, so calling this again reloads
    /// every queued part.
    /// </summary>
    public void StartChangePart(System.Action callback)
    {
        StartCoroutine(ChangePart(callback));
    }

    /// <summary>
    /// Returns the avatar part at this index, or null when there is no clip or no control.
    /// </summary>
    public XStoryAvatarPartNew GetAvatarPart(int index)
    {
        if (controlClip == null)
            return null;

        if (controlClip.m_control != null)
        {
            return controlClip.m_control.Avatar.GetPart(index);
        }
        else
        {
            return null;
        }
    }
    public void GetPart(int type, string skeleton = "", string body = "", string face = "", string hair = "", int attachPartType = -1, string attachBoneName = null, string boneEffect = "")
    {
        if (controlClip == null)
            return;

        // Types the clip does not already contain are dropped without notice.
        if (controlClip.ContainPartType(type))
        {
            XStoryAvatarChangeControl.PartInfo partInfo = new XStoryAvatarChangeControl.PartInfo();
            partInfo.ptype = type;
            partInfo.attType = attachPartType;
            partInfo.attBoneName = attachBoneName;
            partInfo.assetName = skeleton;
            partInfo.bodyAssetName = body;
            partInfo.hairAssetName = hair;
            partInfo.faceAssetName = face;
            partInfo.boneEffectName = boneEffect;
            parts.Add(partInfo);
        }
    }

    /// <summary>
    /// 设置剧情时间
    /// </summary>
    /// <param name="pTime"></param>
    public void SetPlayableTime(float pTime)
    {
        // Moves the playhead in seconds without changing whether the director is playing.
        playableDirector.time = pTime;
    }

    private void GetControl(TrackAsset player)
    {
        AvatarControlTrack track = player as AvatarControlTrack;
        if (track == null) return;
        // Takes the first clip shown as "player" on this track. A later track with such a clip
        // replaces the earlier result.
        foreach (TimelineClip clip in track.GetClips())
        {
            if (clip.displayName == "player")
            {
                controlClip = clip.asset as AvatarControlClip;
                break;
            }
        }
    }

    public void SetOtherPart(string pName)
    {
        // Unmutes only the direct children of the named group; unknown names do nothing.
        anotherpart.TryGetValue(pName, out GroupTrack group);
        if (group != null)
        {
            foreach (TrackAsset asset in group.GetChildTracks())
            {
                asset.muted = false;
            }
        }
    }

    /// <summary>
    /// 开启剧情
    /// </summary>
    public void StartPlayableDirector()
    {
        playableDirector.Play();
    }

    /// <summary>
    /// 是否播放结束
    /// </summary>
    public bool isPlayFinish()
    {
        // True once time has reached the timeline's duration.
        return playableDirector.time >= playableDirector.duration;
    }

    private void Update()
    {
        // Checked every frame. The callback is cleared after running, so it fires once per
        // assignment.
        if (onPlayableFinish != null)
        {
            if (playableDirector.time >= playableDirector.duration)
            {
                onPlayableFinish();
                onPlayableFinish = null;
            }
        }
    }

    /// <summary>
    /// Sets muted on every leaf track under the group, recursing into nested groups. With a career
    /// name, only the nested career group whose name equals it exactly is visited, and only at the
    /// first level, because the recursive calls pass no career.
    /// </summary>
    public void SetGroup(GroupTrack group, bool isMute, string career = "")
    {
        foreach (TrackAsset child in group.GetChildTracks())
        {
            if (child.GetType() == typeof(GroupTrack))
            {
                if (!string.IsNullOrEmpty(career) && child.name.Contains("career"))
                {
                    if (child.name == career)
                    {
                        SetGroup(child as GroupTrack, isMute);
                    }
                    continue;
                }
                SetGroup(child as GroupTrack, isMute);
            }
            else
            {
                child.muted = isMute;
            }
        }
    }
    public List<XStoryAvatarChangeControl.PartInfo> parts = new List<XStoryAvatarChangeControl.PartInfo>();
    private Dictionary<string, GroupTrack> anotherpart = new Dictionary<string, GroupTrack>();
    //换装

    private static Color s_temp_color = Color.white;
    /// <summary>
    /// Static scratch colours shared by every instance and overwritten on each call.
    /// </summary>
    private static Color s_temp_color2 = Color.white;
    private static Color s_temp_color3 = Color.white;
    /// <summary>
    /// 设置多彩色
    /// </summary>
    public void Skin_SetBodyColors(uint color1, uint color2, uint color3)
    {
        if (XSInterface.gameInterface != null)
        {
            // Each uint is converted through the game interface. The avatar is recoloured only
            // when the clip, the control and the Avatar all exist.
            s_temp_color = XSInterface.gameInterface.GetUintToColor(color1);
            s_temp_color2 = XSInterface.gameInterface.GetUintToColor(color2);
            s_temp_color3 = XSInterface.gameInterface.GetUintToColor(color3);
            if (controlClip != null && controlClip.m_control != null && controlClip.m_control.Avatar != null)
            {
                controlClip.m_control.Avatar.Material_SetMulityColors(s_temp_color, s_temp_color2, s_temp_color3);
            }
        }
    }

    public void Skin_DisableBodyColors()
    {
        if (XSInterface.gameInterface != null && controlClip != null && controlClip.m_control != null && controlClip.m_control.Avatar != null)
        {
            controlClip.m_control.Avatar.Material_DisableMulityColors();
        }
    }

    /// <summary>
    /// 设置头发颜色
    /// </summary>
    public void Skin_SetHairColor(uint color)
    {
        if (XSInterface.gameInterface != null)
        {
            // Shares the first scratch colour with the body colours; the value is applied at once.
            s_temp_color = XSInterface.gameInterface.GetUintToColor(color);
            if (controlClip != null && controlClip.m_control != null && controlClip.m_control.Avatar != null)
            {
                controlClip.m_control.Avatar.Material_SetHairColor(s_temp_color);
            }
        }
    }
    public void SetCamera()
    {
        if (m_camera != null)
        {
            foreach (var item in m_camera)
            {
                // Cameras are left unchanged when the game interface is missing.
                if (item != null && XSInterface.gameInterface != null)
                {
                    // Each line removes one named layer's bit from the culling mask, so those
                    // layers are not drawn by these cameras.
                    item.cullingMask &= ~(1 << LayerMask.NameToLayer("EtTrigger"));
                    item.cullingMask &= ~(1 << LayerMask.NameToLayer("GMEntityLayer"));
                    item.cullingMask &= ~(1 << LayerMask.NameToLayer("ShadowsCast"));
                    item.cullingMask &= ~(1 << LayerMask.NameToLayer("Entity"));
                    item.cullingMask &= ~(1 << LayerMask.NameToLayer("UI"));
                    item.cullingMask &= ~(1 << LayerMask.NameToLayer("FightEffect"));
                    item.farClipPlane = 10000f;
                    var allComponents = item.GetComponents<Component>();
                    bool IsExitLight = false;
                    // AudioListeners are removed. If the camera has no Light, a directional light
                    // is added that affects only the "UIModel" layer.
                    foreach (var comp in allComponents)
                    {
                        if (comp is AudioListener)
                        {
                            GameObject.Destroy(comp);
                        }
                        else if (comp is Light)
                        {
                            IsExitLight = true;
                        }
                    }
                    if (!IsExitLight)
                    {
                        Light tLight = item.gameObject.AddComponent<Light>();
                        tLight.type = LightType.Directional;
                        tLight.cullingMask = 1 << LayerMask.NameToLayer("UIModel");
                    }
                }
            }
        }
    }
}
