/*
 * Keeps a horizontal layout filled with a requested number of clones of a template, reusing hidden
 * clones before creating new ones. Count grows or shrinks the active list, totals, where each
 * item's position equals its index. GetItem takes a clone from the pool, loops, and PushItem
 * returns one to it. Callers learn of each shown or hidden index through the two actions, and
 * GetObjByIndx reads an active clone by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace XGUI
{
    /// <summary>
    /// list layout by LayoutGroup
    /// </summary>
    public class XListHorizontalLayoutGroup : HorizontalLayoutGroup
    {

        [SerializeField]
        private GameObject m_Template;

        [HideInInspector]
        [SerializeField]
        private int m_count;

		private int instanceNum;
		
		public Action<int> onLuaEnableItem;

		public Action<int> onLuaDisableItem;

		public class LHItemData
		{
			public GameObject gameObject;
            public int index;
        }

        /// <summary>
        /// Hidden clones waiting for reuse. They are taken from the front, so the clone hidden
        /// longest is reused first.
        /// </summary>
        private List<LHItemData> loops = new List<LHItemData>();
        private List<LHItemData> totals = new List<LHItemData>();
        private RectTransform m_transfrom;


        protected override void Awake()
        {
            base.Awake();
            if (m_Template != null)
                m_Template.SetActive(false);

            m_transfrom = gameObject.GetComponent<RectTransform>();

		}

        private LHItemData GetItem(int index)
        {
			LHItemData item = null;

            if (loops.Count > 0)
            {
                item = loops[0];
                loops.RemoveAt(0);
                // The reused clone is appended to the end of totals, so moving it to the last
                // sibling keeps the layout order equal to the index order.
                item.gameObject.transform.SetAsLastSibling();
            }
            else
            {
                item = new LHItemData();

				item.gameObject = GameObject.Instantiate(m_Template);
				
				instanceNum++;
				item.gameObject.name = "Item" + instanceNum;
                item.gameObject.transform.SetParentOEx(m_transfrom);
            }
            item.index = index;
            item.gameObject.SetActive(true);
            return item;

        }

        private void PushItem(LHItemData item)
        {
            item.gameObject.SetActive(false);
            loops.Add(item);

			if (onLuaDisableItem != null)
				onLuaDisableItem(item.index);
		}
		
        public void Count(int num)
        {
            m_count = num;
            if(totals.Count < num)
            {
				while (totals.Count < num)
				{
					LHItemData item = GetItem(totals.Count);
					totals.Add(item);

					if (onLuaEnableItem != null)
						onLuaEnableItem(item.index);
				}
            }
            else
            {
                // Removes items from the tail. With 5 items and num 3, i reaches 4, pushes
                // totals[3] and steps back, so the next pass pushes the former totals[4], leaving
                // 3 items.
                for (int i = 1; i <= totals.Count; i++)
                {
                    if (i > num)
                    {
                        PushItem(totals[i-1]);
                        totals.RemoveAt(i-1);
                        i--;
                    }
                }
            }
            
        }

        public int GetCount()
        {
            return m_count;
        }

		public GameObject GetObjByIndx(int index)
		{
			if (index < 0 || index > totals.Count -1)
            {
                return null;
            }

			return totals[index].gameObject;

		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			onLuaEnableItem = null;
			onLuaDisableItem = null;
		}
    }
}
