/// <summary>
/// Drives an MMOCamera on the same GameObject, which must be present when Start runs, in an
/// automatic sweep. Every frame it passes SimpleControll a step of m_XCurve and m_YCurve sampled at
/// Time.deltaTime, scaled by m_XSpeed and m_YSpeed. The vertical speed is negated once the camera's
/// x angle is within 30 of ZoomRotateXMax, and made positive again within 10 of ZoomRotateXMin.
/// </summary>
public class MMOCameraRotate : UnityEngine.MonoBehaviour
{
    public float m_XSpeed;
    public float m_YSpeed = 10.0f;
    public UnityEngine.AnimationCurve m_XCurve = new UnityEngine.AnimationCurve(new UnityEngine.Keyframe(0.0f, 0.0f), new UnityEngine.Keyframe(3f, 40f));
    public UnityEngine.AnimationCurve m_YCurve = new UnityEngine.AnimationCurve(new UnityEngine.Keyframe(0.0f, 0.0f), new UnityEngine.Keyframe(3f, 40f));

    private MMOCamera m_MMOCamera;

    private void Start()
    {
        m_MMOCamera = gameObject.GetComponent<MMOCamera>();
    }

    // Update is called once per frame
    void Update()
    {
        if (m_MMOCamera.RotateAngles.x >= m_MMOCamera.ZoomRotateXMax - 30.0f)
        {
            m_YSpeed = -m_YSpeed;
        }
        else if (m_MMOCamera.RotateAngles.x <= m_MMOCamera.ZoomRotateXMin + 10.0f)
        {
            m_YSpeed = UnityEngine.Mathf.Abs(m_YSpeed);
        }
        float xspeed = m_XSpeed;
        float yspeed = m_YSpeed;
        m_MMOCamera.SimpleControll(new UnityEngine.Vector3(m_XCurve.Evaluate(UnityEngine.Time.deltaTime) * xspeed, m_YCurve.Evaluate(UnityEngine.Time.deltaTime) * yspeed, 0.00f));
    }
}
