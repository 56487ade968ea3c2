/*
 * Plays a chain of Animator states in sequence from one string. PlayAnimation stops any running
 * chain and starts a new StartQueue coroutine, keeping its IEnumerator in m_Queue so that a later
 * call or OnDisable can stop it. The string is split on '|': the first part is a clip name prefix,
 * and each later part is a state to play, waiting for the length of the matching clip.
 */
using System.Collections;
using UnityEngine;

public class XGUIAvatarAnimationQueue:MonoBehaviour
{
        public Animator animation;
        public IEnumerator m_Queue;

        public void PlayAnimation(string wait)
        {
                if (animation == null)
                {
                        animation = GetComponent<Animator>();
                }
                if (animation != null && animation.runtimeAnimatorController)
                {
                        if (m_Queue != null)
                        {
                                StopCoroutine(m_Queue); 
                        }

                        // Example: "Idle|wave|bow" looks up clip "Idle_wave", plays state "wave"
                        // and waits that clip's length, then does the same for "bow". A part with
                        // no matching clip is not played and gets a zero wait.
                        m_Queue = StartQueue(wait);
                        StartCoroutine(m_Queue);
                }
        }

        private IEnumerator StartQueue(string waitAnimation)
        {
                if (animation == null)
                        yield break;

                string[] queue = waitAnimation.Split('|');
                AnimationClip[] clips = animation.runtimeAnimatorController.animationClips;
                for (int i = 1; i < queue.Length; ++i)
                {
                        float waitingTime = 0;
                        foreach (AnimationClip clip in clips)
                        {
                                if (animation == null)
                                    yield break;

                                if (clip.name.Equals(queue[0] + "_" + queue[i]))
                                {
                                        waitingTime = clip.length;
                                        clip.legacy = false;
                                        animation.Play(queue[i]);
                                }
                        }
                        yield return new WaitForSeconds(waitingTime);
                }
        }

        public void OnDisable()
        {
                if (m_Queue != null)
                {
                        StopCoroutine(m_Queue); 
                }
        }
}
