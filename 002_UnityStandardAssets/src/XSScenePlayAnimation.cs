/*
 * On enable, finds the Animation and Animator on an object by path under the scene root, through
 * the host interface or under a GameObject named XScene. It plays the clip or state named
 * animClipName on whichever exists. With revert set, disabling returns the legacy Animation to the
 * clip's first frame.
 */
using UnityEngine;

public class XSScenePlayAnimation : MonoBehaviour
{

    public string animClipName;
    public string objectRelative = null;
    private Animation anim;
    private Animator animator;
    public bool revert = false;

    public void OnEnable()
    {
        if (XSInterface.gameInterface != null)
        {
            anim = XSInterface.gameInterface.FindXSceneObject(typeof(Animation), objectRelative) as Animation;
            if (anim != null)
            {
                // 重新激活对象
                anim.gameObject.SetActive(false);
                anim.gameObject.SetActive(true);
                anim.Play(animClipName);
            }

            // The Animator is looked up separately, so an object carrying both components has both
            // played.
            animator = XSInterface.gameInterface.FindXSceneObject(typeof(Animator), objectRelative) as Animator;
            if (animator != null)
            {
                animator.Play(animClipName);
            }
        }
        else
        {
            GameObject xscene = GameObject.Find("XScene");
            if (xscene != null)
            {
                var trans = xscene.transform.Find(objectRelative);
                if (trans != null)
                {
                    anim = trans.GetComponent<Animation>();
                    if (anim)
                    {
                        anim.gameObject.SetActive(false);
                        anim.gameObject.SetActive(true);
                        anim.Play(animClipName);
                    }

                    animator = trans.GetComponent<Animator>();
                    if (animator != null)
                    {
                        animator.Play(animClipName);
                    }
                }
            }
        }
    }

    void OnDisable()
    {
        if (revert && anim)
        {
            var state = anim[animClipName];
            anim.Play(animClipName);
            // Time 0 plus Sample applies the first frame's pose, and disabling the state keeps it
            // from advancing, so the object rests at the start of the clip.
            state.time = 0.0f;
            anim.Sample();
            state.enabled = false;
        }
    }
}
