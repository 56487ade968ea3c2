/*
 * Shows every UI element under the pointer as a debug overlay. Update raycasts through the current
 * EventSystem into the shared m_RaycastResult list while a touch is active, or on a right-click
 * with Left Control held. OnGUI draws each stored hit as a red, left-aligned button on the right
 * half of the screen while a touch or Left Control is held. The list keeps its last hits between
 * raycasts, so the overlay shows the most recent set.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class SelectedObjectHelper : MonoBehaviour
{
        List<RaycastResult> m_RaycastResult = new List<RaycastResult>();
        
        void Update()
        {
                if (UnityEngine.Input.touchCount > 0 || (Input.GetMouseButtonDown(1) && Input.GetKey(KeyCode.LeftControl)))
                {
                        PointerEventData pointerEvent = new PointerEventData(EventSystem.current);
                        pointerEvent.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                        EventSystem.current.RaycastAll(pointerEvent, m_RaycastResult);
                }
        }

	GUIStyle m_ButtonGUIStyle = null;
	void OnGUI()
	{
                // The style is built lazily inside OnGUI because GUI.skin can only be read during
                // OnGUI calls.
                if(m_ButtonGUIStyle == null)
                {
                        m_ButtonGUIStyle = new GUIStyle(GUI.skin.button);
                        m_ButtonGUIStyle.alignment = TextAnchor.MiddleLeft;
                        m_ButtonGUIStyle.fontSize = 23;
                }
                if (UnityEngine.Input.touchCount > 0 || Input.GetKey(KeyCode.LeftControl))
                {
                        var bak = GUI.contentColor;
                        GUI.contentColor = Color.red;
                        GUILayout.BeginArea(new Rect(Screen.width * 0.5f , 0 , Screen.width , Screen.height));
                        if(m_RaycastResult.Count > 0 )
                        {
                                for (int i = 0; i < m_RaycastResult.Count; ++i)
                                {
                                        GUILayout.Button(m_RaycastResult[i].ToString(), m_ButtonGUIStyle);
                                }
                        }
                        GUILayout.EndArea();
                        GUI.contentColor = bak;
                }
        }
}
