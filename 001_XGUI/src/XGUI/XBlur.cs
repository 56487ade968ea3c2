/*
 * An Image drawn with a blur material that is built once from a looked-up shader and shared by all
 * instances, with the blur radius written into that shared material.
 */
using UnityEngine;

namespace XGUI
{
    /// <summary>自定义任意形状毛玻璃模糊</summary>
    public class XBlur : UnityEngine.UI.Image
    {
        //模糊度
        float m_Radius = 3f;

        //构造材质
        private static Material s_BlurMaterial;
        /// <summary>
        /// The material is static, so a new radius changes every XBlur at once.
        /// </summary>
        public float Radius { set { m_Radius = value; if (s_BlurMaterial != null) s_BlurMaterial.SetFloat("_Radius", m_Radius); } }

        protected override void Start()
        {
            base.Start();

            if (s_BlurMaterial == null)
            {
                Shader shader = XShader.GetShader("X_Shader/G_GUI/Blur");
                if (shader != null)
                {
                    s_BlurMaterial = new Material(shader);
                    s_BlurMaterial.SetFloat("_Radius", m_Radius);
                }
                
            }

            if (s_BlurMaterial != null)
                this.material = s_BlurMaterial;
        }
    }
}
