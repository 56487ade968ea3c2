using UnityEngine;

/// <summary>
/// The display box of a stage scene: a box of the given size around the object's position plus
/// the given centre offset. UI avatar stages are laid out by it.
/// </summary>
public class BoundsObject : MonoBehaviour
{
    [SerializeField]
    private Vector3 m_Center = Vector3.zero;

    [SerializeField]
    private Vector3 m_Size = Vector3.one;

    public Bounds bounds
    {
        get { return new Bounds(transform.position + m_Center, m_Size); }
    }
}
