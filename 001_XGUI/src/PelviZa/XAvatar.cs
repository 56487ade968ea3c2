/*
 * Drives a character built from numbered parts (body, mount, weapons, wings and decorations), each
 * held as an XAvatarPart in avatarParts and keyed by part type. AddPart creates parts,
 * SetPartDirty queues them in waitLoadParts, and a single LoadCoroutine loads that queue one entry
 * at a time while the component is active. When a part finishes, OnPartComplete reapplies the
 * current material and shadow quality and then notifies listeners. The Material_ methods write
 * shader values into the parts' MaterialPropertyBlocks and ask each part to refresh or animate
 * them. The quality properties remap prefab names by suffix, fade decorations by culling group,
 * swap fur and hair shaders, build LOD groups and register shadow casters under this component's
 * instance ID.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using System.Collections.Generic;
using AssetManagement;
using System.Linq;
using System.Diagnostics;

namespace PelviZa
{
    /// <summary>
    /// Quality state lives in per-instance fields behind property setters, while the part type
    /// numbers and the typeToTag table are static and shared by every avatar.
    /// </summary>
    public class XAvatar : MonoBehaviour
    {
        /// <summary>
        /// Scene avatars use the scene shadow projector and get LODGroups; any other type uses the
        /// gui projector and has any existing LODGroup disabled.
        /// </summary>
        public enum AvatarType
        {
            UI = 0,
            Scene = 1
        }

        // 皮肤质量
        public enum SkinQuality
        {
            /// <summary>
            /// Each value selects a prefab suffix in Quality_GetAssetName: Normal uses plain
            /// .prefab, Low uses _low.prefab and High uses _high.prefab.
            /// </summary>
            Normal = 0,
            Low = 1,
            High = 2
        }

        /// <summary>
        /// Quality of one decoration culling group: Invalid fades hideable parts out, Low prefers
        /// _low.prefab and Normal prefers plain .prefab; see Quality_OnDecorateQualityChangeFunc.
        /// </summary>
        public enum DecorateQuality
        {
            Invalid = 0,
            Low = 1,
            Normal = 2
        }

        //材质质量
        [Flags]
        public enum MaterialQuality
        {
            /// <summary>
            /// Despite the Flags attribute the values are compared with ==; Normal turns on the
            /// _QUALITY_HIGH keyword and Low turns on _QUALITY_LOW. The integer value 0 or 1 is
            /// also the level passed to the fur and hair shader switches.
            /// </summary>
            Low = 0,
            Normal = 1
        }

        /// <summary>
        /// Mid and High take the implicit values 3 and 4 after Low = 2; the value is copied as is
        /// into each part's bone effect component.
        /// </summary>
        [Flags]
        public enum EffectQuality
        {
            None = 0,
            Low = 2,
            Mid,
            High
        }

        //阴影质量
        public enum ShadowQuality
        {
            /// <summary>
            /// Quality_OnPartShadowQuality turns these into caster priorities: None gives 0, Low
            /// gives 1, and Mid and High both give 2.
            /// </summary>
            None = 0,
            Low = 1,
            Mid = 2,
            High = 3,
        }

        /// <summary>
        /// One entry of a decoration culling group: the part type it covers, whether an Invalid
        /// quality may fade it out, and the group it belongs to.
        /// </summary>
        private struct DecorateQualityInfo
        {
            public int partType;
            public bool canHide;
            public int cullingGroupIndex;

            /// <summary>
            /// The two-argument form leaves cullingGroupIndex at 0; the DecoratePartTypes table
            /// uses it, and Quality_GetDecorateQuality writes the real group index into its own
            /// copies.
            /// </summary>
            public DecorateQualityInfo(int partType, bool canHide)
            {
                this.partType = partType;
                this.canHide = canHide;
                cullingGroupIndex = 0;
            }

            /// <summary>
            /// Chains to the two-argument constructor, then overwrites the group index with the
            /// given one.
            /// </summary>
            public DecorateQualityInfo(int partType, int cullingGroupIndex, bool canHide) : this(partType, canHide)
            {
                this.cullingGroupIndex = cullingGroupIndex;
            }
        }

        public int layer = -1;

        /// <summary>
        /// Scene by default; read by GetProjShadow to pick a projector and by the LOD setup to
        /// decide whether a LODGroup is used.
        /// </summary>
        public AvatarType avatarType = AvatarType.Scene;

        /// <summary>
        /// Written as 1 or 0 into _LightCameraDir on each material that has that property whenever
        /// material quality is reapplied to a part.
        /// </summary>
        public bool useLightCameraDir;

        /// <summary>
        /// Part type numbers used as keys in avatarParts and waitLoadParts. They are static but not
        /// readonly: typeToTag reads them once during static initialization, while the decoration
        /// table reads them each time an XAvatar is constructed.
        /// </summary>
        public static int bodyType = 0;
        public static int mountType = 3;
        public static int rWeapon = 4;
        public static int lWeapon = 5;
        public static int wingsType = 6;
        public static int ornamentType = 9;
        public static int cloakType = 10;
        public static int waistType = 11;
        public static int braceletType = 12;
        public static int horcruxType = 13;
        public static int footprint = 14;
        public static int soul = 15;
        public static int body2Type = 16;
        public static int scoopType = 17;
        public static int FootFormation = 25;
        public static int Tail = 27;
        public static int DeityDivelWing = 28;
        public static int SoulWeapon = 29;

        /// <summary>
        /// Maps a part type to a single bit so a set of types can be packed into one int: body and
        /// mount together give 1 | 2 = 3, and rWeapon with lWeapon give 64 | 128 = 192. Types not
        /// listed here have no bit.
        /// </summary>
        public static Dictionary<int, int> typeToTag = new Dictionary<int, int>
        {
            {bodyType, 1 },
            {mountType, 2 },
            {wingsType, 4 },
            {body2Type, 8 },
            {scoopType, 16 },
            {cloakType, 32 },
            {rWeapon, 64 },
            {lWeapon, 128 },
            {Tail, 256 },
            {DeityDivelWing, 512 }
        };

        /// <summary>
        /// Material_SetFurQuality swaps only materials whose shader name equals one of these two,
        /// so other shaders on the same renderers are left alone.
        /// </summary>
        private string FurShaderName = "X_Shader/C_Charactar/Fur/FurUnlit";
        private string FurShaderName_Low = "X_Shader/C_Charactar/Fur/LowFurUnlit";


        /// <summary>
        /// The same swap rule applies to hair materials in Material_SetHairQuality.
        /// </summary>
        private string HairName = "X_Shader/C_Charactar/Hair/CharactarNewHair";
        private string HairName_Low = "X_Shader/C_Charactar/Hair/CharactarLowHair";

        /// <summary>
        /// Shared scratch vector reused by every call that packs a timed shader parameter; each
        /// call writes the components it uses right before passing it to SetVector.
        /// </summary>
        private static Vector4 s_temp_v4 = Vector4.zero;
        /// <summary>
        /// Property IDs are resolved once per type, so the per-call setters pass integers instead
        /// of looking up the names each time.
        /// </summary>
        private static int _Color_ID = Shader.PropertyToID("_Color");
        private static int _RepColor_ID = Shader.PropertyToID("_RepColor");
        private static int _MultiColorR_ID = Shader.PropertyToID("_MultiColorR");
        private static int _MultiColorG_ID = Shader.PropertyToID("_MultiColorG");
        private static int _MultiColorB_ID = Shader.PropertyToID("_MultiColorB");
        private static int _MultiColorEnabled_ID = Shader.PropertyToID("_MultiColorEnabled");
        private static int _RimColor_ID = Shader.PropertyToID("_RimColor");
        private static int _HitRimParameter_ID = Shader.PropertyToID("_HitRimParameter");
        private static int _FadeParameter_ID = Shader.PropertyToID("_FadeParameter");
        private static int _DissolveParameter_ID = Shader.PropertyToID("_DissolveParameter");
        private static int _LightCameraDir_ID = Shader.PropertyToID("_LightCameraDir");
        private static int _LightDir_ID = Shader.PropertyToID("_LightDir");
        private static int _EnabledCustomLight_ID = Shader.PropertyToID("_EnabledCustomLight");
        private static int _FrozenParameter_ID = Shader.PropertyToID("_FrozenParameter");
        private static int _UseFur_ID = Shader.PropertyToID("_UseFur");

        private static int _Saturation_ID = Shader.PropertyToID("_Saturation");

        private static int _FresnelOn_ID = Shader.PropertyToID("_FresnelOn");
        private static int _FresnelColor_ID = Shader.PropertyToID("_FresnelColor");
        private static int _FresnelPower_ID = Shader.PropertyToID("_FresnelPower");
        private static int _FresnelWidth_ID = Shader.PropertyToID("_FresnelWidth");

        /// <summary>
        /// Set together to SrcAlpha / OneMinusSrcAlpha by Material_SetFade so that faded parts
        /// blend by alpha.
        /// </summary>
        private static int _SrcBlend_ID = Shader.PropertyToID("_SrcBlend");
        private static int _DstBlend_ID = Shader.PropertyToID("_DstBlend");

        /// <summary>
        /// Written by Material_SetFrozen2 into the body, face and hair blocks of the body part.
        /// </summary>
        private static int _DiffuseScatteringColor_ID = Shader.PropertyToID("_DiffuseScatteringColor");
        private static int _DiffuseScatteringExponent_ID = Shader.PropertyToID("_DiffuseScatteringExponent");
        private static int _DiffuseScatteringOffset_ID = Shader.PropertyToID("_DiffuseScatteringOffset");

        /// <summary>
        /// Caches the instance ID and transform; the ID keys every shadow caster registration and
        /// removal, and the transform is passed along with each added caster.
        /// </summary>
        private void Awake()
        {
            instanceId = GetInstanceID();
            cacheTransform = transform;
        }
        /// <summary>
        /// Optional listeners; each is invoked inside try/catch so an exception is logged rather
        /// than thrown back into the part that reported the event.
        /// </summary>
        public UnityEngine.Events.UnityAction<XAvatarPart> onPartComplete;
        public UnityEngine.Events.UnityAction<XAvatarPart> onPartUninstall;
        public UnityEngine.Events.UnityAction<XAvatarPart, bool> onPartParticle;

        /// <summary>
        /// Created lazily by AddPart and null until the first part is added, which is why every
        /// loop over it first checks for null.
        /// </summary>
        public DictionaryExt<int, XAvatarPart> avatarParts { get; private set; }
        /// <summary>
        /// Queue of parts awaiting a load pass, filled by SetPartDirty and drained from the front
        /// by LoadCoroutine.
        /// </summary>
        public DictionaryExt<int, XAvatarPart> waitLoadParts { get; private set; }

        public Transform cacheTransform { get; private set; }

        /// <summary>
        /// Handle of the running LoadCoroutine, or null when none is tracked; ActivedLoadCoroutine
        /// starts a new one only while this is null.
        /// </summary>
        public Coroutine loadCoroutine { get; private set; }

        public int instanceId { get; private set; }

        /// <summary>
        /// Returns the existing part for this type if there is one, so calling it twice yields the
        /// same object. Only bodyType gets an XAvatarBodyPart, which the skin quality code relies
        /// on when it casts the body part with as.
        /// </summary>
        public XAvatarPart AddPart(int type)
        {
            if (avatarParts == null)
            {
                avatarParts = new DictionaryExt<int, XAvatarPart>();
            }

            XAvatarPart part;
            if (!avatarParts.TryGetValue(type, out part))
            {
                part = type == bodyType ? new XAvatarBodyPart(this, type) : new XAvatarPart(this, type);
                avatarParts.Add(type, part);
            }

            return part;
        }

        /// <summary>
        /// Returns null when no part of this type was added, including when no part was ever added.
        /// </summary>
        public XAvatarPart GetPart(int type)
        {
            if (avatarParts == null || !avatarParts.ContainsKey(type))
            {
                return null;
            }

            return avatarParts[type];
        }

        /// <summary>
        /// Queues a part for loading and then tries to start the loader. A type already queued is
        /// not added again, and the queued value is whatever GetPart returns at that moment.
        /// </summary>
        public void SetPartDirty(int type)
        {
            if (waitLoadParts == null)
            {
                waitLoadParts = new DictionaryExt<int, XAvatarPart>();
            }
            if (!waitLoadParts.ContainsKey(type))
            {
                waitLoadParts.Add(type, GetPart(type));
            }
            // Returns early while the component is inactive; OnEnable calls the same method again
            // so the queue is picked up later.
            ActivedLoadCoroutine();
        }

        /// <summary>
        /// Full teardown: stops every coroutine on this component, empties the queue, clears each
        /// part, and removes this avatar's casters from both the born-entity projector and the
        /// current shadow projector. The part objects stay in avatarParts.
        /// </summary>
        public void Clear()
        {
            StopAllCoroutines();
            loadCoroutine = null;

            if (waitLoadParts != null)
            {
                waitLoadParts.Clear();
            }

            if (avatarParts != null)
            {
                foreach (var v in avatarParts)
                {
                    v.Value.Clear();
                }
            }

            // Both removals are keyed by instanceId, which Awake sets.
            XProjBornEntity.scene.RemoveCast(instanceId);

            GetProjShadow().RemoveCast(instanceId);
        }

        /// <summary>
        /// Drops the loaded models but keeps the part objects and marks each one dirty. Unlike
        /// Clear, it stops only the load coroutine and does not touch shadow registrations.
        /// </summary>
        public void FakeClear()
        {
            // A LoadCoroutine that is still running is stopped here, so the next pass starts clean.
            if (loadCoroutine != null)
            {
                StopCoroutine(loadCoroutine);
            }
            loadCoroutine = null;
            if (waitLoadParts != null)
            {
                waitLoadParts.Clear();
            }

            if (avatarParts != null)
            {
                foreach (var v in avatarParts)
                {
                    v.Value.ClearModel();
                    v.Value.SetDirty();
                }
            }
        }

        /// <summary>
        /// Resumes loading of anything queued while the component was inactive.
        /// </summary>
        void OnEnable()
        {
            ActivedLoadCoroutine();
        }

        /// <summary>
        /// Only the handle is cleared; with it null, the next ActivedLoadCoroutine call starts a
        /// fresh loader instead of assuming one still runs.
        /// </summary>
        void OnDisable()
        {
            loadCoroutine = null;
        }

        /// <summary>
        /// Starts LoadCoroutine only when the component is active and enabled, the queue has at
        /// least one entry, and no loader handle is held, so at most one loader is tracked at a
        /// time.
        /// </summary>
        void ActivedLoadCoroutine()
        {
            if (!isActiveAndEnabled)
            {
                return;
            }

            if (waitLoadParts == null || waitLoadParts.Count < 1)
            {
                return;
            }

            if (loadCoroutine == null)
            {
                loadCoroutine = StartCoroutine(LoadCoroutine());
            }
        }

        /// <summary>
        /// Waits one frame first, so several SetPartDirty calls made in the same frame are handled
        /// by one pass. It then repeatedly takes the first queued part and waits on its LoadAsset,
        /// removing it only once IsLoadComplete reports true; an incomplete part stays first and is
        /// loaded again on the next turn of the loop.
        /// </summary>
        IEnumerator LoadCoroutine()
        {
            yield return null;

            while (waitLoadParts.Count > 0)
            {
                var part = waitLoadParts.GetValue(0);
                yield return part.LoadAsset();

                if (part.IsLoadComplete())
                {
                    waitLoadParts.RemoveAt(0);

                    // Once the body has finished loading, the cast this avatar holds in the
                    // born-entity projector is removed.
                    if (part.partType == bodyType)
                    {
                        XProjBornEntity.scene.RemoveCast(instanceId);
                    }
                }
            }

            // Clearing the handle lets the next SetPartDirty start a new loader.
            loadCoroutine = null;
        }

        /// <summary>
        /// A partType of -1 applies to every part; any other value applies only to the part with
        /// that key.
        /// </summary>
        public void SetPartVisible(int partType, bool visible)
        {
            if (avatarParts != null)
            {
                foreach (var v in avatarParts)
                {
                    if (v.Key == partType || partType == -1)
                    {
                        v.Value.SetVisible(visible);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the bone effect asset name on the matching part only; unlike the visibility
        /// setters, -1 does not mean all parts here.
        /// </summary>
        public void SetPartBoneEffect(int partType, string assetName)
        {
            if (avatarParts != null)
            {
                foreach (var v in avatarParts)
                {
                    if (v.Key == partType)
                    {
                        v.Value.boneEffAssetName = assetName;
                    }
                }
            }
        }

        /// <summary>
        /// Toggles bone effects; -1 selects every part.
        /// </summary>
        public void SetPartEffectVisible(int partType, bool visible)
        {
            if (avatarParts != null)
            {
                foreach (var v in avatarParts)
                {
                    if (v.Key == partType || partType == -1)
                    {
                        v.Value.boneEffectActive = visible;
                    }
                }
            }
        }

        //颜色淡入
        public void SetAvatarPartFadeIn(int partType)
        {
            // Only the part keyed by partType is faded in; there is no -1 wildcard in this method.
            if (avatarParts != null)
            {
                foreach (var v in avatarParts)
                {

                    if (v.Key == partType)
                    {
                        v.Value.Material_ModelFadeIn("skin_body", false, false);
                    }
                }
            }
        }

        /// <summary>
        /// Material and shadow quality are reapplied to the finished part before listeners run, so
        /// a listener sees the part with the current quality settings.
        /// </summary>
        public void OnPartComplete(XAvatarPart part)
        {
            Quality_OnPartComplete(part);

            if (onPartComplete != null)
            {
                try
                {
                    onPartComplete(part);
                }
                catch (Exception e)
                {
                    XLogger.ERROR(e.ToString());
                }
            }
        }

        /// <summary>
        /// The part's shadow casters are removed before listeners are told of the uninstall.
        /// </summary>
        public void OnPartUninstall(XAvatarPart part)
        {
            Quality_OnPartUninstall(part);
            if (onPartUninstall != null)
            {
                try
                {
                    onPartUninstall(part);
                }
                catch (Exception e)
                {
                    XLogger.ERROR(e.ToString());
                }
            }
        }

        /// <summary>
        /// Marks the part as not needing a shadow, then adds or removes its casters now according
        /// to hide. Because isNeedShadow is now false, later whole-avatar shadow refreshes remove
        /// this part's casters even if hide was false here.
        /// </summary>
        public void SetPartShadowVisible(XAvatarPart part, bool hide)
        {
            part.isNeedShadow = false;
            Quality_OnShadowQualityChange(part, hide);
        }

        /// <summary>
        /// Relays a part's particle state to the listener, logging any exception it throws.
        /// </summary>
        public void OnPartParticle(XAvatarPart part, bool value)
        {
            if (onPartParticle != null)
            {
                try
                {
                    onPartParticle(part, value);
                }
                catch (Exception e)
                {
                    XLogger.ERROR(e.ToString());
                }
            }
        }

        /// <summary>
        /// Only Scene avatars use the scene projector; every other avatar type uses the gui
        /// projector.
        /// </summary>
        public XProjShadow GetProjShadow()
        {
            if (avatarType != AvatarType.Scene)
            {
                return XProjShadow.gui;
            }

            return XProjShadow.scene;
        }

        /// <summary>
        /// Runs the full Clear so shadow registrations are removed, then drops the completion
        /// listener.
        /// </summary>
        void OnDestroy()
        {
            Clear();
            onPartComplete = null;
        }

        #region Material

        /// <summary>
        /// Writes three tint colors into the body part's body block and sets the enable flag to 1;
        /// nothing happens when there is no body part.
        /// </summary>
        public void Material_SetMulityColors(Color color1, Color color2, Color color3)
        {
            var part = GetPart(bodyType);

            if (part != null)
            {
                var materialPropertyBlock = part.bodyMaterialPropertyBlock;
                materialPropertyBlock.SetFloat(_MultiColorEnabled_ID, 1.0f);
                materialPropertyBlock.SetColor(_MultiColorR_ID, color1);
                materialPropertyBlock.SetColor(_MultiColorG_ID, color2);
                materialPropertyBlock.SetColor(_MultiColorB_ID, color3);

                part.Material_RefreshMaterialPropertyBlock();
            }
        }

        /// <summary>
        /// Hands cleanup to the body part's Material_ClearMaterialPropertyBlock;
        /// Material_ClearHairColor makes the same call.
        /// </summary>
        public void Material_ClearMulityColors()
        {
            var part = GetPart(bodyType);
            if (part != null)
            {
                part.Material_ClearMaterialPropertyBlock();
            }
        }

        /// <summary>
        /// Packs the rim timing as x = start and y = end in real time since startup: at 12.0 s with
        /// time 0.3 the shader receives x = 12.0 and y = 12.3. Real time is used, so Time.timeScale
        /// does not stretch the window.
        /// </summary>
        public void Material_SetHitRim(Color color, float time)
        {
            var part = GetPart(bodyType);

            if (part != null)
            {
                var materialPropertyBlock = part.bodyMaterialPropertyBlock;
                materialPropertyBlock.SetColor(_RimColor_ID, color);

                s_temp_v4.x = Time.realtimeSinceStartup;
                s_temp_v4.y = s_temp_v4.x + time;
                materialPropertyBlock.SetVector(_HitRimParameter_ID, s_temp_v4);

                part.Material_RefreshMaterialPropertyBlock();
            }
        }

        //超出一定时间无法适用
        public void Material_SetFade(float value, float time, float delay = 0.0f, int partType = -1, bool removePart = false, bool noAnime = false)
        {
            // Fade vector layout: x = start time (now + delay), y = end time, z = target value, w
            // = start value. Without noAnime the start is the opposite end, so fading to 0 starts
            // at 1 and fading to any positive value starts at 0. Example: value 0, time 0.6, delay
            // 0 at 50 s gives (50, 50.6, 0, 1). partType -1 covers every part.
            if (avatarParts != null)
            {
                foreach (var k in avatarParts)
                {
                    if (k.Key == partType || partType == -1)
                    {
                        {
                            var materialPropertyBlock = k.Value.bodyMaterialPropertyBlock;
                            s_temp_v4.x = Time.realtimeSinceStartup + delay;
                            s_temp_v4.y = s_temp_v4.x + time;
                            s_temp_v4.z = value;
                            if (noAnime)
                            {
                                s_temp_v4.w = value;
                            }
                            else
                            {
                                s_temp_v4.w = value > 0.0f ? 0 : 1;
                            }

                            materialPropertyBlock.SetVector(_FadeParameter_ID, s_temp_v4);

                            // Alpha blending is switched on for the body block so that in-between
                            // fade values are drawn as transparency.
                            materialPropertyBlock.SetFloat(_SrcBlend_ID, (float)BlendMode.SrcAlpha);
                            materialPropertyBlock.SetFloat(_DstBlend_ID, (float)BlendMode.OneMinusSrcAlpha);
                        }

                        {

                            // The face and hair blocks receive the same vector, so all three share
                            // one fade timeline.
                            var faceMaterialPropertyBlock = k.Value.faceMaterialPropertyBlock;

                            faceMaterialPropertyBlock.SetVector(_FadeParameter_ID, s_temp_v4);
                            faceMaterialPropertyBlock.SetFloat(_SrcBlend_ID, (float)BlendMode.SrcAlpha);
                            faceMaterialPropertyBlock.SetFloat(_DstBlend_ID, (float)BlendMode.OneMinusSrcAlpha);

                        }

                        {
                            var hairMaterialPropertyBlock = k.Value.hairMaterialPropertyBlock;

                            hairMaterialPropertyBlock.SetVector(_FadeParameter_ID, s_temp_v4);
                            hairMaterialPropertyBlock.SetFloat(_SrcBlend_ID, (float)BlendMode.SrcAlpha);
                            hairMaterialPropertyBlock.SetFloat(_DstBlend_ID, (float)BlendMode.OneMinusSrcAlpha);
                        }

                        // The blocks are pushed to the renderers first, then
                        // Material_FadeAnimation starts with the same value, time and delay;
                        // removePart is passed on to it.
                        k.Value.Material_RefreshMaterialPropertyBlock();


                        k.Value.Material_FadeAnimation(value, time, delay, removePart);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the same integer saturation into the body, face and hair blocks of the matching
        /// part, or of every part for -1, and refreshes each of them.
        /// </summary>
        public void Material_SetSaturation(int saturation = 1, int partType = -1)
        {
            if (avatarParts != null)
            {
                foreach (var k in avatarParts)
                {
                    if (k.Key == partType || partType == -1)
                    {
                        {
                            var materialPropertyBlock = k.Value.bodyMaterialPropertyBlock;
                            materialPropertyBlock.SetInt(_Saturation_ID, saturation);

                            var faceMaterialPropertyBlock = k.Value.faceMaterialPropertyBlock;
                            faceMaterialPropertyBlock.SetInt(_Saturation_ID, saturation);

                            var hairMaterialPropertyBlock = k.Value.hairMaterialPropertyBlock;
                            hairMaterialPropertyBlock.SetInt(_Saturation_ID, saturation);
                        }

                        k.Value.Material_RefreshMaterialPropertyBlock();
                    }
                }
            }
        }
        /// <summary>
        /// Uses the same x/y/z/w timing layout as Material_SetFade, but on the dissolve property
        /// and only for the body part, and it always animates from the opposite end: value 1 starts
        /// from 0 and value 0 starts from 1.
        /// </summary>
        public void Material_SetDissolve(float value, float time, float delay = 0.0f)
        {
            var part = GetPart(bodyType);

            if (part != null)
            {
                var materialPropertyBlock = part.bodyMaterialPropertyBlock;

                s_temp_v4.x = Time.realtimeSinceStartup + delay;
                s_temp_v4.y = s_temp_v4.x + time;
                s_temp_v4.z = value;
                s_temp_v4.w = value > 0.0f ? 0 : 1;

                materialPropertyBlock.SetVector(_DissolveParameter_ID, s_temp_v4);

                part.Material_RefreshMaterialPropertyBlock();

                part.Material_DissolveAnimation(value, time, delay);
            }
        }

        /// <summary>
        /// Frozen vector: x = start time, y = start + time, z = endHeight, w = baseHeight; the
        /// effect begins at once, with no delay. The fixed rim color, tint and strength are set by
        /// string name on every call.
        /// </summary>
        public void Material_SetFrozen(float baseHeight, float endHeight, float time, bool sign)
        {
            var part = GetPart(bodyType);

            if (part != null)
            {
                var materialPropertyBlock = part.bodyMaterialPropertyBlock;

                s_temp_v4.x = Time.realtimeSinceStartup;
                s_temp_v4.y = s_temp_v4.x + time;
                s_temp_v4.z = endHeight;
                s_temp_v4.w = baseHeight;
                materialPropertyBlock.SetVector(_FrozenParameter_ID, s_temp_v4);

                materialPropertyBlock.SetColor("_FrozenRimColor", Color.white);
                materialPropertyBlock.SetColor("_FrezzeColor", new Color(0.58f, 0.65f, 0.85f, 1f));
                materialPropertyBlock.SetFloat("_Frezz", 0.85f);


                part.Material_RefreshMaterialPropertyBlock();

                // sign goes to Material_FrozenAnimation only after the block has been pushed to
                // the renderers.
                part.Material_FrozenAnimation(sign);
            }
        }

        /// <summary>
        /// Applies one diffuse scattering setting to the body, face and hair blocks of the body
        /// part only; Material_ClearFrozen2 is the matching clear.
        /// </summary>
        public void Material_SetFrozen2(Color scatteringColor, float Exponent, float Offset)
        {
            var part = GetPart(bodyType);

            if (part != null)
            {
                { //body
                    var materialPropertyBlock = part.bodyMaterialPropertyBlock;
                    materialPropertyBlock.SetColor(_DiffuseScatteringColor_ID, scatteringColor);
                    materialPropertyBlock.SetFloat(_DiffuseScatteringExponent_ID, Exponent);
                    materialPropertyBlock.SetFloat(_DiffuseScatteringOffset_ID, Offset);
                }
                {//face
                    var materialPropertyBlock = part.faceMaterialPropertyBlock;
                    materialPropertyBlock.SetColor(_DiffuseScatteringColor_ID, scatteringColor);
                    materialPropertyBlock.SetFloat(_DiffuseScatteringExponent_ID, Exponent);
                    materialPropertyBlock.SetFloat(_DiffuseScatteringOffset_ID, Offset);
                }
                { //hair
                    var materialPropertyBlock = part.hairMaterialPropertyBlock;
                    materialPropertyBlock.SetColor(_DiffuseScatteringColor_ID, scatteringColor);
                    materialPropertyBlock.SetFloat(_DiffuseScatteringExponent_ID, Exponent);
                    materialPropertyBlock.SetFloat(_DiffuseScatteringOffset_ID, Offset);
                }

                part.Material_RefreshMaterialPropertyBlock();
            }
        }


        /// <summary>
        /// Delegates to the body part's Material_ClearMaterialPropertyBlock2.
        /// </summary>
        public void Material_ClearFrozen2()
        {
            var part = GetPart(bodyType);
            if (part != null)
            {
                part.Material_ClearMaterialPropertyBlock2();
            }
        }

        /// <summary>
        /// Sets a fixed electric flow look on the body block, with both flow textures taken from
        /// XShader's PerlinNoise texture, then leaves the handling of sign to
        /// Material_ParalysisAnimation.
        /// </summary>
        public void Material_SetParalysis(bool sign)
        {
            var part = GetPart(bodyType);

            if (part != null)
            {
                var materialPropertyBlock = part.bodyMaterialPropertyBlock;

                materialPropertyBlock.SetColor("_ElectricFlowColor", new Color(0.21f, 0.32f, 0.88f, 1f));
                materialPropertyBlock.SetFloat("_ElectricFlowColorStrength", 4.37f);
                materialPropertyBlock.SetFloat("_ElectricFlowWidth", 0.31f);
                materialPropertyBlock.SetFloat("_ElectricFlowPowStrength", 1.5f);

                materialPropertyBlock.SetTexture("_ElectricFlowFlowTex1", XShader.GetTexture("PerlinNoise"));
                materialPropertyBlock.SetTexture("_ElectricFlowFlowTex2", XShader.GetTexture("PerlinNoise"));

                // The two flow speeds are carried in x and y of the scratch vector.
                s_temp_v4.x = 0.3f;
                s_temp_v4.y = 0.3f;
                materialPropertyBlock.SetVector("_ElectricFlowFlowSpeed", s_temp_v4);
                s_temp_v4.x = 0.3f;
                s_temp_v4.y = -0.05f;
                materialPropertyBlock.SetVector("_ElectricFlowFlowSpeed1", s_temp_v4);

                part.Material_RefreshMaterialPropertyBlock();

                part.Material_ParalysisAnimation(sign);
            }
        }

        /// <summary>
        /// Forwards sign to every part's Material_InvisibleAnimation, with no part type filter.
        /// </summary>
        public void Material_SetInvisible(bool sign)
        {
            if (avatarParts != null)
            {
                foreach (var k in avatarParts)
                {
                    k.Value.Material_InvisibleAnimation(sign);
                }
            }
        }


        //无透明处理，直接隐藏，MeshRenderer通用
        public void MeshMaterial_SetInvisible(bool sign)
        {
            // Like Material_SetInvisible, it applies to every part with no filter.
            if (avatarParts != null)
            {
                foreach (var k in avatarParts)
                {
                    k.Value.MeshMaterial_InvisibleAnimation(sign);
                }
            }
        }

        //progressalpha透明隐藏，比较慢，SkinnedMeshRenderer通用
        public void Perspective_SetInvisible(bool sign)
        {
            // Forwards sign to every part, with no filter.
            if (avatarParts != null)
            {
                foreach (var k in avatarParts)
                {
                    k.Value.Perspective_InvisibleAnimation(sign);
                }
            }
        }
        /// <summary>
        /// 设置部件发光
        /// </summary>
        /// <param name="sign"></param>
        public void Material_SetShining(bool sign, Color ShiningColor, float ShiningStrength, Color UpShiningColor, float ShiningUpIntensity)
        {
            // All five shining arguments go unchanged to each part; there is no part type filter.
            if (avatarParts != null)
            {
                foreach (var k in avatarParts)
                {
                    k.Value.Material_ShiningAnimation(sign, ShiningColor, ShiningStrength, UpShiningColor, ShiningUpIntensity);
                }
            }
        }

        /// <summary>
        /// Applies the fur level to the body part and to the mount part, each only if it exists.
        /// </summary>
        public void Material_SetFurQuality(int level)
        {
            var part = GetPart(bodyType);
            if (part != null)
            {
                Material_SetFurQualityIntenel(part, level);
            }

            var part2 = GetPart(mountType);
            if (part2 != null)
            {
                Material_SetFurQualityIntenel(part2, level);
            }
        }

        /// <summary>
        /// Level 0 selects the low fur shader and any other level the full one; only body materials
        /// already on one of the two fur shaders are switched. _UseFur then receives the level as a
        /// float, so level 1 gives 1.0, and the part's blocks are refreshed.
        /// </summary>
        void Material_SetFurQualityIntenel(XAvatarPart part, int level)
        {
            var materialPropertyBlock = part.bodyMaterialPropertyBlock;
            List<Material> materials = new List<Material>();
            part.GetBodyMaterials(materials);
            foreach (var material in materials)
            {
                if (material.shader.name == FurShaderName || material.shader.name == FurShaderName_Low)
                {
                    if (level == 0)
                    {
                        material.shader = XShader.GetShader(FurShaderName_Low);
                    }
                    else
                    {
                        material.shader = XShader.GetShader(FurShaderName);
                    }
                }
            }

            materialPropertyBlock.SetFloat(_UseFur_ID, (float)level);

            part.Material_RefreshMaterialPropertyBlock();
        }

        /// <summary>
        /// Writes only _UseFur on the body and mount parts, without swapping any shader.
        /// </summary>
        public void Material_SetUseFur(int level)
        {
            var part = GetPart(bodyType);
            if (part != null)
            {
                var materialPropertyBlock = part.bodyMaterialPropertyBlock;

                materialPropertyBlock.SetFloat(_UseFur_ID, (float)level);

                part.Material_RefreshMaterialPropertyBlock();
            }

            var part2 = GetPart(mountType);
            if (part2 != null)
            {
                var materialPropertyBlock = part2.bodyMaterialPropertyBlock;

                materialPropertyBlock.SetFloat(_UseFur_ID, (float)level);

                part2.Material_RefreshMaterialPropertyBlock();
            }

        }


        /// <summary>
        /// Does nothing when no part was ever added. Otherwise isOn becomes 1 or 0 in _FresnelOn,
        /// and the same four values go into the body, face and hair blocks of the body part.
        /// </summary>
        public void Material_SetFresnel(bool isOn, Color fresnelColor, float fresnelPower, float fresnelWidth)
        {
            if (avatarParts != null)
            {
                float fresnelOn = isOn ? 1 : 0;
                var part = GetPart(bodyType);


                if (part != null)
                {

                    {
                        var materialPropertyBlock = part.bodyMaterialPropertyBlock;

                        materialPropertyBlock.SetFloat(_FresnelOn_ID, fresnelOn);
                        materialPropertyBlock.SetColor(_FresnelColor_ID, fresnelColor);
                        materialPropertyBlock.SetFloat(_FresnelPower_ID, fresnelPower);
                        materialPropertyBlock.SetFloat(_FresnelWidth_ID, fresnelWidth);
                    }

                    {
                        var materialPropertyBlock = part.faceMaterialPropertyBlock;
                        materialPropertyBlock.SetFloat(_FresnelOn_ID, fresnelOn);
                        materialPropertyBlock.SetColor(_FresnelColor_ID, fresnelColor);
                        materialPropertyBlock.SetFloat(_FresnelPower_ID, fresnelPower);
                        materialPropertyBlock.SetFloat(_FresnelWidth_ID, fresnelWidth);
                    }

                    {
                        var materialPropertyBlock = part.hairMaterialPropertyBlock;
                        materialPropertyBlock.SetFloat(_FresnelOn_ID, fresnelOn);
                        materialPropertyBlock.SetColor(_FresnelColor_ID, fresnelColor);
                        materialPropertyBlock.SetFloat(_FresnelPower_ID, fresnelPower);
                        materialPropertyBlock.SetFloat(_FresnelWidth_ID, fresnelWidth);
                    }

                    part.Material_RefreshMaterialPropertyBlock();
                }
            }
        }

        /// <summary>
        /// Level 0 picks the low hair shader and any other level the full one, for hair materials
        /// of the body part that already use either hair shader; no property block is written.
        /// </summary>
        public void Material_SetHairQuality(int level)
        {
            var part = GetPart(bodyType);

            if (part != null)
            {
                List<Material> materials = new List<Material>();
                part.GetHairMaterials(materials);
                foreach (var material in materials)
                {
                    if (material.shader.name == HairName || material.shader.name == HairName_Low)
                    {
                        if (level == 0)
                        {
                            material.shader = XShader.GetShader(HairName_Low);
                        }
                        else
                        {
                            material.shader = XShader.GetShader(HairName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Alpha is forced to 1 on the local copy before the hair block gets _RepColor; Color is a
        /// struct, so the caller's value is unchanged.
        /// </summary>
        public void Material_SetHairColor(Color color)
        {
            var part = GetPart(bodyType);

            if (part != null)
            {
                color.a = 1.0f;

                var materialPropertyBlock = part.hairMaterialPropertyBlock;

                materialPropertyBlock.SetColor(_RepColor_ID, color);

                part.Material_RefreshMaterialPropertyBlock();
            }
        }

        /// <summary>
        /// Calls the same clear method as Material_ClearMulityColors on the body part.
        /// </summary>
        public void Material_ClearHairColor()
        {
            var part = GetPart(bodyType);
            if (part != null)
            {
                part.Material_ClearMaterialPropertyBlock();
            }
        }

        /// <summary>
        /// Turns Euler angles into a light direction by rotating the vector opposite
        /// Vector3.forward: angles (0,0,0) give (0,0,-1) and (90,0,0) give (0,1,0), with w set to
        /// 1. The body part gets the direction and the enable flag on its body, face, hand, leg and
        /// armor blocks; every other part gets them only on its body block. enabled is written as 1
        /// or 0.
        /// </summary>
        public void Material_SetLightDir(float x, float y, float z, bool enabled = true)
        {
            var part = GetPart(bodyType);

            if (part != null)
            {

                var bodyMaterial = part.bodyMaterialPropertyBlock;
                var faceMaterial = part.faceMaterialPropertyBlock;
                var handMaterial = part.handMaterialPropertyBlock;
                var legMaterial = part.legMaterialPropertyBlock;
                var armorMaterial = part.armorMaterialPropertyBlock;

                s_temp_v4 = Quaternion.Euler(x, y, z) * -Vector3.forward;
                s_temp_v4.w = 1.0f;


                bodyMaterial.SetInt(_EnabledCustomLight_ID, enabled ? 1 : 0);

                bodyMaterial.SetVector(_LightDir_ID, s_temp_v4);

                {
                    var materialPropertyBlock = part.bodyMaterialPropertyBlock;
                    materialPropertyBlock.SetInt(_EnabledCustomLight_ID, enabled ? 1 : 0);
                    materialPropertyBlock.SetVector(_LightDir_ID, s_temp_v4);
                }

                faceMaterial.SetInt(_EnabledCustomLight_ID, enabled ? 1 : 0);

                faceMaterial.SetVector(_LightDir_ID, s_temp_v4);

                {
                    var materialPropertyBlock = part.faceMaterialPropertyBlock;
                    materialPropertyBlock.SetInt(_EnabledCustomLight_ID, enabled ? 1 : 0);
                    materialPropertyBlock.SetVector(_LightDir_ID, s_temp_v4);
                }

                handMaterial.SetInt(_EnabledCustomLight_ID, enabled ? 1 : 0);

                handMaterial.SetVector(_LightDir_ID, s_temp_v4);

                {
                    var materialPropertyBlock = part.handMaterialPropertyBlock;
                    materialPropertyBlock.SetInt(_EnabledCustomLight_ID, enabled ? 1 : 0);
                    materialPropertyBlock.SetVector(_LightDir_ID, s_temp_v4);
                }

                legMaterial.SetInt(_EnabledCustomLight_ID, enabled ? 1 : 0);

                legMaterial.SetVector(_LightDir_ID, s_temp_v4);

                {
                    var materialPropertyBlock = part.legMaterialPropertyBlock;
                    materialPropertyBlock.SetInt(_EnabledCustomLight_ID, enabled ? 1 : 0);
                    materialPropertyBlock.SetVector(_LightDir_ID, s_temp_v4);
                }

                armorMaterial.SetInt(_EnabledCustomLight_ID, enabled ? 1 : 0);

                armorMaterial.SetVector(_LightDir_ID, s_temp_v4);

                {
                    var materialPropertyBlock = part.armorMaterialPropertyBlock;
                    materialPropertyBlock.SetInt(_EnabledCustomLight_ID, enabled ? 1 : 0);
                    materialPropertyBlock.SetVector(_LightDir_ID, s_temp_v4);
                }


                part.Material_RefreshMaterialPropertyBlock();
            }

            if (avatarParts != null)
            {
                // The body part was handled above, so this loop skips it and recomputes the same
                // direction for each remaining part.
                foreach (var k in avatarParts)
                {
                    if (k.Value.partType != bodyType)
                    {
                        var bodyPropertyBlock = k.Value.bodyMaterialPropertyBlock;
                        bodyPropertyBlock.SetInt(_EnabledCustomLight_ID, enabled ? 1 : 0);

                        s_temp_v4 = Quaternion.Euler(x, y, z) * -Vector3.forward;
                        s_temp_v4.w = 1.0f;

                        bodyPropertyBlock.SetVector(_LightDir_ID, s_temp_v4);

                        k.Value.Material_RefreshMaterialPropertyBlock();
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Three decoration culling groups, indexed to match skinDecorateQualitys. Group 0 lists
        /// ten hideable accessories; group 1 has wings as hideable and cloak, ornament, body, mount
        /// and body2 as not hideable; group 2 has mount as not hideable and wings as hideable. Some
        /// types appear in more than one group, so applying one group's quality can also touch
        /// parts that another group lists.
        /// </summary>
        DecorateQualityInfo[][] DecoratePartTypes = new DecorateQualityInfo[][] { new DecorateQualityInfo[10] {
                                                                   new DecorateQualityInfo(XAvatar.waistType, true),
                                                                   new DecorateQualityInfo(XAvatar.braceletType, true),
                                                                   new DecorateQualityInfo(XAvatar.horcruxType, true),
                                                                   new DecorateQualityInfo(XAvatar.soul, true),
                                                                   new DecorateQualityInfo(XAvatar.cloakType, true),
                                                                   new DecorateQualityInfo(XAvatar.ornamentType, true),
                                                                   new DecorateQualityInfo(XAvatar.FootFormation, true),
                                                                   new DecorateQualityInfo(XAvatar.SoulWeapon, true),
                                                                   new DecorateQualityInfo(XAvatar.Tail, true),
                                                                   new DecorateQualityInfo(XAvatar.DeityDivelWing, true)
                                                               }, new DecorateQualityInfo[6] {
                                                                   new DecorateQualityInfo(XAvatar.wingsType, true),
                                                                   new DecorateQualityInfo(XAvatar.cloakType, false),
                                                                   new DecorateQualityInfo(XAvatar.ornamentType, false),
                                                                   new DecorateQualityInfo(XAvatar.bodyType, false),
                                                                   new DecorateQualityInfo(XAvatar.mountType, false),
                                                                   new DecorateQualityInfo(XAvatar.body2Type, false)
                                                               },
            new DecorateQualityInfo[2] {
                                                                   new DecorateQualityInfo(XAvatar.mountType, false),
                                                                   new DecorateQualityInfo(XAvatar.wingsType, true),
                                                               }
        };

        /// <summary>
        /// Returns the entry list for a group, or null with a warning when the index is past the
        /// end.
        /// </summary>
        private DecorateQualityInfo[] GetDecoratePartType(int cullingGroupIndex)
        {
            if (cullingGroupIndex > DecoratePartTypes.Length - 1)
            {
                UnityEngine.Debug.LogWarning("尝试获取一个不存在的SkinDecorateQuality");
                return null;
            }
            return DecoratePartTypes[cullingGroupIndex];
        }
        /// <summary>
        /// One quality per culling group, all starting at Normal; SetSkinDecorateQuality both
        /// stores a value and applies it.
        /// </summary>
        public DecorateQuality[] skinDecorateQualitys = new DecorateQuality[3] { DecorateQuality.Normal, DecorateQuality.Normal, DecorateQuality.Normal };

        /// <summary>
        /// Applied to each finished part: material keywords and LOD setup first, then shadow
        /// casters.
        /// </summary>
        private void Quality_OnPartComplete(XAvatarPart part)
        {
            Quality_OnMaterialQualityChange(part);
            Quality_OnShadowQualityChange(part);
        }

        /// <summary>
        /// An uninstalled part loses its shadow casters.
        /// </summary>
        private void Quality_OnPartUninstall(XAvatarPart part)
        {
            Quality_OnShadowQualityChange(part, true);
        }

        #region SkinQuality

        /// <summary>
        /// Default Normal; changed through skinQuality so that asset names are remapped.
        /// </summary>
        private SkinQuality m_SkinQuality = SkinQuality.Normal;

        public SkinQuality skinQuality
        {
            get
            {
                return m_SkinQuality;
            }
            // Assigning the current value does nothing. Otherwise the body and face asset names
            // and then the mount asset name are remapped to the new suffix, and the mount's
            // materials are refreshed.
            set
            {
                if (m_SkinQuality == value)
                {
                    return;
                }
                m_SkinQuality = value;
                Quality_OnSkinQualityChange();
                Quality_OnMountQualityChange();
            }
        }

        /// <summary>
        /// Only the body part, taken as an XAvatarBodyPart, is touched; its body and face names are
        /// replaced only when Quality_GetAssetName reports a change.
        /// </summary>
        void Quality_OnSkinQualityChange()
        {
            {
                var part = GetPart(bodyType) as XAvatarBodyPart;

                if (part != null)
                {
                    string bodyAssetName;
                    // The empty-name check keeps empty names out, since Quality_GetAssetName
                    // returns true for an empty name.
                    if (!string.IsNullOrEmpty(part.bodyAssetName) && Quality_GetAssetName(part.bodyAssetName, out bodyAssetName))
                    {
                        part.bodyAssetName = bodyAssetName;
                    }

                    string faceAssetName;
                    if (!string.IsNullOrEmpty(part.faceAssetName) && Quality_GetAssetName(part.faceAssetName, out faceAssetName))
                    {
                        part.faceAssetName = faceAssetName;
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Material quality for the mount part only; Quality_GetMaterialQualityByPart returns this
        /// for mountType and materialQuality for every other part.
        /// </summary>
        private MaterialQuality m_MountMaterialQuality = MaterialQuality.Normal;

        public MaterialQuality mountMaterialQuality
        {
            get
            {
                return m_MountMaterialQuality;
            }
            // On change, only the mount part's keywords and LOD setup are reapplied.
            set
            {
                if (m_MountMaterialQuality == value)
                {
                    return;
                }

                m_MountMaterialQuality = value;
                var part = GetPart(mountType);
                if (part != null)
                {
                    Quality_PartMaterialQualityChange(part);
                }
            }
        }

        /// <summary>
        /// Remaps the mount's asset name to the current skin quality, then reapplies material
        /// quality. With no mount part the argument is null, and Quality_OnMaterialQualityChange
        /// then goes over every part instead.
        /// </summary>
        void Quality_OnMountQualityChange()
        {
            var part = GetPart(mountType);
            string assetName;
            if (part != null && !string.IsNullOrEmpty(part.assetName) && Quality_GetAssetName(part.assetName, out assetName))
            {
                part.assetName = assetName;
            }
            Quality_OnMaterialQualityChange(part);
        }

        /// <summary>
        /// Finds the current quality suffix (_low.prefab first, then _high.prefab, else .prefab)
        /// and replaces it with the suffix for skinQuality. Returns true only when the result
        /// differs from the input, exists according to AssetUtility.Contains, and is not a
        /// _low.prefab name kept because of TryGetLowAssetName. An empty name yields itself and
        /// true.
        /// </summary>
        public bool Quality_GetAssetName(string assetName, out string result)
        {
            string bodySplit = null;

            result = assetName;
            if (string.IsNullOrEmpty(assetName))
            {
                return true;
            }

            if (assetName.IndexOf("_low.prefab") != -1)
            {
                bodySplit = "_low.prefab";
            }
            else if (assetName.IndexOf("_high.prefab") != -1)
            {
                bodySplit = "_high.prefab";
            }
            else
            {
                bodySplit = ".prefab";
            }

            if (!string.IsNullOrEmpty(bodySplit))
            {
                // Example: with High, hero.prefab becomes hero_high.prefab; with Normal,
                // hero_low.prefab becomes hero.prefab.
                if (skinQuality == SkinQuality.Normal)
                {
                    result = assetName.Replace(bodySplit, ".prefab");
                }
                else if (skinQuality == SkinQuality.High)
                {
                    result = assetName.Replace(bodySplit, "_high.prefab");
                }
                else if (skinQuality == SkinQuality.Low)
                {
                    result = assetName.Replace(bodySplit, "_low.prefab");
                }
            }

            // A candidate with no matching asset falls back to the input, so the method then
            // returns false.
            if (!AssetUtility.Contains(result))
            {
                result = assetName;
            }

            // When TryGetLowAssetName is set, a name already ending in _low.prefab is kept
            // whatever the skin quality.
            if (AssetUtility.TryGetLowAssetName && assetName.IndexOf("_low.prefab") != -1)
            {
                result = assetName;
            }

            return result != assetName;
        }

        /// <summary>
        /// An index past the end logs a warning and reads as Normal.
        /// </summary>
        public DecorateQuality GetSkinDecorateQuality(int cullingGroupIndex)
        {
            if (cullingGroupIndex > skinDecorateQualitys.Length - 1)
            {
                UnityEngine.Debug.LogWarning("尝试获取一个不存在的SkinDecorateQuality");
                return DecorateQuality.Normal;
            }
            return skinDecorateQualitys[cullingGroupIndex];
        }

        /// <summary>
        /// Stores the group's quality and applies it at once; an index past the end only logs a
        /// warning.
        /// </summary>
        public void SetSkinDecorateQuality(DecorateQuality quality, int cullingGroupIndex)
        {
            if (cullingGroupIndex > skinDecorateQualitys.Length - 1)
            {
                UnityEngine.Debug.LogWarning("尝试设置一个不存在的SkinDecorateQuality");
                return;
            }
            skinDecorateQualitys[cullingGroupIndex] = quality;

            Quality_OnDecorateQualityChange(cullingGroupIndex);
        }

        /// <summary>
        /// Output slot for TryGetFadeParames, read right after it by Quality_DODecorateVisible.
        /// </summary>
        Vector4 fadeParameter = Vector4.zero;
        /// <summary>
        /// Reads the part's current fade vector from the property block on its skinnedMeshRenderer
        /// into fadeParameter. Returns false when the part or that renderer is missing; a new block
        /// is allocated on each call.
        /// </summary>
        bool TryGetFadeParames(int partType)
        {
            var part = this.GetPart(partType);
            var block = new MaterialPropertyBlock();
            if (part != null && part.skinnedMeshRenderer != null)
            {
                part.skinnedMeshRenderer.GetPropertyBlock(block);
                fadeParameter = block.GetVector(_FadeParameter_ID);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hiding always fades the part to 0 over 0.6 s. Showing fades it to 1 over 0.6 s unless
        /// the stored fade target z is already at least 0.99998 or the stored start time x is at or
        /// below 0.0001; in both of those cases the part is left as it is.
        /// </summary>
        void Quality_DODecorateVisible(int partType, bool enable)
        {
            if (!enable)
            {
                Material_SetFade(0f, 0.6f, 0f, (int)partType);
            }
            else
            {
                if (this.TryGetFadeParames(partType))
                {
                    if (fadeParameter.z >= 0.99998f || fadeParameter.x <= 0.0001f)
                    {
                        return;
                    }
                }

                Material_SetFade(1f, 0.6f, 0f, (int)partType);
            }
        }

        /// <summary>
        /// Entries with canHide = false are never faded out by this path, though they can still be
        /// faded in.
        /// </summary>
        void Quality_DODecorateVisible(DecorateQualityInfo qualityInfo, bool enable)
        {
            if (!enable)
            {
                if (qualityInfo.canHide == false)
                {
                    return;
                }
            }

            Quality_DODecorateVisible(qualityInfo.partType, enable);
        }


        /// <summary>
        /// Applies the stored quality of one group to its parts; partType -1 covers the whole
        /// group, and any other value covers only that type.
        /// </summary>
        public void Quality_OnDecorateQualityChange(int cullingGroupIndex, int partType = -1)
        {
            DecorateQuality skinDecorateQuality = GetSkinDecorateQuality(cullingGroupIndex);
            Quality_OnDecorateQualityChangeFunc(GetDecoratePartType(cullingGroupIndex), skinDecorateQuality, partType);
        }

        /// <summary>
        /// Handles each listed part that exists and has an asset name; parts without one are
        /// skipped. Invalid fades the part out when its entry allows it. Any other quality fades it
        /// in and, if a different decoration name exists, passes that name through the skin quality
        /// mapping before storing it in part.assetName.
        /// </summary>
        void Quality_OnDecorateQualityChangeFunc(DecorateQualityInfo[] decoratePartTypes, DecorateQuality quality, int partType = -1)
        {
            if (decoratePartTypes == null)
            {
                return;
            }


            for (int i = 0; i < decoratePartTypes.Length; ++i)
            {
                var type = decoratePartTypes[i];

                if (partType > -1)
                {
                    if (partType != type.partType)
                    {
                        continue;
                    }
                }

                var part = GetPart(type.partType);

                if (part != null)
                {
                    if (string.IsNullOrEmpty(part.assetName))
                    {
                        continue;
                    }

                    if (quality == DecorateQuality.Invalid)
                    {
                        Quality_DODecorateVisible(type, false);
                    }
                    else
                    {
                        string targetAssetName;
                        if (Quality_GetDecorateAssetName(part.assetName, out targetAssetName, quality))
                        {
                            // Example: group quality Low with cape.prefab and cape_low.prefab
                            // present gives cape_low.prefab, which the skin quality mapping may
                            // change again, for instance back to cape.prefab under Normal skin
                            // quality unless TryGetLowAssetName keeps the _low name.
                            Quality_DODecorateVisible(type, true);
                            string assetName;
                            if (Quality_GetAssetName(targetAssetName, out assetName) && targetAssetName != assetName)
                            {
                                targetAssetName = assetName;
                            }

                            part.assetName = targetAssetName;
                        }
                        else
                        {
                            Quality_DODecorateVisible(type, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only when the part type belongs to a decoration group whose quality is Normal while
        /// skin quality is Low.
        /// </summary>
        public bool Quality_IsDecorateQualityHighThenSkin(int partType)
        {
            var quality = DecorateQuality.Invalid;
            if (Quality_GetDecorateQuality(partType, out quality) && quality == DecorateQuality.Normal)
            {
                if (skinQuality == SkinQuality.Low)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Lookup from part type to its group entry, built on first use by
        /// Quality_GetDecorateQuality.
        /// </summary>
        Dictionary<int, DecorateQualityInfo> partType2DQualityInfoMap = null;
        /// <summary>
        /// Builds the lookup once, keeping for each type the entry from the lowest group index it
        /// appears in: cloak and ornament map to group 0, wings and mount to group 1. Returns that
        /// group's quality and true, or Normal and false for a type that is in no group.
        /// </summary>
        public bool Quality_GetDecorateQuality(int partType, out DecorateQuality quality)
        {
            if (partType2DQualityInfoMap == null)
            {
                partType2DQualityInfoMap = new Dictionary<int, DecorateQualityInfo>();
                for (int i = 0; i < DecoratePartTypes.Length; ++i)
                {
                    var cullingInfoes = DecoratePartTypes[i];
                    foreach (var item in cullingInfoes)
                    {
                        DecorateQualityInfo info = item;
                        // info is a copy of the struct, so the table entries keep
                        // cullingGroupIndex 0 and only the copies in the map carry the real index.
                        info.cullingGroupIndex = i;
                        if (!partType2DQualityInfoMap.ContainsKey(info.partType))
                        {
                            partType2DQualityInfoMap.Add(info.partType, info);
                        }
                    }
                }
            }

            DecorateQualityInfo v;
            if (partType2DQualityInfoMap.TryGetValue(partType, out v))
            {
                quality = GetSkinDecorateQuality(v.cullingGroupIndex);
                return true;
            }

            quality = DecorateQuality.Normal;
            return false;
        }

        /// <summary>
        /// True when the type is listed in any decoration group.
        /// </summary>
        public bool Quality_IsDecorate(int partType)
        {
            DecorateQuality quality;
            return Quality_GetDecorateQuality(partType, out quality);
        }

        /// <summary>
        /// Uses the quality of the part type's group; for a type in no group the name is returned
        /// unchanged with false.
        /// </summary>
        public bool Quality_GetDecorateAssetName(string assetName, int partType, out string result)
        {
            DecorateQuality quality;
            if (Quality_GetDecorateQuality(partType, out quality))
            {
                return Quality_GetDecorateAssetName(assetName, out result, quality);
            }
            else
            {
                result = assetName;
                return false;
            }
        }

        /// <summary>
        /// Same suffix rules as Quality_GetAssetName, except that Normal maps to .prefab and Low to
        /// _low.prefab, and Invalid leaves the name unchanged. For example, wing_low.prefab at
        /// Normal becomes wing.prefab if that asset exists, and the method returns true.
        /// </summary>
        public bool Quality_GetDecorateAssetName(string assetName, out string result, DecorateQuality quality)
        {
            string bodySplit = null;

            result = assetName;
            if (string.IsNullOrEmpty(assetName))
            {
                return true;
            }

            if (assetName.IndexOf("_low.prefab") != -1)
            {
                bodySplit = "_low.prefab";
            }
            else if (assetName.IndexOf("_high.prefab") != -1)
            {
                bodySplit = "_high.prefab";
            }
            else
            {
                bodySplit = ".prefab";
            }

            if (!string.IsNullOrEmpty(bodySplit))
            {
                if (quality == DecorateQuality.Normal)
                {
                    result = assetName.Replace(bodySplit, ".prefab");
                }
                else if (quality == DecorateQuality.Low)
                {
                    result = assetName.Replace(bodySplit, "_low.prefab");
                }
            }

            if (!AssetUtility.Contains(result))
            {
                result = assetName;
            }

            if (AssetUtility.TryGetLowAssetName && assetName.IndexOf("_low.prefab") != -1)
            {
                result = assetName;
            }

            return result != assetName;
        }

        #region MaterialQuality

        /// <summary>
        /// Material quality for every part except the mount.
        /// </summary>
        private MaterialQuality m_MaterialQuality = MaterialQuality.Normal;

        public MaterialQuality materialQuality
        {
            get
            {
                return m_MaterialQuality;
            }
            // On change, keywords and LOD setup are reapplied to every part.
            set
            {
                if (m_MaterialQuality == value)
                {
                    return;
                }

                m_MaterialQuality = value;

                Quality_OnMaterialQualityChange();
            }
        }

        MaterialQuality Quality_GetMaterialQualityByPart(int partType)
        {
            if (partType == mountType) return mountMaterialQuality;
            return materialQuality;
        }

        /// <summary>
        /// Multiplier on the LOD thresholds; the exact value -1 disables each part's LODGroup.
        /// </summary>
        float m_LodGroupFactor = 1.0f;

        public float lodGroupFactor
        {
            get
            {
                return m_LodGroupFactor;
            }

            // On change, every part's LODGroup is rebuilt with the new factor.
            set
            {
                if (m_LodGroupFactor == value)
                {
                    return;
                }

                m_LodGroupFactor = value;

                if (avatarParts != null)
                {
                    foreach (var k in avatarParts)
                    {
                        Quality_PartLodQualityChange(k.Value, true);
                    }
                }

            }
        }

        /// <summary>
        /// For Scene avatars, puts a LODGroup on the part's root with one LOD holding each present
        /// skinned renderer among the body, hair, face, hand, leg and armor slots. The group is
        /// built when missing or when rebuild is set, and reused otherwise. For UI avatars an
        /// existing group is only disabled.
        /// </summary>
        void Quality_PartLodQualityChange(XAvatarPart part, bool rebuild = false)
        {
            if (part.transform)
            {
                var lodGroup = part.transform.gameObject.GetComponent<LODGroup>();

                if (avatarType == AvatarType.Scene)
                {
                    if (!lodGroup || rebuild)
                    {
                        lodGroup = lodGroup == null ? part.transform.gameObject.AddComponent<LODGroup>() : lodGroup;

                        var lods = new LOD[1];

                        // The threshold is a screen-relative height: 0.2 for most parts and 0.1
                        // for body, body2 and mount, then scaled by lodGroupFactor. With factor
                        // 0.5 a wing gets 0.1 and the body 0.05; because there is only one LOD,
                        // Unity culls the renderers when the part drops below that height.
                        float value = 0.2f;

                        if (part.partType == bodyType || part.partType == body2Type || part.partType == mountType)
                        {
                            value = 0.1f;
                        }

                        value *= lodGroupFactor;

                        var smrs = new List<SkinnedMeshRenderer>();

                        if (part.bodySkinnedMeshRenderer)
                        {
                            smrs.Add(part.bodySkinnedMeshRenderer);
                        }

                        if (part.hairSkinnedMeshRenderer)
                        {
                            smrs.Add(part.hairSkinnedMeshRenderer);
                        }

                        if (part.faceSkinnedMeshRenderer)
                        {
                            smrs.Add(part.faceSkinnedMeshRenderer);
                        }

                        if (part.handSkinnedMeshRenderer)
                        {
                            smrs.Add(part.handSkinnedMeshRenderer);
                        }

                        if (part.legSkinnedMeshRenderer)
                        {
                            smrs.Add(part.legSkinnedMeshRenderer);
                        }

                        if (part.armorSkinnedMeshRenderer)
                        {
                            smrs.Add(part.armorSkinnedMeshRenderer);
                        }

                        lods[0] = new LOD(value, smrs.ToArray());

                        lodGroup.SetLODs(lods);
                        lodGroup.RecalculateBounds();
                    }

                    // Exactly -1 turns the group off; every other factor enables it.
                    if (lodGroupFactor == -1.0f)
                    {
                        lodGroup.enabled = false;
                    }
                    else
                    {
                        lodGroup.enabled = true;
                    }
                }
                else
                {
                    if (lodGroup)
                    {
                        lodGroup.enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Reapplies the LOD setup, then collects the body, hand, leg, armor and face materials
        /// (not hair) into a pooled list and sets the quality keyword pair on each. Both keywords
        /// are set each time, so no material keeps the opposite keyword enabled. The list is
        /// emptied and returned to ListPool.
        /// </summary>
        void Quality_PartMaterialQualityChange(XAvatarPart part)
        {
            if (part == null)
            {
                return;
            }

            Quality_PartLodQualityChange(part);

            var materials = ListPool<Material>.Get();
            part.GetBodyMaterials(materials);
            part.GetHandMaterials(materials);
            part.GetLegMaterials(materials);
            part.GetArmorMaterials(materials);
            part.GetFaceMaterials(materials);

            var bodyMaterialQuality = Quality_GetMaterialQualityByPart(part.partType);

            for (int i = 0; i < materials.Count; ++i)
            {
                // Only materials that declare _LightCameraDir receive the flag.
                if (materials[i].HasProperty(_LightCameraDir_ID))
                {
                    materials[i].SetInt(_LightCameraDir_ID, useLightCameraDir ? 1 : 0);
                }

                if (bodyMaterialQuality == MaterialQuality.Normal)
                {
                    materials[i].EnableKeyword("_QUALITY_HIGH");
                    materials[i].DisableKeyword("_QUALITY_LOW");
                }

                else if (bodyMaterialQuality == MaterialQuality.Low)
                {
                    materials[i].EnableKeyword("_QUALITY_LOW");
                    materials[i].DisableKeyword("_QUALITY_HIGH");
                }

            }

            if (materials.Count > 0)
            {
                materials.Clear();
            }

            ListPool<Material>.Release(materials);
        }

        /// <summary>
        /// A null part means every part; when there are no parts at all, the call reaches
        /// Quality_PartMaterialQualityChange with null and returns without effect.
        /// </summary>
        void Quality_OnMaterialQualityChange(XAvatarPart part = null)
        {
            if (part == null && avatarParts != null)
            {
                foreach (var k in avatarParts)
                {
                    Quality_PartMaterialQualityChange(k.Value);
                }
            }
            else
            {
                Quality_PartMaterialQualityChange(part);
            }
        }

        #endregion

        #region FurMaterialQuality

        /// <summary>
        /// Fur level for the body and mount parts; Low is level 0 and Normal is level 1.
        /// </summary>
        private MaterialQuality m_FurMaterialQuality = MaterialQuality.Normal;

        public MaterialQuality furMaterialQuality
        {
            get
            {
                return m_FurMaterialQuality;
            }
            // Applied on every assignment, even of the same value: _UseFur is written first, then
            // the fur shaders are swapped and _UseFur is written again by Material_SetFurQuality.
            set
            {
                m_FurMaterialQuality = value;
                Quality_SetFurQuality();
                Quality_OnFurMaterialQualityChange();
            }
        }

        void Quality_OnFurMaterialQualityChange()
        {

            Material_SetFurQuality((int)m_FurMaterialQuality);
        }

        void Quality_SetFurQuality()
        {
            Material_SetUseFur((int)m_FurMaterialQuality);
        }

        #endregion

        #region HairMaterialQuality
        /// <summary>
        /// Hair shader level for the body part.
        /// </summary>
        private MaterialQuality m_HairMaterialQuality = MaterialQuality.Normal;

        public MaterialQuality hairMaterialQuality
        {
            get
            {
                return m_HairMaterialQuality;
            }
            // On change, switches the hair shaders; Low gives level 0.
            set
            {
                if (m_HairMaterialQuality == value)
                {
                    return;
                }

                m_HairMaterialQuality = value;
                Quality_OnHairMaterialQualityChange();
            }
        }

        void Quality_OnHairMaterialQualityChange()
        {
            Material_SetHairQuality((int)m_HairMaterialQuality);
        }

        #endregion

        #region EffectQuality

        /// <summary>
        /// Starts at High and is pushed to the parts' bone effect components when changed.
        /// </summary>
        private EffectQuality m_EffectQuality = EffectQuality.High;

        public EffectQuality effectQuality
        {
            get
            {
                return m_EffectQuality;
            }
            set
            {
                if (m_EffectQuality == value)
                {
                    return;
                }

                m_EffectQuality = value;
                Quality_OnEffectQualityChange();
            }
        }

        /// <summary>
        /// Only parts that currently have a bone effect component are updated.
        /// </summary>
        void Quality_OnEffectQualityChange()
        {
            if (avatarParts != null)
            {
                foreach (var k in avatarParts)
                {

                    if (k.Value.boneEffectComponent)
                    {
                        k.Value.boneEffectComponent.quality = m_EffectQuality;
                    }

                }
            }
        }


        #endregion

        #region ShadowQuality

        /// <summary>
        /// Starts at Low, which gives shadow caster priority 1.
        /// </summary>
        private ShadowQuality m_ShadowQuality = ShadowQuality.Low;

        public ShadowQuality shadowQuality
        {
            get
            {
                return m_ShadowQuality;
            }
            // On change, the casters of all parts are added or removed again with the new
            // priority.
            set
            {
                if (m_ShadowQuality == value)
                {
                    return;
                }
                m_ShadowQuality = value;

                Quality_OnShadowQualityChange();
            }
        }

        /// <summary>
        /// Maps shadowQuality to a priority (None 0, Low 1, Mid or High 2), then adds or removes
        /// the part's main, face and hair skinned renderers on the current projector under
        /// instanceId. cacheTransform goes along with each added caster. Absent renderers are
        /// skipped, and a part must be passed.
        /// </summary>
        public void Quality_OnPartShadowQuality(XAvatarPart part = null, bool isRemove = false)
        {
            int priority = 0;
            if (shadowQuality == ShadowQuality.Low)
            {
                priority = 1;
            }
            else if (shadowQuality == ShadowQuality.Mid || shadowQuality == ShadowQuality.High)
            {
                priority = 2;
            }

            var projShadow = GetProjShadow();

            if (isRemove)
            {
                if (part.skinnedMeshRenderer)
                {
                    projShadow.RemoveCast(instanceId, part.skinnedMeshRenderer);
                }

                if (part.faceSkinnedMeshRenderer)
                {
                    projShadow.RemoveCast(instanceId, part.faceSkinnedMeshRenderer);
                }

                if (part.hairSkinnedMeshRenderer)
                {
                    projShadow.RemoveCast(instanceId, part.hairSkinnedMeshRenderer);
                }
            }
            else
            {
                if (part.skinnedMeshRenderer)
                {
                    projShadow.AddCast(instanceId, part.skinnedMeshRenderer, priority, cacheTransform);
                }

                if (part.faceSkinnedMeshRenderer)
                {
                    projShadow.AddCast(instanceId, part.faceSkinnedMeshRenderer, priority, cacheTransform);
                }

                if (part.hairSkinnedMeshRenderer)
                {
                    projShadow.AddCast(instanceId, part.hairSkinnedMeshRenderer, priority, cacheTransform);
                }
            }
        }

        /// <summary>
        /// With no part, visits every part: those with isNeedShadow get the requested add or
        /// remove, and those without always have their casters removed. With a part, it acts on
        /// that part alone.
        /// </summary>
        void Quality_OnShadowQualityChange(XAvatarPart part = null, bool isRemove = false)
        {

            if (part == null)
            {
                if (avatarParts != null)
                {
                    foreach (var k in avatarParts)
                    {
                        if (k.Value.isNeedShadow)
                        {
                            Quality_OnPartShadowQuality(k.Value, isRemove);
                        }
                        else
                        {
                            Quality_OnPartShadowQuality(k.Value, true);
                        }
                    }
                }
            }
            else
            {
                Quality_OnPartShadowQuality(part, isRemove);
            }
        }

        #endregion
    }
}
