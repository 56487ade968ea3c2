/*
 * Each frame sets this object's world yaw to the main camera's yaw plus offsetY, keeping its own
 * pitch and roll.
 */
using UnityEngine;

//同一相机下 主相机的某个个体相机 只有y轴一致

public class FollowCamRotate : MonoBehaviour {

    //旋转偏移值
    public float offsetY; 

    Transform target;
    private Transform m_Transform;

	void Start ()
    {
        m_Transform = this.transform;

  
	}
	
	void Update ()
    {
        // Looked up again whenever missing, so a late or replaced main camera is picked up.
        if (!target)
        {
            target = Camera.main ? Camera.main.transform : null;
        }

        if (!target)
        {
            return;
        }

        Vector3 euler = target.eulerAngles;

        Vector3 v3 = m_Transform.eulerAngles;

        v3.y = euler.y + offsetY;

        m_Transform.rotation = Quaternion.Euler(v3);   
    }
}
