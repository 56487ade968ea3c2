/*
 * Asset holding a root bone name and an array of bone names.
 */
using UnityEngine;

public class XAvatarBoneData : ScriptableObject
{
	[SerializeField]
	private string m_RootBoneName;
	public string rootBoneName{ get { return m_RootBoneName; } }

	public string[] m_BoneNames;
	public string[] boneNames{ get { return m_BoneNames; } }
}
