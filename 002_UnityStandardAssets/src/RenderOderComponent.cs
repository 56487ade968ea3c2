/*
 * Sets sortingOrder on every MeshRenderer under this object, inactive ones included, at Awake and
 * whenever Order is assigned a different value. Renderers added later are only updated by the next
 * change.
 */
using UnityEngine;

public class RenderOderComponent : MonoBehaviour
{
    public int order = 200;

    public int Order
    {
        get { return order; }
        set
        {
            if (order != value)
            {
                order = value;
                SetOrder();
            } 
        }
    }

    void Awake()
    {
        SetOrder();
    }

    private void SetOrder()
    {
        var meshRenderers = gameObject.GetComponentsInChildren<MeshRenderer>(true);

        for (int i = 0; i < meshRenderers.Length; i++)
        {
            meshRenderers[i].sortingOrder = order;
        }
    }


    void Start()
    {

    }

    void Update()
    {

    }
}
