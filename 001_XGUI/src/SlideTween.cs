/*
 * Slides MoveTarget between two local positions with a DOTween InQuint ease. It remembers which
 * side it last went to, so PlayOpposite toggles, and the first toggle goes forward.
 */
using DG.Tweening;
using UnityEngine;


public class SlideTween : MonoBehaviour
{
    public Vector3 forwardPoint;
    public Vector3 backPoint;

    public RectTransform MoveTarget;

    private bool isBegin = false;

    void Start()
    {

    }

    public void PlayOpposite()
    {
        Play(!isBegin);
    }

    public void Play(bool isOn, float duration = 0.3f)
    {
        isBegin = isOn;
        if (isOn)
        {
            MoveTarget.DOLocalMove(forwardPoint, duration).SetEase(Ease.InQuint);
        }
        else
        {
            MoveTarget.DOLocalMove(backPoint, duration).SetEase(Ease.InQuint);
        }
    }

    public void Stop()
    {
        // Kills the running tweens on MoveTarget without completing them, leaving it where it is.
        MoveTarget.DOKill(false);
    }
}
