/*
 * Plays a scene animation and an optional sound when the tracked focus target comes within
 * triggerDis of this object, then reports the configured id to a callback. SetTriggerLocal arms
 * it, and a distance of 0 or less leaves it disarmed. SetFinishTask gates task-bound triggers and
 * can request a jump-to-end replay after login, and Reset disarms it. A legacy Animation and an
 * Animator on this object are both driven when present, and a repeatable trigger re-arms when the
 * target leaves the range.
 */
using UnityEngine;
using System;

public class SceneAnimTrigger : MonoBehaviour
{
    Transform mtransform;
    private bool checkAfterLogin;

    public float triggerDis = 1f;
    private Animation m_Animation;
    private Animator m_Animator;
    private bool isCanRepeat;
    private bool beenTrigger = false;
    private string colliderTrigger;
    private string colliderFinalAnim;
    private string sound;
    public bool trigger;
    private Action<int> luaCallback;
    public bool isFinishTask;
    int taskCode;
    int mId;

    void Awake() {
        mtransform = gameObject.GetComponent<Transform>();
        m_Animation = mtransform.GetComponent<Animation>();
        m_Animator = mtransform.GetComponent<Animator>();
    }

    void Update()
    {
        // Distance is checked on even frames only.
        if (Time.frameCount % 2 != 0)
            return;

        // A non-repeatable trigger stops here for good, since the out-of-range branch that clears
        // beenTrigger is never reached; only Reset re-arms it.
        if (beenTrigger && !isCanRepeat)
        {
            return;
        }

        if (!this.trigger || SelneRo.Scene.ETBoundAgent.focusTarget == null)
        {
            return;
        }

        if (Vector3.Distance(SelneRo.Scene.ETBoundAgent.focusTarget.position, mtransform.position) < this.triggerDis)
        {
            if (!beenTrigger && colliderTrigger != null)
            {
                if (m_Animation==null && m_Animator == null) return;
                // A trigger bound to a task code waits until SetFinishTask marks the task
                // finished.
                if (taskCode > 0 && !isFinishTask) return;

                // Login restore shows the end state without sound or callback, using
                // colliderTrigger for Animation and colliderFinalAnim for the Animator.
                if (checkAfterLogin)
                {
                    if (m_Animation != null)
                    {
                        m_Animation.Play(colliderTrigger);
                        if (m_Animation[colliderTrigger] != null)
                        {
                            m_Animation[colliderTrigger].normalizedTime = 1.0f;   //直接跳到最后状态
                        }
                    }
                    if (m_Animator != null)
                    {
                        m_Animator.Play(colliderFinalAnim);
                    }
                }
                else
                {
                    if (m_Animation != null)
                    {
                        AnimationState theState = m_Animation[colliderTrigger];
                        if (theState != null)
                        {
                            //正在播放的动画不在播放
                            if (theState.normalizedTime <= 0f || theState.normalizedTime >= 1f)
                            {
                                // Only reached when the state is not mid-play; for example,
                                // normalizedTime 0.4 skips playing, yet beenTrigger is still set
                                // below.
                                m_Animation.Play(colliderTrigger);
                                if (!string.IsNullOrEmpty(sound))
                                    AudioManager.PlayTaskTalkAudio(sound);

                                if (luaCallback != null)
                                    luaCallback(mId);
                            }
                        }
                    }
                    if (m_Animator != null)
                    {
                        m_Animator.Play(colliderTrigger);
                        if (!string.IsNullOrEmpty(sound))
                            AudioManager.PlayTaskTalkAudio(sound);

                        if (luaCallback != null)
                            luaCallback(mId);
                    }
                }
                beenTrigger = true;
            }
        }
        else
        {
            beenTrigger = false;
        }
        // Cleared after the first pass that gets this far, so the restore only applies if the
        // target is already in range then.
        checkAfterLogin = false;
    }

    /// <summary>
    /// Example: dis 0 sets trigger to false, so Update never fires; dis 2 fires within 2 world
    /// units.
    /// </summary>
    public void SetTriggerLocal (int id, string onTrigger, float dis = 0f, bool canRepeat = true, string pSound = null, int code = 0)
    {
        mId = id;
        trigger = dis > 0;
        colliderTrigger = onTrigger;
        triggerDis = dis;
        isCanRepeat = canRepeat;
        sound = pSound;
        taskCode = code;
    }

    public void SetCallback (Action<int> callback) {
        luaCallback = callback;
    }

    public void SetStandAnim(string name) {
        colliderFinalAnim = name;
    }

    /// <summary>
    /// Plays on Animation if present, otherwise on the Animator, and always follows with the sound
    /// and callback.
    /// </summary>
    public void PlayAnim(string stateName) {
        if (m_Animation == null && m_Animator == null)
            return;
        if (m_Animation != null)
        {
            m_Animation.Play(stateName);
        }
        else if (m_Animator != null)
        {
            m_Animator.Play(stateName);
        }
        if (!string.IsNullOrEmpty(sound))
            AudioManager.PlayTaskTalkAudio(sound);

        if (luaCallback != null)
            luaCallback(mId);
    }

    /// <summary>
    /// For an Animator the stateName argument is ignored and colliderFinalAnim is played.
    /// </summary>
    public void PlayAnimByLogin (string stateName) {
        if (m_Animation == null && m_Animator == null)
            return;
        if (m_Animation != null)
        {
            m_Animation.Play(stateName);
            AnimationState anim = m_Animation[stateName];
            if (anim != null)
            {
                anim.normalizedTime = 1.0f;   //直接跳到最后状态
            }
        }
        else if (m_Animator != null)
        {
            m_Animator.Play(colliderFinalAnim);
        }
    }

    public AnimationState GetState(string stateName) {
        if (m_Animation==null)
            return null;
        return m_Animation[stateName];
    }

    /// <summary>
    /// Dropping colliderTrigger stops Update from firing until SetTriggerLocal supplies a new name.
    /// </summary>
    public void Reset () {
        beenTrigger = false;
        colliderTrigger = null;
        luaCallback = null;
    }

    public void SetFinishTask(bool finish, bool check = false) {
        isFinishTask = finish;
        checkAfterLogin = check;
    }

    private void OnDestroy()
    {
        Reset();
    }
}
