/*
 * Plays a list of Animation components, each either at once or after its own delay in a coroutine;
 * OnEnable starts the list itself when playAutomatically is set.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AnimItem
{
    public Animation anim;
    public float playTime;
}

public class AnimPlay : MonoBehaviour {

    //起始状态是否自动播放
    public bool playAutomatically = false;

    //需要播放的动画
    public AnimItem[] playAnims;

    public void OnEnable()
    {
        if (playAutomatically)
        {
            StopAllCoroutines();
            Play();
        }
    }

    //播放动画
    public void Play()
    {
        if (playAnims != null)
        {
            foreach (AnimItem a in playAnims)
            {
                // A playTime of zero or below plays at once; 1.5, for example, waits a second and
                // a half first.
                if (a.playTime > 0)
                {
                    StartCoroutine(PlayAnim(a));
                }
                else
                {
                    a.anim.Play();
                }
            }
        }
    }

    /// <summary>
    /// 动画延迟播放
    /// </summary>
    IEnumerator PlayAnim(AnimItem animItem)
    {   
        yield return new WaitForSeconds(animItem.playTime);
        animItem.anim.Play();
    }
}
