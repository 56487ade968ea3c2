/*
 * Tints an entity's skinned mesh by writing shader properties on its shared material, and later
 * undoes the tint. OnReflective maps a type code to a colour and holds that tint until
 * CanelReflective is called. PlayHitWither applies a white flash and sets a deadline that Update
 * compares with the time passed to it, clearing the flash once the deadline is past. DoReflective
 * picks one of two material layouts by which properties are present and saves what it overwrites.
 * CanelReflective uses that saved state to switch the effect off or write the values back. Reset
 * and Clean both cancel the effect, and Clean also drops the renderer.
 */
using UnityEngine;

namespace SelneRo.Scene
{
    /// <summary>
    /// 场景内的实体的逆反处理
    /// </summary>
    public class EtReflectiveAgent
    {
        public SkinnedMeshRenderer renderer {
            get {
                return m_renderer;
            }
            set {
                if (m_renderer == value) {
                    return;
                }
                m_renderer = value;
            }
        }
        private SkinnedMeshRenderer m_renderer= null;
        //标记
        Color oColor = Color.black;
        bool bColorCaptured = false;
        /// <summary>
        /// Captured shader values are kept so the tint can be restored. bColorCaptured tells
        /// whether oColor holds a captured value.
        /// </summary>
        Albedo oAlbedo = null;
        public class Albedo {
            public Color color;
            public float exponent;
            public float offset;
            public Vector4 dirction;
        }
        bool breflective = false;
        float autoClearTime = 0;

        public void Update(float deltaTime, float time)
        {
            if (m_renderer == null)
            {
                return;
            }

            // A deadline of 0 means no auto-clear is pending. PlayHitWither sets the deadline from
            // Time.time, so the time passed in must be on the same clock. For example, a hit at 10
            // with the default 0.3 gives a deadline of 10.3, and the first Update with time above
            // 10.3 cancels the tint.
            if (this.autoClearTime > 0 && time > this.autoClearTime)
            {
                this.CanelReflective();
                this.autoClearTime = 0;
            }
        }

        //受击反光
        public void PlayHitWither(float power = 0.5f,float time = 0.3f) {
            // While a tint from OnReflective is held, hit flashes are ignored, so their auto-clear
            // cannot cancel that tint. Note that power is passed on as the range value.
            if (breflective) {
                return;
            }
            this.DoReflective(Color.white, power);
            this.autoClearTime = Time.time + time;
        }
        /// <summary>
        /// 启动逆反效果
        /// colorT 逆反颜色类型
        /// range 范围
        /// </summary>
        public void OnReflective(int colorT,float range = 2)
        {
            this.breflective = true;
            // Zeroing the deadline stops a pending hit flash from cancelling this held tint in
            // Update.
            this.autoClearTime = 0;
            Color colora = Color.white;
            // Codes 1, 2 and 3 choose red, green and yellow; any other code keeps white.
            if (colorT == 1) {
                colora = Color.red;
            }
            else if (colorT == 2) {
                colora = Color.green;
            }
            else if (colorT == 3) {
                colora = Color.yellow;
            }
            this.DoReflective(colora, range);
        }

        private void DoReflective(Color colora, float range) {
            if (m_renderer == null)
            {
                return;
            }

            // Writing to sharedMaterial changes the material asset itself, so every renderer using
            // that material shows the tint.
            var material = m_renderer.sharedMaterial;
            if (material == null)
            {
                return;
            }

            // Materials with _ColorRange take the flash-colour path, other materials with
            // _DiffuseScatteringColor take the scattering path, and any other material is left
            // untouched.
            if (material.HasProperty("_ColorRange"))
            {
                oAlbedo = null;
                // The original _FlashColor is captured only once, so a repeated tint cannot
                // overwrite it with a tint colour. The flag also tells CanelReflective which path
                // was used.
                if (!bColorCaptured) {
                    oColor = material.GetColor("_FlashColor");
                    bColorCaptured = true;
                }
                material.SetColor("_FlashColor", colora);
                material.SetFloat("_ColorRange", range);

                if (material.HasProperty("_MatCapPower"))
                {
                    material.SetFloat("_MatCapPower", 3);
                }
            }
            else if (material.HasProperty("_DiffuseScatteringColor")) {
                // Clearing the flash flag makes CanelReflective write back the scattering values
                // instead of zeroing _ColorRange.
                oColor = Color.black;
                bColorCaptured = false;
                // Values are saved only when nothing is saved yet, so a second tint keeps the
                // original values rather than the first tint's. The direction is saved even though
                // the tint does not change it.
                if (oAlbedo == null) { 
                    oAlbedo = new Albedo();
                    oAlbedo.color = material.GetColor("_DiffuseScatteringColor");
                    oAlbedo.offset = material.GetFloat("_DiffuseScatteringOffset");
                    oAlbedo.exponent = material.GetFloat("_DiffuseScatteringExponent");
                    oAlbedo.dirction = material.GetVector("_DiffuseScatteringDir");
                }
                material.SetColor("_DiffuseScatteringColor", colora);
                material.SetFloat("_DiffuseScatteringOffset", .1f);
                material.SetFloat("_DiffuseScatteringExponent", 9f);
            }
        }

        /// <summary>
        /// 关闭逆反效果
        /// </summary>
        public void CanelReflective()
        {

            if (m_renderer == null)
            {
                return;
            }
            this.breflective = false;
            var material = m_renderer.sharedMaterial;
            // The flash path is undone by setting _ColorRange to 0, and the scattering path by
            // writing back the four saved values. If neither path ran, nothing is written.
            if(bColorCaptured)
            {
                material.SetFloat("_ColorRange", 0);              
            }
            else if(oAlbedo!= null)
            {
                material.SetColor("_DiffuseScatteringColor", oAlbedo.color);
                material.SetFloat("_DiffuseScatteringOffset", oAlbedo.offset);
                material.SetFloat("_DiffuseScatteringExponent", oAlbedo.exponent);
                material.SetVector("_DiffuseScatteringDir", oAlbedo.dirction);
            }
            // Dropping the saved state lets the next tint capture fresh values.
            oColor = Color.black;
            bColorCaptured = false;
            oAlbedo = null;
        }


        public void Reset()
        {
            CanelReflective();
            autoClearTime = 0;
        }

        public void Clean()
        {
            // Reset runs while the renderer is still set, so the material is restored before the
            // reference is dropped.
            Reset(); 
            m_renderer = null;
        }
    }
}
