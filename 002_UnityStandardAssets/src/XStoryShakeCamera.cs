/*
 * Shakes an assigned camera for a fixed time each time the component is enabled. OnEnable records
 * the camera's local position and arms the timer, and Update jitters x and y around that position
 * at most shakeFps times a second. When the timer runs out, or when the component is disabled, the
 * camera goes back to the recorded position.
 */
using UnityEngine;

public class XStoryShakeCamera : MonoBehaviour
{
    public float shakeLevel = 3f; //晃动幅度
    public float setShakeTime = 0.5f; //晃动时间
    public float shakeFps = 45f; //晃动FPS
    public Camera selfCamera;

    private float shakeDelta = 0.005f; //幅度

    private bool isshakeCamera;
    private float fps;
    private float shakeTime;
    private float frameTime;
    Vector3 orignalPos;

    void OnEnable()
    {
        isshakeCamera = true; //开始晃动

        shakeTime = setShakeTime; //晃动时间
        fps = shakeFps; //晃动帧数
        // Starting above 1/45 s means the first Update after enabling already moves the camera at
        // the default rate.
        frameTime = 0.03f; //mDeltaTime
        shakeDelta = 0.005f; //幅度

        if (selfCamera != null)
        {
            orignalPos = selfCamera.transform.localPosition;
        }
    }

    void OnDisable()
    {
        if (selfCamera != null)
        {
            selfCamera.transform.localPosition = orignalPos;
        }
        isshakeCamera = false;
    }

    void Update()
    {
        if(selfCamera == null)
            return;
        if (isshakeCamera == true && shakeTime > 0) //是否做震动效果
        {
            shakeTime -= Time.deltaTime;
            if (shakeTime <= 0)
            {
                if (selfCamera != null)
                {
                    selfCamera.transform.localPosition = orignalPos;
                }
                isshakeCamera = false;
            }
            else
            {
                frameTime += Time.deltaTime;
                // A shakeFps of 0 makes the threshold infinite, so the camera then never moves.
                if (frameTime > (1.0 / fps))
                {
                    frameTime = 0;
                    // Random.value lies in [0, 1], so each axis is offset by shakeDelta times -1
                    // up to shakeLevel - 1; with 0.005 and 3 that is -0.005 to 0.01, leaning
                    // toward positive x and y.
                    selfCamera.transform.localPosition = new Vector3(orignalPos.x + shakeDelta * (-1 + shakeLevel * Random.value),
                                                           orignalPos.y + shakeDelta * (-1 + shakeLevel * Random.value), orignalPos.z);
                }
            }
        }
    }
}
