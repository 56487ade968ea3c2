/*
 * Plays a one-shot promotion effect as a chain of DOTween callbacks: the group fades in, the text
 * counts up from zero to the given value, and the group fades out. Then a marker flies to a target
 * point before the optional callback runs. Each call first kills running tweens and resets the
 * visuals, so a new call restarts the sequence. With the default timings the full run takes about
 * 2.25 seconds.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace XGUI
{
    public class XFightPromote : MonoBehaviour
    {

        [SerializeField]
        float m_FadeInTime = 0.05f;
        [SerializeField]
        float m_FadeInDelayTime = 0.2f;
        [SerializeField]
        float m_TextTime = 0.75f;
        [SerializeField]
        float m_FadeOutTime = 0.2f;
        [SerializeField]
        float m_FadeOutDelayTime = 0.6f;

        [SerializeField]
        float m_moveTime = 0.45f;

        [SerializeField]
        Transform rootTrans;
        [SerializeField]
        CanvasGroup rootGroup;

        [SerializeField]
        XTextMeshProUGUI tweenText;

        [SerializeField]
        Transform point;
        [SerializeField]
        Transform startTans;

        [SerializeField]
        GameObject baoGuang;

        [SerializeField]
        GameObject border;
        Tween floatTween;
        public void PromoteAnim(int to, UnityAction action = null)
        {
            startTans.DOKill();
            rootGroup.DOKill();
            // The counting tween is held in a field because DOVirtual.Float has no target object,
            // so the DOKill calls above would not stop it.
            if (floatTween != null)
            {
                floatTween.Kill();
            }
            startTans.gameObject.SetActive(false);
            baoGuang.SetActive(true);
            border.SetActive(true);
            startTans.localPosition = Vector3.zero;
            tweenText.text = "";
            rootGroup.alpha = 0f;
            rootGroup.DOFade(1f, m_FadeInTime).SetDelay(m_FadeInDelayTime).OnComplete(() =>
            {
                // Each value is cast to int, which truncates, so 42.7 shows as "+42".
                floatTween = DOVirtual.Float(0, to, m_TextTime, (x) => { tweenText.text = string.Format("+{0}", ((int)x).ToString()); }).OnComplete(() =>
                {
                    rootGroup.DOFade(0f, m_FadeOutTime).SetDelay(m_FadeOutDelayTime).OnComplete(() =>
                    {
                        baoGuang.SetActive(false);
                        border.SetActive(false);
                        startTans.gameObject.SetActive(true);
                        // DOMove works in world space, so the marker heads to the point's world
                        // position whatever its parent is.
                        startTans.DOMove(point.position, m_moveTime).OnComplete(() =>
                        {
                            startTans.gameObject.SetActive(false);
                            if (action != null)
                            {
                                action.Invoke();
                            }
                        }).SetEase(Ease.OutCirc);
                    });
                });
            });
        }
        /// <summary>
        /// Kills the same tweens as PromoteAnim, so none of the chained callbacks run after
        /// destruction.
        /// </summary>
        public virtual void OnDestroy()
        {
            startTans.DOKill();
            rootGroup.DOKill();
            if (floatTween != null)
            {
                floatTween.Kill();
            }
        }
    }
}
