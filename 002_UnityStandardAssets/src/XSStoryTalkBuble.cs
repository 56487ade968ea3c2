/*
 * Keeps a speech bubble facing the camera above a target, and fades and scales it by camera
 * distance.
 */
using UnityEngine;

public class XSStoryTalkBuble : MonoBehaviour
{
	public Transform camera;

	public Transform target;

	public CanvasGroup canvasGroup;

	public GameObject textGo;

	private string content;

	/// <summary>
	/// Offset in the target's local space, so TransformPoint applies the target's rotation and
	/// scale to it.
	/// </summary>
	private Vector3 m_TargetNullOffeset = new Vector3(0f, 2f, 0f);

	public float alpha = 1f;

	public float fadeSpeed = 7f;

	public float FADE_DISTANCE = 30.6f;

	public float FADE_THRESHOLD = 0.1f;

	public float SIZE_MAX = 1.8f;

	public float SIZE_THRESHOLD = 0.12f;

	public void Update()
	{
		if (!(bool)target || !(bool)camera)
		{
			return;
		}
		base.transform.rotation = Quaternion.LookRotation(camera.forward);
		base.transform.position = target.TransformPoint(m_TargetNullOffeset);
		float num = 1f;
		float num2 = Vector3.Distance(camera.position, base.transform.position);
		float num3 = Mathf.Max(num2 - FADE_DISTANCE, 0f);
		// With the defaults, a distance of 35.6 gives 1 - 5 * 0.1 = 0.5, which reaches 0 at 40.6.
		// The alpha field caps the result.
		num = Mathf.Min(Mathf.Max(1f - num3 * FADE_THRESHOLD, 0f), alpha);
		// Scale grows with distance until 15 units, where 15 * 0.12 reaches SIZE_MAX of 1.8.
		base.transform.localScale = Vector3.one * Mathf.Min(SIZE_MAX, num2 * SIZE_THRESHOLD);
		// Mathf.Lerp clamps its factor, so a fadeSpeed * deltaTime above 1 snaps to the target. A
		// fadeSpeed of zero or less sets it directly.
		canvasGroup.alpha = ((fadeSpeed > 0f) ? Mathf.Lerp(canvasGroup.alpha, num, fadeSpeed * Time.deltaTime) : num);
	}

	private void Start()
	{
	}

	private void OnEnable()
	{
	}
}
