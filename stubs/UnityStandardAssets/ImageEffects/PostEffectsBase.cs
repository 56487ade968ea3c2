// Stand-in for Unity Standard Assets (Unity's public Standard Assets package, ImageEffects, not available here): PostEffectsBase,
// which this project keeps under its own namespace XImageEffects. Plain: the stand-in renders nothing, so every effect
// is supported; a shader gives a material, no shader disables the effect.
using UnityEngine;

namespace XImageEffects
{
    [RequireComponent(typeof(Camera))]
    public class PostEffectsBase : MonoBehaviour
    {
        protected bool isSupported = true;

        public virtual bool CheckResources()
        {
            return isSupported;
        }

        protected bool CheckSupport(bool needDepth)
        {
            isSupported = true;
            return isSupported;
        }

        // Keeps the material while it uses the shader, else makes a new one; without a shader the effect turns off.
        protected Material CheckShaderAndCreateMaterial(Shader shader, Material material)
        {
            if (shader == null)
            {
                Debug.Log("Missing shader in " + ToString());
                enabled = false;
                isSupported = false;
                return null;
            }
            if (material != null && material.shader == shader)
            {
                return material;
            }
            material = new Material(shader);
            material.hideFlags = HideFlags.DontSave;
            return material;
        }

        protected void ReportAutoDisable()
        {
            Debug.LogWarning("The image effect " + ToString() + " has been disabled as it's not supported on the current platform.");
        }
    }
}
