/*
 * Hides its GameObject in Start, then reactivates it after delayTime seconds through a
 * string-named Invoke.
 */
using UnityEngine;

public class Delay : MonoBehaviour {


    //动画延时播放
    
    //延时时间
    public float delayTime = 1;
    
    void Start ()
    {
        gameObject.SetActive(false);

        Invoke("DelayFunc", delayTime);
    }

    private void DelayFunc()
    {
        gameObject.SetActive(true);
    }
}
