/*
 * Reparents effect objects that are children of this GameObject onto matching bones of an avatar
 * skeleton. Removing "_boneeff" from a child's name gives its bone name. AttachBone builds that
 * lookup once, applies the layer, attaches each effect whose bone exists and hides the rest.
 */
using UnityEngine;
using System.Collections.Generic;

public class XStoryAvatarBoneEffect : MonoBehaviour
{
	private Dictionary<string, Transform> m_BoneEffects;
	private Transform m_CacheTransform;

	private void InitBones()
	{
		m_BoneEffects = new Dictionary<string, Transform>();
		m_CacheTransform = transform;
		// The table is built once, so children added after the first AttachBone are never
		// attached. With duplicate names, the first child wins.
		foreach (Transform child in m_CacheTransform)
		{
			string chidlBoneName = child.name.Replace("_boneeff", "");
			if (!m_BoneEffects.ContainsKey(chidlBoneName))
			{
				m_BoneEffects.Add(chidlBoneName, child);
			}
		}
	}

	public void AttachBone(Dictionary<string, Transform> bones, int layer)
	{
		if (m_BoneEffects == null)
		{
			InitBones();
		}

		SetLayer(m_CacheTransform, layer, true);

		foreach (var kv in m_BoneEffects)
		{
			Transform parentBone;
			if (bones.TryGetValue(kv.Key, out parentBone))
			{
				if (!kv.Value.gameObject.activeSelf)
				{
					kv.Value.gameObject.SetActive(true);
				}
				SetParentEx(kv.Value, parentBone);
			}
			else
			{
				// A hidden effect keeps its current parent, so it stays under whatever bone it was
				// last attached to.
				kv.Value.gameObject.SetActive(false);
			}
		}
	}

	private void OnDestroy()
	{
		if (m_BoneEffects != null)
		{
			m_BoneEffects.Clear();
		}
	}

	public void SetLayer(Transform t, int layer, bool allChild = false)
	{
		t.gameObject.layer = layer;
		if (allChild)
		{
			for (int i = 0; i < t.childCount; i++)
			{
				var child = t.GetChild(i);
				SetLayer(child, layer, allChild);
			}
		}
	}

	private void SetParentEx(Transform t, Transform parent)
	{
		Vector3 p = t.localPosition;
		Vector3 l = t.localScale;
		Vector3 e = t.localEulerAngles;

		// SetParent keeps the world pose by default, so the saved local values are written back.
		// An effect at local (0, 0.1, 0) ends up at (0, 0.1, 0) in the bone's space.
		t.SetParent(parent);
		t.localPosition = p;
		t.localScale = l;
		t.localRotation = Quaternion.Euler(e);
	}
}
