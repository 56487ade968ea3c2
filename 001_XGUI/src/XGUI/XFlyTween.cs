/*
 * Flies each direct child of this object, one after another, from a spot near the origin to a
 * target point while it rocks back and forth. Children are collected once and cached, so any added
 * later are left out unless getTweenTrans is called again. The callback runs once for each child
 * as that child arrives.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace XGUI
{
    public class XFlyTween : MonoBehaviour
    {
        [SerializeField]
        float rotateduration = 0.2f;
        [SerializeField]
        Vector3 rotateStartVecter = Vector3.zero;
        [SerializeField]
        float rotateEndVecter = 30f;
        [SerializeField]
        float moveduration = 0.2f;
        [SerializeField]
        float delayinterval = 0.15f;

        [SerializeField]
        Transform point;

        [SerializeField]
        Transform origin;

        [SerializeField]
        List<Vector3> offsetList = new List<Vector3>();

        List<Transform> tweenTranss;
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {

        }
        public void getTweenTrans()
        {
            tweenTranss = new List<Transform>();
            foreach (Transform t in transform)
            {
                tweenTranss.Add(t);
            }
        }

        public void PlayFlyAnim(UnityAction action)
        {
            if (tweenTranss == null)
            {
                getTweenTrans();
            }
            int num = 0;
            foreach (var item in tweenTranss)
            {
                num++;
                var trans = item;
                trans.DOKill();
                // num starts at 1 here, so child i uses offsetList[i-1], and the list needs at
                // least as many entries as there are children.
                trans.localPosition = origin.localPosition + offsetList[num-1];
                trans.gameObject.SetActive(true);
                trans.rotation = Quaternion.Euler(rotateStartVecter);
                trans.DOLocalRotateZ(rotateEndVecter, rotateduration).SetLoops(-1, LoopType.Yoyo);
                // Starts are staggered: with a 0.15 delay and a 0.2 move, three children land at
                // 0.35, 0.5 and 0.65 seconds.
                trans.DOLocalMove(point.localPosition, moveduration).SetDelay(num * delayinterval).OnComplete(() =>
                {
                    // Kills the endless yoyo rotation, which would otherwise keep running on the
                    // hidden child.
                    trans.DOKill();
                    trans.gameObject.SetActive(false);
                    if (action != null)
                    {
                        action();
                    }
                });
            }
        }

        private void OnDestroy()
        {
            if (tweenTranss == null)
            { return; }
            foreach(var item in tweenTranss)
            {
                item.DOKill();
            }
        }
    }
}
