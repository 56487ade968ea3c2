using System;
using UnityEngine;

/// <summary>
/// Extensions of the engine's objects that the game calls as extension methods and by name.
/// </summary>
public static class UnityExtension
{
    // The component of that type, added when the object has none.
    public static T TryGetComponent<T>(this GameObject go) where T : Component
    {
        T component = go.GetComponent<T>();
        return component != null ? component : go.AddComponent<T>();
    }

    public static T TryGetComponent<T>(this Component c) where T : Component
    {
        return c.gameObject.TryGetComponent<T>();
    }

    public static Component TryGetComponent(this GameObject go, Type type)
    {
        Component component = go.GetComponent(type);
        return component != null ? component : go.AddComponent(type);
    }

    public static T AddComponent<T>(this Component c) where T : Component
    {
        return c.gameObject.AddComponent<T>();
    }

    public static void RemoveComponentIfExists<T>(this GameObject go) where T : Component
    {
        T component = go.GetComponent<T>();
        if (component != null)
        {
            UnityEngine.Object.Destroy(component);
        }
    }

    // True for null and for a destroyed object.
    public static bool IsNull(this UnityEngine.Object o)
    {
        return o == null;
    }

    public static void SetActive(this Component c, bool value)
    {
        c.gameObject.SetActive(value);
    }

    // Parents without keeping the world pose: the local position, rotation and scale stay as they are.
    public static void SetParentEx(this Transform t, Transform parent)
    {
        t.SetParent(parent, false);
    }

    // Parents at the parent's origin: local position zero, no rotation, scale one.
    public static void SetParentOEx(this Transform t, Transform parent)
    {
        t.SetParent(parent, false);
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
    }

    public static void LocalPositionEx(this Transform t, float x, float y, float z)
    {
        t.localPosition = new Vector3(x, y, z);
    }

    public static void SetLayer(this Transform t, int layer, bool includeChildren = true)
    {
        t.gameObject.layer = layer;
        if (includeChildren)
        {
            foreach (Transform child in t)
            {
                child.SetLayer(layer, true);
            }
        }
    }

    public static void SetLayer(this Transform t, string layerName, bool includeChildren)
    {
        t.SetLayer(LayerMask.NameToLayer(layerName), includeChildren);
    }

    // Calls the action on each child, or on each descendant when recursive, parents before their children.
    public static void IteratorChild(this Transform t, Action<Transform> action, bool recursive = true)
    {
        foreach (Transform child in t)
        {
            action(child);
            if (recursive)
            {
                child.IteratorChild(action, true);
            }
        }
    }

    // The first component of that type below the object, depth first, the object itself only when includeSelf.
    public static T GetComponentInChildrenDepth<T>(GameObject go, bool includeInactive, bool includeSelf) where T : Component
    {
        if (includeSelf && (includeInactive || go.activeInHierarchy))
        {
            T own = go.GetComponent<T>();
            if (own != null)
            {
                return own;
            }
        }
        foreach (Transform child in go.transform)
        {
            T found = GetComponentInChildrenDepth<T>(child.gameObject, includeInactive, true);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static T FindComponent<T>(this Transform t, string path) where T : Component
    {
        Transform found = t.Find(path);
        return found != null ? found.GetComponent<T>() : null;
    }

    public static Component FindComponent(this Transform t, Type type, string path)
    {
        Transform found = t.Find(path);
        return found != null ? found.GetComponent(type) : null;
    }

    public static Component FindComponent(this Transform t, string typeName, string path)
    {
        Transform found = t.Find(path);
        return found != null ? found.GetComponent(typeName) : null;
    }

    public static int ToInt(this Enum e)
    {
        return Convert.ToInt32(e);
    }

    // A world point, as the camera sees it, in the rect's local space on its canvas.
    public static Vector3 GetWorldPointToLocalPoint(this RectTransform rect, Vector3 worldPoint, Camera camera)
    {
        Canvas canvas = rect.GetComponentInParent<Canvas>();
        Camera uiCamera = canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
        Vector2 local;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, camera.WorldToScreenPoint(worldPoint), uiCamera, out local);
        return local;
    }

    // Shows only the named layers.
    public static void SetMask(this Camera camera, params string[] layerNames)
    {
        camera.cullingMask = LayerMask.GetMask(layerNames);
    }

    // Stops drawing the named layer.
    public static void CloseMask(Camera camera, string layerName)
    {
        camera.cullingMask &= ~(1 << LayerMask.NameToLayer(layerName));
    }
}
