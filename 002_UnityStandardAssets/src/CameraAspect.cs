/*
 * Forces a camera's aspect to width over height, defaulting to this object's camera.
 */
using UnityEngine;

public class CameraAspect : MonoBehaviour
{
	public Camera targetCamera;

	public float width = 1280f;

	public float height = 720f;

	public void Awake()
	{
		if (null == this.targetCamera)
		{
			this.targetCamera = base.GetComponent<Camera>();
		}
		this.SetAspect(this.width, this.height);
	}

	public void SetAspect(float w, float h)
	{
		this.width = w;
		this.height = h;
		if (null != this.targetCamera)
		{
			// 1280 over 720 gives about 1.78.
			this.targetCamera.aspect = this.width / this.height;
		}
	}
}
