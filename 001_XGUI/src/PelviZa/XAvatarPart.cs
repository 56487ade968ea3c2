/*
 * Loads, places and tears down one part of a composite avatar: a model prefab, an optional
 * bone-effect prefab and an animator override controller, each tracked as a requested name and a
 * loaded name. The name setters ask the owning XAvatar to mark the part dirty. LoadAsset then
 * loads the model, the animation and the effect in that order, and each loader drops its result if
 * the requested name changed while it waited. A part can follow a bone of another part through a
 * ParentConstraint, and the owner is told when a part completes, uninstalls, or gains or loses
 * particles. Per-renderer MaterialPropertyBlocks and per-material keyword, blend and render-queue
 * changes drive the multicolor and model-fade effects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Animations;
using Object = UnityEngine.Object;
using AssetManagement;

namespace PelviZa
{
	#region XAvatarPart
	/// <summary>
	/// Keeps a back-reference to its XAvatar for layer, quality, pool and notification calls. Clear
	/// resets all per-model state, so the same instance can load another model.
	/// </summary>
	public class XAvatarPart
	{
		/// <summary>
		/// Applied to the model and effect objects as each one loads, so a value set before loading
		/// still takes effect.
		/// </summary>
		public bool visible = true;
		public bool isUsePartSkin;
		public XAvatar xavatar { get; private set; }
		/// <summary>
		/// Values follow the order of the six renderer properties below. End maps to no renderer,
		/// so partTypeToSkinnedMeshRenderer returns null for it.
		/// </summary>
		public enum BodyPartSkinType
		{
			Body = 0,
			Hair = 1,
			Face = 2,
			Hand = 3,
			Leg = 4,
			Armor = 5,
			End = 6,
		}
		/// <summary>
		/// In this class only bodySkinnedMeshRenderer is ever filled in, lazily by
		/// skinnedMeshRenderer. The setters are protected, so the other five stay null unless a
		/// derived type assigns them, and every material helper skips a null renderer.
		/// </summary>
		public SkinnedMeshRenderer bodySkinnedMeshRenderer { get; protected set; }
		public SkinnedMeshRenderer hairSkinnedMeshRenderer { get; protected set; }
		public SkinnedMeshRenderer faceSkinnedMeshRenderer { get; protected set; }
		public SkinnedMeshRenderer handSkinnedMeshRenderer { get; protected set; }
		public SkinnedMeshRenderer legSkinnedMeshRenderer { get; protected set; }
		public SkinnedMeshRenderer armorSkinnedMeshRenderer { get; protected set; }
		public SkinnedMeshRenderer partTypeToSkinnedMeshRenderer(BodyPartSkinType bodyPartSkinType)
		{
			if (bodyPartSkinType == BodyPartSkinType.Body) return bodySkinnedMeshRenderer;
			if (bodyPartSkinType == BodyPartSkinType.Hair) return hairSkinnedMeshRenderer;
			if (bodyPartSkinType == BodyPartSkinType.Face) return faceSkinnedMeshRenderer;
			if (bodyPartSkinType == BodyPartSkinType.Hand) return handSkinnedMeshRenderer;
			if (bodyPartSkinType == BodyPartSkinType.Leg) return legSkinnedMeshRenderer;
			if (bodyPartSkinType == BodyPartSkinType.Armor) return armorSkinnedMeshRenderer;
			return null;
		}
		/// <summary>
		/// Name of the model actually instantiated. It is compared with assetName to decide whether
		/// a reload is needed and whether the part is complete, and it is the pool key when the
		/// model is released.
		/// </summary>
		public string curAssetName { get; private set; }


		/// <summary>
		/// Name of the loaded bone-effect prefab. It is also the key under which the effect object
		/// goes back to the effect pool.
		/// </summary>
		public string curBoneEffAssetName { get; private set; }


		/// <summary>
		/// Root of the instantiated bone-effect prefab, parented under the avatar's cache transform
		/// beside the model rather than under the model.
		/// </summary>
		public Transform boneEffecTransform { get; private set; }
		public XAvatarBoneEffect boneEffectComponent { get; private set; }
		/// 当前动作资源名称
		public string curAnimationAssetName { get; private set; }

		/// 与当前动画同名的OverrideAnimatorController
		public AnimatorOverrideController aoc { get; private set; }

		/// 部位类型
		public int partType { get; private set; }

		/// 依赖部位类型
		public int parentPartType
		{
			get { return m_ParentPartType; }
			set { m_ParentPartType = value; }
		}

		/// 挂点约束组件
		public ParentConstraint parentConstraint { get; private set; }

		/// 挂点依赖部位缩放
		public Vector3 scaleFactor
		{
			get { return m_ScaleFactor; }
			set
			{
				// Only a real change reapplies the scale, and only once a model exists. Otherwise
				// the stored value is applied by UpdateScale when LoadModel updates the
				// constraint.
				if (m_ScaleFactor != value)
				{
					m_ScaleFactor = value;
					UpdateScale();
				}
			}
		}

		/// 挂点依赖部位的骨骼名称
		public string parentBoneName
		{
			get { return m_ParentBoneName; }
			set { m_ParentBoneName = value; }
		}

		/// 模型Transform
		public Transform transform { get; private set; }
		/// 模型上所有骨骼
		public Dictionary<string, Transform> allBone { get; private set; }

		/// 是否静态UI
		public bool isStaticUI { get; set; }

		#region 属性
		protected string m_AssetName;
		/// 参考 v2.asset.bin模型表 <br />
		/// 模型资源名称
		public string assetName
		{
			get { return m_AssetName; }
			set
			{
				// A non-empty name only marks the part dirty and leaves the current model in place
				// until the reload. An empty or null name removes the model at once.
				if (value == m_AssetName)
					return;

				m_AssetName = value;
				if (!string.IsNullOrEmpty(m_AssetName))
				{
					SetDirty();
				}
				else
				{
					ClearModel();
				}
			}
		}
		protected string m_BoneEffAssetName;
		public bool m_isNeedShadow = true;
		public bool isNeedShadow
		{
			get { return m_isNeedShadow; }
			set { m_isNeedShadow = value; }
		}
		/// <summary>
		/// 骨骼特效资源名称
		/// </summary>
		public string boneEffAssetName
		{
			get { return m_BoneEffAssetName; }
			set
			{
				if (value == m_BoneEffAssetName)
					return;
				// Empty is normalized to null. This keeps the comparison with curBoneEffAssetName,
				// which is null when nothing is loaded, from seeing a pending load.
				m_BoneEffAssetName = string.IsNullOrEmpty(value) ? null : value;
				if (!string.IsNullOrEmpty(m_BoneEffAssetName))
				{
					SetDirty();
				}
				else
				{
					ClearModelEffect();
				}
			}
		}

		protected string m_AnimationAssetName;
		/// <summary>
		/// 动作名称
		/// </summary>
		public string animationAssetName
		{
			get { return m_AnimationAssetName; }
			set
			{
				if (value == m_AnimationAssetName) return;
				m_AnimationAssetName = value;
				if (!string.IsNullOrEmpty(m_AnimationAssetName))
				{
					SetDirty();
				}
				else
				{
					ClearAnimation();
				}
			}
		}

		protected string m_AnimationExName;
		/// <summary>
		/// 动作名称拓展
		/// </summary>
		public string animationExName
		{
			get { return m_AnimationExName; }
			set
			{
				if (value == m_AnimationExName) return;
				m_AnimationExName = value;
				// Without a model the extension is only stored. The controller name is derived
				// from the model's instance name, so it can't be built yet.
				if (null == transform) return;
				// For a model instance named "m01_tpose(Clone)" and the extension "run", the
				// controller name becomes "m01_oc_run.overrideController"; an empty extension
				// gives "m01_oc.overrideController". The field is written directly, not through
				// animationAssetName, so the current controller is not cleared before the reload.
				string replace = string.IsNullOrEmpty(m_AnimationExName) ? "oc.overrideController" : string.Format("oc_{0}.overrideController", m_AnimationExName);
				m_AnimationAssetName = transform.name.Replace("tpose(Clone)", replace);
				SetDirty();
			}
		}

		private bool m_BoneEffectActive = true;
		/// 是否启用骨骼特效
		/// 当设置为false时会直接清除骨骼特效
		public bool boneEffectActive
		{
			get { return m_BoneEffectActive; }
			set
			{
				if (value == m_BoneEffectActive) return;
				m_BoneEffectActive = value;
				// Turning effects back on only marks the part dirty, and LoadAsset derives the
				// effect name from the model name. Turning them off goes through the
				// boneEffAssetName setter, which removes the loaded effect immediately.
				if (m_BoneEffectActive)
				{
					SetDirty();
				}
				else
				{
					boneEffAssetName = string.Empty;
				}
			}
		}

		/// <summary>
		/// -1 means the part hangs from no other part. UpdateParentConstraint and the loops over
		/// dependent parts test for this value.
		/// </summary>
		public int m_ParentPartType = -1;
		public string m_ParentBoneName; // 基于所依赖部位的骨骼

		public Vector3 m_ScaleFactor = Vector3.one;

		#endregion
		#region 构造
		/// <summary>
		/// The part type is fixed for the instance. It is the key passed to SetPartDirty and is
		/// matched against other parts' parentPartType.
		/// </summary>
		public XAvatarPart(XAvatar xavatar, int partType)
		{
			this.xavatar = xavatar;
			this.partType = partType;
		}
		#endregion
		#region 加载资源
		/// <summary>
		/// Each step runs only when its requested name differs from its loaded name. The animation
		/// and effect steps need a model, because their targets and, for the effect, the name
		/// itself come from the model instance.
		/// </summary>
		public virtual IEnumerator LoadAsset()
		{
			string newName;
			string oldName = m_AssetName;
			// A quality-specific name replaces the requested model unless the part is a decoration
			// whose quality is not higher than the skin. The swap goes through the assetName
			// setter, so it also marks the part dirty.
			if (xavatar.Quality_GetAssetName(m_AssetName, out newName) && m_AssetName != newName)
			{
				if (!xavatar.Quality_IsDecorate(partType) ||
					(xavatar.Quality_IsDecorate(partType) && xavatar.Quality_IsDecorateQualityHighThenSkin(partType)))
				{
					assetName = newName;
				}
			}

			// oldName is the name requested before any quality swap. LoadModel reads the current
			// assetName, so after a swap it loads the substituted name.
			if (curAssetName != oldName)
			{
				yield return LoadModel();
			}
			if (transform)
			{
				if (curAnimationAssetName != animationAssetName)
				{
					yield return LoadModelAnimaton();
				}

				// The effect name is rebuilt from the model instance name on every pass. It is
				// written to the field directly, bypassing the setter, so this neither marks the
				// part dirty nor unloads the current effect. When effects are disabled the name
				// stays null.
				m_BoneEffAssetName = null;
				if (m_BoneEffectActive)
				{
					string newName1 = string.Empty;
					if (AssetUtility.TryGetLowAssetName)
					{
						// For an instance named "m01_tpose(Clone)" this gives
						// "m01_tpose_BoneEffs_Low.prefab". The normal "m01_tpose_BoneEffs.prefab"
						// is used when low assets are not wanted or the low prefab is not in the
						// asset set.
						newName1 = transform.name.Replace("(Clone)", "_BoneEffs_Low.prefab");
					}
					if (string.IsNullOrEmpty(newName1) || !AssetUtility.Contains(newName1))
					{
						newName1 = transform.name.Replace("(Clone)", "_BoneEffs.prefab");
					}
					m_BoneEffAssetName = newName1;
				}

				if (curBoneEffAssetName != boneEffAssetName)
				{
					yield return LoadModelEffect();
				}
			}
		}

		/// 加载模型
		private IEnumerator LoadModel()
		{
			// The requested name is captured before any wait, so that after the async load it can
			// be compared with m_AssetName to detect a newer request.
			string loadAssetName = assetName;
			if (string.IsNullOrEmpty(loadAssetName))
			{
				XLogger.WARNING_Format("XAvatarPart.LoadModel m_AssetName IsNullOrEmpty name:{0} type:{1}", xavatar.cacheTransform.parent.parent.name, partType);
				m_AssetName = null;
				yield break;
			}

			GameObject loadObject = null;
			// A pooled instance is tried first. The old model is cleared only once a replacement
			// object is in hand, so a pool miss leaves the current model on screen during the
			// async load.
			GameObjectPool pool = GopManager.Instance.TryGet(GopManager.Avatar);
			if (null != pool)
			{
				loadObject = pool.Get(assetName, false);
				if (loadObject)
				{
					ClearModel();

					loadObject.SetActive(true);
					transform = loadObject.transform;
					transform.SetParentOEx(xavatar.cacheTransform);
				}
			}

			if (!loadObject)
			{
				AssetManagement.AssetInternalLoader asy = AssetManagement.AssetUtility.LoadAsset<GameObject>(loadAssetName);
				yield return asy;
				// assetName changed while loading, so this result is stale. It is dropped without
				// touching the current model, and the newer request is left to its own load.
				if (loadAssetName != m_AssetName)
				{
					yield break;
				}

				if (!string.IsNullOrEmpty(asy.Error))
				{
					XLogger.WARNING_Format("XAvatarPart.LoadModel load error name:{0} type:{1} m_AssetName:{2}  {3}",
						((Object)xavatar).name, partType, loadAssetName, asy.Error);
					if (loadAssetName == m_AssetName)
					{
						m_AssetName = curAssetName = null;
					}
					yield break;
				}

				// The previous model is released only after the new one has loaded without error.
				ClearModel();
				loadObject = asy.Instantiate<GameObject>(xavatar.cacheTransform);
				transform = loadObject.transform;
			}
			curAssetName = loadAssetName;

			// 限制相机对所有模型可见区域的时候会用到
			transform.gameObject.tag = "Player";

			// Every Transform under the model, the root included, is indexed by name for GetBone,
			// parent constraints, bone effects and fade copies. "(Clone)" is stripped from the
			// key, so the root "m01_tpose(Clone)" is stored as "m01_tpose". A transform whose own
			// name is already a key is skipped.
			List<Transform> tempTransformList = ListPool<Transform>.Get();
			transform.GetComponentsInChildren(tempTransformList);
			if (null == allBone)
			{
				allBone = DictionaryPool<string, Transform>.Get();
			}
			foreach (Transform bone in tempTransformList)
			{
				string boneName = bone.name;
				if (!allBone.ContainsKey(boneName))
				{
					boneName = boneName.Replace("(Clone)", "");
					allBone.Add(boneName, bone);
				}
			}

			// A pooled instance may carry an old local pose, so the model is reset to the avatar
			// origin at unit scale before the constraint and scaleFactor are applied.
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			transform.localScale = Vector3.one;
			if (skinnedMeshRenderer)
			{
				// A layer of -1 on the avatar means the avatar GameObject's own layer is used
				// instead.
				skinnedMeshRenderer.gameObject.layer = xavatar.layer != -1 ? xavatar.layer : xavatar.gameObject.layer;
			}
			transform.SetActive(visible);
			ListPool<Transform>.Release(tempTransformList);

			// The constraint is placed first. OnSkeletonComplete then updates dependent parts and
			// may report the part complete.
			UpdateParentConstraint();
			OnSkeletonComplete();
		}

		/// <summary>
		/// Runs after every model load. Parts whose parentPartType equals this part's type
		/// re-resolve their bone against the new skeleton. When no animation is requested the part
		/// may complete here; otherwise the first controller load in LoadModelAnimaton reports
		/// completion.
		/// </summary>
		protected virtual void OnSkeletonComplete()
		{
			// 添加动画控制器（仅预览场景中用到）
			if (Application.isEditor)
			{
				transform.TryGetComponent<XAvatarAnimationControllerPreview>();
			}
			// 通知相关联部位
			foreach (var pair in xavatar.avatarParts)
			{
				if (pair.Value.parentPartType != -1 && pair.Value.parentPartType == partType)
				{
					pair.Value.UpdateParentConstraint();
				}
			}
			// 如果不需要加载动作文件则完成部位
			if (string.IsNullOrEmpty(animationAssetName))
			{
				InvokePartComplete();
			}
		}

		/// <summary>
		/// Completion is reported only when the model, effect and animation names all match what is
		/// loaded, so a call made while a load is still pending does nothing. The material blocks
		/// are reapplied to the new renderers before the owner is told.
		/// </summary>
		protected virtual void InvokePartComplete()
		{
			if (IsLoadComplete())
			{
				Component_OnModelLoadComplete();
				Material_OnLoadComplete();
				xavatar.OnPartComplete(this);
			}
		}

		/// 加载骨骼特效
		private IEnumerator LoadModelEffect()
		{
			// Mirrors LoadModel with the effect pool: it tries the pool first, then an async load,
			// and drops a stale or failed result.
			string loadAssetName = boneEffAssetName;
			if (string.IsNullOrEmpty(loadAssetName))
			{
				XLogger.WARNING_Format("XAvatarPart.LoadModelEffect m_AssetName IsNullOrEmpty name:{0} type:{1}",
					((Object)xavatar).name, partType);
				m_BoneEffAssetName = null;
				yield break;
			}
			// A prefab missing from the asset set is not treated as an error. The name is cleared,
			// so IsLoadComplete stops waiting for an effect.
			if (!AssetUtility.Contains(loadAssetName))
			{
				m_BoneEffAssetName = null;
				yield break;
			}
			GameObject loadObject = null;
			GameObjectPool pool = GopManager.Instance.TryGet(GopManager.AvatarEffect);
			if (null != pool)
			{
				loadObject = pool.Get(loadAssetName, false);
				if (loadObject)
				{
					ClearModelEffect();
					loadObject.SetActive(true);
					boneEffecTransform = loadObject.transform;
					boneEffecTransform.SetParentOEx(xavatar.cacheTransform);
				}
			}

			if (!loadObject)
			{
				AssetManagement.AssetInternalLoader asy = AssetManagement.AssetUtility.LoadAsset<GameObject>(loadAssetName);
				yield return asy;
				// The result is dropped if the effect name was changed or cleared during the wait.
				if (loadAssetName != boneEffAssetName)
				{
					yield break;
				}

				if (!string.IsNullOrEmpty(asy.Error))
				{
					XLogger.WARNING_Format("XAvatarPart.LoadModelEffect load error name:{0} type:{1} m_AssetName:{2}  {3}",
						((Object)xavatar).name, partType, loadAssetName, asy.Error);
					if (loadAssetName == boneEffAssetName)
					{
						m_BoneEffAssetName = curBoneEffAssetName = null;
					}
					yield break;
				}
				ClearModelEffect();

				loadObject = asy.Instantiate<GameObject>(xavatar.cacheTransform);
				boneEffecTransform = loadObject.transform;
			}

			// The effect binds to the model's bones through allBone, so it depends on LoadModel
			// having filled the map. The owner is then told that the part has particles.
			boneEffecTransform.SetActive(visible);
			curBoneEffAssetName = loadAssetName;
			UpdateEffectConstraint();
			xavatar.OnPartParticle(this, true);
		}

		/// 加载动作
		private IEnumerator LoadModelAnimaton()
		{
			// The controller held before this load decides, at the end, whether this is a first
			// load that should complete the part.
			AnimatorOverrideController lastController = aoc;
			string loadAssetName = animationAssetName;
			if (string.IsNullOrEmpty(loadAssetName))
			{
				XLogger.WARNING_Format("XAvatarPart.LoadModelAnimaton loadAssetName IsNullOrEmpty name:{0} type:{1}", ((Object)xavatar).name, partType);
				m_AnimationAssetName = null;
				yield break;
			}

			AnimatorOverrideController controller = null;
			// A controller already in the asset cache is reused without an async wait.
			if (AssetCache.ContainsRawObject(loadAssetName))
			{
				controller = AssetCache.GetRawObject<AnimatorOverrideController>(loadAssetName);
			}

			if (!controller)
			{
				AssetManagement.AssetInternalLoader asy = AssetManagement.AssetUtility.LoadAsset<AnimatorOverrideController>(loadAssetName);
				yield return asy;
				if (loadAssetName != m_AnimationAssetName)
				{
					yield break;
				}

				if (!string.IsNullOrEmpty(asy.Error))
				{
					XLogger.WARNING_Format("XAvatarPart.LoadModelAnimaton load error name:{0} type:{1} loadAssetName:{2}  {3}",
						((Object)xavatar).name, partType, loadAssetName, asy.Error);
					if (loadAssetName == m_AnimationAssetName)
					{
						m_AnimationAssetName = null;
						curAnimationAssetName = null;
					}
					yield break;
				}
				controller = asy.GetRawObject<AnimatorOverrideController>();
			}
			// The old controller is released only after the new one is available, so a failed load
			// keeps the current animation.
			ClearAnimation();
			curAnimationAssetName = loadAssetName;

			aoc = controller;
			transform.TryGetComponent<Animator>().runtimeAnimatorController = aoc;

			if (Application.isEditor)
			{
				var ctr = transform.TryGetComponent<XAvatarAnimationControllerPreview>();
				ctr.Replace();
			}
			m_AvatarAnimationExSplit = transform.TryGetComponent<XAvatarAnimationExSplit>();
			// Waits one frame after binding the controller before reporting completion.
			yield return null;

			// 完成加载
			if (!lastController)
			{
				// Only a load that started with no controller reports completion. Later swaps,
				// such as those from animationExName, just rebind the Animator.
				InvokePartComplete();
			}
		}
		#endregion

		private XAvatarAnimationExSplit m_AvatarAnimationExSplit;
		private EntityRenderReplace m_rpCom;
		#region Unity Event / Component Operate
		/// 更新挂点信息
		public void UpdateParentConstraint()
		{
			// Called after this part's model loads, and when the part it depends on loads or
			// clears its skeleton. The scale is applied before the early returns, so unparented
			// parts still get scaleFactor.
			if (null == transform)
			{
				return;
			}
			UpdateScale();
			if (parentPartType == -1)
				return;
			XAvatarPart parent = xavatar.GetPart(parentPartType);
			if (parent == null)
			{
				return;
			}
			Transform parentTransform = null;
			if (!string.IsNullOrEmpty(parentBoneName))
			{
				Transform bone = parent.GetBone(parentBoneName);
				if (bone)
				{
					parentTransform = bone;
				}
			}

			// The constraint is active only when the named bone exists on the parent part. A
			// missing bone name or bone leaves it inactive with a null source.
			ParentConstraint constraint = transform.TryGetComponent<ParentConstraint>();
			parentConstraint = constraint;
			constraint.constraintActive = parentTransform != null;

			// One source at index 0 is kept and retargeted, so repeated updates don't stack
			// sources. A newly added source starts at weight 1.
			if (constraint.sourceCount > 0)
			{
				ConstraintSource info = constraint.GetSource(0);
				info.sourceTransform = parentTransform;
				constraint.SetSource(0, info);
			}
			else
			{
				ConstraintSource info = new ConstraintSource();
				info.sourceTransform = parentTransform;
				info.weight = 1.0f;

				constraint.AddSource(info);
			}

			// Without a bone the part sits at the avatar origin instead of keeping the last
			// constrained pose.
			if (!parentTransform)
			{
				transform.localPosition = Vector3.zero;
				transform.localRotation = Quaternion.identity;
			}
			UpdateScale(); // ?不确定是否为ParentConstraint的BUG(缩放被置为1),可能原因是动态修改parentConstraint.contraintActive
		}
		/// 更新缩放
		public void UpdateScale()
		{
			if (transform)
			{
				transform.localScale = scaleFactor;
			}
		}
		/// 更新骨骼特效
		public void UpdateEffectConstraint()
		{
			// Without a bone map the effect component is still flagged for UI, but it is neither
			// attached nor given a quality.
			if (boneEffecTransform)
			{
				boneEffectComponent = boneEffecTransform.TryGetComponent<XAvatarBoneEffect>();
				boneEffectComponent.isUI = (xavatar.avatarType == XAvatar.AvatarType.UI);
				if (null != allBone)
				{
					boneEffectComponent.AttachBone(allBone, xavatar.gameObject.layer);
					boneEffectComponent.quality = (xavatar.effectQuality);
				}
			}
		}
		/// 加载是否完成
		public virtual bool IsLoadComplete()
		{
			// Each of the three names counts as done when it is empty or equals its loaded name.
			// Example: model "a" is loaded, the effect is empty, animation "b" is requested and
			// curAnimationAssetName is null; the result is false until the controller arrives.
			if ((string.IsNullOrEmpty(assetName) || curAssetName == assetName) &&
				(string.IsNullOrEmpty(boneEffAssetName) || curBoneEffAssetName == boneEffAssetName) &&
				(string.IsNullOrEmpty(animationAssetName) || curAnimationAssetName == animationAssetName))
				return true;
			return false;
		}

		/// 清除骨骼特效
		public void ClearModelEffect()
		{
			// An object with a recorded loaded name goes back to the effect pool under that name.
			// One with no recorded name can't be keyed and is destroyed.
			if (boneEffecTransform)
			{
				xavatar.OnPartParticle(this, false);
				if (boneEffectComponent)
				{
					boneEffectComponent.UnAttachBone();
				}
				if (string.IsNullOrEmpty(curBoneEffAssetName))
				{
					Object.Destroy(boneEffecTransform.gameObject);
				}
				else
				{
					GameObjectPool pool = GopManager.Instance.TryGet(GopManager.AvatarEffect);
					if (pool)
					{
						pool.Release(boneEffecTransform.gameObject, curBoneEffAssetName);
					}
				}

				curBoneEffAssetName = null;
				boneEffecTransform = null;
				boneEffectComponent = null;
			}
		}
		/// 清除模型
		public virtual void ClearModel()
		{
			// The order matters. The effect and animation depend on the model, and the bone map is
			// emptied before dependent parts rerun UpdateParentConstraint, so they find no bone,
			// deactivate their constraint and return to the avatar origin.
			if (transform)
			{
				ClearModelEffect();
				ClearAnimation();

				// 清空所有骨头
				allBone.Clear();

				foreach (var pair in xavatar.avatarParts)
				{
					if (pair.Value.parentPartType == partType)
					{
						pair.Value.UpdateParentConstraint();
					}
				}

				// The part's own constraint is switched off and its rest pose zeroed before the
				// object is pooled or destroyed.
				if (parentConstraint)
				{
					parentConstraint.constraintActive = false;
					parentConstraint.rotationAtRest = Vector3.zero;
					parentConstraint.translationAtRest = Vector3.zero;
					parentConstraint = null;
				}

				xavatar.OnPartUninstall(this);
				Component_OnModelClear();
				Material_OnClear();
				// The pool key is the loaded name. A model with no recorded name is destroyed
				// instead.
				if (string.IsNullOrEmpty(curAssetName))
				{
					Object.Destroy(transform.gameObject);
				}
				else
				{
					GameObjectPool pool = GopManager.Instance.TryGet(GopManager.Avatar);
					if (pool)
					{
						pool.Release(transform.gameObject, curAssetName);
					}
				}
				// The cached body renderer is dropped, so the skinnedMeshRenderer getter searches
				// the next model again.
				m_BoneEffAssetName = null;
				curAssetName = null;
				transform = null;
				bodySkinnedMeshRenderer = null;
			}
		}
		/// 设置材质球
		public void SetMaterial(string matName)
		{
		}

		/// 清除模型动画
		public void ClearAnimation()
		{
			// Nothing happens without a controller, so curAnimationAssetName is reset only when a
			// controller was bound.
			if (aoc)
			{
				curAnimationAssetName = null;
				AssetUtility.DestroyAsset(aoc, 0f);
				aoc = null;
			}
		}
		/// <summary>
		/// The flag is stored even with nothing loaded, and LoadModel and LoadModelEffect apply it
		/// later.
		/// </summary>
		public void SetVisible(bool value)
		{
			visible = value;
			OnVisible();
		}
		protected virtual void OnVisible()
		{
			if (transform)
			{
				transform.SetActive(visible);
			}
			if (boneEffecTransform)
			{
				boneEffecTransform.SetActive(visible);
			}
		}

		/// 清理XAvatarPart的所有数据(引用对象不销毁)
		public virtual void Clear()
		{
			// Resets the part to its constructed state: it unloads the model, effect and
			// controller, wipes every requested and loaded name, the parent link and the scale,
			// and calls RemoveCast with the avatar's instance id. The scale field is set directly,
			// so UpdateScale is not run on a model that is about to be removed.
			m_ScaleFactor = Vector3.one;
			visible = true;
			ClearModel();
			ClearAnimation();

			m_AnimationExName = null;
			curAssetName = m_AssetName = null;
			curBoneEffAssetName = m_BoneEffAssetName = null;
			m_ParentPartType = -1;
			m_ParentBoneName = null;
			m_AnimationAssetName = animationAssetName = null;

			if (m_AvatarAnimationExSplit)
			{
				m_AvatarAnimationExSplit.Clear();
				m_AvatarAnimationExSplit = null;
			}

			Material_OnClear();
			XProjBornEntity.scene.RemoveCast(xavatar.instanceId);
		}

		/// 设置部件 Dirty状态
		public void SetDirty()
		{
			// Every name setter funnels here. The part itself loads nothing until LoadAsset runs.
			xavatar.SetPartDirty(partType);
		}
		#endregion // Unity Event / Component Operate

		#region Bone/Animation/Material/Mesh Operate
		/// 获取骨骼
		public Transform GetBone(string boneName)
		{
			// Returns null when no model has been loaded or the name is absent. Keys are transform
			// names with "(Clone)" removed.
			if (null == allBone || !allBone.ContainsKey(boneName))
				return null;
			return allBone[boneName];
		}

		/// 取得顶层SkinnedMeshRenderer
		public SkinnedMeshRenderer skinnedMeshRenderer
		{
			// The first SkinnedMeshRenderer under the model is cached. If the cached one has been
			// disabled, the search runs again and a non-null result replaces it. With no model the
			// cached value is returned unchanged.
			get
			{
				if (transform == null)
				{
					return bodySkinnedMeshRenderer;
				}
                if (bodySkinnedMeshRenderer == null)
                {
                    bodySkinnedMeshRenderer = transform.GetComponentInChildren<SkinnedMeshRenderer>();
                }
                else if (bodySkinnedMeshRenderer != null && bodySkinnedMeshRenderer.enabled == false)
                {
                    SkinnedMeshRenderer sknmeshRender = transform.GetComponentInChildren<SkinnedMeshRenderer>();
                    if (sknmeshRender != null)
                    {
                        bodySkinnedMeshRenderer = sknmeshRender;
                    }
                }
				return bodySkinnedMeshRenderer;
			}
		}
		/// 取得身体材质
		public virtual void GetBodyMaterials(List<Material> list)
		{
			GetRendererMaterials(skinnedMeshRenderer, list);
		}
		/// 取得头发材质
		public virtual void GetHairMaterials(List<Material> list)
		{
			GetRendererMaterials(hairSkinnedMeshRenderer, list);
		}
		/// 取得脸部材质
		public virtual void GetFaceMaterials(List<Material> list)
		{
			GetRendererMaterials(faceSkinnedMeshRenderer, list);
		}
		/// 取得手部材质
		public virtual void GetHandMaterials(List<Material> list)
		{
			GetRendererMaterials(handSkinnedMeshRenderer, list);
		}
		/// 取得腿部材质
		public virtual void GetLegMaterials(List<Material> list)
		{
			GetRendererMaterials(legSkinnedMeshRenderer, list);
		}
		/// 获取帽子材质
		public virtual void GetArmorMaterials(List<Material> list)
		{
			GetRendererMaterials(armorSkinnedMeshRenderer, list);
		}

		/// <summary>
		/// Appends a renderer's materials to list. If list already has entries, the materials are
		/// gathered in a pooled temporary list and then appended, so the caller's entries are kept;
		/// an empty list is filled directly. A null renderer adds nothing.
		/// </summary>
		private void GetRendererMaterials(Renderer renderer, List<Material> list)
		{
			if (renderer)
			{
				if (list.Count > 0)
				{
					var tempList = ListPool<Material>.Get();
					renderer.GetMaterials(tempList);
					list.AddRange(tempList);
					ListPool<Material>.Release(tempList);
				}
				else
				{
					renderer.GetMaterials(list);
				}
			}
		}

		/// 设置动画控制器浮点变量
		public void Anim_SetFloat(int id, float value)
		{
			// Needs a loaded model, because transform is used without a check. A model without an
			// Animator is ignored, and the same holds for the trigger and integer setters below.
			Animator anim = transform.GetComponent<Animator>();
			if (anim)
			{
				anim.SetFloat(id, value);
			}
		}
		/// 设置动画控制器触发器变量
		public void Anim_SetTrigger(int id)
		{
			Animator anim = transform.GetComponent<Animator>();
			if (anim)
			{
				anim.SetTrigger(id);
			}
		}
		/// 设置动画控制器积分变量
		public void Anim_SetInteger(int id, int value)
		{
			Animator anim = transform.GetComponent<Animator>();
			if (anim)
			{
				anim.SetInteger(id, value);
			}
		}

		#endregion // Material/Animation/Mesh

		#region 组件生命周期
		/// 模型完成加载
		private void Component_OnModelLoadComplete()
		{
		}

		/// 模型被清除
		private void Component_OnModelClear()
		{
			SetReplaceRenderActive(0);
		}
		#endregion

		#region 模型替换
		/// <summary>
		/// Binds the replacement component found on the current model. m_rpCom keeps that binding
		/// until the next call.
		/// </summary>
		public void InitReplaceRenderName(string src, string target)
		{
			m_rpCom = EntityRenderReplace.Get(transform);
			if (null != m_rpCom)
			{
				m_rpCom.InitRenderName(src, target);
			}
		}
		/// <summary>
		/// Component_OnModelClear passes index 0. Only a nonzero index turns off the part's shadow
		/// quality through the owner.
		/// </summary>
		public void SetReplaceRenderActive(int index)
		{
			if (null != m_rpCom)
			{
				m_rpCom.SetRenderActive(index);
			}
			if (index == 0) return;

			if (null != skinnedMeshRenderer)
			{
				xavatar.Quality_OnPartShadowQuality(this, false);
			}
		}
		#endregion

		#region 材质替换
		private static int _MultiColorEnabled_ID = Shader.PropertyToID("_MultiColorEnabled");

		MaterialPropertyBlock Material_BodyMaterialPropertyBlock;   // 身体
		public MaterialPropertyBlock bodyMaterialPropertyBlock
		{
			// Each block is created on first access of its public property. Until then its private
			// field stays null, and the refresh and clear methods skip that renderer.
			get { return Material_BodyMaterialPropertyBlock ?? (Material_BodyMaterialPropertyBlock = new MaterialPropertyBlock()); }
		}
		MaterialPropertyBlock Material_HairMaterialPropertyBlock;   // 头发
		public MaterialPropertyBlock hairMaterialPropertyBlock
		{
			get { return Material_HairMaterialPropertyBlock ?? (Material_HairMaterialPropertyBlock = new MaterialPropertyBlock()); }
		}
		MaterialPropertyBlock Material_FaceMaterialPropertyBlock;   // 脸
		public MaterialPropertyBlock faceMaterialPropertyBlock
		{
			get { return Material_FaceMaterialPropertyBlock ?? (Material_FaceMaterialPropertyBlock = new MaterialPropertyBlock()); }
		}

		MaterialPropertyBlock Material_HandMaterialPropertyBlock;   // 手
		public MaterialPropertyBlock handMaterialPropertyBlock
		{
			get { return Material_HandMaterialPropertyBlock ?? (Material_HandMaterialPropertyBlock = new MaterialPropertyBlock()); }
		}
		MaterialPropertyBlock Material_LegMaterialPropertyBlock;    // 腿
		public MaterialPropertyBlock legMaterialPropertyBlock
		{
			get { return Material_LegMaterialPropertyBlock ?? (Material_LegMaterialPropertyBlock = new MaterialPropertyBlock()); }
		}
		MaterialPropertyBlock Material_ArmorMaterialPropertyBlock;    // 装备
		public MaterialPropertyBlock armorMaterialPropertyBlock
		{
			get { return Material_ArmorMaterialPropertyBlock ?? (Material_ArmorMaterialPropertyBlock = new MaterialPropertyBlock()); }
		}

		private XAvatarPartMaterialAnimation Material_Animation;
		/// <summary>
		/// Fetched from the model and bound to this part on first use. It needs a loaded model,
		/// which is why each Material_ wrapper checks transform first, and Material_OnClear drops
		/// it when the model goes.
		/// </summary>
		public XAvatarPartMaterialAnimation materialAnimation
		{
			get
			{
				if (!Material_Animation)
				{
					Material_Animation = transform.TryGetComponent<XAvatarPartMaterialAnimation>();
					Material_Animation.part = this;
				}
				return Material_Animation;
			}
		}

		/// 材质替换
		/// 材质更新
		public void Material_RefreshMaterialPropertyBlock()
		{
			// Each block is pushed only if it was ever created and its renderer exists. For the
			// body, a positive _MultiColorEnabled in the block enables the _MULTICOLOR keyword on
			// each body material, because a property block alone can't switch shader keywords.
			if (null != Material_BodyMaterialPropertyBlock && skinnedMeshRenderer)
			{
				List<Material> list = ListPool<Material>.Get();
				GetBodyMaterials(list);
				foreach (var it in list)
				{
					if (Material_BodyMaterialPropertyBlock.GetFloat(_MultiColorEnabled_ID) > 0.0f)
					{
						it.EnableKeyword("_MULTICOLOR");
					}
				}
				ListPool<Material>.Release(list);
				skinnedMeshRenderer.SetPropertyBlock(Material_BodyMaterialPropertyBlock);
			}
			if (null != Material_HairMaterialPropertyBlock && hairSkinnedMeshRenderer)
			{
				hairSkinnedMeshRenderer.SetPropertyBlock(Material_HairMaterialPropertyBlock);
			}
			if (null != Material_FaceMaterialPropertyBlock && faceSkinnedMeshRenderer)
			{
				faceSkinnedMeshRenderer.SetPropertyBlock(Material_FaceMaterialPropertyBlock);
			}
			if (null != Material_HandMaterialPropertyBlock && handSkinnedMeshRenderer)
			{
				handSkinnedMeshRenderer.SetPropertyBlock(Material_HandMaterialPropertyBlock);
			}
			if (null != Material_LegMaterialPropertyBlock && legSkinnedMeshRenderer)
			{
				legSkinnedMeshRenderer.SetPropertyBlock(Material_LegMaterialPropertyBlock);
			}
			if (null != Material_ArmorMaterialPropertyBlock && armorSkinnedMeshRenderer)
			{
				armorSkinnedMeshRenderer.SetPropertyBlock(Material_ArmorMaterialPropertyBlock);
			}
		}
		/// 清除材质
		public void Material_ClearMaterialPropertyBlock()
		{
			Material_ClearMaterialPropertyBlockBody();
			Material_ClearMaterialPropertyBlockHair();
			Material_ClearMaterialPropertyBlockFace();
			Material_ClearMaterialPropertyBlockHand();
			Material_ClearMaterialPropertyBlockLeg();
			Material_ClearMaterialPropertyBlockArmor();
		}
		/// 清除材质(部位的父类中只处理了Body/Face/Hair 部分的材质替换)
		public void Material_ClearMaterialPropertyBlock2()
		{
			Material_ClearMaterialPropertyBlockBody();
			Material_ClearMaterialPropertyBlockHair();
			Material_ClearMaterialPropertyBlockFace();
		}

		private void Material_OnLoadComplete()
		{
			Material_RefreshMaterialPropertyBlock();
		}

		/// 清除身体材质
		protected void Material_ClearMaterialPropertyBlockBody()
		{
			// Clearing also disables _MULTICOLOR on the body materials, undoing what the refresh
			// enabled, and pushes the emptied block.
			if (null != Material_BodyMaterialPropertyBlock)
			{
				Material_BodyMaterialPropertyBlock.Clear();
				if (bodySkinnedMeshRenderer)
				{
					List<Material> list = ListPool<Material>.Get();
					GetBodyMaterials(list);
					foreach (var it in list)
					{
						it.DisableKeyword("_MULTICOLOR");
					}
					ListPool<Material>.Release(list);
					bodySkinnedMeshRenderer.SetPropertyBlock(Material_BodyMaterialPropertyBlock);
				}
			}
		}
		/// 清除头发材质
		protected void Material_ClearMaterialPropertyBlockHair()
		{
			if (null != Material_HairMaterialPropertyBlock)
			{
				Material_HairMaterialPropertyBlock.Clear();
				if (hairSkinnedMeshRenderer)
				{
					hairSkinnedMeshRenderer.SetPropertyBlock(Material_HairMaterialPropertyBlock);
				}
			}
		}
		/// 清除脸部材质
		protected void Material_ClearMaterialPropertyBlockFace()
		{
			if (null != Material_FaceMaterialPropertyBlock)
			{
				Material_FaceMaterialPropertyBlock.Clear();
				if (faceSkinnedMeshRenderer)
				{
					faceSkinnedMeshRenderer.SetPropertyBlock(Material_FaceMaterialPropertyBlock);
				}
			}
		}
		/// 清除手部分材质
		protected void Material_ClearMaterialPropertyBlockHand()
		{
			if (null != Material_HandMaterialPropertyBlock)
			{
				Material_HandMaterialPropertyBlock.Clear();
				if (handSkinnedMeshRenderer)
				{
					handSkinnedMeshRenderer.SetPropertyBlock(Material_HandMaterialPropertyBlock);
				}
			}
		}
		/// 清除腿部材质
		protected void Material_ClearMaterialPropertyBlockLeg()
		{
			if (null != Material_LegMaterialPropertyBlock)
			{
				Material_LegMaterialPropertyBlock.Clear();
				if (legSkinnedMeshRenderer)
				{
					legSkinnedMeshRenderer.SetPropertyBlock(Material_LegMaterialPropertyBlock);
				}
			}
		}
		/// 清除装备材质
		protected void Material_ClearMaterialPropertyBlockArmor()
		{
			if (null != Material_ArmorMaterialPropertyBlock)
			{
				Material_ArmorMaterialPropertyBlock.Clear();
				if (armorSkinnedMeshRenderer)
				{
					armorSkinnedMeshRenderer.SetPropertyBlock(Material_ArmorMaterialPropertyBlock);
				}
			}
		}
		/// 所有的材质替换引用参数清空
		private void Material_OnClear()
		{
			// Runs on model clear and on Clear. The material animation is reset and released
			// first.
			if (Material_Animation)
			{
				Material_Animation.Clear();
				Material_Animation = null;
			}

			// Only the body, hair and face blocks are cleared here, so the hand, leg and armor
			// blocks keep their values.
			Material_ClearMaterialPropertyBlockBody();
			Material_ClearMaterialPropertyBlockHair();
			Material_ClearMaterialPropertyBlockFace();
		}

		/// 材质透明度变化动画
		public void Material_FadeAnimation(float value, float time, float delay = 0.0f, bool removePart = false)
		{
			// With no model the fade can't run. A fade toward a positive value sets visible, so
			// the next loaded model is shown.
			if (!transform)
			{
				if (value > 0.0f)
				{
					visible = true;
				}
				return;
			}
			materialAnimation.Fade(value, time, delay, removePart);
		}

		/// 材质消融动画
		public void Material_DissolveAnimation(float value, float time, float delay = 0.0f)
		{
			if (!transform)
			{
				return;
			}
			materialAnimation.Dissolve(value, time, delay);
		}

		/// 材质冰冻动画
		public void Material_FrozenAnimation(bool sign)
		{
			if (!transform)
			{
				return;
			}
			materialAnimation.Frozen(sign);
		}
		/// 材质麻痹动画
		public void Material_ParalysisAnimation(bool sign)
		{
			if (!transform)
			{
				return;
			}
			materialAnimation.Paralysis(sign);
		}
		/// 半透模式角色透视动画
		public void Material_InvisibleAnimation(bool sign)
		{
			if (!transform)
			{
				return;
			}
			materialAnimation.Invisible(sign);
		}

		/// 是否半透模式角色透视动画
		public void MeshMaterial_InvisibleAnimation(bool sign)
		{
			if (!transform)
			{
				return;
			}
			materialAnimation.MeshInvisible(sign);
		}

		public void Perspective_InvisibleAnimation(bool sign)
		{
			if (!transform)
			{
				return;
			}
			materialAnimation.Perspective_InvisibleAnimation(sign);
		}
		/// 材质闪光动画
		public void Material_ShiningAnimation(bool sign, Color ShiningColor, float ShiningStrength, Color UpShiningColor, float ShiningUpIntensity)
		{
			if (!transform)
			{
				return;
			}
			materialAnimation.Shining(sign, ShiningColor, ShiningStrength, UpShiningColor, ShiningUpIntensity);
		}
		/// <summary>
		/// Only for scene avatars. Keeps a sibling copy of a named renderer object, suffixed
		/// "_forFadeOut", to cross-fade a mesh change. clear destroys the copy; copyOnly snapshots
		/// the current mesh, materials, bounds and bones into the hidden copy; a later plain call
		/// fades the copy out and the live renderer in.
		/// </summary>
		public SkinnedMeshRenderer Material_ModelFadeIn(string rendererName = "skin_body", bool copyOnly = false, bool clear = false)
		{
			if (XAvatar.AvatarType.Scene != xavatar.avatarType)
			{
				return null;
			}

			if (!transform)
			{
				return null;
			}

			Transform org = transform.Find(rendererName);
			if (!org)
			{
				return null;
			}

			SkinnedMeshRenderer skRender = null;
			// Only skin_body, skin_hair and skin_face resolve a renderer, and any other name
			// returns null. A cached part renderer takes priority over the component on the found
			// child.
			if ("skin_body" == rendererName)
			{
				skRender = bodySkinnedMeshRenderer ? bodySkinnedMeshRenderer : org.TryGetComponent<SkinnedMeshRenderer>();
			}
			else if ("skin_hair" == rendererName)
			{
				skRender = hairSkinnedMeshRenderer ? hairSkinnedMeshRenderer : org.TryGetComponent<SkinnedMeshRenderer>();
			}
			else if ("skin_face" == rendererName)
			{
				skRender = faceSkinnedMeshRenderer ? faceSkinnedMeshRenderer : org.TryGetComponent<SkinnedMeshRenderer>();
			}

			if (!skRender || !org)
			{
				return null;
			}

			Transform cpy = transform.Find(rendererName + "_forFadeOut");
			if (!cpy && !clear)
			{
				GameObject cpyObj = Object.Instantiate(org.gameObject);
				cpyObj.transform.SetParentOEx(org.transform.parent);
				cpyObj.name = rendererName + "_forFadeOut";
				cpy = cpyObj.transform;
			}

			// Clearing also forgets the last faded mesh, so the next fade is not skipped by the
			// same-mesh check.
			if (clear)
			{
				lastBodySharedMesh = null;
				if (cpy)
					Object.Destroy(cpy.gameObject);
				cpy = null;
				return null;
			}

			if (!cpy)
			{
				return null;
			}
			SkinnedMeshRenderer cpySkm = cpy.TryGetComponent<SkinnedMeshRenderer>();

			// The root bone is looked up by name in the bone map, so it points at this model's
			// skeleton. The copy stays inactive until the fade starts.
			if (copyOnly)
			{
				cpySkm.sharedMesh = skRender.sharedMesh;
				cpySkm.sharedMaterials = skRender.sharedMaterials;
				cpySkm.localBounds = skRender.localBounds;
				Transform rootBone = skRender.rootBone;
				if (rootBone)
				{
					cpySkm.rootBone = GetBone(rootBone.name);
				}
				cpySkm.bones = skRender.bones;
				cpySkm.gameObject.SetActive(false);
				return cpySkm;
			}

			// The same mesh as the last fade means nothing has changed since then, so the existing
			// copy is returned without restarting the fade.
			if (lastBodySharedMesh == skRender.sharedMesh)
				return cpySkm;

			cpySkm.gameObject.SetActive(true);
			Material_SetupModelFade(cpySkm, false);
			Material_SetupModelFade(skRender, true);
			lastBodySharedMesh = skRender.sharedMesh;
			return cpySkm;
		}
		protected Mesh lastBodySharedMesh = null;
		int _ModelFadeParam = Shader.PropertyToID("_ModelFadeParam");
		int _SrcBlend = Shader.PropertyToID("_SrcBlend");
		int _DstBlend = Shader.PropertyToID("_DstBlend");

		int _OffsetFactor = Shader.PropertyToID("_OffsetFactor");
		int _OffsetUnit = Shader.PropertyToID("_OffsetUnit");

		int _ModelFadePreview = Shader.PropertyToID("_ModelFadePreview");
		int _ModelFadeWaveParam_ID = Shader.PropertyToID("_ModelFadeWaveParam");
		/// <summary>
		/// The base vector written to _ModelFadeWaveParam. Fade-out lowers y by 0.01 and w by 0.3,
		/// giving (3.5, 0.02, 0, 0).
		/// </summary>
		Vector4 ModelFadeWaveParam = new Vector4(3.5f, 0.03f, 0.0f, 0.3f);

		int _OffsetFactorVal = 1;
		int _OffsetUnitVal = 1;
		/// <summary>
		/// A scratch vector and block reused across calls on this part. Each call overwrites the
		/// fields it uses before writing them to a renderer.
		/// </summary>
		Vector4 s_temp_v4 = Vector4.zero;
		MaterialPropertyBlock block = new MaterialPropertyBlock();
		/// <summary>
		/// Setup dissolve fade effect here...
		/// </summary>
		public void Material_SetupModelFade(SkinnedMeshRenderer targetRenderer, bool fadeIn)
		{
			// 基础时间
			float baseTime = 0.45f;
			// 波形起始的基础时间
			float distTimeRate = 1.2f;
			// Writes a timed fade into one renderer: _ModelFadeParam gets a start time, a later
			// time, a signed radius and a height, and each material instance is switched to alpha
			// blending in the transparent queues. 0.45 × 1.2 gives the 0.54 s gap between x and y.
			float distTime = distTimeRate * baseTime;
			// 基础半径
			float baseF = 3.0f;

			Vector4 waveParam = ModelFadeWaveParam;
			waveParam.y -= (fadeIn ? 0.0f : 0.01f);
			waveParam.w -= (fadeIn ? 0.0f : 0.3f);

			// The radius becomes 4, so z is +4 for fade-in and -4 for fade-out.
			baseF = baseF + 1;

			// Fade-in on the body renderer writes into the part's body block, so the fade values
			// stay with later body refreshes; other renderers and fade-out use the shared scratch
			// block so their values stay separate.
			MaterialPropertyBlock mat = (fadeIn && targetRenderer == skinnedMeshRenderer) ? (bodyMaterialPropertyBlock) : block;
			targetRenderer.GetPropertyBlock(mat);
			s_temp_v4.x = Time.realtimeSinceStartup + 0.0f;
			s_temp_v4.z = (baseF) * (fadeIn ? 1 : -1);
			// w is the renderer's world height minus one unit; a renderer at y = 10 gives 9.
			s_temp_v4.w = targetRenderer.gameObject.transform.position.y - 1;

			int forbbiedRenderQueueAdd = 3000;

			if (fadeIn)
			{
				s_temp_v4.y = s_temp_v4.x + distTime;
				// Reading materials gives this renderer its own material instances, so the
				// keyword, blend and queue changes don't reach shared materials.
				foreach (Material mm in targetRenderer.materials)
				{
					mm.EnableKeyword("_USE_CHARACTER_EFFECT");
					mm.SetFloat(_OffsetFactor, (float)_OffsetFactorVal);
					mm.SetFloat(_OffsetUnit, (float)_OffsetUnitVal);
					mm.SetFloat(_SrcBlend, (float)UnityEngine.Rendering.BlendMode.SrcAlpha);
					mm.SetFloat(_DstBlend, (float)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);

					// A queue below 3000 is raised to 3000. At or above 3000 the expression equals
					// the old queue plus 2, so 3010 becomes 3012 and the fading-in renderer sorts
					// after the copy, which gets plus 1.
					if (mm.renderQueue < forbbiedRenderQueueAdd)
					{
						mm.renderQueue = forbbiedRenderQueueAdd;
					}
					else
					{
						//保活对象渲染时会有突变
						mm.renderQueue = forbbiedRenderQueueAdd + (mm.renderQueue - forbbiedRenderQueueAdd) + 2;
					}
				}
			}
			else
			{
				// Fade-out ends 0.01 s later than fade-in, and its depth offsets are -1, -1
				// instead of the fade-in's +1, +1.
				s_temp_v4.y = s_temp_v4.x + distTime + 0.01f;
				foreach (Material mm in targetRenderer.materials)
				{
					mm.EnableKeyword("_USE_CHARACTER_EFFECT");
					mm.SetFloat(_OffsetFactor, -(float)_OffsetFactorVal);
					mm.SetFloat(_OffsetUnit, -(float)_OffsetUnitVal);
					mm.SetFloat(_SrcBlend, (float)UnityEngine.Rendering.BlendMode.SrcAlpha);
					mm.SetFloat(_DstBlend, (float)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);

					if (mm.renderQueue < forbbiedRenderQueueAdd)
					{
						mm.renderQueue = forbbiedRenderQueueAdd;
					}
					else
					{
						//保活对象渲染时会有突变
						mm.renderQueue = forbbiedRenderQueueAdd + (mm.renderQueue - forbbiedRenderQueueAdd) + 1;
					}
				}
			}
			mat.SetVector(_ModelFadeParam, s_temp_v4);
			mat.SetVector(_ModelFadeWaveParam_ID, waveParam);
			targetRenderer.SetPropertyBlock(mat);
		}
		#endregion // 材质替换
	}
	#endregion // XAvatarPart
}
