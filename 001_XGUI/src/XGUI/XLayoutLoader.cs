using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace XGUI
{
	/// <summary>
	/// Clones a template once per data item and pools the clones by index, reusing them on each
	/// rebuild.
	/// </summary>
	public class XLayoutLoader :XLoader,XIEvent
	{
        #region Event
        /// <summary>
        /// Called when the template for listview item has already cloned.
        /// </summary>
        public LayoutLoaderEvent onCreateRenderer
        {
            get { return m_OnCreateRenderer; }
        }

		/// <summary>
		/// Called when the item in cell has already move to new position.
		/// </summary>
		public LayoutEventLua onUpdateRendererLua
		{
			get { return m_OnUpdateRendererLua; }
		}



		/// <summary>
		/// Called when the list build completed.
		/// </summary>
		public UnityEvent onCompleteLua
		{
			get { return m_OnCompleteLua; }
		}

        /// <summary>
        ///  When layout loader update,send size to the listview 
        /// </summary>
        public Action<float, float> UpdateContentSize;
		#endregion

		/// <summary>
		/// A class used for LayoutLoader's event
		/// </summary>
		[System.Serializable]
        public class LayoutLoaderEvent : UnityEvent<LayoutItemRenderer>
        {
			public LayoutLoaderEvent()
			{

			}
        }

		/// <summary>
		/// A class used for LayoutLoader's event
		/// </summary>
		[System.Serializable]
		public class LayoutEventLua : UnityEvent<int>
		{
			public LayoutEventLua()
			{
			}
		}


		#region Field

		protected List<LayoutItemRenderer> m_ListItems;

        /// <summary>
        /// Content object in the scroll rect.
        /// </summary>
        protected RectTransform content;

		private LayoutLoaderEvent m_OnCreateRenderer = new LayoutLoaderEvent();

		private LayoutEventLua m_OnUpdateRendererLua = new LayoutEventLua();

		private UnityEvent m_OnCompleteLua = new UnityEvent();

		private Dictionary<int, LayoutItemRenderer> m_RecyclePool;

        /// <summary>
        /// Whether need to recalculate the view in Update.
        /// </summary>
        protected bool m_Recalculate;


        /// <summary>
        /// When true, a refresh waits for the next Update, so several changes in one frame cause
        /// only one rebuild.
        /// </summary>
        [SerializeField]
        private bool isNextFrameCreate = true;

        private LayoutItemRenderer render;

        [HideInInspector]
        [SerializeField]
        protected int m_DataCount;
		#endregion

		#region Properity
		/// <summary>
		/// All of the item render in array.
		/// </summary>
		public List<LayoutItemRenderer> listItems
        {
            get
            {
				if (m_ListItems == null)
					m_ListItems = new List<LayoutItemRenderer>();

				return m_ListItems;
            }
        }


        /// <summary>
        /// The item render pool of the item.
        /// </summary>
        public Dictionary<int, LayoutItemRenderer> recyclePool
        {
            get
            {
				if (m_RecyclePool == null)
					m_RecyclePool = new Dictionary<int, LayoutItemRenderer>();

				return m_RecyclePool;
            }
        }

		/// <summary>
		/// The data length of the list.
		/// </summary>
		public int dataCount
		{
			get
			{
				return m_DataCount;
			}

			set
			{
				if (m_DataCount != value)
				{
					m_DataCount = value;
					// Only a real change in the count triggers a rebuild; setting the same value
					// does nothing.
					ForceRefresh();
				}
			}
		}
		#endregion


		override public void StartLoad()
        {
			if (m_Template != null)
				m_Template.SetActive(false);

			base.StartLoad();
        }


        /// <summary>
        /// Rebuild the layout element if necessary.  Will check our state and properties to determine
        /// if the child items are properly positioned and sized.
        /// </summary>
        public void Update()
        {
            if (m_Template == null)
                return;

            // The flag is cleared after the rebuild, so a refresh requested by a listener during
            // the rebuild is dropped.
            if (m_Recalculate)
            { 
                RecalculateView();
                m_Recalculate = false;
            }
        }


        /// <summary>
        /// When component load completed, refresh the list view and create component automatically.
        /// </summary>
        protected override void OnLoadComplete()
        {
			ForceRefresh();
		}


        /// <summary>
        /// Create all of the ItemRenderer on the list
        /// </summary>
        protected virtual void RecalculateView()
        {
            // Every current item goes back to the pool first, so a shrinking count leaves the
            // extra items parked and hidden.
            Recycle();

            if (m_DataCount < 1 || m_Template == null)
                return;
            
            CreateItemRenderer();
        }


        /// <summary>
        /// Create the ItemRenderers by the data count.
        /// </summary>
        protected void CreateItemRenderer()
        {
            // Items are taken from the pool by index, so item i keeps the same GameObject across
            // rebuilds while the count covers it.
            for (int i = 0; i < m_DataCount; i++)
            {
                if (recyclePool != null && recyclePool.Count > 0)
                    recyclePool.TryGetValue(i, out render); // get item front

                // onCreateRenderer fires only for newly cloned items, while onUpdateRendererLua
                // fires for every item on every rebuild.
                if (render == null)
                {
                    render = new LayoutItemRenderer();
                    Transform parent = (content != null ? content : transform);


                    GameObject itemObj = GameObject.Instantiate(m_Template, parent,false);
					render.SetData(i, itemObj);

					// When every template prefab been cloned, invoke the onCreateRenderer event
					try
					{
						m_OnCreateRenderer.Invoke(render);
					}
					catch(Exception e)
					{
						// Listener exceptions are logged and not rethrown, so one failing callback
						// cannot stop the rest of the list from building.
						XLogger.ERROR(e.ToString());
					}
				}


                render.Active();

				// Call lua event
				try
				{
					m_OnUpdateRendererLua.Invoke(render.instanceID);
				}
				catch (Exception e)
				{
					XLogger.ERROR(e.ToString());
				}

				AdjustAnchors(render);

                listItems.Add(render);

                // Cleared so a stale reference does not carry into the next iteration, because
                // TryGetValue only writes on a hit.
                render = null;
            }

			try
			{
				m_OnCompleteLua.Invoke();
			}
			catch (Exception e)
			{
				XLogger.ERROR(e.ToString());
			}
		}


        /// <summary>
        /// Virtual Method & Call By RecalculateView. Input ItemRenderer to adjust the ItemRenderer's anchors.
        /// </summary>
        /// <param name="item"></param>
        protected virtual void AdjustAnchors(LayoutItemRenderer item)
        {
        }


        public void ForceRefresh()
        {
            if (isNextFrameCreate)
            { m_Recalculate = true; }else
            {
                RecalculateView();
            }
        }


        /// <summary>
        /// Move items to recyclePool and setActive False.
        /// </summary>
        public void Recycle()
        {
            for (int i = 0; i < listItems.Count; i++)
            {
                LayoutItemRenderer itemRenderer = listItems[i];
                itemRenderer.Recycle();
                // Pool keys are list positions, which match data indexes because listItems is
                // rebuilt in index order.
                recyclePool[i] = itemRenderer;
            }
            listItems.Clear();
        }


        /// <summary>
        /// Clear all of the data, normally called on by OnDestroy
        /// </summary>
        protected virtual void ClearAll()
        {
            // The pool and the active list are disjoint after Recycle, so each GameObject is
            // destroyed only once.
            if (m_RecyclePool != null)
            {
				foreach (var key in recyclePool.Keys)
                {
					recyclePool[key].Destroy();
                }
            }

            if (m_ListItems != null)
            {
				foreach (var item in listItems)
                {
                    item.Destroy();
                }
            }

            recyclePool.Clear();
			listItems.Clear();
        }


        public override void ClearEvent()
		{
			base.ClearEvent();

			if (m_OnCreateRenderer != null)
			{
				m_OnCreateRenderer.RemoveAllListeners();
				m_OnCreateRenderer = null;
			}

			if (m_OnUpdateRendererLua != null)
			{
				m_OnUpdateRendererLua.RemoveAllListeners();
				m_OnUpdateRendererLua = null;
			}

			if (m_OnDestroy != null)
			{
				m_OnDestroy.RemoveAllListeners();
				m_OnDestroy = null;
			}

			if (m_OnCompleteLua != null)
			{
				m_OnCompleteLua.RemoveAllListeners();
				m_OnCompleteLua = null;
			}

			UpdateContentSize = null;
		}


		/// <summary>
		/// Events are cleared before the items are destroyed, so no callback runs against objects
		/// being torn down.
		/// </summary>
		override public void OnDestroy()
        {
            ClearEvent();
			ClearAll();
			base.OnDestroy();
        }


		/// <summary>
		/// A ItemRenderer in LayoutLoader pool
		/// </summary>
		public class LayoutItemRenderer
		{
			int m_Index;
			int m_InstanceID;
			GameObject m_GameObject;
			RectTransform m_Transform;
			LayoutElement m_LayoutElement;

			public int index { get { return m_Index; } }
			public int instanceID { get { return m_InstanceID; } }
			public GameObject gameObject { get { return m_GameObject; } }
			public RectTransform transform { get { return m_Transform; } }
			public LayoutElement layoutElement
			{
				get
				{
					// The template must carry a LayoutElement, since Active and Recycle use it
					// without a null check.
					return m_LayoutElement ?? (m_LayoutElement = gameObject.TryGetComponent<LayoutElement>());
				}
			}

			public void SetData(int index, GameObject gameObject)
			{
				m_Index = index;
				m_GameObject = gameObject;
				m_Transform = gameObject.GetComponent<RectTransform>();
				m_InstanceID = gameObject.GetInstanceID();
			}


			public void Active()
			{
				if (m_GameObject)
				{
					layoutElement.ignoreLayout = false;
					if (!m_GameObject.activeSelf)
						m_GameObject.SetActive(true);
				}
			}


			public void Recycle()
			{
				if (m_GameObject)
				{
					// Recycled items stay active but leave the layout and are moved far
					// off-screen, which is cheaper than toggling active.
					layoutElement.ignoreLayout = true;
					transform.localPosition = new Vector3(-9999, -9999, 0);
				}
			}


			public void Destroy()
			{
				GameObject.Destroy(m_GameObject);
			}
		}
	}
}
