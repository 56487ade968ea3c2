/*
 * Holds the avatar parts of one story character as plain objects keyed by integer type. Type 0 is
 * built as an XStoryAvatarBodyPart and other types as XStoryAvatarPartNew. AddPart creates a part
 * on first request, SetPartDirty makes an existing part load its assets again, and Clear clears
 * each part. The Material_ methods write shader values into the MaterialPropertyBlocks each part
 * exposes, then call Material_RefreshMaterialPropertyBlock so the part applies them. Colour swaps
 * touch only part 0, while light and fresnel settings reach every part, with part 0 also getting
 * its face and hair blocks.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.Profiling;
using UnityEngine.Playables;

public class XStoryAvatarNew
{
	public UnityAction<XStoryAvatarPartNew> onPartComplete;
	public Transform mTransform;
	public PlayableDirector director;
	#region MaterialPropertyBlock
	int _Color_ID = Shader.PropertyToID("_Color");
	static int _RepColor_ID = Shader.PropertyToID("_RepColor");
	static int _LightDir_ID = Shader.PropertyToID("_LightDir");
	static int _EnabledCustomLight_ID = Shader.PropertyToID("_EnabledCustomLight");
	static int _LightColor_ID = Shader.PropertyToID("_LightColor");
	static int _LightPower_ID = Shader.PropertyToID("_LightPower");
	static int _LightCameraDir_ID = Shader.PropertyToID("_LightCameraDir");

	static int _FresnelOn_ID = Shader.PropertyToID("_FresnelOn");
	static int _FresnelColor_ID = Shader.PropertyToID("_FresnelColor");
	static int _FresnelPower_ID = Shader.PropertyToID("_FresnelPower");
	static int _FresnelWidth_ID = Shader.PropertyToID("_FresnelWidth");

	int _MultiColorR_ID = Shader.PropertyToID("_MultiColorR");
	int _MultiColorG_ID = Shader.PropertyToID("_MultiColorG");
	int _MultiColorB_ID = Shader.PropertyToID("_MultiColorB");
	int _MultiColorEnabled_ID = Shader.PropertyToID("_MultiColorEnabled");

	/// <summary>
	/// 多值替换颜色
	/// </summary>
	/// <param name="color1">body</param>
	/// <param name="color2">head</param>
	/// <param name="color3">hair</param>
	public void Material_SetMulityColors(Color color1, Color color2, Color color3) {
		// Only part 0 carries the multi-colour data, and if it has not been added the call does
		// nothing. The colours stay on the block; Material_DisableMulityColors only switches the
		// enabled flag off.
		var part = GetPart(0);
		if (part != null) {
			var materialProperty = part.bodyMaterialPropertyBlock;
			materialProperty.SetFloat(_MultiColorEnabled_ID, 1);
			materialProperty.SetColor(_MultiColorR_ID, color1);
			materialProperty.SetColor(_MultiColorG_ID, color2);
			materialProperty.SetColor(_MultiColorB_ID, color3);
			part.Material_RefreshMaterialPropertyBlock();
		}
	}

	public void Material_DisableMulityColors() {
		var part = GetPart(0);
		if (part != null) {
			var materialProperty = part.bodyMaterialPropertyBlock;
			materialProperty.SetFloat(_MultiColorEnabled_ID, 0);
			part.Material_RefreshMaterialPropertyBlock();
		}
	}

	/// <summary>
	/// The replacement colour goes to the hair block of part 0 only.
	/// </summary>
	public void Material_SetHairColor(Color color) {
		var part = GetPart(0);
		if (part != null) {
			var materialProperty = part.hairMaterialPropertyBlock;
			materialProperty.SetColor(_RepColor_ID, color);
			part.Material_RefreshMaterialPropertyBlock();
		}
	}

	/// <summary>
	/// Scratch vector reused by Material_SetLightData for each part.
	/// </summary>
	Vector4 s_temp_v4 = Vector4.zero;
	public void Material_SetLightData(Vector3 lightDir, float lightPower, Color lightColor) {
		if (avatarParts != null) {
			foreach (var part in avatarParts) {
				var materialProperty = part.Value.bodyMaterialPropertyBlock;
				materialProperty.SetInt(_EnabledCustomLight_ID, 1);
				// The Euler angles rotate the backward axis into the light direction: (0, 0, 0)
				// gives (0, 0, -1) and (0, 90, 0) gives (-1, 0, 0). The Vector3 converts with w 0,
				// so w is set to 1 afterwards.
				s_temp_v4 = Quaternion.Euler(lightDir) * -Vector3.forward;
				s_temp_v4.w = 1;
				materialProperty.SetVector(_LightDir_ID, s_temp_v4);
				// Power is folded into the colour, alpha included, so colour (1, 0.5, 0, 1) at
				// power 2 is sent as (2, 1, 0, 2).
				materialProperty.SetColor(_LightColor_ID, lightColor * lightPower);
				materialProperty.SetFloat(_LightCameraDir_ID, 0);
				// Only part 0 has separate face and hair blocks, so they receive the same values
				// as its body block.
				if (part.Value.partType == 0) {
					var facePB = part.Value.faceMaterialPropertyBlock;
					facePB.SetInt(_EnabledCustomLight_ID, 1);
					facePB.SetVector(_LightDir_ID, s_temp_v4);
					facePB.SetColor(_LightColor_ID, lightColor * lightPower);
					facePB.SetFloat(_LightCameraDir_ID, 0);
					var hairPB = part.Value.hairMaterialPropertyBlock;
					hairPB.SetInt(_EnabledCustomLight_ID, 1);
					hairPB.SetVector(_LightDir_ID, s_temp_v4);
					hairPB.SetColor(_LightColor_ID, lightColor * lightPower);
					hairPB.SetFloat(_LightCameraDir_ID, 0);
				}
				part.Value.Material_RefreshMaterialPropertyBlock();
			}
		}
	}

	public void Material_SetFresnel(Color fresnelColor, float fresnelPower, float fresnelWidth) {
		if (avatarParts != null) {
			foreach (var part in avatarParts) {
				var materialProperty = part.Value.bodyMaterialPropertyBlock;
				// Fresnel is switched on in every touched block, and no method here switches it
				// back off.
				materialProperty.SetFloat(_FresnelOn_ID, 1);
				materialProperty.SetColor(_FresnelColor_ID, fresnelColor);
				materialProperty.SetFloat(_FresnelPower_ID, fresnelPower);
				materialProperty.SetFloat(_FresnelWidth_ID, fresnelWidth);
				if (part.Value.partType == 0) {
					var facePB = part.Value.faceMaterialPropertyBlock;
					facePB.SetFloat(_FresnelOn_ID, 1);
					facePB.SetColor(_FresnelColor_ID, fresnelColor);
					facePB.SetFloat(_FresnelPower_ID, fresnelPower);
					facePB.SetFloat(_FresnelWidth_ID, fresnelWidth);
					var hairPB = part.Value.hairMaterialPropertyBlock;
					hairPB.SetFloat(_FresnelOn_ID, 1);
					hairPB.SetColor(_FresnelColor_ID, fresnelColor);
					hairPB.SetFloat(_FresnelPower_ID, fresnelPower);
					hairPB.SetFloat(_FresnelWidth_ID, fresnelWidth);
				}
				part.Value.Material_RefreshMaterialPropertyBlock();
			}
		}
	}
	#endregion

	/// <summary>
	/// 剧情2.0 同层渲染 额外添加一层渲染 
	/// </summary>
	public int layer = -1;


	public Dictionary<int, XStoryAvatarPartNew> avatarParts { get; private set; }

	public XStoryAvatarPartNew AddPart(int type)
	{
		if(avatarParts == null)
		{
			avatarParts = new Dictionary<int, XStoryAvatarPartNew>();
		}
		XStoryAvatarPartNew part;
		if(!avatarParts.TryGetValue(type, out part))
		{
			// Body data lives only in type 0, which the Material_ methods rely on when they call
			// GetPart(0).
			part = type == 0 ? new XStoryAvatarBodyPart(this, type) : new XStoryAvatarPartNew(this, type);
			avatarParts.Add(type, part);
		}
		return part;
	}

	public XStoryAvatarPartNew GetPart(int type)
	{
		if (avatarParts == null || !avatarParts.ContainsKey(type)) {
			return null;
		}
		return avatarParts[type];
	}

	/// <summary>
	/// Reloads an existing part, so the type must already have been added with AddPart.
	/// </summary>
	public void SetPartDirty(int type)
	{
		var part = GetPart(type);
		part.LoadAsset();
	}

	public void Clear()
	{
		// Parts stay in avatarParts after this, so a later AddPart of the same type returns the
		// cleared part.
		if(avatarParts != null)
		{
			foreach(var item in avatarParts)
			{
				item.Value.Clear();
			}
		}
	}

	public void OnPartComplete(XStoryAvatarPartNew part)
	{
	}

	void OnDestroy()
	{
		Clear();
		onPartComplete = null;
	}
}
