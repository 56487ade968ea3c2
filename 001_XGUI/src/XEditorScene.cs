/*
 * Lazily created singleton that builds, and keeps across scene loads, the editor viewport: a
 * holder for named grid assist lines, a ground grid that starts hidden, and an MMOCamera rig aimed
 * at a FocusTarget and driven by XEditorCameraController. Grid visibility and size are properties
 * that forward to the ground grid.
 */
using System.Collections.Generic;
using UnityEngine;

public class XEditorScene : MonoBehaviour {
    private static XEditorScene s_Instance;
    public static XEditorScene Instance {
        get {
            // Unity's overloaded null check also treats a destroyed instance as missing, so a
            // later access builds a new rig; AddComponent runs Awake at once on the new active
            // object, so the rig exists before the getter returns.
            if (s_Instance == null) {
                GameObject runInObject = new GameObject("XEditorScene");
                s_Instance = runInObject.AddComponent<XEditorScene>();
            }
            return s_Instance;
        }
    }

    private Transform m_Transform;

    private XEditorGroundGrid m_XEditorGroundGrid;
    private Transform m_GridAssistLineParent;

    private MMOCamera m_MMOCamera;
    private Transform m_CameraRoot;
    private Transform m_FocusTarget;

    private void Awake() {
        DontDestroyOnLoad(gameObject);
        m_Transform = transform;

        m_GridAssistLineParent = new GameObject("GridAssistLineParent").transform;
        m_GridAssistLineParent.SetParent(m_Transform);

        GameObject go = new GameObject("GroundGrid");
        go.transform.SetParent(m_Transform);
        m_XEditorGroundGrid = go.AddComponent<XEditorGroundGrid>();
        m_XEditorGroundGrid.SetActive(false);

        m_CameraRoot = new GameObject("CameraRoot").transform;
        m_CameraRoot.SetParent(m_Transform);

        m_MMOCamera = MMOCamera.CreateCamera();
        m_MMOCamera.transform.SetParent(m_CameraRoot);

        m_FocusTarget = new GameObject("FocusTarget").transform;
        m_FocusTarget.SetParent(m_Transform);
        m_MMOCamera.Target = m_FocusTarget;

        Camera camera = m_MMOCamera.gameObject.GetComponentInChildren<Camera>();
        camera.clearFlags = CameraClearFlags.SolidColor;
        camera.backgroundColor = new Color(0.2f, 0.2f, 0.2f);
        m_MMOCamera.SetPivot(0, 0, 0, true, 0.5f);
        m_MMOCamera.ZoomRangeMax = 1000;
        m_MMOCamera.SetControllValues(0, 45, 15);

        // It sits on CameraRoot because its Start looks up the MMOCamera among its children, and
        // it moves the FocusTarget set as the camera's Target above.
        m_CameraRoot.gameObject.AddComponent<XEditorCameraController>();
    }

    private Dictionary<string, XEditorGridAssistLine> m_GridAssistLine = new Dictionary<string, XEditorGridAssistLine>();
    /// <summary>
    /// Get-or-create by name: a null or empty name logs an error and yields null, an unknown name
    /// gets a new child under GridAssistLineParent, and later calls with that name return the same
    /// instance.
    /// </summary>
    public XEditorGridAssistLine TryGetGridAssistLine(string name) {
        if (string.IsNullOrEmpty(name)) {
            Debug.LogError("XEditorScene::SetGridAssistLine name IsNullOrEmpty");
            return null;
        }
        XEditorGridAssistLine result;
        if(!m_GridAssistLine.TryGetValue(name, out result)) {
            var go = new GameObject(name);
            go.transform.SetParent(m_GridAssistLineParent);
            result = go.AddComponent<XEditorGridAssistLine>();
            m_GridAssistLine.Add(name, result);
        }

        return result;
    }

    public bool groundGridVisible {
        get { return m_XEditorGroundGrid.isActiveAndEnabled; }
        set { m_XEditorGroundGrid.SetActive(value); }
    }

    public int groundGridSize {
        get { return m_XEditorGroundGrid.size; }
        set { m_XEditorGroundGrid.size = value; }
    }
}
