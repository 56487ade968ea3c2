/*
 * Builds the body, hair and face skinned meshes of avatar part type 0 by copying renderer data
 * from source prefabs onto fixed child objects of the part. LoadAsset runs the base loading and
 * then LoadSkinModel. LoadSkinModel rebuilds only those slots whose prefab is set and whose name
 * differs from the last one applied. InitSkinRendererInfo picks a source renderer and reuses or
 * creates the target renderer. It copies mesh, materials and bounds, rebinds root and bone
 * transforms by name through GetBone, and reports completion once IsLoadComplete is true.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class XStoryAvatarBodyPart : XStoryAvatarPartNew
{
	public XStoryAvatarBodyPart(XStoryAvatarNew xavatar, int partType) : base(xavatar, partType)
	{
	}

	public GameObject bodyAssetPrefab;
	public GameObject hairAssetPrefab;
	public GameObject faceAssetPrefab;

	private string m_BodyAssetName;
	private string m_HairAssetName;
	private string m_FaceAssetName;

	public override void LoadAsset()
	{
		base.LoadAsset();
		// LoadSkinModel needs the part's transform to find the skin_* children, so it is skipped
		// until that transform exists.
		if (transform)
		{
			LoadSkinModel();
		}
	}

	private void LoadSkinModel()
	{
		// Only the name is compared, so a different prefab with the same name is not reapplied.
		// The name is recorded even when InitSkinRendererInfo returns null, so a failed slot is
		// not retried for that prefab.
		if (bodyAssetPrefab && m_BodyAssetName != bodyAssetPrefab.name)
		{
			InitSkinRendererInfo("skin_body", bodyAssetPrefab);
			m_BodyAssetName = bodyAssetPrefab.name;
		}
		if (hairAssetPrefab && m_HairAssetName != hairAssetPrefab.name)
		{
			InitSkinRendererInfo("skin_hair", hairAssetPrefab);
			m_HairAssetName = hairAssetPrefab.name;
		}
		if (faceAssetPrefab && m_FaceAssetName != faceAssetPrefab.name)
		{
			InitSkinRendererInfo("skin_face", faceAssetPrefab);
			m_FaceAssetName = faceAssetPrefab.name;
		}
	}

	private SkinnedMeshRenderer InitSkinRendererInfo(string rendererName, GameObject rawGameObject)
	{
		Transform rendererTs = transform.Find(rendererName);
		if (!rendererTs)
		{
			Debug.Log(string.Format("XAvatarBodyPart.InitSkinRendererInfo rendererTs == null rendererName: {0}", rendererName));
			return null;
		}

		var rawSkinnedMeshRenderers = rawGameObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);
		// The first renderer in hierarchy order, inactive ones included, is the default source.
		var rawRenderer = rawSkinnedMeshRenderers != null && rawSkinnedMeshRenderers.Length > 0 ? rawSkinnedMeshRenderers[0] : null;
		if (!rawRenderer)
		{
			Debug.Log(string.Format("XAvatarBodyPart.InitSkinRendererInfo rawRenderer == null rendererName: {0}", rendererName));
			return null;
		}

		bool isHXMode = false;
		if (XSInterface.gameInterface != null) {
			isHXMode = XSInterface.gameInterface.IsHXMode();
		}
		// When this mode is on for the body and the default renderer's name lacks "sh", the loop
		// keeps the last renderer whose name contains "sh", since it does not break on a match.
		// With no match, the default stays.
		if (isHXMode && rendererName == "skin_body" && rawSkinnedMeshRenderers.Length > 1 && !rawRenderer.name.Contains("sh")) {
			foreach (var item in rawSkinnedMeshRenderers) {
				if (item.name.Contains("sh")) {
					rawRenderer = item;
				}
			}
		}
		SkinnedMeshRenderer meshRenderer = null;

		//from exist
		var existMeshRender = rendererTs.GetComponent<SkinnedMeshRenderer>();
		if (existMeshRender == null)
		{
			existMeshRender = rendererTs.gameObject.AddComponent<SkinnedMeshRenderer>();
		}

		// A renderer cached from an earlier load wins over the child's component, so each slot
		// keeps writing into the same renderer across reloads. The child still gets a
		// SkinnedMeshRenderer added if it had none.
		if (rendererName == "skin_body")
		{
			meshRenderer = bodySkinnedMeshRenderer ? bodySkinnedMeshRenderer : existMeshRender;
			bodySkinnedMeshRenderer = meshRenderer;
		}
		else if (rendererName == "skin_hair")
		{
			meshRenderer = hairSkinnedMeshRenderer ? hairSkinnedMeshRenderer : existMeshRender;
			hairSkinnedMeshRenderer = meshRenderer;
		}
		else if (rendererName == "skin_face")
		{
			meshRenderer = faceSkinnedMeshRenderer ? faceSkinnedMeshRenderer : existMeshRender;
			faceSkinnedMeshRenderer = meshRenderer;
		}

		meshRenderer.receiveShadows = false;

		meshRenderer.sharedMesh = rawRenderer.sharedMesh;
		meshRenderer.sharedMaterials = rawRenderer.sharedMaterials;
		meshRenderer.localBounds = rawRenderer.localBounds;

		// Without a source root bone, the target keeps whatever rootBone it already had.
		if (rawRenderer.rootBone)
		{
			meshRenderer.rootBone = GetBone(rawRenderer.rootBone.name);
		}

		// 设置渲染层级
		if (xavatar.layer != -1)
			SetLayer(rendererTs, xavatar.layer, true);
		else
			SetLayer(rendererTs, xavatar.mTransform.gameObject.layer, true);

		// With a "bones" child the bone list follows its child order; without it the source bones
		// are remapped by name. Missing bones are dropped, which shifts later indices.
		var skeletonBones = rawGameObject.transform.Find("bones");
		var boneTs = new List<Transform>();
		if (skeletonBones)
		{
			foreach (Transform bone in skeletonBones)
			{
				var bTs = GetBone(bone.name);
				if (bTs)
				{
					boneTs.Add(bTs);
				}
				else
				{
					if (Application.isEditor)
					{
						Debug.LogErrorFormat("XAvatarBodyPart.InitSkinRendererInfo 蒙皮缺少骨骼会导致模型无法正常显示 {0}  ->   {1}", rawGameObject.name, bone.name);
					}
				}
			}
		}
		else
		{
			// In this branch, missing bones are dropped without the editor error logged by the
			// branch above.
			foreach (var bone in rawRenderer.bones)
			{
				var bTs = GetBone(bone.name);
				if (bTs)
				{
					boneTs.Add(bTs);
				}
			}
		}
		meshRenderer.bones = boneTs.ToArray();

		// This check runs after each rebuilt slot, so one LoadSkinModel call can invoke completion
		// and OnVisible up to three times once loading counts as complete.
		if (IsLoadComplete())
		{
			InvokePartComplete();
			OnVisible();
		}

		return meshRenderer;
	}
}
