/*
 * Makes the box collider a trigger and, only while playing in the editor, logs an error when the
 * OffMeshLink or its start or end transform is missing.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;

[RequireComponent(typeof(OffMeshLink))]
[RequireComponent(typeof(BoxCollider))]
[ExecuteInEditMode]
public class SkipTriggerScript : MonoBehaviour
{
	[Header("向前跳跃")]
	public string jumpIdForward = "100";

	[Header("向后跳跃")]
	public string jumpIdBack = "100";

	[HideInInspector]
	public OffMeshLink offLink;

	private void Awake()
	{
		this.offLink = base.gameObject.GetComponent<OffMeshLink>();
		base.gameObject.GetComponent<BoxCollider>().isTrigger = true;
		if (Application.isEditor && Application.isPlaying)
		{
			if (this.offLink == null)
			{
				Debug.LogError(base.gameObject.name + "  必须绑定OffMeshLink组件...");
				// Stops here because the transform checks below would read the missing link.
				return;
			}
			if (this.offLink.endTransform == null)
			{
				Debug.LogError(base.gameObject.name + "  OffMeshLink组件,没有指定 endTransform");
			}
			if (this.offLink.startTransform == null)
			{
				Debug.LogError(base.gameObject.name + "  OffMeshLink组件,没有指定 startTransform");
			}
		}
	}
}
