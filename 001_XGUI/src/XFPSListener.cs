/*
 * Watches the frame rate while listening and fires onLowFrame once the sampled rate has stayed
 * below triggerFrameCount for more than triggerDuration seconds. Every calculateFrame frames it
 * averages the rate over that sample, and any sample at or above the threshold resets the
 * accumulated low time. After firing, it stops listening until StartListen is called again.
 */
using UnityEngine;

public class XFPSListener : MonoBehaviour
{
    /// <summary>
    /// 触发时间长度
    /// </summary>
    [SerializeField]
    public float triggerDuration = 10f;
    /// <summary>
    /// 触发事件的平均帧率，低于这个阈值时认为是低帧率
    /// </summary>
    [SerializeField]
    public float triggerFrameCount = 30f;
    /// <summary>
    /// 计算当前帧率的频率，每秒计算多少次
    /// </summary>
    [SerializeField]
    public float calculateFrame = 10f;
    /// <summary>
    /// 低帧率回调
    /// </summary>
    public UnityEngine.Events.UnityAction onLowFrame;
    /// <summary>
    /// 低帧率
    /// </summary>
    private float curDuration;
    /// <summary>
    /// Frames and seconds gathered in the current sample, reset after each evaluation.
    /// </summary>
    private float curFrame;
    private float curTime;
    private bool litening;
    public float frameCount;

    // Update is called once per frame
    private void Update()
    {
        if (!litening) return;

        if (curFrame < calculateFrame)
        {
            curFrame++;
            curTime += Time.deltaTime;
            return;
        }

        // Example: 10 frames over 0.5 s give 20 fps, which is below 30, so 0.5 s is added. The
        // default 10 s is exceeded on the 21st consecutive low sample.
        frameCount = curFrame / curTime;
        if (frameCount < triggerFrameCount)
        {
            curDuration += curTime;
        }
        else
        {
            curDuration = 0f;
        }
        if (curDuration > triggerDuration)
        {
            onLowFrame?.Invoke();
            //清除数据
            litening = false;
            curDuration = 0f;
        }

        curFrame = 0;
        curTime = 0;
    }

    /// <summary>
    /// 对CPU帧率的兼容
    /// </summary>
    public void Clear()
    {
        litening = false;

        onLowFrame = null;
    }

    public void StartListen()
    {
        this.litening = true;
    }
}
