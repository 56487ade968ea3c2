/*
 * On Start, copies the stored lightmap index and scale-offset onto each listed renderer that is
 * set and whose stored index is not -1.
 */
using UnityEngine;

public class XStreamSceneObject : MonoBehaviour
{
	[System.Serializable]
	public class ObjectInfo {
		public Renderer renderer;	
		/// <summary>
		/// A value of -1 leaves the renderer's lightmap untouched.
		/// </summary>
		public int lightmapIndex = -1;
		public Vector4 lightmapScaleOffset = Vector4.zero;
	}
	
	public LODGroup lodGroup;
	public ObjectInfo[] infos;
	
	void Start()
	{
		InitObjectInfo();
	}
	
	void InitObjectInfo()
	{
		for(int i = 0; i < infos.Length; i++)
		{
			if(infos[i].renderer && infos[i].lightmapIndex != -1)
			{
				infos[i].renderer.lightmapIndex = infos[i].lightmapIndex;
				infos[i].renderer.lightmapScaleOffset = infos[i].lightmapScaleOffset;
			}
		}
	}
}
