/*
 * Keeps a set of effect objects, the direct children of this component's transform, and moves them
 * onto an avatar's bones and back again. AttachBone builds the name-to-effect map and a list of
 * quality-layered descendants on first use. It then reparents each effect to the bone with the
 * same key, or hides it when the avatar has no such bone. The quality setter and isUI decide which
 * layered descendants stay active, applied through OnQualityChange. UnAttachBone returns every
 * effect under this transform, and OnDestroy hands both containers back to their pools.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace PelviZa
{
    /// <summary>
    /// 功能：模型骨骼挂点特效
    /// </summary>
    [DisallowMultipleComponent]
    public class XAvatarBoneEffect : MonoBehaviour
    {
        /// <summary>
        /// Pairs a descendant GameObject with the layer it had when InitBones collected it;
        /// OnQualityChange reads this saved layer rather than the object's current layer.
        /// </summary>
        private class EffectInfo
        {
            public int layer;
            public GameObject go;
        }

        /// <summary>
        /// Null until the first AttachBone call, so any lookup through it has to allow for null.
        /// </summary>
        public Dictionary<string, Transform> BoneEffects { get { return m_BoneEffects; } }
        public bool isUI { get; set; }

        public XAvatar.EffectQuality quality
        {
            get { return m_Quality; }
            set
            {
                // Assigning the same value again does nothing, so activation is not reapplied;
                // before InitBones the list is null and the call changes nothing, and InitBones
                // then applies the stored quality.
                if (m_Quality == value) return;
                m_Quality = value;
                OnQualityChange();
            }
        }

        //附加表现
        private Dictionary<string, Transform> m_BoneEffects;
        //质量等级控制
        private List<EffectInfo> m_QualityCtrls;
        //原Parent
        private Transform m_CacheTransform;
        //游戏图形设置质量
        private XAvatar.EffectQuality m_Quality;

        private void InitBones()
        {
            m_BoneEffects = DictionaryPool<string, Transform>.Get();
            m_QualityCtrls = ListPool<EffectInfo>.Get();
            // Remembered as the home parent that UnAttachBone puts every effect back under.
            m_CacheTransform = transform;

            foreach (Transform ts in m_CacheTransform)
            {
                // The key is the child name without "_boneeff", so a child named "Head_boneeff"
                // maps to the bone key "Head"; when two children give the same key, the first one
                // found is kept.
                var key = ts.name.Replace("_boneeff", "");
                if (!m_BoneEffects.ContainsKey(key))
                {
                    m_BoneEffects.Add(key, ts);
                }

                //检查所有子物体是否含有质量等级层
                ts.IteratorChild(OnIterAllChild, true);
            }

            // Applies the current quality and isUI once all layered objects are known.
            OnQualityChange();
        }

        private void OnQualityChange()
        {
            // isUI is read only here, so changing isUI alone does not refresh these objects until
            // quality changes or InitBones runs.
            if (null != m_QualityCtrls)
            {
                for (int i = 0; i < m_QualityCtrls.Count; i++)
                {
                    //UI显示
                    if (m_QualityCtrls[i].layer == GMEntityDefine.ParticleSHideLayer)
                    {
                        // This layer is tested before any quality level, so its objects follow
                        // isUI at every quality, None included.
                        m_QualityCtrls[i].go.SetActive(isUI);
                        continue;
                    }

                    //Low
                    if (m_Quality == XAvatar.EffectQuality.Low)
                    {
                        // Each level keeps active the objects whose saved layer is at or above
                        // that level's layer constant; a quality that matches no branch leaves the
                        // object's active state as it was.
                        m_QualityCtrls[i].go.SetActive(m_QualityCtrls[i].layer >= GMEntityDefine.ParticleLowLayer);
                        continue;
                    }

                    //Mid
                    if (m_Quality == XAvatar.EffectQuality.Mid)
                    {
                        m_QualityCtrls[i].go.SetActive(m_QualityCtrls[i].layer >= GMEntityDefine.ParticleMidLayer);
                        continue;
                    }

                    //High
                    if (m_Quality == XAvatar.EffectQuality.High)
                    {
                        m_QualityCtrls[i].go.SetActive(m_QualityCtrls[i].layer >= GMEntityDefine.ParticleHighLayer);
                        continue;
                    }

                    //No
                    if (m_Quality == XAvatar.EffectQuality.None)
                    {
                        m_QualityCtrls[i].go.SetActive(false);
                        continue;
                    }
                }
            }
        }

        private void OnIterAllChild(Transform ts)
        {
            var layer = ts.gameObject.layer;
            // Only layers from ParticleHighLayer to ParticleSHideLayer, both ends included, are
            // tracked for quality control.
            if (layer >= GMEntityDefine.ParticleHighLayer && layer <= GMEntityDefine.ParticleSHideLayer)
            {
                m_QualityCtrls.Add(
                    new EffectInfo { go = ts.gameObject, layer = layer }
                    );
            }
        }

        public void AttachBone(Dictionary<string, Transform> bones, int layer)
        {
            // Lazy setup: the first call collects effects and quality objects from the children
            // present at that moment.
            if (null == m_BoneEffects)
            {
                InitBones();
            }

            m_CacheTransform.SetLayer(layer, true);

            foreach (var kvp in m_BoneEffects)
            {
                var key = kvp.Key;
                var value = kvp.Value;
                Transform attach;

                if (bones.TryGetValue(key, out attach))
                {
                    // An effect hidden by an earlier call whose bone set lacked its key is
                    // switched back on once its bone is present.
                    if (!value.gameObject.activeSelf)
                    {
                        value.gameObject.SetActive(true);
                    }

                    value.SetParentEx(attach);
                }
                else
                {
                    // An effect without a matching bone is hidden but keeps its current parent.
                    value.gameObject.SetActive(false);
                }
            }
        }

        public void UnAttachBone()
        {
            // isUI is cleared without calling OnQualityChange, so objects on the UI-only layer
            // keep their state until the next quality change.
            isUI = false;

            foreach (var kvp in m_BoneEffects)
            {
                kvp.Value.SetParentEx(m_CacheTransform);
            }
        }

        /// <summary>
        /// Hands the pooled containers back; nothing is released if AttachBone never ran.
        /// </summary>
        private void OnDestroy()
        {
            //释放临时列表
            if (null != m_BoneEffects)
            {
                DictionaryPool<string, Transform>.Release(m_BoneEffects);
            }

            if (null != m_QualityCtrls)
            {
                m_QualityCtrls.Clear();
                ListPool<EffectInfo>.Release(m_QualityCtrls);
            }
        }
    }
}
