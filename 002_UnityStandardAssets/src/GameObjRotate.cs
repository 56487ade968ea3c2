/*
 * Spins the object, also in edit mode, by axis times rate degrees a second; axis (0,1,0) with rate
 * 90 turns 90 degrees a second.
 */
using UnityEngine;


[ExecuteInEditMode]
public class GameObjRotate : MonoBehaviour {


    //针对物体的旋转
    public Vector3 axis;
    public float rate;

    private Transform m_transform;

    void Start ()
    {
        m_transform = gameObject.GetComponent<Transform>();
    }

    [ExecuteInEditMode]
    void Update()
    {
        m_transform.Rotate(axis * Time.deltaTime * rate);
    }
}
