/*
 * Component exposing a read-only reference to an XAvatarBoneData asset.
 */
using UnityEngine;

public class XAvatarSkinned : MonoBehaviour
{
	[SerializeField]
	private XAvatarBoneData m_XAvatarBoneData;
	public XAvatarBoneData xAvatarBoneData{ get { return m_XAvatarBoneData; } }
}
