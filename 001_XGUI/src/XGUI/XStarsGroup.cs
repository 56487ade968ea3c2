/*
 * Shows a star rating by placing pooled copies of a template at positions and rotations taken from
 * a layout chosen by the star count. Setting starNum stores the value and rebuilds at once, and
 * Start rebuilds from the serialized count. Each rebuild first returns every placed copy to a
 * pool. A count of zero or less, or one beyond the number of layouts, shows emptyBg instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace XGUI
{
    /// <summary>
    /// Unity cannot serialize nested arrays directly, so each inner layout is wrapped in this
    /// serializable class.
    /// </summary>
    [Serializable]
    public class RectTransformArrays
    {
        [SerializeField]
        private RectTransform[] Array;

        public RectTransformArrays()
        {
            // The default constructor gives a one-slot layout.
            Array = new RectTransform[1];
        }

        public RectTransformArrays(int length)
        {
            Array = new RectTransform[length];
        }

        public RectTransform this[int index]
        {
            get { return Array[index]; }
        }

        public int Length
        {
            get { return Array.Length; }
        }
    }

    /// <summary>
    /// 星级UI的组件
    /// </summary>
    public class XStarsGroup : MonoBehaviour
    {
        [SerializeField]
        GameObject template;

        [SerializeField]
        GameObject emptyBg;


        [SerializeField]
        private RectTransformArrays[] points;

        [UnityEngine.HideInInspector]
        [SerializeField]
        int m_StarNum;

        List<GameObject> objPools = new List<GameObject>();
        List<GameObject> items = new List<GameObject>();

        void Start()
        {
            if (template != null)
            {
                template.SetActive(false);
            }
            if (null != emptyBg)
            {
                emptyBg.SetActive(false);
            }
            Refersh(m_StarNum);
        }

        /// <summary>清除克隆位置都是没有使用状态</summary>
        void Clear()
        {
            // i stays at 0 because of the decrement and increment, and each pass removes items[0],
            // so the loop drains the whole list into the pool.
            for (int i = 0; i < items.Count; i--, i++)
            {
                items[i].SetActive(false);
                objPools.Add(items[i]);
                items.RemoveAt(i);
            }
        }

        public int starNum
        {
            set
            {
                m_StarNum = value;
                Refersh(m_StarNum);
            }
            get { return m_StarNum; }
        }

        private void Refersh(int num)
        {
            Clear();
            if (num <= 0 || num > points.Length)
            {
                if (null != emptyBg)
                {
                    emptyBg.SetActive(true);
                }
                return;
            }
            if (null != emptyBg)
            {
                emptyBg.SetActive(false);
            }
            // The number of stars drawn equals this layout's length, not num itself. For example,
            // starNum 3 uses points[2] and places one star per transform in it.
            RectTransformArrays points1 = points[num - 1];
            if (points1.Length == 0)
            {
                return;
            }
            for (int i = 0; i < points1.Length; ++i)
            {
                GameObject obj;
                if (objPools.Count > 0)
                {
                    // Pooled objects are reused from the front; new ones are cloned under this
                    // transform only when the pool is empty.
                    obj = objPools[0];
                    objPools.RemoveAt(0);
                }
                else
                {
                    obj = (GameObject)GameObject.Instantiate(template, this.transform);
                }
                obj.SetActive(true);
                var tempTrans = obj.GetComponent<RectTransform>();
                tempTrans.anchoredPosition = points1[i].anchoredPosition;
                tempTrans.localRotation = points1[i].localRotation;
                items.Add(obj);
            }
        }
    }
}
