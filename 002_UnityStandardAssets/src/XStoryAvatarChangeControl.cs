/*
 * Drives avatar display for story and role-creation timelines. Awake collects AvatarControlClip
 * assets from named tracks on this object's PlayableDirector and on up to five extra timeline
 * objects, keyed by a name such as "player", "player1", "player2", "henshin_devil1" or
 * "henshin_devil2". Public methods look up a clip by that name to swap parts through an
 * asynchronous load coroutine, set material colors, or fetch bones, head-look controllers and
 * spring managers. Other methods jump directors to their end or start and switch timeline objects
 * for the modes and scale views, moving this transform between its saved local position and a
 * fixed world position. Update forwards the avatar light's settings to every registered avatar
 * each frame, so lookups only work after Awake has filled the dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.Timeline;

/// <summary>
/// 用于 avatar 动画展示 以及动画派发avatar指定部位的换皮控制
/// </summary>
public class XStoryAvatarChangeControl : MonoBehaviour
{
    public enum vision
    {
        vision = 25,
    }

    /// <summary>
    /// 外部获取剧情动画模型相关
    /// </summary>
    Dictionary<string, AvatarControlClip> controlClips = new Dictionary<string, AvatarControlClip>();

    /// <summary>
    /// Director on this same object; its asset must contain the "player" track and the "playerAnim"
    /// track used by SetAnimationClip.
    /// </summary>
    PlayableDirector playableDirector;
    public float moveTime = 0.6f;
    /// <summary>
    /// Directors 1 to 5 belong to avatar1timeline, avatar2timeline, avatar2timeline2,
    /// avatar3timeline1 and avatar3timeline2, in that order, and stay null when the matching object
    /// is unassigned.
    /// </summary>
    PlayableDirector playableDirector1;
    PlayableDirector playableDirector2;
    PlayableDirector playableDirector3;
    PlayableDirector playableDirector4;
    PlayableDirector playableDirector5;
    /// <summary>
    /// Holds the PartInfo from the latest ChangePart call; each call replaces it with a new
    /// instance.
    /// </summary>
    PartInfo part;
    public Light avatarLight;
    /// <summary>
    /// Cached transform of avatarLight, filled lazily by Update.
    /// </summary>
    private Transform avatarLightTs;
    public GameObject avatar1timeline;
    public GameObject avatar2timeline;
    public GameObject avatar2timeline2;
    public GameObject avatar3timeline1;
    public GameObject avatar3timeline2;
    public GameObject scale1timeline;
    public GameObject scale2timeline;
    /// <summary>
    /// Local position captured in Awake and restored by ResetEnlarge, ResetPos and
    /// SetOpenScale(false).
    /// </summary>
    Vector3 orignalPos;
    /// <summary>
    /// Applied through transform.position (world space) by SetOpenScale(true), while every restore
    /// goes back through localPosition.
    /// </summary>
    Vector3 targetPos = new Vector3(-680, 17.4f, 0);

    public GameObject water;


    private XEnvironmentSetting environment;
    /// <summary>
    /// Awake iterates this list unconditionally, so it must be assigned and each entry needs a
    /// camera_temp.
    /// </summary>
    public List<RotateCamera> RotateCameraList;
    [Serializable]
    public class RotateCamera
    {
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
    /// <summary>
    /// Registration happens once here, so clips on timelines assigned after Awake are never found
    /// by name.
    /// </summary>
    private void Awake()
    {
        orignalPos = this.transform.localPosition;
        // Stores each camera's starting local rotation and field of view before anything can
        // change them.
        for (int i = 0; i < RotateCameraList.Count; i++)
        {
            RotateCameraList[i].OrignalRotate = RotateCameraList[i].camera_temp.transform.localEulerAngles;
            RotateCameraList[i].defaultFied = RotateCameraList[i].camera_temp.fieldOfView;
        }

        environment = GetComponent<XEnvironmentSetting>();
        playableDirector = GetComponent<PlayableDirector>();
        // Each output binding's streamName is the track name, so matching it selects the track
        // whose clips GetControl scans.
        var outputs = playableDirector.playableAsset.outputs;

        foreach (var item in outputs)
        {
            if (item.streamName == "player")
                GetControl(item, "player");
        }

        if (avatar1timeline != null)
        {
            playableDirector1 = avatar1timeline.GetComponent<PlayableDirector>();
            var outputs1 = playableDirector1.playableAsset.outputs;
            foreach (var item in outputs1)
            {
                if (item.streamName == "player1")
                    GetControl(item, "player1");
            }
        }
        if (avatar2timeline != null)
        {
            playableDirector2 = avatar2timeline.GetComponent<PlayableDirector>();
            var outputs2 = playableDirector2.playableAsset.outputs;
            foreach (var item in outputs2)
            {
                if (item.streamName == "player2")
                    GetControl(item, "player2");
            }
        }
        // Looks for the same "player2" name as avatar2timeline. GetControl uses Dictionary.Add,
        // so the name is registered here only if it is not registered already.
        if (avatar2timeline2 != null)
        {
            playableDirector3 = avatar2timeline2.GetComponent<PlayableDirector>();
            var outputs3 = playableDirector3.playableAsset.outputs;
            foreach (var item in outputs3)
            {
                if (item.streamName == "player2" && !controlClips.ContainsKey("player2"))
                    GetControl(item, "player2");
            }
        }
        if (avatar3timeline1 != null)
        {
            playableDirector4 = avatar3timeline1.GetComponent<PlayableDirector>();
            var outputs3 = playableDirector4.playableAsset.outputs;
            foreach (var item in outputs3)
            {
                if (item.streamName == "henshin_devil1")
                    GetControl(item, "henshin_devil1");
            }
        }
        if (avatar3timeline2 != null)
        {
            playableDirector5 = avatar3timeline2.GetComponent<PlayableDirector>();
            var outputs3 = playableDirector5.playableAsset.outputs;
            foreach (var item in outputs3)
            {
                if (item.streamName == "henshin_devil2")
                    GetControl(item, "henshin_devil2");
            }
        }

    }
    /// <summary>
    /// Each enable resets the views: avatar1's grandparent is shown with avatar1 itself hidden,
    /// avatar2 and its parent are hidden, avatar2timeline2 and both scale views are hidden, and
    /// water is shown.
    /// </summary>
    private void OnEnable()
    {
        if (avatar2timeline != null)
        {
            avatar2timeline.SetActive(false);
            avatar2timeline.transform.parent.gameObject.SetActive(false);
        }
        if (avatar1timeline != null)
        {
            avatar1timeline.transform.parent.parent.gameObject.SetActive(true);
            avatar1timeline.SetActive(false);
        }
        if (avatar2timeline2 != null)
        {
            avatar2timeline2.SetActive(false);
        }
        if (scale1timeline)
        {
            scale1timeline.SetActive(false);
        }
        if (scale2timeline)
        {
            scale2timeline.SetActive(false);
        }
        if (water != null)
        {
            water.SetActive(true);
        }
    }
    /// <summary>
    /// skeleton, body, face, hair and boneEffect are asset names; ".prefab" is stripped before
    /// GetPrefab, e.g. "hair01.prefab" becomes "hair01". The original names stay in PartInfo for
    /// the loader. attachPartType defaults to -1, and type and attachPartType are later cast to
    /// AvatarPartType.
    /// </summary>
    public void ChangePart(int type, string skeleton = "", string body = "", string face = "",
        string hair = "", int attachPartType =-1, string attachBoneName = null, string pName = "player", string boneEffect = "", Action callback = null)
    {
        if (controlClips == null)
            return;
        // The indexer throws for a name that Awake never registered; the null check below only
        // covers a registered entry whose asset was null.
        AvatarControlClip controlClip = controlClips[pName];
        if (controlClip == null)
            return;
        part = new PartInfo();
        part.ptype = type;
        part.attType = attachPartType;
        part.attBoneName = attachBoneName;
        part.assetPrefab = controlClip.GetPrefab(skeleton.Replace(".prefab", ""), part.ptype);
        part.bodyAssetPrefab = controlClip.GetPrefab(body.Replace(".prefab", ""), part.ptype);
        part.hairAssetPrefab = controlClip.GetPrefab(hair.Replace(".prefab", ""), part.ptype);
        part.faceAssetPrefab = controlClip.GetPrefab(face.Replace(".prefab", ""), part.ptype);
        part.boneEffectAssetPrefab = controlClip.GetPrefab(boneEffect.Replace(".prefab", ""), part.ptype);
        part.assetName = skeleton;
        part.bodyAssetName = body;
        part.faceAssetName = face;
        part.hairAssetName = hair;
        part.boneEffectName = boneEffect;
        // The loader coroutine runs on this component, and the clip is changed only when it
        // reports back. The callback runs after that change, so it sees the new parts.
        StartCoroutine(XSInterface.gameInterface.LoadStoryPartCoroutine(part, (PartInfo info) =>
        {
            AvatarControlBehaviour.AvatarPartInfo partInfo = new AvatarControlBehaviour.AvatarPartInfo()
            {
                sklPrefab = info.assetPrefab,
                bodyPrefab = info.bodyAssetPrefab,
                hairPrefab = info.hairAssetPrefab,
                facePrefab = info.faceAssetPrefab,
                boneEffectPrefab = info.boneEffectAssetPrefab,
                attType = (AvatarControlBehaviour.AvatarPartType)info.attType,
                ptype = (AvatarControlBehaviour.AvatarPartType)info.ptype,
                attBoneName = info.attBoneName
            };
            controlClip.ChangePart(partInfo);
            if (callback != null)
                callback();
        }));
    }

    /// <summary>
    /// Same name rule as ChangePart: pName must have been registered in Awake.
    /// </summary>
    public void AddHeadLock(string pName)
    {
        AvatarControlClip controlClip = controlClips[pName];
        if (controlClip != null)
            controlClip.AddHeadLock();
    }

    /// <summary>
    /// Only moves the main director's clock; the other directors are not affected.
    /// </summary>
    public void SetPlayableTime(float pTime)
    {
        playableDirector.time = pTime;
    }
    /// <summary>
    /// The main and avatar2timeline2 directors are pushed to their end and the avatar1 and avatar2
    /// directors are rewound to 0. Then mode 1 shows the avatar1 branch, and any other value, e.g.
    /// 0 or 2, shows the avatar2 branch. Both scale views end up hidden.
    /// </summary>
    public void SetMode(int mode)
    {
        if (playableDirector != null)
        {
            if (playableDirector.time < playableDirector.duration)
            {
                playableDirector.time = playableDirector.duration;
            }
        }
        if (playableDirector3 != null)
        {
            if (playableDirector3.time < playableDirector3.duration)
            {
                playableDirector3.time = playableDirector3.duration;
            }
        }
        if (playableDirector1)
        {
            playableDirector1.time = 0;
        }
        if (playableDirector2)
        {
            playableDirector2.time = 0;
        }

        // avatar1timeline is toggled together with its grandparent, but avatar2timeline with its
        // parent, matching how OnEnable treats them.
        if (mode == 1)
        {
            if (avatar2timeline != null)
            {
                avatar2timeline.transform.parent.gameObject.SetActive(false);
            }
            if (avatar1timeline != null)
            {
                avatar1timeline.transform.parent.parent.gameObject.SetActive(true);
                avatar1timeline.SetActive(true);
            }
        }
        else
        {
            if (avatar1timeline != null)
            {
                avatar1timeline.transform.parent.parent.gameObject.SetActive(false);
                avatar1timeline.SetActive(false);
            }
            if (avatar2timeline != null)
            {
                avatar2timeline.transform.parent.gameObject.SetActive(true);
                avatar2timeline.SetActive(true);
            }
        }


        if (scale1timeline)
        {
            scale1timeline.SetActive(false);
        }
        if (scale2timeline)
        {
            scale2timeline.SetActive(false);
        }
    }

    /// <summary>
    /// Finishes the main director and rewinds avatar2timeline2's director to 0 before showing it.
    /// avatar2timeline's parent is shown, but avatar2timeline itself is left as it was.
    /// </summary>
    public void PlayCreateRoleAnim2()
    {
        if (playableDirector != null)
        {
            if (playableDirector.time < playableDirector.duration)
            {
                playableDirector.time = playableDirector.duration;
            }
        }

        if (playableDirector3)
        {
            playableDirector3.time = 0;
        }

        if (avatar1timeline != null)
        {
            avatar1timeline.transform.parent.parent.gameObject.SetActive(false);
            avatar1timeline.SetActive(false);
        }
        if (avatar2timeline != null)
        {
            avatar2timeline.transform.parent.gameObject.SetActive(true);
        }
        if (avatar2timeline2 != null)
        {
            avatar2timeline2.SetActive(true);
        }
    }

    /// <summary>
    /// Registers the asset of the first clip whose displayName equals pName and then stops.
    /// Bindings that are not AvatarControlTrack are ignored. A clip asset of another type is stored
    /// as null by the "as" cast. Dictionary.Add throws if pName is already present.
    /// </summary>
    void GetControl(PlayableBinding player, string pName)
    {
        AvatarControlTrack track = player.sourceObject as AvatarControlTrack;
        if (track == null)
            return;
        foreach (var item in track.GetClips())
        {
            if (item.displayName == pName)
            {
                controlClips.Add(pName, item.asset as AvatarControlClip);
                return;
            }
        }
    }

    //获取 角色某个骨骼
    public Transform GetSklPart(string pName, string bone)
    {
        // Reads the bone from the avatar part at index 0; an unknown pName throws from the
        // indexer.
        if (controlClips == null)
            return null;
        AvatarControlClip controlClip = controlClips[pName];
        if (controlClip == null)
            return null;
        var part = controlClip.m_control.Avatar.GetPart(0);
        if (part != null)
        {
            return part.GetBone(bone);
        }
        return null;
    }

    /// <summary>
    /// idx is passed straight to Avatar.GetPart, and index 0 is the default part.
    /// </summary>
    public XStoryAvatarPartNew GetAvatarPart(string pName = "player", int idx = 0)
    {
        if (controlClips == null)
            return null;
        AvatarControlClip controlClip = controlClips[pName];
        if (controlClip == null)
            return null;
        return controlClip.m_control.Avatar.GetPart(idx);
    }

    /// <summary>
    /// Works only on the "playerAnim" track of the main director. When a clip differs from name,
    /// name + ".anim" is loaded (e.g. "idle" gives "idle.anim"), assigned, and playback starts in
    /// the load callback. When the clip already matches, playback starts at once. Play and callback
    /// run once per clip on the track.
    /// </summary>
    public void SetAnimationClip(string name, Action callback)
    {
        // Nothing plays and callback is not invoked when no game interface is set.
        if (XSInterface.gameInterface == null)
            return;

        var outputs = playableDirector.playableAsset.outputs;
        foreach (var item in outputs)
        {
            if (item.streamName == "playerAnim")
            {
                var track = item.sourceObject as AnimationTrack;
                if (track == null)
                { return; }
                var clips = track.GetClips();
                foreach (var item1 in clips)
                {
                    var playableAsset = item1.asset as AnimationPlayableAsset;
                    if (playableAsset.clip.name != name)
                    {
                        string file = name + ".anim";
                        XSInterface.gameInterface.LoadAsset(file,
                            (UnityEngine.Object obj) =>
                            {
                                AnimationClip animClip = obj as AnimationClip;
                                // If the loaded object is not an AnimationClip, the director is
                                // not played and callback is not invoked.
                                if (animClip != null)
                                {
                                    playableAsset.clip = animClip;
                                    playableDirector.Play();
                                    if (callback != null)
                                        callback();
                                }
                            });
                    }
                    else
                    {
                        playableDirector.Play();
                        if (callback != null)
                            callback();
                    }

                }
            }
        }
    }

    /// <summary>
    /// Checks ContainsKey first, so an unknown name returns null here instead of throwing.
    /// </summary>
    public HeadLookController GetHeadLookController(string pName)
    {
        if (!controlClips.ContainsKey(pName))
            return null;
        AvatarControlClip controlClip = controlClips[pName];
        if (controlClip == null)
            return null;
        if (controlClip.m_control == null)
        {
            Debug.Log("controlClip.m_control == null");
            return null;
        }
        var part = controlClip.m_control.Avatar.GetPart(0);
        if (part == null)
            return null;
        // Calls AddHeadLock when part 0 has no controller, then returns part 0's field as it
        // stands after that call.
        if (part.headLookController == null)
            AddHeadLock(pName);
        return part.headLookController;
    }

    /// <summary>
    /// Returns null for an unknown name or a missing m_control, otherwise reads springManager from
    /// part 0.
    /// </summary>
    public USpringBone.SpringManager GetSpringManager(string pName)
    {
        if (!controlClips.ContainsKey(pName))
            return null;
        AvatarControlClip controlClip = controlClips[pName];
        if (controlClip == null)
            return null;
        if (controlClip.m_control == null)
        {
            Debug.Log("controlClip.m_control == null");
            return null;
        }
        var part = controlClip.m_control.Avatar.GetPart(0);
        return part.springManager;
    }

    /// <summary>
    /// Pushes directors for the main, avatar1, avatar2 and avatar2timeline2 timelines to their end.
    /// The two avatar3 directors are not touched. Then restores the local position.
    /// </summary>
    public void ResetEnlarge()
    {
        if (playableDirector != null)
        {
            if (playableDirector.time < playableDirector.duration)
            {
                playableDirector.time = playableDirector.duration;
            }
        }

        if (playableDirector1 != null)
        {
            if (playableDirector1.time < playableDirector1.duration)
            {
                playableDirector1.time = playableDirector1.duration;
            }
        }
        if (playableDirector2 != null)
        {
            if (playableDirector2.time < playableDirector2.duration)
            {
                playableDirector2.time = playableDirector2.duration;
            }
        }
        if (playableDirector3 != null)
        {
            if (playableDirector3.time < playableDirector3.duration)
            {
                playableDirector3.time = playableDirector3.duration;
            }
        }

        transform.localPosition = orignalPos;
    }
    /// <summary>
    /// With b true, mode 1 shows scale1timeline and any other mode shows scale2timeline; the object
    /// moves to targetPos and water is hidden. With b false, both views are hidden, the position is
    /// restored and water is shown. Both scale objects are used without a null check.
    /// </summary>
    public void SetOpenScale(bool b, int mode, string name)
    {
        if (b)
        {
            scale1timeline.SetActive(mode == 1);
            scale2timeline.SetActive(!(mode == 1));
            transform.position = targetPos;
            if (water != null)
            {
                water.SetActive(false);
            }

        }
        else
        {
            scale1timeline.SetActive(false);
            scale2timeline.SetActive(false);
            transform.localPosition = orignalPos;
            if (water != null)
            {
                water.SetActive(true);
            }
        }
        // Parts are shown when the scale view closes and hidden while it is open.
        ShowWeapon(!b, name);
    }
    /// <summary>
    /// Toggles the avatar parts at indices 4 and 5; either may be null and is then skipped.
    /// </summary>
    private void ShowWeapon(bool b, string name)
    {
        AvatarControlClip controlClip = controlClips[name];
        if (controlClip == null)
            return;
        var part = controlClip.m_control.Avatar.GetPart(4);
        if (part != null)
        {
            part.ShowPart(b);
        }
        var part1 = controlClip.m_control.Avatar.GetPart(5);
        if (part1 != null)
        {
            part1.ShowPart(b);
        }
    }

    /// <summary>
    /// Scratch colors reused by the Skin_ methods; each call overwrites them, so they only hold the
    /// latest converted values.
    /// </summary>
    Color s_temp_color = Color.white;
    Color s_temp_color2 = Color.white;
    Color s_temp_color3 = Color.white;
    /// <summary>
    /// 皮肤颜色
    /// </summary>
    /// <param name="color1"></param>
    /// <param name="color2"></param>
    /// <param name="color3"></param>
    public void Skin_SetBodyColors(string pName, uint color1, uint color2, uint color3)
    {
        // Colors are converted from uint by GetUintToColor, so nothing is applied when no game
        // interface is set.
        if (XSInterface.gameInterface != null)
        {
            s_temp_color = XSInterface.gameInterface.GetUintToColor(color1);
            s_temp_color2 = XSInterface.gameInterface.GetUintToColor(color2);
            s_temp_color3 = XSInterface.gameInterface.GetUintToColor(color3);
            if (controlClips != null)
            {
                AvatarControlClip controlClip = controlClips[pName];
                if (controlClip != null)
                {
                    controlClip.m_control.Avatar.Material_SetMulityColors(s_temp_color, s_temp_color2, s_temp_color3);
                }
            }
        }
    }

    /// <summary>
    /// 禁用皮肤颜色
    /// </summary>
    public void Skin_DisableBodyColors(string pName)
    {
        // Same guards as Skin_SetBodyColors; the game interface must exist even though no color is
        // converted here.
        if (XSInterface.gameInterface != null)
        {
            if (controlClips != null)
            {
                AvatarControlClip controlClip = controlClips[pName];
                if (controlClip != null)
                {
                    controlClip.m_control.Avatar.Material_DisableMulityColors();
                }
            }
        }
    }

    /// <summary>
    /// 设置头发
    /// </summary>
    /// <param name="color"></param>
    public void Skin_SetHairColor(string pName, uint color)
    {
        if (XSInterface.gameInterface != null)
        {
            // Converts one uint to a color and applies it as the hair color of the named avatar.
            s_temp_color = XSInterface.gameInterface.GetUintToColor(color);
            if (controlClips != null)
            {
                AvatarControlClip controlClip = controlClips[pName];
                if (controlClip != null)
                {
                    controlClip.m_control.Avatar.Material_SetHairColor(s_temp_color);
                }
            }
        }
    }

    public void Skin_SetFresnel(string pName, uint fresnelColor, float fresnelPower, float fresnelWidth)
    {
        if (XSInterface.gameInterface != null)
        {
            // fresnelPower and fresnelWidth are passed through without range checks.
            s_temp_color = XSInterface.gameInterface.GetUintToColor(fresnelColor);
            if (controlClips != null)
            {
                AvatarControlClip controlClip = controlClips[pName];
                if (controlClip != null)
                {
                    controlClip.m_control.Avatar.Material_SetFresnel(s_temp_color, fresnelPower, fresnelWidth);
                }
            }
        }

    }

    /// <summary>
    /// Restores the local position from Awake without touching any director.
    /// </summary>
    public void ResetPos()
    {
        transform.localPosition = orignalPos;
    }

    /// <summary>
    /// Both ints are cast directly to XEnvironmentSetting enums. The call does nothing when no
    /// XEnvironmentSetting sits on this object.
    /// </summary>
    public void SetWeather(int pdayandNightType = 0, int pweatherType = 0)
    {
        if (environment)
        {
            environment.weatherType = (XEnvironmentSetting.WeatherType)pweatherType;
            environment.dayandNightType = (XEnvironmentSetting.DayandNightType)pdayandNightType;
        }

    }

    /// <summary>
    /// Hides avatar2's parent, avatar1 and both scale views. avatar1's grandparent,
    /// avatar2timeline2 and water keep their state until OnEnable resets them.
    /// </summary>
    void OnDisable()
    {
        if (avatar2timeline)
        {
            avatar2timeline.transform.parent.gameObject.SetActive(false);
        }
        if (avatar1timeline)
        {
            avatar1timeline.SetActive(false);
        }
        if (scale1timeline)
        {
            scale1timeline.SetActive(false);
        }
        if (scale2timeline)
        {
            scale2timeline.SetActive(false);
        }
    }

    /// <summary>
    /// Each frame the Light component is switched off and its world rotation, intensity and color
    /// are sent to every registered avatar with a non-null m_control.
    /// </summary>
    void Update()
    {
        if (avatarLight)
        {
            avatarLight.enabled = false;
            if (!avatarLightTs)
            {
                avatarLightTs = avatarLight.transform;
            }
            foreach (var item in controlClips)
            {
                if (item.Value.m_control != null)
                {
                    item.Value.m_control.Avatar.Material_SetLightData(avatarLightTs.eulerAngles, avatarLight.intensity, avatarLight.color);
                }
            }
        }
    }

    /// <summary>
    /// Carries a part request from ChangePart to the load coroutine, which hands it back with the
    /// prefabs for AvatarPartInfo.
    /// </summary>
    public class PartInfo
    {
        /// <summary>
        /// ptype and attType hold AvatarPartType values as ints; attType is -1 when ChangePart's
        /// default is used.
        /// </summary>
        public int ptype;
        public int attType;
        public string attBoneName;
        public string assetName;
        public string bodyAssetName;
        public string faceAssetName;
        public string hairAssetName;
        public string boneEffectName;

        public GameObject assetPrefab;
        public GameObject bodyAssetPrefab;
        public GameObject faceAssetPrefab;
        public GameObject hairAssetPrefab;
        public GameObject boneEffectAssetPrefab;
    }
}
