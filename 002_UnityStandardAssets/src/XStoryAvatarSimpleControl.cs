/*
 * Drives one story Timeline on the same GameObject. Awake first prepares the listed cameras, then
 * scans the root tracks by name: it registers "talk" and "career" groups, mutes both, and takes
 * the avatar control clips from "player" tracks. NextTalk and BreakTalk switch talks by muting the
 * previous talk group, unmuting the next one, and then restarting or ending playback. Outfits
 * change in two steps: GetPart queues PartInfo entries, then StartChangePart loads each one in
 * turn and hands it to the control clip. Update fires onPlayableFinish once playback reaches its
 * end. OnDestroy passes any prefabs referenced by the queued parts to DestroyAsset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

public class XStoryAvatarSimpleControl : MonoBehaviour
{
    /// <summary>
    /// 模型控制器
    /// </summary>
    private AvatarControlClip controlClip = null;

    /// <summary>
    /// 播放器
    /// </summary>
    private PlayableDirector playableDirector = null;

    /// <summary>
    /// 对话集合
    /// </summary>
    private Dictionary<string, GroupTrack> talkAsset = new Dictionary<string, GroupTrack>();

    //行动控制
    public System.Action onPlayableFinish;

    /// <summary>
    /// Clip shown as "hjsz". During ChangePart it receives only the face prefab of each loaded
    /// part.
    /// </summary>
    private AvatarControlClip controlClip2 = null;

    /// <summary>
    /// Cameras changed by SetCamera at the start of Awake, before the director is looked up.
    /// </summary>
    public Camera[] m_camera;

    void Awake()
    {
        SetCamera();
        playableDirector = GetComponent<PlayableDirector>();

        // Only a TimelineAsset is scanned. With any other playable asset both clips stay null, so
        // GetPart queues nothing and the colour methods skip their work.
        TimelineAsset asset = playableDirector.playableAsset as TimelineAsset;
        if (asset) //遍历所有track
        {
            foreach (TrackAsset track in asset.GetRootTracks())
            {
                // The checks run in order, so a name containing both "talk" and "career" is
                // treated only as a talk group. Both kinds start muted; NextTalk and SetOtherPart
                // unmute them later.
                if (track.name.Contains("talk"))
                {
                    // The first track found for a name is kept. A later root track with the same
                    // name is not stored, and the earlier group is muted again instead.
                    talkAsset.TryGetValue(track.name, out GroupTrack group);
                    if (group == null)
                    {
                        group = track as GroupTrack;
                        talkAsset.Add(track.name, group);
                    }
                    SetGroup(group, true);
                }
                else if (track.name.Contains("career"))
                {

                    anotherpart.TryGetValue(track.name, out GroupTrack group);
                    if (group == null)
                    {
                        group = track as GroupTrack;
                        anotherpart.Add(track.name, group);
                    }
                    SetGroup(group, true);
                }
                else if (track.name.Contains("player"))
                {
                    // This is an exact type check. For a "player" group, each child track is
                    // searched; a single track is searched directly. GetControl ignores any track
                    // that is not an AvatarControlTrack.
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
        // Loads run one after another. Yield returning the nested coroutine waits for each part
        // before the next starts, and callback runs only after all of them.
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

                 // The int part types in the loaded info are cast to AvatarPartType, so their
                 // values must match that enum.
                 partInfo.attType = (AvatarControlBehaviour.AvatarPartType)info.attType;
                 partInfo.ptype = (AvatarControlBehaviour.AvatarPartType)info.ptype;
                 partInfo.attBoneName = info.attBoneName;

                 controlClip.RepalceParts(partInfo);

                 // Uses Unity's object-to-bool check, so the second clip is updated only if Awake
                 // found it.
                 if (controlClip2)
                 {
                     AvatarControlBehaviour.AvatarPartInfo partInfo2 = new AvatarControlBehaviour.AvatarPartInfo();
                     partInfo2.facePrefab = info.faceAssetPrefab;
                     controlClip2.RepalceParts(partInfo2);
                 }
             }));
        }
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Queue parts with GetPart first, because ChangePart only walks the parts list. The list is
    /// not cleared, so a second call loads every queued part again.
    /// </summary>
    public void StartChangePart(System.Action callback)
    {
        StartCoroutine(ChangePart(callback));
    }

    /// <summary>
    /// Returns the live avatar part at this index, or null when there is no player clip or no
    /// control.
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
        // Only part types the player clip already has are queued; other types are dropped without
        // notice. Unused asset names default to empty strings.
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
        // Sets the director's time in seconds without starting or stopping playback.
        playableDirector.time = pTime;
    }

    private void GetControl(TrackAsset player)
    {
        AvatarControlTrack track = player as AvatarControlTrack;
        if (track == null) return;
        // Stops at the first clip named "player" or "hjsz", whichever comes first, so one track
        // supplies at most one of the two clips. Across tracks, a later match overwrites an
        // earlier one.
        foreach (TimelineClip clip in track.GetClips())
        {
            if (clip.displayName == "player")
            {
                controlClip = clip.asset as AvatarControlClip;
                break;
            }
            if (clip.displayName == "hjsz")
            {
                controlClip2 = clip.asset as AvatarControlClip;
                break;
            }
        }
    }

    public void SetOtherPart(string pName)
    {
        // Unmutes only the direct children of a stored career group; nested groups inside it keep
        // their mute state. An unknown name does nothing.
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
    /// 继续剧情
    /// </summary>
    public void ResumePlayableDirector()
    {
        playableDirector.Resume();
    }

    /// <summary>
    /// 是否播放结束
    /// </summary>
    public bool isPlayFinish()
    {
        // True once time has reached duration. BreakTalk makes this true at once by jumping to the
        // end.
        return playableDirector.time >= playableDirector.duration;
    }

    private void Update()
    {
        // Checked every frame. The callback is cleared after it runs, so each assignment fires
        // once; assigning it again after the end fires it on the next frame.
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
    /// Index of the talk group now unmuted. It starts at 0, so a first NextTalk(0) does nothing.
    /// </summary>
    private int oldIndex = 0;

    /// <summary>
    /// 下一段对话
    /// </summary>
    public void NextTalk(int index, string career)
    {
        // Group names are built from "talk" plus the index. Example: with oldIndex 1, NextTalk(2,
        // c) mutes "talk1", unmutes "talk2" with only the career subgroup named c, and restarts
        // playback from the beginning. Repeating the same index does not restart playback.
        if (oldIndex != index)
        {
            talkAsset.TryGetValue("talk" + oldIndex, out GroupTrack group);
            if (group != null)
            {
                SetGroup(group, true);
            }
            talkAsset.TryGetValue("talk" + index, out group);
            if (group != null)
            {
                SetGroup(group, false,career);
            }
            playableDirector.Stop();
            playableDirector.Play();
        }

        oldIndex = index;
    }

    /// <summary>
    /// 打断下一段对话
    /// </summary>
    public void BreakTalk(string career)
    {
        // The last talk is taken as "talk" plus the number of registered talk groups: three groups
        // give "talk3", which is the final one when the groups are named from talk1 upward.
        int endIndex = talkAsset.Count;
        if (oldIndex != endIndex)
        {
            talkAsset.TryGetValue("talk" + oldIndex, out GroupTrack group);
            if (group != null)
            {
                SetGroup(group, true);
            }
            talkAsset.TryGetValue("talk" + endIndex, out group);
            if (group != null)
            {
                SetGroup(group, false,career);
            }
            // Stopping and then setting time to duration leaves the director at its end, so
            // isPlayFinish becomes true and Update can fire onPlayableFinish.
            playableDirector.Stop();
            playableDirector.time = playableDirector.duration;
        }

        oldIndex = endIndex;
    }

    private void OnDestroy()
    {

        for (int i = 0; i < parts.Count; i++)
        {
            XStoryAvatarChangeControl.PartInfo info = parts[i];
            // Each prefab slot is checked on its own, because a part may have only some of its
            // assets loaded.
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
        }
    }

    /// <summary>
    /// Recurses through nested groups and sets muted on every leaf track. With a career name,
    /// nested groups whose names contain "career" are handled only when their name matches it
    /// exactly; the other career groups are skipped and keep their state. The recursive calls pass
    /// no career, so this filter applies only one level below the given group.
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
    
    /// <summary>
    /// Career groups found in Awake, keyed by root track name. SetOtherPart reads them.
    /// </summary>
    private Dictionary<string, GroupTrack> anotherpart = new Dictionary<string, GroupTrack>();
    //换装
    private static Color s_temp_color = Color.white;
    /// <summary>
    /// Static scratch colours shared by every instance. Each call overwrites them before use.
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
            // Each packed uint is converted through the game interface. When that interface is
            // missing, nothing changes.
            s_temp_color = XSInterface.gameInterface.GetUintToColor(color1);
            s_temp_color2 = XSInterface.gameInterface.GetUintToColor(color2);
            s_temp_color3 = XSInterface.gameInterface.GetUintToColor(color3);
            if (controlClip != null && controlClip.m_control != null && controlClip.m_control.Avatar != null)
            {
                // Like the hair and disable methods, this checks m_control and Avatar for null.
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
            // Reuses the first scratch colour. The value is only kept long enough to be applied at
            // once.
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
                // Cameras are changed only when the game interface exists; otherwise they keep
                // their scene settings.
                if (item != null && XSInterface.gameInterface != null)
                {
                    // Each line clears one named layer's bit from the mask. For example, if "UI"
                    // is layer 5, the mask loses 1 << 5.
                    item.cullingMask &= ~(1 << LayerMask.NameToLayer("EtTrigger"));
                    item.cullingMask &= ~(1 << LayerMask.NameToLayer("GMEntityLayer"));
                    item.cullingMask &= ~(1 << LayerMask.NameToLayer("ShadowsCast"));
                    item.cullingMask &= ~(1 << LayerMask.NameToLayer("Entity"));
                    item.cullingMask &= ~(1 << LayerMask.NameToLayer("UI"));
                    item.cullingMask &= ~(1 << LayerMask.NameToLayer("FightEffect"));
                    item.farClipPlane = 10000f;
                    var allComponents = item.GetComponents<Component>();
                    bool IsExitLight = false;
                    // Removes any AudioListener on the camera and records whether a Light is
                    // present. If there is none, a directional light is added that lights only the
                    // "UIModel" layer.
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
