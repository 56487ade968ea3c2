/*
 * On enable, finds an object by path under the scene root, through the host interface when present
 * or else under a GameObject named XScene. It remembers whether the object was active, then
 * switches it by type. On disable it restores the remembered state, but only when m_Revert is set,
 * which is separate from ActiveType.Revert.
 */
using UnityEngine;

public class XSSceneObjectActive : MonoBehaviour
{
    public enum ActiveType
    {
        Active,
        Inactive,
        Revert,
    }

    public string objectRelative;
    public bool m_Revert = false;
    public ActiveType type = ActiveType.Revert;

    private bool onFirst = false;
    private GameObject target;

    void OnEnable()
    {
        if (XSInterface.gameInterface != null)
        {
            var root = XSInterface.gameInterface.FindXSceneObject(typeof(GameObject), objectRelative) as GameObject;
            if (root != null)
            {
                target = root;
                onFirst = root.activeSelf;
                if (type == ActiveType.Inactive || type == ActiveType.Revert)
                {
                    // Revert switches the object off and then on, so it ends active, and an
                    // already active object re-runs its OnDisable and OnEnable.
                    root.SetActive(false);
                }
                if (type == ActiveType.Active || type == ActiveType.Revert)
                {
                    root.SetActive(true);
                }
            }
        }
        else
        {
            var xscene = GameObject.Find("XScene");
            if (xscene != null)
            {
                var trans = xscene.transform.Find(objectRelative);
                if (trans != null)
                {
                    onFirst = trans.gameObject.activeSelf;
                    target = trans.gameObject;
                    if (type == ActiveType.Inactive || type == ActiveType.Revert)
                    {
                        trans.gameObject.SetActive(false);
                    }
                    if (type == ActiveType.Active || type == ActiveType.Revert)
                    {
                        trans.gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    void OnDisable()
    {
        // If the lookup failed, target is null and nothing is restored.
        if (m_Revert && target)
        {
            target.SetActive(onFirst);
        }
    }
}
