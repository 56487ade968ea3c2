/*
 * Extension helpers that build DOTween tweens for a custom TextMeshPro text type, single-axis
 * transform rotations and delayed GameObject activation. Text tweens register the text object as
 * their target, so DOKill on that object stops them, and DOFloatText relies on this to cancel an
 * earlier count before starting a new one.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;

public static class DOTweenXExtension
{
    public static Tweener DOText(this XGUI.XTextMeshProUGUI target, string endValue, float duration, 
        bool richTextEnabled = true, ScrambleMode scrambleMode= ScrambleMode.None, string scrambleChars = null)
    {
        return DOTween.To(() => target.text, x => target.text = x, endValue, duration)
            .SetOptions(richTextEnabled, scrambleMode, scrambleChars)
            .SetTarget(target);
    }

    public static void DOFloatText(this XGUI.XTextMeshProUGUI tweenText,float from,float to,float duration = 0.2f, TweenCallback action = null )
    {
        if (tweenText == null)
        {
            return;
        }
        // Kills any running tween targeting this text, so repeated calls restart the count instead
        // of two counters writing the text at once.
        tweenText.DOKill();
        var seq = DOVirtual.Float(from, to,duration, (x) =>
        {
            // The cast truncates toward zero, so 12.9 shows as "12" and the end value is shown
            // exactly only when it is whole.
            tweenText.text = ((long)x).ToString();
        });
        seq.SetTarget(tweenText);
        if (action != null)
        {
            seq.OnComplete(action);
        }
    }

    #region Rotate Method   
    public static Tweener DORotateX(this Transform target, float endValue, float duration, RotateMode mode = RotateMode.Fast)
    {
        // The other two axes are read from eulerAngles once, when the tween is created, and Unity
        // reports them in the 0–360 range, so a stored -10 is passed back as 350.
        return target.DORotate(new Vector3(endValue, target.eulerAngles.y, target.eulerAngles.z), duration, mode);
    }

    public static Tweener DORotateY(this Transform target, float endValue, float duration, RotateMode mode = RotateMode.Fast)
    {
        return target.DORotate(new Vector3(target.eulerAngles.x, endValue, target.eulerAngles.z), duration, mode);
    }
    public static Tweener DORotateZ(this Transform target, float endValue, float duration, RotateMode mode = RotateMode.Fast)
    {
        return target.DORotate(new Vector3(target.eulerAngles.x, target.eulerAngles.y, endValue), duration, mode);
    }

    public static Tweener DOLocalRotateX(this Transform target, float endValue, float duration, RotateMode mode = RotateMode.Fast)
    {
        return target.DOLocalRotate(new Vector3(endValue, target.localEulerAngles.y, target.localEulerAngles.z), duration, mode);
    }

    public static Tweener DOLocalRotateY(this Transform target, float endValue, float duration, RotateMode mode = RotateMode.Fast)
    {
        return target.DOLocalRotate(new Vector3(target.localEulerAngles.x, endValue, target.localEulerAngles.z), duration, mode);
    }
    public static Tweener DOLocalRotateZ(this Transform target, float endValue, float duration, RotateMode mode = RotateMode.Fast)
    {
        return target.DOLocalRotate(new Vector3(target.localEulerAngles.x, target.localEulerAngles.y, endValue), duration, mode);
    }
    #endregion

    #region GameObject
    public static Tweener DOSetActive(this GameObject target, bool value, float duration)
    {
        float dv = 0;
        // A throwaway float tweened from 0 to 1 only serves as a timer; the tween has no target
        // set, so DOKill on the GameObject does not cancel it.
        return DOTween.To(() => dv, x => dv = x, 1, duration).OnComplete(() =>
        {
            //可以操作target
            if (target && !target.IsNull())
            {
                target.SetActive(value);
            }
        });
    }
    public static int DOKill(this GameObject target, bool complete = false)
    {
        // Returns how many tweens targeting this GameObject were killed; with complete true they
        // jump to their end state first.
        return DOTween.Kill(target, complete);
    }
    #endregion
}
