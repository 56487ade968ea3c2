/*
 * Drives story cutscenes for avatars placed on Timeline tracks. Awake indexes every
 * PlayableDirector under avatarDirectorObjs by its list position, and also the "player"
 * AvatarControlClip on each player track by stream name. Most public calls then pick a director by
 * index or bit mask to play, stop or rewind it. Other calls pick an avatar by stream name to
 * recolour its materials, swap its parts, show or hide parts, or read its bones. Update copies the
 * light's values into every bound avatar's materials each frame, and OnDisable/OnEnable
 * re-evaluate the directors after the object comes back.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;

public class XStoryAvatarControl : MonoBehaviour
{
    [Serializable]
    public class RotateCamera
    {
        /// <summary>
        /// Camera whose local rotation and field of view Awake captures into OrignalRotate and
        /// defaultFied, and whose culling mask SetCameraRenderMask edits alongside mainCamera.
        /// </summary>
        public Camera camera_temp;
        public Transform lookPoint;
        [NonSerialized]
        public Vector3 OrignalRotate;
        public Transform rotateObj;
        public Transform camOrignalPoint;
        public Transform CamTar;
        [NonSerialized]
        public float defaultFied;
    }

    public bool preview;
    public bool needEvaluate;
    public Camera mainCamera;
    public Transform avatarRoot;
    public Light avatarLight;
    private Transform avatarLightTs;
    /// <summary>
    /// A 0.6 second default.
    /// </summary>
    public float moveTime = 0.6f;
    public GameObject water;
    public List<GameObject> avatarDirectorObjs;
    public RotateCamera rotateCamera;
    /// <summary>
    /// Keyed by position in avatarDirectorObjs, so keys have gaps where an entry is null or has no
    /// PlayableDirector.
    /// </summary>
    private Dictionary<int, PlayableDirector> playableDirectorMap = new Dictionary<int, PlayableDirector>();
    /// <summary>
    /// Keyed by Timeline stream name (any name containing "player"); the name-based lookups below
    /// all read this map.
    /// </summary>
    private Dictionary<string, AvatarControlClip> controlClips = new Dictionary<string, AvatarControlClip>();
    /// <summary>
    /// Local position captured in Awake; PlayCameraYoyo(false) restores it.
    /// </summary>
    private Vector3 orignalPos;
    /// <summary>
    /// World position PlayCameraYoyo(true) moves this object to.
    /// </summary>
    private Vector3 targetPos = new Vector3(-680f, 17.4f, 0f);
    private XEnvironmentSetting environment;
    private XStoryAvatarChangeControl.PartInfo partInfo;
    /// <summary>
    /// Shared scratch colours that the Skin_ methods overwrite on every call.
    /// </summary>
    private Color s_temp_color = Color.white;
    private Color s_temp_color2 = Color.white;
    private Color s_temp_color3 = Color.white;


    void Awake()
    {
        // Captured before anything moves this object, because PlayCameraYoyo(false) returns to it.
        orignalPos = transform.localPosition;
        if (avatarLight != null)
        {
            avatarLightTs = avatarLight.transform;
        }
        // rotateCamera and its camera_temp must be assigned, since both are read here without a
        // null check.
        rotateCamera.OrignalRotate = rotateCamera.camera_temp.transform.localEulerAngles;
        rotateCamera.defaultFied = rotateCamera.camera_temp.fieldOfView;
        environment = GetComponent<XEnvironmentSetting>();
        for (int i = 0; i < avatarDirectorObjs.Count; i++)
        {
            if (avatarDirectorObjs[i] != null)
            {
                PlayableDirector playableDirector = avatarDirectorObjs[i].GetComponent<PlayableDirector>();
                if (playableDirector != null)
                {
                    // The key is the list index i, not a running count; with entries null,
                    // director, director the keys are 1 and 2.
                    playableDirectorMap.Add(i, playableDirector);
                    foreach (PlayableBinding pb in playableDirector.playableAsset.outputs)
                    {
                        // Only outputs whose stream name contains "player" are searched for an
                        // AvatarControlTrack.
                        if (pb.streamName.Contains("player"))
                        {
                            AvatarControlTrack track = pb.sourceObject as AvatarControlTrack;
                            if (track != null)
                            {
                                foreach (var clip in track.GetClips())
                                {
                                    if (clip.displayName == "player")
                                    {
                                        // Only the first clip named "player" on each track is
                                        // kept. Dictionary.Add throws if two directors expose the
                                        // same stream name.
                                        controlClips.Add(pb.streamName, clip.asset as AvatarControlClip);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    
                }
            }
        }
    }

    void Update()
    {
        if (avatarLight != null && avatarLightTs != null)
        {
            // The Light component is switched off every frame, and its euler angles, intensity and
            // colour are passed to each bound avatar's materials instead.
            avatarLight.enabled = false;
            foreach (var item in controlClips)
            {
                // Clips whose m_control is not yet set are skipped and retried on the next frame.
                if (item.Value.m_control != null)
                {
                    item.Value.m_control.Avatar.Material_SetLightData(avatarLightTs.eulerAngles, avatarLight.intensity, avatarLight.color);
                }
            }
        }
    }

    void OnEnable()
    {
        if (needEvaluate)
        {
            // Cleared first so that only one evaluation runs per re-enable; OnDisable sets it
            // again.
            needEvaluate = false;
            EvaluatePlayable();
        }
    }

    void OnDisable()
    {
        needEvaluate = true;
        // Also stops part loads that ChangePart started, so their callbacks never run.
        StopAllCoroutines();
    }

    public void EvaluatePlayable()
    {
        foreach (var item in playableDirectorMap)
        {
            // Only directors whose graph is not valid get DeferredEvaluate; directors that still
            // have a live graph are left as they are.
            if (!item.Value.playableGraph.IsValid())
            {
                item.Value.DeferredEvaluate();
            }
        }
    }

    public void SetAnimationClip(string name, Action callback)
    {
        // Without the game interface no clip can be loaded, so the call does nothing and the
        // callback is never invoked.
        if (XSInterface.gameInterface == null)
        {
            return;
        }
        if (playableDirectorMap.Count >= 1)
        {
            // Only the director at key 0 is used; if key 0 is missing while other keys exist, the
            // indexer throws.
            PlayableDirector playableDirector = playableDirectorMap[0];
            foreach (PlayableBinding playableBinding2 in playableDirector.playableAsset.outputs)
            {
                if (playableBinding2.streamName == "playerAnim")
                {
                    AnimationTrack animationTrack2 = playableBinding2.sourceObject as AnimationTrack;
                    if (animationTrack2 == null)
                    {
                        return;
                    }

                    foreach (UnityEngine.Timeline.TimelineClip timelineClip2 in animationTrack2.GetClips())
                    {
                        UnityEngine.Timeline.AnimationPlayableAsset ap = timelineClip2.asset as UnityEngine.Timeline.AnimationPlayableAsset;
                        // A clip with a different name is loaded as name + ".anim"; for name
                        // "idle" the path is "idle.anim". The director plays and the callback runs
                        // only if the loaded object is an AnimationClip.
                        if (ap.clip.name != name)
                        {
                            string path2 = name + ".anim";
                            XSInterface.gameInterface.LoadAsset(path2, (UnityEngine.Object obj) =>
                            {
                                AnimationClip clip = obj as AnimationClip;
                                if (clip != null)
                                {
                                    ap.clip = clip;
                                    playableDirector.Play();
                                    if (callback != null)
                                    {
                                        callback();
                                    }
                                }
                            });
                        }
                        else
                        {
                            playableDirector.Play();
                            if (callback != null)
                            {
                                callback();
                            }
                        }
                    }
                }
            }
        }
    }

    public void PlayStory(PlayableDirector playableDirector)
    {
        // Both initialTime and time are reset, and RebuildGraph recreates the graph from the
        // asset, so a clip swapped by SetAnimationClip takes effect from the start.
        playableDirector.initialTime = 0.0;
        playableDirector.time = 0;
        playableDirector.RebuildGraph();
        playableDirector.Play();
    }

    public void StopStory(PlayableDirector playableDirector)
    {
        // Looping directors are stopped outright; for every mode the time is then set to the end.
        if (playableDirector.extrapolationMode == DirectorWrapMode.Loop)
        {
            playableDirector.Stop();
        }
        // Jumps to the final frame so the scene shows the story's end pose.
        playableDirector.time = playableDirector.duration;
    }

    public void ReEndStory(PlayableDirector playableDirector)
    {
        // Resumes half a second before the end; with a duration of 10 playback restarts at 9.5.
        playableDirector.time = playableDirector.duration - 0.5f;
        playableDirector.Play();
    }

    public void SwitchStory(int index, bool isPlay)
    {
    }

    public void PlayOnlyStory(int index)
    {
        // Unknown indices are ignored; the same holds for StopOnlyStory and ReEndOnlyStory.
        if (playableDirectorMap.TryGetValue(index, out var controls))
        {
            PlayStory(controls);
        }
    }

    public void StopOnlyStory(int index)
    {
        if (playableDirectorMap.TryGetValue(index, out var controls))
        {
            StopStory(controls);
        }
    }

    public void ReEndOnlyStory(int index)
    {
        if (playableDirectorMap.TryGetValue(index, out var controls))
        {
            ReEndStory(controls);
        }
    }

    public void OperateStoryGroup(int bit, bool isPlay)
    {
        foreach (var item in playableDirectorMap)
        {
            // Bit n of the mask selects the director at key n. For example, bit = 5 (binary 101)
            // plays or stops keys 0 and 2 and leaves the others alone.
            int bitMove = 1 << item.Key;
            if ((bit & bitMove) == bitMove)
            {
                if (isPlay)
                {
                    PlayStory(item.Value);
                } 
                else
                {
                    StopStory(item.Value);
                }
            }
        }
    }

    public void PlayStoryAbortOther(int index)
    {
        // An unknown index changes nothing, not even the camera masks.
        if (!playableDirectorMap.ContainsKey(index))
        {
            return;
        }
        // Layer bit 9 is switched on for both cameras before the chosen story starts; each other
        // director is stopped through StopStory.
        SetCameraRenderMask(true);
        foreach (var item in playableDirectorMap)
        {
            if (item.Key == index)
            {
                PlayStory(item.Value);
            } 
            else
            {
                StopStory(item.Value);
            }
        }
    }

    public void PlayCameraYoyo(bool b, string pName)
    {
        if (b)
        {
            // Sets world position, whereas the else branch restores local position.
            transform.position = targetPos;
            if (water != null)
            {
                water.SetActive(false);
            }
        }
        else
        {
            transform.localPosition = orignalPos;
            if (water != null)
            {
                water.SetActive(true);
            }
        }
        // Weapon parts are hidden while b is true and shown again when it is false.
        ControlWeapon(!b, pName);
    }

    public void SetCameraRenderMask(bool isRender)
    {
        if (mainCamera != null)
        {
            if (isRender)
            {
                // Sets or clears bit 9 (value 512) of the culling mask; the other layers are left
                // untouched.
                mainCamera.cullingMask |= (1 << 9);
            } 
            else
            {
                mainCamera.cullingMask &= ~(1 << 9);
            }
        }

        if (rotateCamera != null && rotateCamera.camera_temp != null)
        {
            if (isRender)
            {
                rotateCamera.camera_temp.cullingMask |= (1 << 9);
            } 
            else
            {
                rotateCamera.camera_temp.cullingMask &= ~(1 << 9);
            }
        }
    }

    public XStoryAvatarNew GetControlClipAvatar(string pName)
    {
        // Returns null when no clip has that stream name or when the clip has no m_control yet.
        if(controlClips.TryGetValue(pName, out var controls))
        {
            if (controls.m_control != null)
            {
                return controls.m_control.Avatar;
            }
        }
        return null;
    }

    public Transform GetSklPart(string pName, string bone)
    {
        XStoryAvatarNew avatar = GetControlClipAvatar(pName);
        if (avatar != null)
        {
            // Bones are always looked up on part 0 of the avatar.
            XStoryAvatarPartNew xAvatarPart = avatar.GetPart(0);
            if (xAvatarPart != null)
            {
                return xAvatarPart.GetBone(bone);
            }
        }
        return null;
    }

    public XStoryAvatarPartNew GetAvatarPart(string pName = "player", int idx = 0)
    {
        XStoryAvatarNew avatar = GetControlClipAvatar(pName);
        if (avatar != null)
        {
            return avatar.GetPart(idx);
        }
        return null;
    }

    public USpringBone.SpringManager GetSpringManager(string pName)
    {
        XStoryAvatarNew avatar = GetControlClipAvatar(pName);
        if (avatar != null)
        {
            // Reads part 0 without a null check on the part.
            return avatar.GetPart(0).springManager;
        }
        return null;
    }

    public HeadLookController GetHeadLookController(string pName)
    {
        if(controlClips.TryGetValue(pName,out var controls))
        {
            if (controls != null)
            {
                if (controls.m_control != null)
                {
                    XStoryAvatarPartNew partNew = controls.m_control.Avatar.GetPart(0);
                    if (partNew == null)
                        return null;
                    // If part 0 has no controller, AddHeadLock is called on the clip and the
                    // part's field is then read again.
                    if (partNew.headLookController == null)
                    {
                        controls.AddHeadLock();
                    }
                    return partNew.headLookController;
                }
            }
        }
        return null;
    }

    public void ControlWeapon(bool b, string pName)
    {
        XStoryAvatarNew avatar = GetControlClipAvatar(pName);
        if (avatar != null)
        {
            // Parts at indices 4 and 5 are toggled together; a missing part is skipped.
            XStoryAvatarPartNew part = avatar.GetPart(4);
            if (part != null)
            {
                part.ShowPart(b);
            }
            part = avatar.GetPart(5);
            if (part != null)
            {
                part.ShowPart(b);
            }
        }
    }

    public void Skin_SetBodyColors(string pName,uint color1, uint color2, uint color3)
    {
        if (XSInterface.gameInterface == null)
        {
            return;
        }
        // Each uint is converted through the game interface; all three colours are converted even
        // if the avatar lookup below then finds nothing.
        s_temp_color = XSInterface.gameInterface.GetUintToColor(color1);
        s_temp_color2 = XSInterface.gameInterface.GetUintToColor(color2);
        s_temp_color3 = XSInterface.gameInterface.GetUintToColor(color3);
        XStoryAvatarNew avatar = GetControlClipAvatar(pName);
        if (avatar != null)
        {
            avatar.Material_SetMulityColors(s_temp_color, s_temp_color2, s_temp_color3);
        }
    }

    public void Skin_DisableBodyColors(string pName)
    {
        if (XSInterface.gameInterface == null)
        {
            return;
        }
        XStoryAvatarNew avatar = GetControlClipAvatar(pName);
        if (avatar != null)
        {
            avatar.Material_DisableMulityColors();
        }
    }

    public void Skin_SetHairColor(string pName,uint color)
    {
        if (XSInterface.gameInterface == null)
        {
            return;
        }
        s_temp_color = XSInterface.gameInterface.GetUintToColor(color);
        XStoryAvatarNew avatar = GetControlClipAvatar(pName);
        if (avatar != null)
        {
            avatar.Material_SetHairColor(s_temp_color);
        }
    }

    public void Skin_SetPowerAndWidth(string pName, uint color,float power, float width)
    {
        if (XSInterface.gameInterface == null)
        {
            return;
        }
        s_temp_color = XSInterface.gameInterface.GetUintToColor(color);
        XStoryAvatarNew avatar = GetControlClipAvatar(pName);
        if (avatar != null)
        {
            avatar.Material_SetFresnel(s_temp_color,power,width);
        }
    }

    public void ChangePart(int type, string skeleton = "", string body = "", string face="", string hair = "",int attachPartType = -1, string attachBoneName = null,string pName = "player", string boneEffect = "", Action callback = null)
    {
        if (controlClips == null)
        {
            return;
        }
        if (!controlClips.TryGetValue(pName, out var controls))
        {
            return;
        }

        // A new PartInfo replaces the field on each call; the load callback works on the info it
        // is handed, not on this field.
        partInfo = new XStoryAvatarChangeControl.PartInfo();
        partInfo.ptype = type;
        partInfo.attType = attachPartType;
        partInfo.attBoneName = attachBoneName;

        // GetPrefab receives each name without ".prefab", while the matching *AssetName fields
        // below keep the name exactly as passed. The default empty strings go to GetPrefab
        // unchanged.
        partInfo.assetPrefab = controls.GetPrefab(skeleton.Replace(".prefab",""), partInfo.ptype);
        partInfo.bodyAssetPrefab = controls.GetPrefab(body.Replace(".prefab", ""), partInfo.ptype);
        partInfo.hairAssetPrefab = controls.GetPrefab(hair.Replace(".prefab", ""), partInfo.ptype);
        partInfo.faceAssetPrefab = controls.GetPrefab(face.Replace(".prefab", ""), partInfo.ptype);
        partInfo.boneEffectAssetPrefab = controls.GetPrefab(boneEffect.Replace(".prefab", ""), partInfo.ptype);
        partInfo.assetName = skeleton;
        partInfo.bodyAssetName = body;
        partInfo.faceAssetName = face;
        partInfo.hairAssetName = hair;
        partInfo.boneEffectName = boneEffect;
        // The load runs as a coroutine on this component, so OnDisable's StopAllCoroutines cancels
        // it.
        StartCoroutine(XSInterface.gameInterface.LoadStoryPartCoroutine(partInfo, (XStoryAvatarChangeControl.PartInfo info) =>
        {
            try
            {
                AvatarControlBehaviour.AvatarPartInfo pInfo = new AvatarControlBehaviour.AvatarPartInfo();
                pInfo.sklPrefab = info.assetPrefab;
                pInfo.bodyPrefab = info.bodyAssetPrefab;
                pInfo.hairPrefab = info.hairAssetPrefab;
                pInfo.facePrefab = info.faceAssetPrefab;
                pInfo.boneEffectPrefab = info.boneEffectAssetPrefab;
                // The int part types are cast straight to AvatarPartType; the default
                // attachPartType of -1 is passed through as is.
                pInfo.attType = (AvatarControlBehaviour.AvatarPartType)info.attType;
                pInfo.ptype = (AvatarControlBehaviour.AvatarPartType)info.ptype;
                pInfo.attBoneName = info.attBoneName;
                controls.ChangePart(pInfo);
            }
            catch (Exception err)
            {
                Debug.Log(err);
            }
            if (callback != null)
            {
                callback();
            }
        }));
    }

    public void SetWeather(int pdayandNightType = 0, int pweatherType = 0)
    {
        // Does nothing when no XEnvironmentSetting sits on this GameObject; the ints are cast to
        // the enums without range checks.
        if (environment)
        {
            environment.weatherType = (XEnvironmentSetting.WeatherType)pweatherType;
            environment.dayandNightType = (XEnvironmentSetting.DayandNightType)pdayandNightType;
        }
    }
}
