using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

#if UNITY_EDITOR
using UnityEditor;
#endif

/// <summary>
/// 角色试装
/// </summary>
[Serializable]
public class AvatarControlClip : PlayableAsset, ITimelineClipAsset
{
    public AvatarControlBehaviour template = new AvatarControlBehaviour();

    /// <summary>
    /// 父节点
    /// </summary>
    public ExposedReference<GameObject> parent;

    Dictionary<int, Transform> partParent = new Dictionary<int, Transform>();

    [SerializeField]
    public List<AvatarControlBehaviour.AvatarPartInfo> parts = new List<AvatarControlBehaviour.AvatarPartInfo>();

    private Dictionary<int, Dictionary<string, GameObject>> prefabList = new Dictionary<int, Dictionary<string, GameObject>>();
    public string parentPath;
    public bool autoResolver;
    Transform RWeapon;
    Transform LWeapon;
    Transform Mount;
    Transform Wing;
    [SerializeField]
    public ActivationControlPlayable.PostPlaybackState postPlayback = ActivationControlPlayable.PostPlaybackState.Active;

    [NonSerialized]
    public AvatarControlBehaviour m_control;

    public ClipCaps clipCaps
    {
        get { return ClipCaps.None; }
    }

    /// <summary>
    /// 在运行时或在编辑器中将目标解析为 GameObject 实例。
    /// </summary>
    GameObject GetExposedReference(ExposedReference<GameObject> target, PlayableGraph graph, GameObject owner)
    {
        GameObject temp = null;
        if (string.IsNullOrEmpty(parentPath))
        {
            temp = target.Resolve(graph.GetResolver());
            if (!temp)
            {
                temp = owner.transform.Find(parentPath).gameObject;
            }
        }
        else
        {
            temp = owner.transform.Find(parentPath).gameObject;
        }
        return temp;
    }

    /// <summary>
    /// 创建并返回播放表示 Timeline Clip。
    /// </summary>
    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var clipPlayable = ScriptPlayable<AvatarControlBehaviour>.Create(graph, template);
        AvatarControlBehaviour clone = clipPlayable.GetBehaviour();
        this.m_control = clone;
        GameObject new_avatar = GetExposedReference(parent, graph, owner);

        clone.avatarParts.Clear();

        foreach (var a in prefabList)
        {
            foreach (var b in a.Value)
            {
                if (b.Value != null)
                {
                    b.Value.SetActive(false);
                }
            }
        }


