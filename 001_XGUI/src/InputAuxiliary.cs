/*
 * Routes keyboard input to static handler tables: callers register actions per key, and one
 * persistent InputAuxiliary object polls them each frame in Update. The static constructor creates
 * that object the first time the class is used, and parents it under "selnero" if that object
 * exists. Plain and Ctrl handlers fire on key release; double handlers get true on press and false
 * on release.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class InputAuxiliary : MonoBehaviour {
    static Dictionary<KeyCode, UnityAction> m_EventMap = new Dictionary<KeyCode, UnityAction>();
    static Dictionary<KeyCode, UnityAction<bool>> m_EventDoubleMap = new Dictionary<KeyCode, UnityAction<bool>>();
    static Dictionary<KeyCode, UnityAction> m_CtrlEventMap = new Dictionary<KeyCode, UnityAction>();

    static InputAuxiliary() {
        GameObject go = new GameObject("InputAuxiliary", typeof(InputAuxiliary));
        DontDestroyOnLoad(go);
        var xparent = GameObject.Find("selnero");
        if (xparent != null) {
            go.transform.SetParent(xparent.transform);
        }
    }

    /// <summary>
    /// Each key holds one combined delegate; a repeat registration is appended, so all handlers for
    /// a key run in registration order.
    /// </summary>
    public static void RegisterKey(KeyCode keycode, UnityAction action) {
        UnityAction tempAction;
        if (!m_EventMap.TryGetValue(keycode, out tempAction)) {
            m_EventMap.Add(keycode, action);
        } else {
            tempAction += action;
            m_EventMap[keycode] = tempAction;
        }
    }

    public static void RegisterDoubleKey(KeyCode keycode, UnityAction<bool> action) {
        UnityAction<bool> tempAction;
        if (!m_EventDoubleMap.TryGetValue(keycode, out tempAction)) {
            m_EventDoubleMap.Add(keycode, action);
        } else {
            tempAction += action;
            m_EventDoubleMap[keycode] = tempAction;
        }
    }

    public static void RegisterCtrlKey(KeyCode keycode, UnityAction action) {
        UnityAction tempAction;
        if (!m_CtrlEventMap.TryGetValue(keycode, out tempAction)) {
            m_CtrlEventMap.Add(keycode, action);
        } else {
            tempAction += action;
            m_CtrlEventMap[keycode] = tempAction;
        }
    }

    void Update() {
        // 检查按键是否对应ctrl
        if (Input.GetKey(KeyCode.LeftControl)) {
            // Iterating a copy lets a handler register keys during Invoke without changing the
            // dictionary mid-enumeration, which would throw.
            foreach (var keyAction in new List<KeyValuePair<KeyCode, UnityAction>>(m_CtrlEventMap)) {
                if (Input.GetKeyUp(keyAction.Key)) {
                    keyAction.Value.Invoke();
                }
            }
        } else {
            // This branch runs only while LeftControl is up, and right Control is not checked. So
            // a Ctrl chord never also fires the plain or double handler for the same key.
            foreach (var keyAction in new List<KeyValuePair<KeyCode, UnityAction>>(m_EventMap)) {
                if (Input.GetKeyUp(keyAction.Key)) {
                    keyAction.Value.Invoke();
                }
            }
            foreach (var keyAction in new List<KeyValuePair<KeyCode, UnityAction<bool>>>(m_EventDoubleMap)) {
                // If press and release land in the same frame, only Invoke(true) runs, because
                // GetKeyDown is tested first.
                if (Input.GetKeyDown(keyAction.Key)) {
                    keyAction.Value.Invoke(true);
                } else if (Input.GetKeyUp(keyAction.Key)) {
                    keyAction.Value.Invoke(false);
                }
            }
        }
    }

    public void OnDestroy() {
        // Destroying the object empties and releases all three tables, dropping every registered
        // handler.
        m_EventMap.Clear();
        m_EventMap = null;
        m_EventDoubleMap.Clear();
        m_EventDoubleMap = null;
        m_CtrlEventMap.Clear();
        m_CtrlEventMap = null;
    }
}
