using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Drives the MMOCamera found in children from mouse input: the right button pans the focus target,
/// left or middle orbits, and the wheel feeds depth.
/// </summary>
public class XEditorCameraController : MonoBehaviour {
	private MMOCamera m_MMOCamera;

	private Transform m_CameraTs;

	void Start () {
		m_MMOCamera = GetComponentInChildren<MMOCamera>();
		// Requires an MMOCamera in children with a Camera below it, or Start throws.
		m_CameraTs = m_MMOCamera.GetComponentInChildren<Camera>().transform;
	}

	private List<RaycastResult> result = new List<UnityEngine.EventSystems.RaycastResult>();
	private void Update () {
		// Input is ignored until the camera has a target to move around.
		if (m_MMOCamera == null || m_MMOCamera.Target == null)
			return;
		// Speed grows with distance: currentDist 50 gives 5. Anything below 30 is floored at 3.
		float lerpSpeed = Mathf.Max(m_MMOCamera.currentDist / 10, 3);
		if (Input.touchCount > 0) //touch is active
		{
			// A two-finger gesture is dropped when either finger is over UI.
			if (Input.touchCount == 2) {
				//如果按在UI上面，就直接跳过
				if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId) ||
					UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(1).fingerId)) {
					return;
				}
				// Store both touches.
				Touch touchZero = Input.GetTouch(0);
				Touch touchOne = Input.GetTouch(1);

				// Find the position in the previous frame of each touch.
				Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
				Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

				// Find the magnitude of the vector (the distance) between the touches in each frame.
				float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;

				// Find the magnitude of the vector (the distance) between the touches in each frame.
				float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

				// Find the difference in the distances between each frame.
				float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
			}
			else {
				Touch t = Input.touches[0];
				if (t.phase == TouchPhase.Moved) {
					//如果按在UI上面，就直接跳过
					if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(t.fingerId)) {
						return;
					}
					Vector2 deltaPos = t.deltaPosition;
					Vector2 normDelta = deltaPos.normalized;
					normDelta *= 0.3f;

					var touchX = t.position.x;
					var posXPer = touchX - Screen.width * 0.5f;
				}
			}
		}
		else {
			PointerEventData eventData = new PointerEventData(EventSystem.current);
			eventData.position = Input.mousePosition;
			result.Clear();
			EventSystem.current.RaycastAll(eventData, result);
			if (result.Count > 0) {
				// With no UI hit, input passes. When something is hit, only a topmost object whose
				// name contains "TouchLayer" lets the camera react.
				if(!result[0].gameObject.name.Contains("TouchLayer")) return;
			}
			
			float xMove = Input.GetAxis("Mouse X");
			float yMove = Input.GetAxis("Mouse Y");
			//right button press
			if (Input.GetKey(KeyCode.Mouse1)) {
				// Forward is flattened onto XZ, so vertical mouse motion slides along the ground
				// rather than into it.
				Vector3 pos = m_CameraTs.right * (-xMove) + Vector3.Scale(m_CameraTs.forward, new Vector3(1, 0, 1)).normalized * (-yMove);
				// Zeroing y keeps the focus target at its current height.
				pos.y = 0;
				m_MMOCamera.Target.position += pos * lerpSpeed * 0.5f;
			}
			//left or middle button press
			else if (Input.GetKey(KeyCode.Mouse0) || Input.GetKey(KeyCode.Mouse2)) {
				// Mouse Y is inverted before it is passed to SimpleControll.
				Vector3 pos = new Vector3(xMove, -yMove, 0);
				pos *= lerpSpeed;
				m_MMOCamera.SimpleControll(pos);
			}

			//mouse scroll
			var mouseWheel = Input.mouseScrollDelta;
			// The wheel is checked apart from the buttons, so scrolling works while dragging. Its
			// step is twice the pan speed factor.
			if (mouseWheel.magnitude != 0) {
				Vector3 pos = new Vector3(0, 0, -Input.mouseScrollDelta.y);
				pos *= lerpSpeed * 2;
				m_MMOCamera.SimpleControll(pos);
			}
		}
	}
}
