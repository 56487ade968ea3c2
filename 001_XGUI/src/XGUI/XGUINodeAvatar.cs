/*
 * Shows a layered 3D avatar inside a UI canvas. On first access through Get it builds a child
 * "XAvatar" transform with a "Pivot" child that carries the XAvatar component, and it listens for
 * that component's part callbacks. Each loaded part is moved onto the UIModel layer and given a
 * render queue and sorting order above the canvas. Its animator is registered and body spring
 * bones are set up, and the pivot is lined up with a named UI bone. Placement goes to the outer
 * transform, while bone alignment and drag rotation go to the pivot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using USpringBone;
namespace XGUI
{
using PelviZa;
public class XGUINodeAvatar : XView
{
public string uiCfgName = string.Empty;
	public bool iscombination = false;
	[Tooltip("使用当前transform设置的rotation值")]
	public bool isCustomRotation = false;
	/// <summary>
	/// Euler angles in degrees that rotate the forward axis to give the avatar light direction used
	/// in UpdateUIBoneTransform.
	/// </summary>
	public Vector3 avatarLightDir = Vector3.zero;
	private PrefabLoader m_PrefabLoader;
	/// <summary>
	/// Inner transform holding XAvatar; UpdateUIBoneTransform overwrites its local pose and
	/// SetDragTarget makes it the drag-rotation target.
	/// </summary>
	private Transform m_Pivot;
	private Transform m_Transform;
	/// <summary>
	/// Outer transform that the SetAvatar* placement methods move, independent of the pivot's bone
	/// alignment.
	/// </summary>
	private Transform m_XAvatarTs;
	private XAvatar m_XAvatar;
	private XTouchRotTarget m_XTouchRotTarget;
	public XAvatar xAvatar { get { return m_XAvatar; } set { m_XAvatar = value; } }
	public XTouchRotTarget xTouchRotTarget { get { return m_XTouchRotTarget; } }
	public UnityAction onBodyLoadDone { get; set; }
	public UnityAction<int> onPartLoadDone { get; set; }
	public UnityAction onSpringBoneLoadDone { get; set; }
	public UnityAction onPosChange { get; set; }
	private string m_UIBoneName;
	/// <summary>
	/// The setter realigns the pivot only when the name actually changes; an empty name makes
	/// UpdateUIBoneTransform return before doing anything.
	/// </summary>
	public string uiBoneName
	{
		get
		{
			return m_UIBoneName;
		}
		set
		{
			if (m_UIBoneName == value)
				return;
			m_UIBoneName = value;
			UpdateUIBoneTransform();
		}
	}
	private string m_UISpeciallyBoneName;
	/// <summary>
	/// Preferred over uiBoneName when found on the body, but it has no effect on its own:
	/// UpdateUIBoneTransform still returns early while uiBoneName is empty.
	/// </summary>
	public string uiSpeciallyBoneName
	{
		get
		{
			return m_UISpeciallyBoneName;
		}
		set
		{
			if (m_UISpeciallyBoneName == value)
				return;
			m_UISpeciallyBoneName = value;
			UpdateUIBoneTransform();
		}
	}
	private string m_EffectPrefab;
	private string[] m_ActionNames;
	private bool m_IsShadows = false;
	public bool isShadows { get { return m_IsShadows; } set { if (isShadows == value) return; m_IsShadows = value; } }
	private LayerMask m_LayerMask;
	public int sortingOrder = 0;
	struct RendererInfo
	{
		public int originalOrder;
		public int originalmat1Queue;
		public int originalmat2Queue;
	}
	private Dictionary<Renderer, RendererInfo> m_OriginalRenderers;
	private Canvas m_Canvas;
	public Canvas canvas
	{
		get
		{
			// The parent canvas is cached after the first successful lookup; if none is found the
			// search repeats on each access. This needs m_Transform, which only mAwake sets.
			if (m_Canvas == null)
			{
				m_Canvas = m_Transform.GetComponentInParent<Canvas>();
			}
			return m_Canvas;
		}
	}
	private XGUIAvatarAnimationQueue m_AnimationQueue;
	private UnityAction<string> m_OnClickAvatar;
	RaycastHit tempRaycastHit;
	/// <summary>
	/// A 180° yaw applied to the light direction, so a zero avatarLightDir (forward, 0,0,1) becomes
	/// roughly 0,0,-1 before the camera transform.
	/// </summary>
	private static Matrix4x4 s_ArtLightEnv = Matrix4x4.Rotate(Quaternion.Euler(0, 180, 0));

	public string effectPrefab
	{
		get
		{
			return m_EffectPrefab;
		}
		set
		{
			// Null and empty are treated as equal, so switching between them does not touch the
			// loader.
			if (m_EffectPrefab == value || ((string.IsNullOrEmpty(m_EffectPrefab) && string.IsNullOrEmpty(value))))
				return;
			m_EffectPrefab = value;
			UpdateEffect();
		}
	}
	private bool mbAwake = false;
	private Color color1;
	private Color color2;
	private Color color3;

	/// <summary>
	/// Returns null when the object has no such component. Otherwise it runs the one-time setup,
	/// which every other member relies on for m_Transform, m_Pivot and m_XAvatar.
	/// </summary>
	public static XGUINodeAvatar Get(GameObject obj)
	{
		var result = obj.GetComponent<XGUINodeAvatar>();
		if (result != null)
		{
			result.mAwake();
		}
		return result;
	}
	private void mAwake()
	{
		// ClearAvatar and OnDestroy reset this flag, so the next Get builds a fresh XAvatar and
		// Pivot pair.
		if (mbAwake == true)
			return;
		mbAwake = true;
		// NameToLayer gives a layer index, not a bit mask; the (int) casts below pass that index
		// back to SetLayer.
		m_LayerMask = LayerMask.NameToLayer("UIModel");
		m_Transform = transform;
		if (!isCustomRotation)
			m_Transform.localRotation = Quaternion.Euler(0f, 180f, 0.0f);

		m_XAvatarTs = new GameObject("XAvatar").transform;
		m_XAvatarTs.SetParentOEx(m_Transform);
		m_Pivot = new GameObject("Pivot").transform;
		m_Pivot.SetParentOEx(m_XAvatarTs);
		xAvatar = m_Pivot.TryGetComponent<XAvatar>();
		xAvatar.avatarType = XAvatar.AvatarType.UI;
		// The part-complete handler is added, while the uninstall and particle handlers are
		// assigned and replace any earlier ones.
		xAvatar.onPartComplete += OnPartLoadComplete;
		xAvatar.onPartUninstall = onPartUninstall;
		xAvatar.onPartParticle = OnPartEffectLoadComplete;
		// The layer is applied recursively to what exists now; parts that load later are moved
		// onto it in OnPartLoadComplete.
		m_Transform.SetLayer((int)m_LayerMask, true);
	}

	public bool isUseSpring = true;

	public void SetOtherAvatarInfo(XGUIAvatar.AvatarPartInfo partInfo)
	{
		//not need
	}

	/// <summary>
	/// Only successful loads that have a bone effect transform get a new order. The order is
	/// applied to the bone effect, which is not under the part's own transform.
	/// </summary>
	private void OnPartEffectLoadComplete(XAvatarPart part, bool value)
	{
		if (value && part.boneEffecTransform != null)
		{
			UpdateOrder(part.boneEffecTransform);
		}
	}

	/// <summary>
	/// Re-applies queue and sorting to every part and its bone effect, for example after
	/// sortingOrder or the canvas order changes.
	/// </summary>
	public void UpdatePartsOrder()
	{
		if (xAvatar == null || xAvatar.avatarParts == null)
			return;
		foreach (var kv in xAvatar.avatarParts)
		{
			XAvatarPart part = kv.Value;
			if (part.transform != null)
				UpdateOrder(part.transform);
			if (part.boneEffecTransform != null)
				UpdateOrder(part.boneEffecTransform);
		}
	}


	public void UpdateSpringBone()
	{
		if (onSpringBoneLoadDone != null)
			onSpringBoneLoadDone();
	}

	/// <summary>
	/// The body part first realigns the pivot, then renderers get layer and order before callbacks
	/// fire. onPartLoadDone is raised even when the part has no transform.
	/// </summary>
	private void OnPartLoadComplete(XAvatarPart part)
	{
		if (part.partType == XAvatar.bodyType)
			UpdateUIBoneTransform();
		if (part.transform != null)
		{
			part.transform.SetLayer((int)m_LayerMask, true);
			UpdateOrder(part.transform);
			if (part.partType == XAvatar.bodyType && onBodyLoadDone != null)
				onBodyLoadDone();

			// Each loaded part overwrites this field, so it holds the queue of the last part that
			// loaded.
			m_AnimationQueue = part.transform.TryGetComponent<XGUIAvatarAnimationQueue>();
			Anim_InitPartAnimator(part);


			if (part.partType == XAvatar.bodyType)
			{
				SpringManager springManager = part.transform.GetComponent<SpringManager>();
				if(springManager)
				{
					// isUseSpring is read here at body load time, so DisableAvatarSpringBone must
					// be called before the body loads to keep springs off. OnInit is routed to
					// UpdateSpringBone, which raises onSpringBoneLoadDone.
					springManager.enabled = isUseSpring;
					springManager.OnInit = UpdateSpringBone;
					springManager.waitInit = false;
				}
				
			}
		}

		if (onPartLoadDone != null)
			onPartLoadDone(part.partType);
	}

	public void SetSpringBoneLoadDone(UnityAction func)
	{
		onSpringBoneLoadDone = func;
	}

	public void SpringBoneLoadDone()
	{
		if (onSpringBoneLoadDone != null)
			onSpringBoneLoadDone();
	}

	private void onPartUninstall(XAvatarPart part)
	{
	}

	/// <summary>
	/// Edits shared materials, so every renderer using those materials sees the new queue. The
	/// search includes inactive children.
	/// </summary>
	private void UpdateOrder(Transform ts)
	{
		var renderers = ListPool<Renderer>.Get();
		ts.GetComponentsInChildren<Renderer>(true, renderers);
		foreach (var render in renderers)
		{
			foreach (var mat in render.sharedMaterials)
			{
				if (!mat) continue;
				// Queues below 3000 go to 3001 and exactly 3000 goes to 3002; queues above 3000
				// stay as they are. For example 2000 becomes 3001 and 3100 stays 3100.
				if (mat.renderQueue < 3000)
					mat.renderQueue = 3001;
				else if (mat.renderQueue == 3000)
					mat.renderQueue = 3002;
			}
			// A canvas order of 10 plus a sortingOrder of 5 gives 15 for each renderer.
			render.sortingOrder = canvas.sortingOrder + sortingOrder;
		}
		ListPool<Renderer>.Release(renderers);
	}

	/// <summary>
	/// Only sortingOrder is reset to 0; material render queues raised by UpdateOrder are left as
	/// they are.
	/// </summary>
	private void ClearOrder(List<Renderer> renderers)
	{
		if (renderers != null && renderers.Count > 0)
		{
			foreach (var render in renderers)
			{
				render.sortingOrder = 0;
			}
		}
	}

	public void DisableAvatarSpringBone()
	{
		isUseSpring = false;
	}

	/// <summary>
	/// onPosChange fires here and in SetAvatarPosition, but not from the rotation or scale setters.
	/// </summary>
	public void SetAvatarTransform(Vector3 pos, Vector3 rot, Vector3 scale)
	{
		m_XAvatarTs.localPosition = pos;
		m_XAvatarTs.localRotation = Quaternion.Euler(rot);
		m_XAvatarTs.localScale = scale;
		if (onPosChange != null)
			onPosChange();
	}

	public void SetAvatarPosition(Vector3 pos)
	{
		// Sets the world position, unlike the other setters, which use local values.
		m_XAvatarTs.position = pos;
		if (onPosChange != null)
			onPosChange();
	}

	public void SetAvatarRotation(Vector3 rot)
	{
		m_XAvatarTs.localRotation = Quaternion.Euler(rot);
	}

	public void SetAvatarScale(Vector3 scale)
	{
		m_XAvatarTs.localScale = scale;
	}

	public void SetPartScale(int partType, float scale)
	{
		if (m_XAvatar == null)
			return;
		XAvatarPart part = m_XAvatar.GetPart(partType);
		if (part != null && part.transform != null)
		{
			part.transform.localScale = new Vector3(scale, scale, scale);
		}
	}
	public void SetPartPositionOffset(int partType,float offset)
    {
		if (m_XAvatar == null)
			return;
		XAvatarPart part = m_XAvatar.GetPart(partType);
		if (part != null && part.transform != null)
		{
			// The same offset goes to all three axes, so 0.5 gives local position 0.5,0.5,0.5.
			part.transform.localPosition = new Vector3(offset, offset, offset);
		}
	}

	/// <summary>
	/// Two steps. First, with a GUI camera present, it sends the light direction in camera space to
	/// the avatar materials. Then it copies the chosen body bone's local pose onto the pivot. The
	/// light step runs even before the body part exists.
	/// </summary>
	private void UpdateUIBoneTransform()
	{
		if (string.IsNullOrEmpty(uiBoneName))
			return;

		if (xAvatar == null)
			return;

		XAvatarPart part = xAvatar.GetPart(XAvatar.bodyType);
		Vector3 pos = Vector3.zero;
		Vector3 rot = Vector3.zero;
		Vector3 scale = Vector3.one;

		Transform cameraTransform = XCamera.guiCamera ? XCamera.guiCamera.transform : null;
		if (cameraTransform)
		{
			// With a zero avatarLightDir, forward 0,0,1 is flipped to about 0,0,-1. The GUI camera
			// then carries it into world space, and LookRotation turns it into the Euler angles
			// passed on.
			Vector3 lightDir = s_ArtLightEnv.MultiplyVector(Quaternion.Euler(avatarLightDir) * Vector3.forward);
			Vector3 angle = Quaternion.LookRotation(cameraTransform.TransformVector(lightDir)).eulerAngles;
			xAvatar.Material_SetLightDir(angle.x, angle.y, angle.z, true);
		}

		if (part != null)
		{
			Transform uiBoneTransform = null;
			if (!string.IsNullOrEmpty(uiSpeciallyBoneName))
			{
				uiBoneTransform = part.GetBone(uiSpeciallyBoneName);
			}
			// Falls back to uiBoneName when the special bone name is empty or not found on the
			// body.
			if (uiBoneTransform == null)
			{
				uiBoneTransform = part.GetBone(uiBoneName);
			}
			if (uiBoneTransform != null)
			{
				pos = uiBoneTransform.localPosition;
				rot = uiBoneTransform.localEulerAngles;
				scale = uiBoneTransform.localScale;
			}
		}
		// Without a body part or a matching bone, the pivot is reset to zero position, no rotation
		// and unit scale.
		m_Pivot.localPosition = pos;
		m_Pivot.localRotation = Quaternion.Euler(rot);
		m_Pivot.localScale = scale;
	}

	/// <summary>
	/// Needs the setup from Get, since it uses m_XAvatar directly. A part that already has a
	/// transform has its sorting reset before new asset names are set.
	/// </summary>
	public void SetAvatarInfo(XGUIAvatar.AvatarPartInfo partInfo, string fileName = "")
	{
		XAvatarPart part = m_XAvatar.AddPart(partInfo.partType);
		if (part.transform)
		{
			var renderers = ListPool<Renderer>.Get();
			part.transform.GetComponentsInChildren<Renderer>(renderers);
			ClearOrder(renderers);
			ListPool<Renderer>.Release(renderers);
		}

		if (part.partType == XAvatar.bodyType)
		{
			((XAvatarBodyPart)part).bodyAssetName = partInfo.meshAssetName;
			((XAvatarBodyPart)part).hairAssetName = partInfo.hairAssetName;
			((XAvatarBodyPart)part).faceAssetName = partInfo.faceAssetName;
			((XAvatarBodyPart)part).handAssetName = partInfo.handAssetName;
			((XAvatarBodyPart)part).legAssetName = partInfo.legAssetName;
			((XAvatarBodyPart)part).armorAssetName = partInfo.armorAssetName;
		}
		part.assetName = partInfo.sklAssetName;
		part.parentPartType = partInfo.attachPartType;
		part.parentBoneName = partInfo.attachBoneName;

		// An empty controller name leaves the part's current animation asset unchanged.
		if (!string.IsNullOrEmpty(partInfo.animatorController))
		{
			part.animationAssetName = (partInfo.animatorController);
		}
	}

	/// <summary>
	/// 设置变色
	/// </summary>
	/// <param name="colorNum">三个RGB颜色的0x00FF00FF或者0x00FF00FF或者0x00FF00FF</param>
	public void SetMulityColors(uint colorNum1, uint colorNum2, uint colorNum3)
	{
		// The converted colors are kept in fields but reach materials only if an avatar exists at
		// call time.
		XUtility.UintToColor(colorNum1, out color1);
		XUtility.UintToColor(colorNum2, out color2);
		XUtility.UintToColor(colorNum3, out color3);
		if (m_XAvatar)
		{
			m_XAvatar.Material_SetMulityColors(color1, color2, color3);
		}
	}

	/// <summary>
	/// 设置变色
	/// </summary>
	/// <param name="colorNum">三个RGB颜色的0x00FF00FF或者0x00FF00FF或者0x00FF00FF</param>
	public void SetHairColor(uint colorNum)
	{
		XUtility.UintToColor(colorNum, out color1);
		if (m_XAvatar)
		{
			m_XAvatar.Material_SetHairColor(color1);
		}
	}

	/// <summary>
	/// The same callback, or a null raycastGraphic, returns without changing anything. A null
	/// callback with a graphic removes the XTouchClick component instead of wiring it.
	/// </summary>
	public void SetClickAvatar(UnityAction<string> callback, Transform raycastGraphic = null)
	{
		if (m_OnClickAvatar == callback)
			return;
		if (!raycastGraphic)
			return;

		m_OnClickAvatar = callback;
		if (m_OnClickAvatar != null && raycastGraphic)
		{
			XTouchClick touchClick = raycastGraphic.GetComponent<XTouchClick>();
			if (!touchClick)
			{
				touchClick = raycastGraphic.AddComponent<XTouchClick>();
			}
			touchClick.onClick = OnClick;
		}
		else
		{
			if (raycastGraphic)
				raycastGraphic.gameObject.RemoveComponentIfExists<XTouchClick>();
		}
	}

	private void UpdateEffect()
	{
		// The loader is fetched lazily on the pivot the first time an effect name is set.
		if (m_PrefabLoader == null)
		{
			m_PrefabLoader = m_Pivot.TryGetComponent<PrefabLoader>();
		}
		m_PrefabLoader.assetName = m_EffectPrefab;
	}

	/// <summary>
	/// Pixel position is scaled to viewport space, so 960,540 on a 1920x1080 screen becomes
	/// 0.5,0.5. The ray from the GUI camera reports the name of the first collider hit.
	/// </summary>
	private void OnClick(PointerEventData eventData)
	{
		Vector2 pos = eventData.position;
		pos.x /= Screen.width;
		pos.y /= Screen.height;
		if (Physics.Raycast(XCamera.guiCamera.ViewportPointToRay(pos), out tempRaycastHit))
		{
			m_OnClickAvatar(tempRaycastHit.transform.name);
		}
	}

	public void SetAnimations(params string[] anims)
	{
		m_ActionNames = anims;
	}

	/// <summary>
	/// One-based: index 1 returns the first name. An index greater than the array length, or no
	/// names set, returns an empty string.
	/// </summary>
	public string GetAnimations(int index)
	{
		if (m_ActionNames == null)
			return "";
		if (m_ActionNames.Length < index)
		{
			return "";
		}
		return m_ActionNames[index - 1];
	}

	public void Anim_PlayQueue(string str)
	{
		// Fetches the queue again from the body part, replacing whatever m_AnimationQueue held
		// from the last part load.
		XAvatarPart part = m_XAvatar.GetPart(XAvatar.bodyType);
		if (part != null && part.transform != null)
		{
			m_AnimationQueue = part.transform.GetComponent<XGUIAvatarAnimationQueue>();
			if (m_AnimationQueue != null)
			{
				m_AnimationQueue.PlayAnimation(str);
			}
		}
	}

	/// <summary>
	/// Both ids go to the body part: the trigger first, then the integer parameter.
	/// </summary>
	public void PlayActionAnim(int trigger, int integer, int integerValue = 0)
	{
		XAvatarPart part = m_XAvatar.GetPart(XAvatar.bodyType);
		if (part != null)
		{
			part.Anim_SetTrigger(trigger);
			part.Anim_SetInteger(integer, integerValue);
		}
	}

	/// <summary>
	/// Unlike the other animation setters, this one targets partType, 0 by default, rather than
	/// always the body.
	/// </summary>
	public void Anim_SetFloat(int id, float value, int partType = 0)
	{
		XAvatarPart part = m_XAvatar.GetPart(partType);
		if (part != null)
		{
			part.Anim_SetFloat(id, value);
		}
	}

	public void Anim_SetTrigger(int id)
	{
		XAvatarPart part = m_XAvatar.GetPart(XAvatar.bodyType);
		if (part != null)
		{
			part.Anim_SetTrigger(id);
		}
	}

	/// <summary>
	/// 是否有AnimationClip
	/// </summary>
	public bool Anim_IsAnimationClipExist(int partType, string overrideClipName)
	{
		var part = xAvatar.GetPart(partType);
		if (part == null)
			return false;
		var animator = part.transform.GetComponent<Animator>();
		if (!animator)
			return false;
		return Anim_IsAnimationClipExist(animator, overrideClipName);
	}
	/// <summary>
	/// 是否有AnimationClip
	/// </summary>
	public bool Anim_IsAnimationClipExist(Animator animator, string overrideClipName)
	{
		// Only an AnimatorOverrideController counts. The result is true when an entry whose
		// original clip has this name has an override clip assigned. The pooled list is released
		// on every return path.
		if (!animator || string.IsNullOrEmpty(overrideClipName))
			return false;

		var animatorOverride = animator.runtimeAnimatorController as AnimatorOverrideController;
		if (!animatorOverride)
			return false;

		var clips = ListPool<KeyValuePair<AnimationClip, AnimationClip>>.Get();
		animatorOverride.GetOverrides(clips);
		if (clips.Count <= 0)
		{
			ListPool<KeyValuePair<AnimationClip, AnimationClip>>.Release(clips);
			return false;
		}

		foreach (var clip in clips)
		{
			if (clip.Key.name == overrideClipName)
			{
				ListPool<KeyValuePair<AnimationClip, AnimationClip>>.Release(clips);
				return clip.Value != null;
			}
		}
		ListPool<KeyValuePair<AnimationClip, AnimationClip>>.Release(clips);

		return false;
	}

	/// <summary>
	/// Animators of loaded parts, keyed by part type; a reload replaces the earlier entry.
	/// </summary>
	private Dictionary<int, Animator> mainAvatarAnimators;
	//部件
	private void Anim_InitPartAnimator(XAvatarPart part, bool isMainAvatar = true)
	{
		// Part types missing from typeToTag get no animator setup.
		if (!XAvatar.typeToTag.ContainsKey(part.partType))
		{
			return;
		}
		if (isMainAvatar)
			Anim_SetupAnimator(ref mainAvatarAnimators, part);
	}

	//初始化动画器
	private void Anim_SetupAnimator(ref Dictionary<int, Animator> dict, XAvatarPart part)
	{
		if (part.transform)
		{
			var animator = part.transform.GetComponent<Animator>();
			if (!animator)
				return;

			// AlwaysAnimate keeps the animator updating even when its renderers are not visible.
			animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
			animator.enabled = true;
			if (dict == null)
				dict = new Dictionary<int, Animator>();
			if (!dict.ContainsKey(part.partType))
				dict.Add(part.partType, animator);
			else
				dict[part.partType] = animator;

		}
	}
	/// <summary>
	/// The drag component on ts rotates the pivot. A later UpdateUIBoneTransform overwrites the
	/// pivot rotation and so resets any drag.
	/// </summary>
	public void SetDragTarget(Transform ts)
	{
		m_XTouchRotTarget = ts.TryGetComponent<XTouchRotTarget>();
		m_XTouchRotTarget.target = m_Pivot;
	}

	public void SetSaturation(int saturation)
	{
		if (m_XAvatar)
		{
			m_XAvatar.Material_SetSaturation(saturation, -1);
		}
	}

	public void SetFresnel(bool isOn, uint fresnelColor, float fresnelPower, float fresnelWidth)
	{
		if (m_XAvatar)
		{
			// Converts the color through the game interface, not XUtility as the color setters do.
			Color temp = XSInterface.gameInterface.GetUintToColor(fresnelColor);
			m_XAvatar.Material_SetFresnel(isOn, temp, fresnelPower, fresnelWidth);
		}
	}

	/// <summary>
	/// Destroys the animation queue, clears the effect and resets sorting on all renderers under
	/// the avatar before clearing it. Resetting mbAwake makes the next Get rebuild the node.
	/// </summary>
	public void ClearAvatar()
	{
		if (m_AnimationQueue != null)
		{
			m_AnimationQueue.animation = null;
			UnityEngine.GameObject.Destroy(m_AnimationQueue);
		}

		if (m_PrefabLoader)
		{
			m_EffectPrefab = null;
			m_PrefabLoader.assetName = null;
			m_PrefabLoader.Clear();
		}
		mbAwake = false;
		var xBodyRenderers = ListPool<Renderer>.Get();
		m_XAvatar.transform.GetComponentsInChildren<Renderer>(xBodyRenderers);
		ClearOrder(xBodyRenderers);
		ListPool<Renderer>.Release(xBodyRenderers);
		m_XAvatar.Clear();
	}

	/// <summary>
	/// Returns the pooled renderer dictionary and drops every callback, so no handler fires after
	/// destruction.
	/// </summary>
	public override void OnDestroy()
	{
		base.OnDestroy();
		if (m_OriginalRenderers != null)
		{
			DictionaryPool<Renderer, RendererInfo>.Release(m_OriginalRenderers);
		}
		m_OnClickAvatar = null;
		onBodyLoadDone = null;
		onPartLoadDone = null;
		onSpringBoneLoadDone = null;
		onPosChange = null;
		mbAwake = false;
		if (mainAvatarAnimators != null)
		{
			mainAvatarAnimators.Clear();
		}
	}
}
}