        if (new_avatar != null)
        {
            if (!partParent.ContainsKey((int)XStoryAvatarPartType.AP_MOUNT))
            {
                Mount = new_avatar.transform.Find("Mount");
                partParent.Add((int)XStoryAvatarPartType.AP_MOUNT, Mount);
            }
            else
            {
                partParent.TryGetValue((int)XStoryAvatarPartType.AP_MOUNT, out Mount);
                if (Mount == null)
                {
                    Mount = new_avatar.transform.Find("Mount");
                    partParent[(int)XStoryAvatarPartType.AP_MOUNT] = Mount;
                }
            }

            if (!partParent.ContainsKey((int)XStoryAvatarPartType.AP_MAINWEAPON))
            {
                RWeapon = new_avatar.transform.Find("RWeapon");
                partParent.Add((int)XStoryAvatarPartType.AP_MAINWEAPON, RWeapon);
            }
            else
            {
                partParent.TryGetValue((int)XStoryAvatarPartType.AP_MAINWEAPON, out RWeapon);
                if (RWeapon == null)
                {
                    RWeapon = new_avatar.transform.Find("RWeapon");
                    partParent[(int)XStoryAvatarPartType.AP_MAINWEAPON] = RWeapon;
                }
            }

            if (!partParent.ContainsKey((int)XStoryAvatarPartType.AP_LWEAPON))
            {
                LWeapon = new_avatar.transform.Find("LWeapon");
                partParent.Add((int)XStoryAvatarPartType.AP_LWEAPON, LWeapon);
            }
            else
            {
                partParent.TryGetValue((int)XStoryAvatarPartType.AP_LWEAPON, out LWeapon);
                if (LWeapon == null)
                {
                    LWeapon = new_avatar.transform.Find("LWeapon");
                    partParent[(int)XStoryAvatarPartType.AP_LWEAPON] = LWeapon;
                }
            }

            if (!partParent.ContainsKey((int)XStoryAvatarPartType.AP_WING))
            {
                Wing = new_avatar.transform.Find("Wing") ?? new_avatar.transform.Find("Wings");
                partParent.Add((int)XStoryAvatarPartType.AP_WING, Wing);
            }
            else
            {
                partParent.TryGetValue((int)XStoryAvatarPartType.AP_WING, out Wing);
                if (Wing == null)
                {
                    Wing = new_avatar.transform.Find("Wings");
                    partParent[(int)XStoryAvatarPartType.AP_WING] = Wing;
                }
            }



            for (int i = 0; i < parts.Count; i++)
            {
                Transform partTransform;
                partParent.TryGetValue((int)parts[i].ptype, out partTransform);
                if (partTransform == null)
                {
                    partTransform = new_avatar.transform;
                }
                AvatarControlBehaviour.AvatarPartInfo realInfo = new AvatarControlBehaviour.AvatarPartInfo();
                Dictionary<string, GameObject> temp;
                prefabList.TryGetValue((int)parts[i].ptype, out temp);
                if (temp == null)
                {
                    temp = new Dictionary<string, GameObject>();
                }

                if (parts[i].sklPrefab)
                {
                    GameObject temp_prefab = null;
                    temp.TryGetValue(parts[i].sklPrefab.name, out temp_prefab);
                    if (temp_prefab == null)
                    {
                        ScriptPlayable<CustomPrefabControlPlayable> control1 = CustomPrefabControlPlayable.Create(graph, parts[i].sklPrefab, partTransform);
                        temp_prefab = control1.GetBehaviour().prefabInstance;
                        if (temp.ContainsKey(parts[i].sklPrefab.name))
                        {
                            temp.Remove(parts[i].sklPrefab.name);
                        }
                        temp.Add(parts[i].sklPrefab.name, temp_prefab);
                    }

                    realInfo.sklPrefab = temp_prefab;
                    realInfo.sklPrefab.transform.parent = partTransform;
                    AnimatorUtility.DeoptimizeTransformHierarchy(realInfo.sklPrefab);
                }
                if (parts[i].bodyPrefab)
                {
                    GameObject temp_prefab = null;
                    temp.TryGetValue(parts[i].bodyPrefab.name, out temp_prefab);
                    if (temp_prefab == null)
                    {
                        temp_prefab = parts[i].bodyPrefab;//这里不new是为了是SkinnedMeshRenderer的BoneMap不变也就材质球不会丢失
                        if (temp.ContainsKey(parts[i].bodyPrefab.name))
                        {
                            temp.Remove(parts[i].bodyPrefab.name);
                        }
                        temp.Add(parts[i].bodyPrefab.name, temp_prefab);
                    }
                    realInfo.bodyPrefab = temp_prefab;
                }
                if (parts[i].facePrefab)
                {
                    GameObject temp_prefab = null;
                    temp.TryGetValue(parts[i].facePrefab.name, out temp_prefab);
                    if (temp_prefab == null)
                    {
                        temp_prefab = parts[i].facePrefab;//这里不new是为了是SkinnedMeshRenderer的BoneMap不变也就材质球不会丢失
                        if (temp.ContainsKey(parts[i].facePrefab.name))
                        {
                            temp.Remove(parts[i].facePrefab.name);
                        }
                        temp.Add(parts[i].facePrefab.name, temp_prefab);
                    }
                    realInfo.facePrefab = temp_prefab;
                }
                if (parts[i].hairPrefab)
                {
                    GameObject temp_prefab = null;
                    temp.TryGetValue(parts[i].hairPrefab.name, out temp_prefab);
                    if (temp_prefab == null)
                    {
                        temp_prefab = parts[i].hairPrefab;//这里不new是为了是SkinnedMeshRenderer的BoneMap不变也就材质球不会丢失
                        if (temp.ContainsKey(parts[i].hairPrefab.name))
                        {
                            temp.Remove(parts[i].hairPrefab.name);
                        }
                        temp.Add(parts[i].hairPrefab.name, temp_prefab);
                    }
                    realInfo.hairPrefab = temp_prefab;
                }
                if (parts[i].boneEffectPrefab)
                {
                    GameObject temp_prefab = null;
                    temp.TryGetValue(parts[i].boneEffectPrefab.name, out temp_prefab);
                    if (temp_prefab == null)
                    {
                        ScriptPlayable<CustomPrefabControlPlayable> control1 = CustomPrefabControlPlayable.Create(graph, parts[i].boneEffectPrefab, partTransform);
                        temp_prefab = control1.GetBehaviour().prefabInstance;
                        if (temp.ContainsKey(parts[i].boneEffectPrefab.name))
                        {
                            temp.Remove(parts[i].boneEffectPrefab.name);
                        }
                        temp.Add(parts[i].boneEffectPrefab.name, temp_prefab);
                    }

                    realInfo.boneEffectPrefab = temp_prefab;
                }
                realInfo.ptype = parts[i].ptype;
                realInfo.attType = parts[i].attType;
                realInfo.attBoneName = parts[i].attBoneName;
                clone.avatarParts.Add(realInfo);
                if (!prefabList.ContainsKey((int)parts[i].ptype))
                {
                    prefabList.Add((int)parts[i].ptype, temp);
                }

            }
            clone.parent = new_avatar;
            clone.partParent = partParent;
            clone.director = owner.GetComponent<PlayableDirector>();
            clone.postPlayback = postPlayback;
            clone.UpdateAvatar();
        }
        if (clone.Avatar != null)
        {
            XStoryAvatarBodyPart body_part = clone.Avatar.GetPart(0) as XStoryAvatarBodyPart;
            if (body_part != null && body_part.transform)
            {
                USpringBone.SpringManager temp = body_part.transform.GetComponent<USpringBone.SpringManager>();
                if (temp != null)
                {
                    body_part.springManager = temp;
                    temp.enabled = false;
                }
            }

        }


