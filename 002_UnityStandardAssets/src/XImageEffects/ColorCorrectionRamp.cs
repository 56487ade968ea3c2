/*
 * Runs each rendered frame through a material built from shader, feeding it a ramp texture and a
 * saturation value. OnRenderImage calls CheckResources first, and only then sets the material's
 * properties and blits. When replaceTextureRamp is assigned, it and replaceSaturation take
 * precedence over textureRamp and saturation. When unsupported, the frame is copied unchanged.
 */
using System;

namespace XImageEffects
{
	[UnityEngine.ExecuteInEditMode]
	public class ColorCorrectionRamp : PostEffectsBase
	{
		public UnityEngine.Texture replaceTextureRamp;
		public float replaceSaturation = 1f;

		public UnityEngine.Texture textureRamp;
		[UnityEngine.Range(0f, 1f)]
		public float saturation = 1f;

		private UnityEngine.Material material;

		public UnityEngine.Shader shader;

		public override bool CheckResources()
		{
			CheckSupport(false);

			material = CheckShaderAndCreateMaterial(shader, material);

			if (!isSupported)
				ReportAutoDisable();
			
			return isSupported;
		}

		void OnDisable()
		{
			if (material)
				UnityEngine.Object.DestroyImmediate(material);
		}

		void OnRenderImage(UnityEngine.RenderTexture source, UnityEngine.RenderTexture destination)
		{
			if (CheckResources() == false)
			{
				UnityEngine.Graphics.Blit(source, destination);
				return;
			}

			// textureRamp properties
			if (replaceTextureRamp)
			{
				material.SetTexture("_RampTex", replaceTextureRamp);
				material.SetFloat("_Saturation", replaceSaturation);
			}
			else
			{
				material.SetTexture("_RampTex", textureRamp);
				material.SetFloat("_Saturation", saturation);
			}
			
			UnityEngine.Graphics.Blit(source, destination, material);
		}
	}
}
