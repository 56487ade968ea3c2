/*
 * An XImage that, in play mode, swaps in an effect material chosen by a serialized type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace XGUI
{
    public class XImageEffect : XImage
    {
        [SerializeField] private ImageEffectType m_effectType;
        private Material m_EffectMaterial;

        /// <summary>
        /// Only LiuGuang maps to a material, "GUIDistort" from XShader; any other value leaves the
        /// current material untouched.
        /// </summary>
        private void CheckMaterial()
        {
            var curType = m_effectType;
            if (curType == ImageEffectType.LiuGuang)
            {
                m_EffectMaterial = XShader.GetMaterial("GUIDistort");
                material = m_EffectMaterial;
            }
        }

        protected override void Start()
        {
            base.Start();

            if (Application.isPlaying)
            {
                InitMaterial();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        private void InitMaterial()
        {
            CheckMaterial();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Values start at 1, so a field left at 0 matches no member and gets no effect material.
        /// </summary>
        private enum ImageEffectType
        {
            LiuGuang = 1,
        }
    }
}
