/*
 * Applies and undoes material effects on an avatar part: alpha fade, dissolve, frozen, electric,
 * rim shining and invisibility on its skinned meshes, and transparency on its mesh renderers. The
 * skinned-mesh effects first call ResetMaterial, which undoes the previous effect recorded in
 * m_AnimType. They then call InitMaterialInfo, which refreshes the renderer snapshots, before the
 * new values are written. Fade, Dissolve and Invisible(true) also stop coroutines first, so a
 * pending restore cannot run over the new effect. m_MaterialInfos is built once and reused, while
 * MaterialInfoMap and OtherMaterialInfoMap hold the materials that Invisible(false) puts back.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PelviZa
{
    /// <summary>
    /// 角色部位，切换材质特效（材质渐变消失，消融，溶解消失)
    /// </summary>
    public class XAvatarPartMaterialAnimation : MonoBehaviour
    {
        /// <summary>
        /// Property IDs are looked up once and shared by every instance, so setting these
        /// properties needs no string lookup.
        /// </summary>
        private static int _SrcBlend_ID = Shader.PropertyToID("_SrcBlend");
        private static int _DstBlend_ID = Shader.PropertyToID("_DstBlend");
        private static int _MainTex_ID = Shader.PropertyToID("_MainTex");
        private static int _Color_ID = Shader.PropertyToID("_Color");
        private static int _TintColor_ID = Shader.PropertyToID("_TintColor");

        //材质信息
        public class MaterialInfo
        {
            /// <summary>
            /// One cached material of the part with the renderer it came from; queue, srcBlend,
            /// dstBlend and isAlphaTest are filled by Fade and read back by ResetMaterial.
            /// </summary>
            public Renderer renderer;
            public Material material;
            /// <summary>
            /// Counted from 1 within its material group, with null slots included in the count.
            /// </summary>
            public int matIdx;//材质对应copy材质的索引

            public int queue;
            public float srcBlend;
            public float dstBlend;
            public bool isAlphaTest;
        }

        //外部材质信息
        public class RenderInfo
        {
            /// <summary>
            /// Snapshot of one renderer's materials, property block and render queues, used to put
            /// that renderer back as it was.
            /// </summary>
            public Material[] materials;
            public MaterialPropertyBlock materialPropertyBlock;
            public int[] materialQueues;

            //缓存材质球的渲染队列
            public void CacheRenderQueue()
            {
                if (materials == null) return;
                // A fresh array sized to match materials; slots for null materials stay 0.
                materialQueues = new int[materials.Length];
                for (int i = 0; i < materials.Length; i++)
                {
                    var mat = materials[i];
                    if (mat == null) continue;
                    materialQueues[i] = mat.renderQueue;
                }
            }

            //还原材质球的渲染队列
            public void ReverseRenderQueue()
            {
                if (materials == null || materialQueues == null) return;
                // Restores only when the two arrays line up one to one; otherwise the queues are
                // left untouched.
                if (materials.Length != materialQueues.Length) return;
                for (int i = 0; i < materials.Length; i++)
                {
                    // The Unity null check skips destroyed materials.
                    if (materials[i])
                    {
                        materials[i].renderQueue = materialQueues[i];
                    }
                }
            }
        }

        //动画类型
        private enum AnimType
        {
            None,
            Fade,         //淡化
            Dissolve,     //溶解
            Frozen,       //冰冻
            Paralysis,    //电击
            Invisible,    //隐身
        }

        /// <summary>
        /// 部位
        /// </summary>
        public XAvatarPart part;
        //缓存材质信息
        private List<MaterialInfo> m_MaterialInfos = new List<MaterialInfo>();
        /// <summary>
        /// Set by the first InitMaterialInfo call, so m_MaterialInfos is built only once.
        /// </summary>
        private bool m_IsInitMaterialInfo;
        /// <summary>
        /// The last effect applied; ResetMaterial reads it to choose what to undo and has restore
        /// branches only for Fade, Dissolve and Invisible.
        /// </summary>
        private AnimType m_AnimType;

        ///<summary> 重置材质球队列 </summary>     
        public List<Material> m_ChangeMaterials = new List<Material>();
        //动画类型对应的自定义材质名字
        Dictionary<AnimType, string> matNameDic = new Dictionary<AnimType, string>();
        //渠道中缓存的rvatar的SkinnedMeshRenderer renderinfo
        private Dictionary<SkinnedMeshRenderer, RenderInfo> MaterialInfoMap = new Dictionary<SkinnedMeshRenderer, RenderInfo>();
        //渠道中缓存的除自身的rvatar的SkinnedMeshRenderer renderinfo
        private Dictionary<SkinnedMeshRenderer, RenderInfo> OtherMaterialInfoMap = new Dictionary<SkinnedMeshRenderer, RenderInfo>();
        //换装物品的mesh render缓存
        private Dictionary<MeshRenderer, RenderInfo> MeshMaterialInfoMap = new Dictionary<MeshRenderer, RenderInfo>();

        /// <summary>
        /// 渐变消失
        /// </summary>
        /// <param name="value">值(alpha:1-0)</param>
        /// <param name="time">时间</param>
        /// <param name="delay">复原延迟</param>
        /// <param name="removePart">移除部位</param>
        public void Fade(float value, float time, float delay = 0f, bool removePart = false)
        {
            // Cancels a pending restore from an earlier Fade or Dissolve, so it cannot reset the
            // materials in the middle of this fade.
            StopAllCoroutines();
            ResetMaterial();
            InitMaterialInfo();
            m_AnimType = AnimType.Fade;

            //材质基础设置
            foreach (var materialInfo in m_MaterialInfos)
            {
                // Captured before the queue is changed below, so ResetMaterial can put back the
                // original value.
                materialInfo.queue = materialInfo.material.renderQueue;
                //渲染队列
                if (materialInfo.material.HasProperty(_SrcBlend_ID))
                {
                    materialInfo.srcBlend = materialInfo.material.GetFloat(_SrcBlend_ID);
                }
                if (materialInfo.material.HasProperty(_DstBlend_ID))
                {
                    materialInfo.dstBlend = materialInfo.material.GetFloat(_DstBlend_ID);
                }
                //alpha test
                materialInfo.isAlphaTest = materialInfo.material.IsKeywordEnabled("_ALPHATEST_ON");
                // Alpha test was recorded just above before being switched off, so ResetMaterial
                // turns it back on only for materials that had it.
                materialInfo.material.EnableKeyword("_ALPHABLEND_ON");
                materialInfo.material.DisableKeyword("_ALPHATEST_ON");
                materialInfo.material.SetFloat(_SrcBlend_ID, 5);//SrcAlha
                materialInfo.material.SetFloat(_DstBlend_ID, 10);//OneMinus SrcAlha
                materialInfo.material.renderQueue = 3000;//透明队列渲染要求
            }
            // Both branches match, except that with no cached materials the coroutine skips
            // ResetMaterial, since nothing was changed.
            if (m_MaterialInfos.Count > 0)
            {
                if (value > 0)
                {
                    // A positive target shows the part and its bone effects at once; hiding for
                    // zero or below waits for the coroutine.
                    part.SetVisible(true);
                    part.boneEffectActive = true;
                }
                else
                {
                    // Coroutines cannot start on an inactive object, so a fade-out stops here,
                    // leaving the blend settings and m_AnimType in place for the next
                    // ResetMaterial.
                    if (!isActiveAndEnabled) return;
                }
                StartCoroutine(FadeCoroutine(value, time, delay, removePart));
            }
            else
            {
                if (value > 0)
                {
                    part.SetVisible(true);
                    part.boneEffectActive = true;
                }
                else
                {
                    if (!isActiveAndEnabled) return;
                }
                StartCoroutine(FadeCoroutine(value, time, delay, removePart, false));
            }
        }

        IEnumerator FadeCoroutine(float value, float time, float delay = 0f, bool removePart = false, bool resetMaterial = true)
        {
            // Waits the whole fade time plus the delay before undoing; with time 0.5 and delay 1
            // the materials come back after 1.5 seconds.
            yield return new WaitForSeconds(time + delay);
            if (resetMaterial)
            {
                ResetMaterial();
            }
            // Only a target of zero or below hides the part; removePart clears assetName instead
            // of just hiding it.
            if (value <= 0)
            {
                if (removePart)
                {
                    part.assetName = string.Empty;
                }
                else
                {
                    part.SetVisible(false);
                }
            }
        }

        /// <summary>
        /// 溶解消失
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="time">时间</param>
        /// <param name="delay">复原延迟</param>
        public void Dissolve(float value, float time, float delay = 0f)
        {
            // Needs the shared dissolve material; when none is found, the method returns before
            // anything is stopped or reset.
            Material dissolveMat = XShader.GetMaterial("DissolveEffect");
            if (!dissolveMat) return;

            StopAllCoroutines();
            ResetMaterial();
            InitMaterialInfo();
            m_AnimType = AnimType.Dissolve;

            if (part.skinnedMeshRenderer)
            {
                var block = part.bodyMaterialPropertyBlock;
                // The original main texture is read before the material swap below and stored in
                // the part's property block, so the dissolve shader draws with the part's own
                // texture.
                block.SetTexture(_MainTex_ID, part.skinnedMeshRenderer.material.GetTexture(_MainTex_ID));
                part.skinnedMeshRenderer.material = dissolveMat;
                part.skinnedMeshRenderer.SetPropertyBlock(block);
            }

            // Without cached materials, or with the object inactive, no restore is scheduled and
            // the dissolve material stays on the renderer.
            if (m_MaterialInfos.Count > 0 && isActiveAndEnabled)
            {
                StartCoroutine(DissolveCoroutine(value, time, delay));
            }
        }

        /// <summary>
        /// 冰冻效果, true 冰冻， false不冰冻 
        /// </summary>
        public void Frozen(bool sign)
        {
            ResetMaterial();
            InitMaterialInfo();
            // Switches the character effect keyword on and writes _Frozen to every cached
            // material; turning it off only sets _Frozen to 0 and leaves the keyword on.
            foreach (var materialInfo in m_MaterialInfos)
            {
                if (sign)
                {
                    if (!materialInfo.material.IsKeywordEnabled("_USE_CHARACTER_EFFECT"))
                    {
                        materialInfo.material.EnableKeyword("_USE_CHARACTER_EFFECT");
                    }
                    materialInfo.material.SetFloat("_Frozen", 1);
                }
                else
                {
                    materialInfo.material.SetFloat("_Frozen", 0);
                }
            }
        }

        /// <summary>
        /// 电击效果 true 电击，false 电击回收
        /// </summary>
        public void Paralysis(bool sign)
        {
            ResetMaterial();
            InitMaterialInfo();
            // ResetMaterial has no branch for Paralysis, so _ElectricFlow returns to 0 only
            // through Paralysis(false); a later reset only clears m_AnimType.
            m_AnimType = AnimType.Paralysis;
            foreach (var materialInfo in m_MaterialInfos)
            {
                if (sign)
                {
                    if (!materialInfo.material.IsKeywordEnabled("_USE_CHARACTER_EFFECT"))
                    {
                        materialInfo.material.EnableKeyword("_USE_CHARACTER_EFFECT");
                    }
                    materialInfo.material.SetFloat("_ElectricFlow", 1);
                }
                else
                {
                    materialInfo.material.SetFloat("_ElectricFlow", 0);
                }
            }
        }

        /// <summary>
        /// 外发光
        /// </summary>  
        public void Shining(bool sign, Color ShiningColor, float ShiningStrength, Color UpShiningColor, float ShiningUpIntensity)
        {
            ResetMaterial();
            InitMaterialInfo();

            foreach (var materialInfo in m_MaterialInfos)
            {
                if (sign)
                {
                    if (!materialInfo.material.IsKeywordEnabled("_USE_CHARACTER_EFFECT"))
                    {
                        materialInfo.material.EnableKeyword("_USE_CHARACTER_EFFECT");
                    }

                    // Turning shining off only sets _Shining to 0; the colours and strengths
                    // written here stay on the materials.
                    materialInfo.material.SetFloat("_Shining", 1);
                    materialInfo.material.SetColor("_ShiningRimColor", ShiningColor);

                    materialInfo.material.SetColor("_ShiningUpColor", UpShiningColor);
                    materialInfo.material.SetFloat("_ShiningStrength", ShiningStrength);
                    materialInfo.material.SetFloat("_ShiningUpIntensity", ShiningUpIntensity);
                }
                else
                {
                    materialInfo.material.SetFloat("_Shining", 0);
                }
            }
        }

        /// <summary>
        /// avatar透明（如主角在透视的情况下切换隐身/显示的效果）          
        /// 替换材质
        /// </summary> 
        public void Invisible(bool sign)
        {
            if (sign)
            {
                // Needs the shared invisible material; without it, nothing changes.
                Material invisibleMat = XShader.GetMaterial("InvisibleEffect");
                if (!invisibleMat) return;

                StopAllCoroutines();
                // The previous effect is undone before InitMaterialInfo, so the snapshot records
                // the part's normal materials, which Invisible(false) later puts back.
                ResetMaterial();
                InitMaterialInfo();
                m_AnimType = AnimType.Invisible;

                List<Material> invisibleMats = ListPool<Material>.Get();
                invisibleMats.Add(invisibleMat);
                // A one-element array, so each renderer below is left with the single invisible
                // material, however many slots it had before.
                var materials = invisibleMats.ToArray();

                // Walks BodyPartSkinType values 0 to 5, skipping types that have no renderer on
                // this part.
                for (int i = 0; i < 6; i++)
                {
                    var renderer = part.partTypeToSkinnedMeshRenderer((XAvatarPart.BodyPartSkinType)i);
                    if (renderer == null)
                    {
                        continue;
                    }

                    renderer.materials = materials;
                }

                // Also covers the extra skinned renderers collected by InitOtherMaterialInfo.
                foreach (var kv in OtherMaterialInfoMap)
                {
                    var skmr = kv.Key;
                    skmr.materials = materials;
                }
            }
            else
            {
                if (MaterialInfoMap != null)
                {
                    for (int i = 0; i < 6; i++)
                    {
                        var renderer = part.partTypeToSkinnedMeshRenderer((XAvatarPart.BodyPartSkinType)i);
                        if (renderer == null)
                        {
                            continue;
                        }

                        RenderInfo info = null;
                        // Restores materials, property block and render queues from the snapshot;
                        // a renderer missing from the map is left as it is.
                        if (MaterialInfoMap.TryGetValue(renderer, out info) && info != null)
                        {
                            renderer.materials = info.materials;
                            renderer.SetPropertyBlock(info.materialPropertyBlock);
                            info.ReverseRenderQueue();
                        }
                    }

                    // Once the maps are cleared, a second Invisible(false) finds nothing to
                    // restore until InitMaterialInfo fills them again.
                    MaterialInfoMap.Clear();
                }

                if (OtherMaterialInfoMap != null)
                {
                    foreach (var kv in OtherMaterialInfoMap)
                    {
                        var skmr = kv.Key;
                        var info = kv.Value;
                        skmr.materials = info.materials;
                        skmr.SetPropertyBlock(info.materialPropertyBlock);
                        info.ReverseRenderQueue();
                    }

                    OtherMaterialInfoMap.Clear();
                }

                // Set here as well, so a later ResetMaterial does not run this restore a second
                // time after a direct Invisible(false) call.
                m_AnimType = AnimType.None;
            }
        }

        private void InitMeshMaterialInfo()
        {
            // Rebuilt on every call so it lists the MeshRenderers under the part at this moment;
            // MeshInvisible and Perspective_InvisibleAnimation use only its keys.
            MeshMaterialInfoMap.Clear();
            foreach (var render in part.transform.gameObject.GetComponentsInChildren<MeshRenderer>())
            {
                var block = new MaterialPropertyBlock();
                render.GetPropertyBlock(block);

                RenderInfo oldInfo = new RenderInfo();
                oldInfo.materialPropertyBlock = block;
                oldInfo.materials = render.materials;

                oldInfo.CacheRenderQueue();

                MeshMaterialInfoMap[render] = oldInfo;
            }
        }

        public void MeshInvisible(bool sign)
        {
            InitMeshMaterialInfo();
            foreach (var kv in MeshMaterialInfoMap)
            {
                var renderer = kv.Key;
                if (renderer.material.HasProperty(_TintColor_ID))
                { continue; }

                // Materials that have _TintColor were skipped above; the rest switch to alpha
                // blending on the transparent queue 3000, and switch back to One/Zero blending
                // when sign is false.
                if (sign)
                {
                    renderer.material.SetColor(_Color_ID, new Color(1f, 1f, 1f, 1f));
                    renderer.material.SetOverrideTag("RenderType", "Transparent");
                    renderer.material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
                    renderer.material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                    renderer.material.SetInt("_ZWrite", 1);
                    renderer.material.DisableKeyword("_ALPHATEST_ON");
                    if (renderer.material.HasProperty("_AlphaTexOn"))
                    { renderer.material.SetFloat("_AlphaTexOn", 1); }

                    renderer.material.renderQueue = 3000;
                }
                else
                {
                    // Switching off writes a fixed mid-grey colour, not the colour the material
                    // had before.
                    renderer.material.SetColor(_Color_ID, new Color(0.5f, 0.5f, 0.5f, 1f));
                    renderer.material.SetOverrideTag("RenderType", "");
                    renderer.material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                    renderer.material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                    renderer.material.SetInt("_ZWrite", 1);
                    renderer.material.DisableKeyword("_ALPHATEST_ON");
                    if (renderer.material.HasProperty("_AlphaTexOn"))
                    { renderer.material.SetFloat("_AlphaTexOn", 0); }
                    // A queue of -1 makes the material use the render queue set by its shader.
                    renderer.material.renderQueue = -1;
                }
            }
        }

        public void Perspective_InvisibleAnimation(bool sign)
        {
            InitMeshMaterialInfo();
            foreach (var kv in MeshMaterialInfoMap)
            {
                var renderer = kv.Key;
                if (renderer.material.HasProperty(_TintColor_ID))
                { continue; }

                // Unlike MeshInvisible, each property is written only when the shader has it, and
                // the colour is not touched.
                if (sign)
                {
                    renderer.material.SetOverrideTag("RenderType", "Transparent");
                    if (renderer.material.HasProperty("_SrcBlend")) { renderer.material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha); }
                    if (renderer.material.HasProperty("_DstBlend")) { renderer.material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha); }
                    if (renderer.material.HasProperty("_ZWrite")) { renderer.material.SetInt("_ZWrite", 1); }
                    // ZTest Always draws the mesh even where other geometry is in front of it;
                    // switching off goes back to LessEqual, the usual depth test.
                    if (renderer.material.HasProperty("_ZTest")) { renderer.material.SetInt("_ZTest", (int)UnityEngine.Rendering.CompareFunction.Always); }
                    if (renderer.material.HasProperty("_ALPHATEST_ON")) { renderer.material.DisableKeyword("_ALPHATEST_ON"); }
                    if (renderer.material.HasProperty("_AlphaTexOn"))
                    { renderer.material.SetFloat("_AlphaTexOn", 1); }
                    renderer.material.renderQueue = 3000;
                }
                else
                {
                    renderer.material.SetOverrideTag("RenderType", "");
                    if (renderer.material.HasProperty("_SrcBlend")) { renderer.material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One); }
                    if (renderer.material.HasProperty("_DstBlend")) { renderer.material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero); }
                    if (renderer.material.HasProperty("_ZWrite")) { renderer.material.SetInt("_ZWrite", 1); }
                    if (renderer.material.HasProperty("_ZTest")) { renderer.material.SetInt("_ZTest", (int)UnityEngine.Rendering.CompareFunction.LessEqual); }
                    if (renderer.material.HasProperty("_ALPHATEST_ON")) { renderer.material.DisableKeyword("_ALPHATEST_ON"); }
                    if (renderer.material.HasProperty("_AlphaTexOn"))
                    { renderer.material.SetFloat("_AlphaTexOn", 0); }
                    renderer.material.renderQueue = -1;
                }
            }
        }

        private void InitOtherMaterialInfo(XAvatarPart part)
        {
            // The BODY part gets no extra renderers collected.
            if (part.partType == XAvatarDefine.BodyPartType.BODY)
            {
                return;
            }

            var skinnedMeshRenderers = part.transform.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
            if (skinnedMeshRenderers.Length > 1)
            {
                // Starts at index 1, so the first SkinnedMeshRenderer found in the hierarchy is
                // left out; with one renderer or none, nothing is added.
                for (int i = 1; i < skinnedMeshRenderers.Length; i++)
                {
                    var skinnedMeshRenderer = skinnedMeshRenderers[i];

                    var block = new MaterialPropertyBlock();
                    skinnedMeshRenderer.GetPropertyBlock(block);

                    RenderInfo oldInfo = new RenderInfo();
                    oldInfo.materialPropertyBlock = block;
                    oldInfo.materials = skinnedMeshRenderer.materials;

                    oldInfo.CacheRenderQueue();

                    // The indexer replaces an older snapshot of the same renderer instead of
                    // throwing on a duplicate key.
                    OtherMaterialInfoMap[skinnedMeshRenderer] = oldInfo;
                }
            }
        }

        /// <summary>
        /// 溶解协程
        /// </summary>
        IEnumerator DissolveCoroutine(float value, float time, float delay = 0f)
        {
            //等待动画播放结束，复原材质
            yield return new WaitForSeconds(time + delay);
            ResetMaterial();
            // Hides the part for any value of 0 or more, so only a negative value leaves it
            // visible after the restore.
            if (value >= 0)
            {
                part.SetVisible(false);
            }
        }

        /// <summary>
        /// 初始化材质信息
        /// </summary>
        private void InitMaterialInfo(bool isHair = true, bool isFace = true)
        {
            // The material list is built only on the first call, and later calls reuse it even if
            // the part's materials have changed; the renderer snapshots below are refreshed on
            // every call.
            if (!m_IsInitMaterialInfo)
            {
                m_IsInitMaterialInfo = true;

                List<Material> materials = ListPool<Material>.Get();

                // Body, hand, leg and armor materials are all tied to the main skinned renderer.
                part.GetBodyMaterials(materials);
                part.GetHandMaterials(materials);
                part.GetLegMaterials(materials);
                part.GetArmorMaterials(materials);

                var matCount = 0;

                foreach (var mat in materials)
                {
                    // The counter moves before the null check, so indices count from 1 and include
                    // empty slots: [A, null, B] gives A 1 and B 3.
                    matCount++;
                    if (mat)
                    {
                        var materialInfo = new MaterialInfo();
                        materialInfo.material = mat;
                        materialInfo.renderer = part.skinnedMeshRenderer;
                        materialInfo.matIdx = matCount;
                        m_MaterialInfos.Add(materialInfo);
                    }
                }
                matCount = 0;
                if (isHair)
                {
                    materials.Clear();
                    part.GetHairMaterials(materials);
                    foreach (var mat in materials)
                    {
                        matCount++;
                        if (mat)
                        {
                            var materialInfo = new MaterialInfo();
                            materialInfo.material = mat;
                            materialInfo.renderer = part.hairSkinnedMeshRenderer;
                            materialInfo.matIdx = matCount;
                            m_MaterialInfos.Add(materialInfo);
                        }
                    }
                }
                matCount = 0;
                if (isFace)
                {
                    materials.Clear();
                    part.GetFaceMaterials(materials);
                    foreach (var mat in materials)
                    {
                        matCount++;
                        if (mat)
                        {
                            var materialInfo = new MaterialInfo();
                            materialInfo.material = mat;
                            materialInfo.renderer = part.faceSkinnedMeshRenderer;
                            materialInfo.matIdx = matCount;
                            m_MaterialInfos.Add(materialInfo);
                        }
                    }
                }

                ListPool<Material>.Release(materials);
            }

            // Snapshot of every part renderer's current materials, property block and queues,
            // replacing any older entry; Invisible(false) restores from it.
            for (int i = 0; i < 6; i++)
            {
                var renderer = part.partTypeToSkinnedMeshRenderer((XAvatarPart.BodyPartSkinType)i);
                if (renderer == null)
                {
                    continue;
                }

                var block = new MaterialPropertyBlock();
                renderer.GetPropertyBlock(block);

                RenderInfo oldInfo = new RenderInfo();
                oldInfo.materialPropertyBlock = block;
                oldInfo.materials = renderer.materials;

                oldInfo.CacheRenderQueue();

                MaterialInfoMap[renderer] = oldInfo;
            }

            InitOtherMaterialInfo(part);
        }

        /// <summary>
        /// 还原材质
        /// </summary>
        private void ResetMaterial()
        {
            if (m_AnimType == AnimType.Fade)
            {
                // Fade restore: alpha test comes back only where it was on, blend factors only
                // where the shader has them, and each queue returns to the value Fade saved.
                foreach (var materialInfo in m_MaterialInfos)
                {
                    if (materialInfo.isAlphaTest)
                    {
                        materialInfo.material.EnableKeyword("_ALPHATEST_ON");
                    }

                    if (materialInfo.material.HasProperty(_SrcBlend_ID))
                    {
                        materialInfo.material.SetFloat(_SrcBlend_ID, materialInfo.srcBlend);
                    }
                    if (materialInfo.material.HasProperty(_DstBlend_ID))
                    {
                        materialInfo.material.SetFloat(_DstBlend_ID, materialInfo.dstBlend);
                    }

                    materialInfo.material.renderQueue = materialInfo.queue;
                }
            }
            else if (m_AnimType == AnimType.Dissolve)
            {
                // Puts back the first cached material, which is only correct while that entry
                // belongs to the main renderer; with an empty list or no main renderer nothing is put back.
                if (part.skinnedMeshRenderer && m_MaterialInfos.Count > 0)
                {
                    part.skinnedMeshRenderer.material = m_MaterialInfos[0].material;
                }
            }
            else if (m_AnimType == AnimType.Invisible)
            {
                // Invisible(false) restores the snapshot and sets m_AnimType to None itself,
                // without calling back into ResetMaterial.
                Invisible(false);
            }
            // Every path ends at None, so a second ResetMaterial in a row changes nothing.
            m_AnimType = AnimType.None;
        }

        //释放材质及协程
        public void Clear()
        {
            // Coroutines are stopped first, so a pending Fade or Dissolve restore cannot run after
            // part is cleared below.
            StopAllCoroutines();
            ResetMaterial();
            part = null;
        }
    }
}
