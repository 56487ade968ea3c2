using System;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

[Serializable]
public class XFakeSceneData : MonoBehaviour
{
    [SerializeField]
     public GameObject ParentGameObject;
     [SerializeField]     public GameObject[] Load_Objects;
     [SerializeField]     public GameObject[] Move_Objects;     
     public float length = 0;

    [SerializeField]
    [ContextMenu("Create Node")]
    private void CreateNode()
    {
        Transform parent = ParentGameObject.transform.Find("Load_Objects");
        if (!parent)
        {
            parent = new GameObject("Load_Objects").transform;
            parent.SetParent(ParentGameObject.transform);
        }
        foreach(GameObject g in Load_Objects)
        {
            if (g.transform.parent != parent)
                g.transform.SetParent(parent);
        }

        parent = ParentGameObject.transform.Find("Move_Objects");
        if (!parent)
        {
            parent = new GameObject("Move_Objects").transform;
            parent.SetParent(ParentGameObject.transform);
        }
        foreach (GameObject g in Move_Objects)
        {
            if (g.transform.parent != parent)
                g.transform.SetParent(parent);
        }
        Transform T = ParentGameObject.transform.Find("Length");
        if (!T)
        {
            T = new GameObject("Length").transform;
            T.SetParent(ParentGameObject.transform);
        }
        T.position = new Vector3(length, 0, 0);
    }

}
