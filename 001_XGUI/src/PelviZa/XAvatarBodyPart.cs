/*
 * Manages an avatar's six skinned-mesh skins (body, hair, face, hand, leg, armor), each tracked by
 * a PartInfo that holds the requested asset name and the name actually applied. Setting an asset
 * name through a property either marks the part dirty or, for an empty name, clears that skin at
 * once. LoadAsset then walks the six skins in a fixed order: it loads any skin whose applied name
 * differs from the requested one, and re-binds the rest from the GameObject it already holds.
 * Binding copies the mesh, materials and bounds onto this avatar's renderer and remaps bones by
 * name onto the avatar's skeleton. Once every requested skin matches its applied name, the part
 * reports completion and updates visibility.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AssetManagement;
using UnityEngine;

namespace PelviZa
{
    public class XAvatarBodyPart : XAvatarPart
    {
        /// <summary>
        /// Per-skin state: m_AssetName is what callers request, curAssetName is what is currently
        /// bound, and a skin counts as loaded only when the two are equal. rawObject is the loaded
        /// source GameObject, and renderName is the child transform that carries the target
        /// renderer.
        /// </summary>
        public class PartInfo
        {
            public string m_AssetName;                      // 资源原始名 外界设置
            public string curAssetName;                     // 当前名
            public GameObject rawObject;
            public string renderName;
            public BodyPartSkinType stype;
        }

        /// <summary>
        /// Holds one entry per skin type, all created in the constructor, so lookups by any of the
        /// six types never miss.
        /// </summary>
        public DictionaryExt<BodyPartSkinType, PartInfo> skinPartInofs { get; private set; }

        /// <summary>
        /// Set to true once any skin has been bound and reset by Clear. While it is false,
        /// OnVisible keeps every skin hidden whatever the part's visibility.
        /// </summary>
        bool m_SkinVisible = false;
        /// <summary>
        /// Index i here is paired with the skin type whose integer value is i, so this order must
        /// match the order of BodyPartSkinType. Every entry must also be one of the names
        /// InitSkinRendererInfo knows how to bind.
        /// </summary>
        public string[] renderName = ("skin_body,skin_hair,skin_face,skin_hand,skin_leg,skin_armor").Split(',');

        public XAvatarBodyPart(XAvatar xavatar, int partType) : base(xavatar, partType)
        {
            if (skinPartInofs == null)
            {
                skinPartInofs = new DictionaryExt<BodyPartSkinType, PartInfo>();
                
                // Loops i from 0 to 5 inclusive, giving six entries. For example, i = 2 pairs
                // "skin_face" with (BodyPartSkinType)2.
                for(var i = 0; i <= 5; i++)
                {
                    var tempInfo = new PartInfo();
                    tempInfo.renderName = renderName[i];
                    tempInfo.stype = (BodyPartSkinType)i;

                    skinPartInofs[(BodyPartSkinType)i] = tempInfo;
                }
            }
        }

        #region AssetName
        /// <summary>
        /// Each of the six asset-name properties follows the same rule. An unchanged value does
        /// nothing. A non-empty value is stored and the part is marked dirty, so the next LoadAsset
        /// picks it up. A null or empty value is stored and the skin is cleared at once, which
        /// destroys its raw object and resets curAssetName.
        /// </summary>
        public string bodyAssetName
        {
            get { return skinPartInofs[BodyPartSkinType.Body].m_AssetName; }
            set
            {
                if (value == skinPartInofs[BodyPartSkinType.Body].m_AssetName)
                    return;

                skinPartInofs[BodyPartSkinType.Body].m_AssetName = value;

                if (!string.IsNullOrEmpty(skinPartInofs[BodyPartSkinType.Body].m_AssetName))
                    SetDirty();
                else
                    ClearSkinByType(BodyPartSkinType.Body);
            }
        }

        public string hairAssetName
        {
            get { return skinPartInofs[BodyPartSkinType.Hair].m_AssetName; }
            set
            {
                if (value == skinPartInofs[BodyPartSkinType.Hair].m_AssetName)
                    return;

                skinPartInofs[BodyPartSkinType.Hair].m_AssetName = value;

                if (!string.IsNullOrEmpty(skinPartInofs[BodyPartSkinType.Hair].m_AssetName))
                    SetDirty();
                else
                    ClearSkinByType(BodyPartSkinType.Hair);
            }
        }

        public string faceAssetName
        {
            get { return skinPartInofs[BodyPartSkinType.Face].m_AssetName; }
            set
            {
                if (value == skinPartInofs[BodyPartSkinType.Face].m_AssetName)
                    return;

                skinPartInofs[BodyPartSkinType.Face].m_AssetName = value;

                if (!string.IsNullOrEmpty(skinPartInofs[BodyPartSkinType.Face].m_AssetName))
                    SetDirty();
                else
                    ClearSkinByType(BodyPartSkinType.Face);
            }
        }

        public string handAssetName
        {
            get { return skinPartInofs[BodyPartSkinType.Hand].m_AssetName; }
            set
            {
                if (value == skinPartInofs[BodyPartSkinType.Hand].m_AssetName)
                    return;

                skinPartInofs[BodyPartSkinType.Hand].m_AssetName = value;

                if (!string.IsNullOrEmpty(skinPartInofs[BodyPartSkinType.Hand].m_AssetName))
                    SetDirty();
                else
                    ClearSkinByType(BodyPartSkinType.Hand);
            }
        }

        public string legAssetName
        {
            get { return skinPartInofs[BodyPartSkinType.Leg].m_AssetName; }
            set
            {
                if (value == skinPartInofs[BodyPartSkinType.Leg].m_AssetName)
                    return;

                skinPartInofs[BodyPartSkinType.Leg].m_AssetName = value;

                if (!string.IsNullOrEmpty(skinPartInofs[BodyPartSkinType.Leg].m_AssetName))
                    SetDirty();
                else
                    ClearSkinByType(BodyPartSkinType.Leg);
            }
        }

        public string armorAssetName
        {
            get { return skinPartInofs[BodyPartSkinType.Armor].m_AssetName; }
            set
            {
                if (value == skinPartInofs[BodyPartSkinType.Armor].m_AssetName)
                    return;

                skinPartInofs[BodyPartSkinType.Armor].m_AssetName = value;

                if (!string.IsNullOrEmpty(skinPartInofs[BodyPartSkinType.Armor].m_AssetName))
                    SetDirty();
                else
                    ClearSkinByType(BodyPartSkinType.Armor);
            }
        }
        #endregion

        #region Load
        /// <summary>
        /// Runs only after the base load, because every step below needs the part's transform. The
        /// skins load one at a time in the order body, hair, face, hand, leg, armor, each waiting
        /// for the previous one to finish.
        /// </summary>
        public override IEnumerator LoadAsset()
        {
            yield return base.LoadAsset();

            if (transform)
            {
                // Remembers the mesh currently on the body renderer before any skin is swapped. It
                // uses the cached body renderer when there is one, otherwise the renderer on the
                // skin_body child.
                var tempTs = transform.Find("skin_body");
                if(tempTs)
                {
                    SkinnedMeshRenderer tempSMR = bodySkinnedMeshRenderer ? bodySkinnedMeshRenderer : tempTs.TryGetComponent<SkinnedMeshRenderer>();
                    lastBodySharedMesh = tempSMR ? tempSMR.sharedMesh : null;
                }
                
                //Body
                if (skinPartInofs[BodyPartSkinType.Body].curAssetName != bodyAssetName)
                {
                    string body_lowModelAssetName = null;
                    // Keeps the requested name from before the quality substitution. If
                    // Quality_GetAssetName returns true with a different name, m_AssetName is
                    // overwritten, so from then on bodyAssetName returns the substituted name.
                    // Example: a request for "X" that maps to a lower-quality asset "Y" loads "Y".
                    // The next LoadAsset then finds curAssetName "Y" equal to bodyAssetName and
                    // only re-binds.
                    string body_lastAssetName = skinPartInofs[BodyPartSkinType.Body].m_AssetName;
                    if (xavatar.Quality_GetAssetName(skinPartInofs[BodyPartSkinType.Body].m_AssetName, out body_lowModelAssetName) &&
                        skinPartInofs[BodyPartSkinType.Body].m_AssetName != body_lowModelAssetName)
                    {
                        skinPartInofs[BodyPartSkinType.Body].m_AssetName = body_lowModelAssetName;
                    }

                    if (skinPartInofs[BodyPartSkinType.Body].curAssetName != body_lastAssetName)
                    {
                        yield return LoadSkinMesh(BodyPartSkinType.Body, bodyAssetName);
                    }
                }
                else
                {
                    //复活的时候尝试重新Init
                    InitSkinRendererInfo(skinPartInofs[BodyPartSkinType.Body].renderName, skinPartInofs[BodyPartSkinType.Body].rawObject);
                }

                //Hair
                if (skinPartInofs[BodyPartSkinType.Hair].curAssetName != hairAssetName)
                {
                    yield return LoadSkinMesh(BodyPartSkinType.Hair, hairAssetName);
                }
                else
                {
                    //复活的时候尝试重新Init
                    InitSkinRendererInfo(skinPartInofs[BodyPartSkinType.Hair].renderName, skinPartInofs[BodyPartSkinType.Hair].rawObject);
                }

                //Face
                if (skinPartInofs[BodyPartSkinType.Face].curAssetName != faceAssetName)
                {
                    string face_lowModelAssetName = null;
                    // Face uses the same quality substitution as body. Hair, hand, leg and armor
                    // always load the name as requested.
                    string face_lastAssetName = skinPartInofs[BodyPartSkinType.Face].m_AssetName;
                    if (xavatar.Quality_GetAssetName(skinPartInofs[BodyPartSkinType.Face].m_AssetName, out face_lowModelAssetName) &&
                        skinPartInofs[BodyPartSkinType.Face].m_AssetName != face_lowModelAssetName)
                    {
                        skinPartInofs[BodyPartSkinType.Face].m_AssetName = face_lowModelAssetName;
                    }

                    if (skinPartInofs[BodyPartSkinType.Face].curAssetName != face_lastAssetName)
                    {
                        yield return LoadSkinMesh(BodyPartSkinType.Face, faceAssetName);
                    }
                }
                else
                {
                    //复活的时候尝试重新Init
                    InitSkinRendererInfo(skinPartInofs[BodyPartSkinType.Face].renderName, skinPartInofs[BodyPartSkinType.Face].rawObject);
                }

                //Hand
                if (skinPartInofs[BodyPartSkinType.Hand].curAssetName != handAssetName)
                {
                    yield return LoadSkinMesh(BodyPartSkinType.Hand, handAssetName);
                }
                else
                {
                    //复活的时候尝试重新Init
                    InitSkinRendererInfo(skinPartInofs[BodyPartSkinType.Hand].renderName, skinPartInofs[BodyPartSkinType.Hand].rawObject);
                }

                //Leg
                if (skinPartInofs[BodyPartSkinType.Leg].curAssetName != legAssetName)
                {
                    yield return LoadSkinMesh(BodyPartSkinType.Leg, legAssetName);
                }
                else
                {
                    //复活的时候尝试重新Init
                    InitSkinRendererInfo(skinPartInofs[BodyPartSkinType.Leg].renderName, skinPartInofs[BodyPartSkinType.Leg].rawObject);
                }

                //Armor
                if (skinPartInofs[BodyPartSkinType.Armor].curAssetName != armorAssetName)
                {
                    yield return LoadSkinMesh(BodyPartSkinType.Armor, armorAssetName);
                }
                else
                {
                    //复活的时候尝试重新Init
                    InitSkinRendererInfo(skinPartInofs[BodyPartSkinType.Armor].renderName, skinPartInofs[BodyPartSkinType.Armor].rawObject);
                }
            }
        }

        /// <summary>
        /// Loads one skin and binds it. An empty name gives up and clears the request, so
        /// IsLoadComplete stops waiting for this skin. On success the previous skin of the same
        /// type is cleared before the new object and name are stored.
        /// </summary>
        IEnumerator LoadSkinMesh(BodyPartSkinType stype, string tempAssetName)
        {
            var loadAssetName = tempAssetName;

            if (string.IsNullOrEmpty(loadAssetName))
            {
                XLogger.WARNING_Format("XAvatarBodyPart.LoadSkinMesh loadAssetName IsNullOrEmpty name:{0} type:{1}", xavatar.name, partType);
                skinPartInofs[stype].m_AssetName = null;
                yield break;
            }

            GameObject rawObject = null;
            // A raw object already held by AssetCache is reused without an asynchronous load.
            if (AssetCache.ContainsRawObject(loadAssetName))
            {
                rawObject = AssetCache.GetRawObject<GameObject>(loadAssetName);
            }

            if (!rawObject)
            {
                #region Load
                var asset = AssetUtility.LoadAsset<GameObject>(loadAssetName);

                yield return asset;

                // The request may have changed while the load was pending, for example through a
                // setter. In that case the result is stale and is dropped without touching the
                // current skin.
                if (loadAssetName != skinPartInofs[stype].m_AssetName)
                {
                    yield break;
                }

                if (!string.IsNullOrEmpty(asset.Error))
                {
                    XLogger.WARNING_Format("XAvatarBodyPart.LoadSkinMesh load error name:{0} type:{1} loadAssetName:{2}  {3}", xavatar.name, partType, loadAssetName, asset.Error);
                    // Clears both names after a failed load. The empty request makes
                    // IsLoadComplete treat this skin as done instead of waiting forever.
                    skinPartInofs[stype].m_AssetName = null;
                    skinPartInofs[stype].curAssetName = null;
                    yield break;
                }

                rawObject = asset.GetRawObject<GameObject>();

                #endregion
            }

            // ClearSkinByType also deactivates the skin's child object. It becomes visible again
            // only through SkinVisible, which runs when OnVisible is triggered at the end of
            // InitSkinRendererInfo.
            ClearSkinByType(stype);

            skinPartInofs[stype].rawObject = rawObject;
            skinPartInofs[stype].curAssetName = loadAssetName;
            InitSkinRendererInfo(skinPartInofs[stype].renderName, skinPartInofs[stype].rawObject);
        }

        /// <summary>
        /// Binds a loaded source object onto this avatar's renderer named rendererName and returns
        /// that renderer. It returns null when there is no source object or no source
        /// SkinnedMeshRenderer. If the child transform is missing, an empty one is created so the
        /// binding can still proceed.
        /// </summary>
        SkinnedMeshRenderer InitSkinRendererInfo(string rendererName, GameObject rawGameObject)
        {
            if (!rawGameObject)
                return null;

            var rendererTs = transform.Find(rendererName);
            if (!rendererTs)
            {
                XLogger.WARNING_Format("XAvatarBodyPart.InitSkinRendererInfo rendererTs == null rendererName: {0}", rendererName);

                var go = new GameObject(rendererName);
                go.transform.SetParent(transform);
                rendererTs = go.transform;
            }

            SkinnedMeshRenderer rawRenderer = null;
            SkinnedMeshRenderer[] all = null;
            // On IsAndoridHX, inactive children are searched too, and the first renderer found is
            // taken. Elsewhere, GetComponentInChildren without arguments considers only active
            // objects.
            if (GameSdkData.IsAndoridHX())
            {
                all = rawGameObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);
                rawRenderer = all != null && all.Length > 0 ? all[0] : null;
            }
            else
            {
                rawRenderer = rawGameObject.GetComponentInChildren<SkinnedMeshRenderer>();
            }

            if (!rawRenderer)
            {
                XLogger.WARNING_Format("XAvatarBodyPart.InitSkinRendererInfo rawRenderer == null rendererName: {0}", rendererName);
                return null;
            }

            if (GameSdkData.IsAndoridHX() &&
                rendererName == "skin_body")
            {
                // Applies only to the body on that platform. When the first renderer's name lacks
                // "sh", the search switches to a renderer whose name contains "sh". If several
                // match, the last one in the array wins.
                if (all != null && all.Length > 1 && !rawRenderer.name.Contains("sh"))
                {
                    foreach (var one in all)
                    {
                        if (one.name.Contains("sh"))
                        {
                            rawRenderer = one;
                        }
                    }
                }
            }
            
            SkinnedMeshRenderer renderer = null;

            #region Renderer
            // Reuses the cached renderer field for this skin when it is set, otherwise takes the
            // renderer from the child transform. Either way, the result is stored back into the
            // field for later calls.
            if (rendererName == "skin_body")
                renderer = bodySkinnedMeshRenderer = bodySkinnedMeshRenderer ? bodySkinnedMeshRenderer : rendererTs.TryGetComponent<SkinnedMeshRenderer>();
            else if (rendererName == "skin_hair")
                renderer = hairSkinnedMeshRenderer = hairSkinnedMeshRenderer ? hairSkinnedMeshRenderer : rendererTs.TryGetComponent<SkinnedMeshRenderer>();
            else if (rendererName == "skin_face")
                renderer = faceSkinnedMeshRenderer = faceSkinnedMeshRenderer ? faceSkinnedMeshRenderer : rendererTs.TryGetComponent<SkinnedMeshRenderer>();
            else if (rendererName == "skin_hand")
                renderer = handSkinnedMeshRenderer = handSkinnedMeshRenderer ? handSkinnedMeshRenderer : rendererTs.TryGetComponent<SkinnedMeshRenderer>();
            else if (rendererName == "skin_leg")
                renderer = legSkinnedMeshRenderer = legSkinnedMeshRenderer ? legSkinnedMeshRenderer : rendererTs.TryGetComponent<SkinnedMeshRenderer>();
            else if (rendererName == "skin_armor")
                renderer = armorSkinnedMeshRenderer = armorSkinnedMeshRenderer ? armorSkinnedMeshRenderer : rendererTs.TryGetComponent<SkinnedMeshRenderer>();

            //处理淡入淡出
            SkinnedMeshRenderer bodyRefMeshRenderer = null;
            if (rendererName == "skin_body")
            {
                // For the body, Material_ModelFadeIn supplies a reference renderer, which is
                // deactivated just below. lastBodySharedMesh then captures the body mesh that is
                // about to be replaced.
                bodyRefMeshRenderer = Material_ModelFadeIn(rendererName, true);
                lastBodySharedMesh = renderer.sharedMesh;
            }

            if (bodyRefMeshRenderer)
            {
                bodyRefMeshRenderer.gameObject.SetActive(false);
            }
            #endregion

            renderer.sharedMesh = rawRenderer.sharedMesh;
            renderer.sharedMaterials = rawRenderer.sharedMaterials;
            renderer.localBounds = rawRenderer.localBounds;

            if (rawRenderer.rootBone)
            {
                // The source root bone belongs to the loaded object, so it is swapped for the bone
                // of the same name in this avatar's skeleton via GetBone.
                renderer.rootBone = GetBone(rawRenderer.rootBone.name);
            }

            // A layer of -1 means the avatar has no explicit layer, so the avatar GameObject's own
            // layer is used instead.
            if (xavatar.layer != -1)
            {
                rendererTs.SetLayer(xavatar.layer);
            }
            else
                rendererTs.SetLayer(xavatar.gameObject.layer);

            // The list is pooled and is returned by Release below. Nothing may keep a reference to
            // it after that point, which is why the renderer receives a copy made with ToArray.
            List<Transform> bones = ListPool<Transform>.Get();

            // A "bones" child defines the bone order for the mesh. Without it, the raw renderer's
            // bones are remapped by name instead, and missing bones are skipped silently.
            var bonesTs = rawGameObject.transform.Find("bones") as Transform;
            if (bonesTs)
            {
                foreach (Transform one in bonesTs)
                {
                    var boneTs = GetBone(one.name);
                    if (boneTs)
                    {
                        bones.Add(boneTs);
                    }
                    else
                    {
                        // A bone missing from the skeleton is left out of the array. The error is
                        // logged only in the editor.
                        if (Application.isEditor)
                            Debug.LogErrorFormat("XAvatarBodyPart.InitSkinRendererInfo 蒙皮缺少骨骼会导致模型无法正常显示 {0}  ->   {1}", rawGameObject.name, one.name);
                    }
                }
            }
            else
            {
                foreach (var one in rawRenderer.bones)
                {
                    var boneTs = GetBone(one.name);
                    if (boneTs)
                    {
                        bones.Add(boneTs);
                    }
                }
            }

            if (bones.Count > 0)
            {
                renderer.bones = bones.ToArray();
            }
            else
            {
                // With no bones, the mesh is removed rather than drawn unskinned.
                renderer.bones = null;
                renderer.sharedMesh = null;
                Debug.LogErrorFormat("XAvatarBodyPart.InitSkinRendererInfo 蒙皮无骨骼信息(导致模型无法正常显示) {0}", rawGameObject.name);
            }

            ListPool<Transform>.Release(bones);

            // Every skin that finishes binding runs this check. Only the call that finds all
            // requested skins matching (and the base part complete) fires InvokePartComplete and
            // OnVisible, so an earlier skin waits for the later ones.
            m_SkinVisible = true;
            if (IsLoadComplete())
            {
                InvokePartComplete();
                OnVisible();
            }

            return renderer;
        }
        #endregion

        #region IsLoadComplete
        /// <summary>
        /// A skin with a null or empty request counts as loaded. Example: if only body and hair are
        /// requested, the remaining four checks pass and completion depends on those two and on the
        /// base.
        /// </summary>
        public override bool IsLoadComplete()
        {
            if (!string.IsNullOrEmpty(bodyAssetName) && skinPartInofs[BodyPartSkinType.Body].curAssetName != bodyAssetName)
                return false;

            if (!string.IsNullOrEmpty(faceAssetName) && skinPartInofs[BodyPartSkinType.Face].curAssetName != faceAssetName)
                return false;

            if (!string.IsNullOrEmpty(hairAssetName) && skinPartInofs[BodyPartSkinType.Hair].curAssetName != hairAssetName)
                return false;

            if (!string.IsNullOrEmpty(handAssetName) && skinPartInofs[BodyPartSkinType.Hand].curAssetName != handAssetName)
                return false;

            if (!string.IsNullOrEmpty(legAssetName) && skinPartInofs[BodyPartSkinType.Leg].curAssetName != legAssetName)
                return false;

            if (!string.IsNullOrEmpty(armorAssetName) && skinPartInofs[BodyPartSkinType.Armor].curAssetName != armorAssetName)
                return false;

            return base.IsLoadComplete();
        }
        #endregion

        #region Clear
        /// <summary>
        /// Hides the skin's child, clears that skin's material property block, and destroys its raw
        /// object through AssetUtility, but only when a raw object is held. It then resets
        /// curAssetName and rawObject while keeping m_AssetName, so the request survives and can be
        /// loaded again. The cached renderer field is reset even for a type missing from the
        /// dictionary, so the next bind looks up the renderer afresh.
        /// </summary>
        void ClearSkinByType(BodyPartSkinType stype)
        {
            if (skinPartInofs.ContainsKey(stype))
            {
                var item = skinPartInofs[stype];

                Transform rendererTs = null;

                if (transform)
                {
                    rendererTs = transform.Find(item.renderName);
                    if (rendererTs)
                    {
                        rendererTs.SetActive(false);
                    }
                }

                if (item.rawObject)
                {
                    if (stype == BodyPartSkinType.Body)
                    {
                        Material_ClearMaterialPropertyBlockBody();
                        // Clearing the body also forgets m_BoneEffAssetName.
                        m_BoneEffAssetName = null;
                    }
                    else if (stype == BodyPartSkinType.Hair)
                    {
                        Material_ClearMaterialPropertyBlockHair();
                    }
                    else if (stype == BodyPartSkinType.Face)
                    {
                        Material_ClearMaterialPropertyBlockFace();
                    }
                    else if (stype == BodyPartSkinType.Hand)
                    {
                        Material_ClearMaterialPropertyBlockHand();
                    }
                    else if (stype == BodyPartSkinType.Leg)
                    {
                        Material_ClearMaterialPropertyBlockLeg();
                    }
                    else if (stype == BodyPartSkinType.Armor)
                    {
                        Material_ClearMaterialPropertyBlockArmor();
                    }
                    AssetUtility.DestroyAsset(item.rawObject);
                }

                item.curAssetName = null;
                item.rawObject = null;
            }

            if (stype == BodyPartSkinType.Body)
                bodySkinnedMeshRenderer = null;
            else if (stype == BodyPartSkinType.Hair)
                hairSkinnedMeshRenderer = null;
            else if (stype == BodyPartSkinType.Face)
                faceSkinnedMeshRenderer = null;
            else if (stype == BodyPartSkinType.Hand)
                handSkinnedMeshRenderer = null;
            else if (stype == BodyPartSkinType.Leg)
                legSkinnedMeshRenderer = null;
            else if (stype == BodyPartSkinType.Armor)
                armorSkinnedMeshRenderer = null;
            
        }

        public override void  ClearModel()
        {
            // The body fade is triggered before base.ClearModel runs.
            Material_ModelFadeIn("skin_body", true, true);
            base.ClearModel();
        }

        /// <summary>
        /// Unlike ClearSkinByType, this also drops every request by setting each m_AssetName to
        /// null. The loop changes only PartInfo fields and never the dictionary itself, so
        /// enumerating it while clearing is fine.
        /// </summary>
        public override void Clear()
        {
            base.Clear();

            m_SkinVisible = false;

            foreach (var one in skinPartInofs)
            {
                ClearSkinByType(one.Key);
                one.Value.m_AssetName = null;
            }
        }
        #endregion

        protected override void OnSkeletonComplete()
        {
            // Hides all skins as soon as the skeleton is ready, so none shows until the skins are
            // bound and OnVisible runs.
            SkinVisible(false);

            base.OnSkeletonComplete();
        }

        void SkinVisible(bool value)
        {
            if (!transform)
                return;

            // Counting from 0 to count inclusive covers all six skin types. Skins whose child
            // transform is missing are skipped, and nothing happens at all without a transform.
            var count = 5;

            for (int i = 0; i <= count; ++i)
            {
                var one = skinPartInofs[(BodyPartSkinType)i];

                var rendererTs = transform.Find(one.renderName);
                if (rendererTs)
                {
                    rendererTs.SetActive(value);
                }
            }
        }

        /// <summary>
        /// With no body requested, only the base visibility logic runs. Otherwise the base method
        /// is not called: the skins stay hidden until m_SkinVisible is set, then follow visible,
        /// and the bone effect transform follows visible as well.
        /// </summary>
        protected override void OnVisible()
        {
            if (string.IsNullOrEmpty(bodyAssetName))
            {
                base.OnVisible();
                return;
            }
        
            if (!m_SkinVisible)
            {
                SkinVisible(m_SkinVisible);
            }
            else
            {
                SkinVisible(visible);
            }

            if (boneEffecTransform)
            {
                boneEffecTransform.SetActive(visible);
            }
        }
    }
}
