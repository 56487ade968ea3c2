/*
 * A list view that plays a slot-machine style pick: a highlight steps through the items, slowing
 * down, until it stops on selIdx, then onFinishFun is called.
 */
using UnityEngine;
using System.Collections;

namespace XGUI {

    public class XSlipListView :  XListView {
        [Range(1, 1000)]
        [SerializeField]
        public float m_speed = 100;

        public int selIdx = 0;
        public SelneRo.ActionX onFinishFun;

        /// <summary>
        /// Resets a zero speed to 100 because the wait in CheckAnim divides by m_speed; the
        /// coroutine is started by name so CloseCheckAnim can stop it by name.
        /// </summary>
        public void PlayCheckAnim(int selIdx, float time)
        {
            this.selIdx = selIdx;
            if(m_speed == 0){
                m_speed = 100;
            }
            StartCoroutine("CheckAnim", time);
        }

        public void CloseCheckAnim()
        {
            StopCoroutine("CheckAnim");
        }

        // 独立动画处理
        IEnumerator CheckAnim(float time)
        {
            int index = 0;
            float waitTime = 0.1f;
            float oldTime = Time.time;
            int counts = dataCount;
            if (counts <= 0) yield break;
            // Wraps indices past the end, for example 7 with 5 items becomes 2; a negative index
            // stays negative and the animation is not started.
            selIdx = selIdx % counts;
            if (selIdx < 0 || selIdx > counts) yield break;

            // The item just highlighted is (index + counts - 1) % counts, because index has
            // already advanced, so the loop stops once that item is selIdx and waitTime has passed
            // 0.8. waitTime grows from 0.1 to 0.9 over time seconds (Lerp clamps), so with time =
            // 2 that point comes after about 1.75 s.
            while ((index + counts - 1) % counts != selIdx || waitTime <= 0.8f)
            {
                waitTime = Mathf.Lerp(0.1f, 0.9f, (Time.time - oldTime)/time);
                if (listItems != null)
                {
                    foreach (var item in listItems)
                    {
                        var button = item.Value.gameObject.GetComponentInChildren<XButton>();
                        if (button != null)
                        {
                            if (item.Value.index == index)
                            {
                                button.SetSelected(true, false);
                            }
                            else
                            {
                                button.SetSelected(false, false);
                            }
                        }
                    }
                    ScrollToIndex(index, 0);
                }

                index = (index + 1) % counts;

                // The wait is scaled by 100 / m_speed: a speed of 200 halves each step and 50
                // doubles it.
                yield return new WaitForSeconds(waitTime * (100 / m_speed));
            }

            if (null != onFinishFun)
            {
                onFinishFun();
            }
        }
    }
}