        return clipPlayable;
    }

    public void AddHeadLock()
    {
        if (m_control.Avatar != null)
        {
            XStoryAvatarBodyPart body_part = m_control.Avatar.GetPart(0) as XStoryAvatarBodyPart;
            if (body_part != null && body_part.transform)
            {
                HeadLookController head_control = body_part.transform.GetComponent<HeadLookController>();
                if (head_control == null)
                {
                    head_control = body_part.transform.gameObject.AddComponent<HeadLookController>();

                    head_control.rootNode = body_part.transform.transform;
                    BendingSegment temp_segment = new BendingSegment();
                    head_control.segments = new BendingSegment[1] { temp_segment };
                    head_control.segments[0].firstTransform = body_part.allBone["Bip001 Neck"];
                    head_control.segments[0].lastTransform = body_part.allBone["Bip001 Head"];
                    head_control.segments[0].maxBendingAngle = 120;
                    head_control.segments[0].maxAngleDifference = 0;
                    head_control.segments[0].bendingMultiplier = 0f;
                    head_control.segments[0].responsiveness = 3f;

                    NonAffectedJoints l_ava = new NonAffectedJoints();
                    NonAffectedJoints r_ava = new NonAffectedJoints();

                    head_control.nonAffectedJoints = new NonAffectedJoints[2] { l_ava, r_ava };

                    head_control.nonAffectedJoints[0].joint = body_part.allBone["Bip001 L Clavicle"];
                    head_control.nonAffectedJoints[1].joint = body_part.allBone["Bip001 R Clavicle"];

                    head_control.defaultPos = new Vector3(0, 2.2f, 0.5f);
                    head_control.angleRange = 60f;
                    head_control.distanceRange = 10f;
                    head_control.enabled = false;
                    head_control.overrideAnimation = true;
                }
                body_part.headLookController = head_control;

            }
        }

    }

    public void ChangePart(AvatarControlBehaviour.AvatarPartInfo part)
    {
        for (int i = 0; i < parts.Count; i++)
        {
            if (parts[i].ptype == part.ptype)
            {
                Dictionary<string, GameObject> temp;
                if (!prefabList.TryGetValue((int)part.ptype, out temp))
                {
                    return;
                }

                PlayableGraph graph = m_control.director.playableGraph;
                if (!graph.IsValid())
                {
                    return;
                }
                GameObject avatar = GetExposedReference(parent, graph, m_control.director.gameObject);

                Transform t;
                partParent.TryGetValue((int)part.ptype, out t);
                if (t == null)
                {
                    t = avatar.transform;
                }

                AvatarControlBehaviour.AvatarPartInfo realInfo = new AvatarControlBehaviour.AvatarPartInfo();

                if (part.sklPrefab)
                {
                    GameObject temp_prefab;
                    temp.TryGetValue(part.sklPrefab.name, out temp_prefab);
                    if (temp_prefab == null)
                    {
                        ScriptPlayable<CustomPrefabControlPlayable> control1 = CustomPrefabControlPlayable.Create(graph, part.sklPrefab, t);
                        temp_prefab = control1.GetBehaviour().prefabInstance;
                        control1.GetBehaviour().postPlayback = postPlayback;
                        if (temp.ContainsKey(part.sklPrefab.name))
                        {
                            temp.Remove(part.sklPrefab.name);
                        }
                        temp.Add(part.sklPrefab.name, temp_prefab);
                    }
                    realInfo.sklPrefab = temp_prefab;
                    realInfo.sklPrefab.transform.parent = t;
                }
                if (part.bodyPrefab)
                {
                    GameObject temp_prefab;
                    temp.TryGetValue(part.bodyPrefab.name, out temp_prefab);
                    if (temp_prefab == null)
                    {
                        temp_prefab = part.bodyPrefab;//这里不new是为了是SkinnedMeshRenderer的BoneMap不变也就材质球不会丢失
                        if (temp.ContainsKey(part.bodyPrefab.name))
                        {
                            temp.Remove(part.bodyPrefab.name);
                        }
                        temp.Add(part.bodyPrefab.name, temp_prefab);
                    }

                    realInfo.bodyPrefab = temp_prefab;
                }
                if (part.facePrefab)
                {
                    GameObject temp_prefab;
                    temp.TryGetValue(part.facePrefab.name, out temp_prefab);
                    if (temp_prefab == null)
                    {
                        temp_prefab = part.facePrefab;//这里不new是为了是SkinnedMeshRenderer的BoneMap不变也就材质球不会丢失
                        if (temp.ContainsKey(part.facePrefab.name))
                        {
                            temp.Remove(part.facePrefab.name);
                        }
                        temp.Add(part.facePrefab.name, temp_prefab);
                    }

                    realInfo.facePrefab = temp_prefab;
                }
                if (part.hairPrefab)
                {
                    GameObject temp_prefab;
                    temp.TryGetValue(part.hairPrefab.name, out temp_prefab);
                    if (temp_prefab == null)
                    {
                        temp_prefab = part.hairPrefab;//这里不new是为了是SkinnedMeshRenderer的BoneMap不变也就材质球不会丢失
                        if (temp.ContainsKey(part.hairPrefab.name))
                        {
                            temp.Remove(part.hairPrefab.name);
                        }
                        temp.Add(part.hairPrefab.name, temp_prefab);
                    }

                    realInfo.hairPrefab = temp_prefab;
                }
                if (part.boneEffectPrefab)
                {
                    GameObject temp_prefab;
                    temp.TryGetValue(part.boneEffectPrefab.name, out temp_prefab);
                    if (temp_prefab == null)
                    {
                        ScriptPlayable<CustomPrefabControlPlayable> control1 = CustomPrefabControlPlayable.Create(graph, part.boneEffectPrefab, t);
                        temp_prefab = control1.GetBehaviour().prefabInstance;
                        if (temp.ContainsKey(part.boneEffectPrefab.name))
                        {
                            temp.Remove(part.boneEffectPrefab.name);
                        }
                        temp.Add(part.boneEffectPrefab.name, temp_prefab);
                    }

                    realInfo.boneEffectPrefab = temp_prefab;
                }
                realInfo.ptype = part.ptype;
                realInfo.attType = part.attType;
                realInfo.attBoneName = part.attBoneName;
                m_control.OnAddPart(realInfo);
                return;
            }
        }
    }

    public GameObject GetPrefab(string name, int pType)
    {
        Dictionary<string, GameObject> temp;

        prefabList.TryGetValue(pType, out temp);
        if (temp == null)
        {
            return null;
        }

        GameObject obj = null;
        temp.TryGetValue(name, out obj);


        return obj;
    }

    public bool ContainPartType(int pType)
    {
        for (int i = 0; i < parts.Count; i++)
        {
            if ((int)parts[i].ptype == pType)
            {
                return true;
            }
        }
        return false;
    }

    public void RepalceParts(AvatarControlBehaviour.AvatarPartInfo part)
    {
        for (int i = 0; i < parts.Count; i++)
        {
            if (parts[i].ptype == part.ptype)
            {
                if (part.sklPrefab != null)
                {
                    parts[i].sklPrefab = part.sklPrefab;
                }
                if (part.bodyPrefab != null)
                {
                    parts[i].bodyPrefab = part.bodyPrefab;
                }
                if (part.hairPrefab != null)
                {
                    parts[i].hairPrefab = part.hairPrefab;
                }
                if (part.facePrefab != null)
                {
                    parts[i].facePrefab = part.facePrefab;
                }
                if (part.boneEffectPrefab != null)
                {
                    parts[i].boneEffectPrefab = part.boneEffectPrefab;
                }
                break;
            }
        }
    }

    public string copyPath(GameObject obj)
    {
        string path = "";
        if (obj)//生成全路径
        {
            var parents = obj.GetComponentsInParent<Transform>(true);
            for (int i = 0; i < parents.Length - 1; i++) //加一个-1 防止把根节点也加进去
            {
                var transform = parents[i];
                if (transform)
                {
                    if (string.IsNullOrEmpty(path))
                    {
                        path = transform.name + path;
                    }
                    else
                    {
                        path = transform.name + "/" + path;
                    }
                }
            }
        }
        return path;
    }

    public void ClearPart()
    {
        foreach (var a in prefabList)
        {
            foreach (var b in a.Value)
            {
                GameObject.Destroy(b.Value);
            }
        }
        prefabList.Clear();
        partParent.Clear();
    }
}
