/*
 * Runs each rendered frame through a material built from shader, with grayScaleAmount passed as
 * _LuminosityAmount. OnRenderImage calls CheckResources first, which refreshes the material and
 * reports support. The material is destroyed on disable.
 */
using System;

namespace XImageEffects
{
	[UnityEngine.ExecuteInEditMode]
	public class CameraUnreal : PostEffectsBase
	{
		[UnityEngine.Range(0f, 1f)]
		public float grayScaleAmount;

		private UnityEngine.Material material;

		public UnityEngine.Shader shader;

		public override bool CheckResources()
		{
			CheckSupport(false);
			material = CheckShaderAndCreateMaterial(shader, material);
			if (!isSupported)	ReportAutoDisable();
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
				// When unsupported, the frame is still copied across so the destination is never
				// left empty.
				UnityEngine.Graphics.Blit(source, destination);
				return;
			}

			material.SetFloat("_LuminosityAmount", grayScaleAmount);		
			UnityEngine.Graphics.Blit(source, destination, material);
		}
	}
}
