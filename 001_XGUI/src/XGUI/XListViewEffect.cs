/*
 * Plays pooled effect prefabs over the renderers of the XListView on the same object, one effect
 * per listed index. Effect prefabs are loaded by asset name into m_DicEffect, either at Start when
 * isPrestrain is set or on the first PlayAnim otherwise. A coroutine then walks the Lua index
 * table and places an EffectItem over each renderer, and a timer hides each item when its lifetime
 * ends. Hidden items move from m_EffectListItems to the per-name queue in m_RecyclePool for reuse,
 * and OnDestroy destroys every clone and releases the loaded assets.
 */
using System.Collections;
using System.Collections.Generic;
using AssetManagement;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using XLua;
using Ease = DG.Tweening.Ease;

namespace XGUI
{

	/// <summary>
	/// 功能：提供动画组件，播放动画，必须XView子类。
	/// 使用：1.需要在ScrollRect上绑定。 2.配置要使用的动画Prefab，例如投幣，或天降正义。 3.使用正滚动rect的效果配置 PlayAnim(string EffectName, LuaTable idxTable, float lifeStep, float timeStep)
	/// </summary>
	public class XListViewEffect :XView
	{
		private XListView m_ListView;
		/// <summary>
		/// Looks up the XListView on this object the first time it is needed and keeps the
		/// reference.
		/// </summary>
		private XListView ListView 
		{
			get
			{
				if (m_ListView == null)
				{
					m_ListView = gameObject.GetComponent<XListView>();
				}
					
				return m_ListView;
			}
		}

		/// <summary>
		/// Effect Object Container.
		/// </summary>
		private Transform m_EffectRoot;

		/// <summary>
		/// Created on first use as a child of the list content and stretched to fill it with zero
		/// offsets, so the effects scroll with the items.
		/// </summary>
		private Transform EffectRoot
		{
			get
			{
				if (m_EffectRoot == null)
				{
					GameObject go = new GameObject("__EffectRoot");
					go.transform.SetParent(ListView.content);
					RectTransform rect = go.AddComponent<RectTransform>();
					rect.anchorMax = Vector2.one;
					rect.anchorMin = Vector2.zero;
					rect.offsetMax = Vector2.zero;
					rect.offsetMin = Vector2.zero;
					rect.localScale = Vector3.one;
					rect.localPosition = new Vector3(rect.localPosition.x,rect.localPosition.y,0);
					m_EffectRoot = go.transform;
				}
				return m_EffectRoot;
			}
		}


		/// <summary>
		/// One effect clone. PlayAnim shows it over a renderer and starts a timer; when the timer
		/// ends it calls Recycle, which hands the item back to its owner through the callback and
		/// then hides it.
		/// </summary>
		public class EffectItem
		{
            public GameObject go
            {
                get { return m_GameObject; }
            }

            public RectTransform trans
            {
                get { return m_Transform; }
            }

            GameObject m_GameObject;

			RectTransform m_Transform;

			private float m_TimeLife;

			public float TimeLife { get { return m_TimeLife; }}

            private UnityAction<EffectItem> m_OnDelayRecycle;

			private int m_TimeId = -1;

			private XSortingOrder xOrder;

			/// <summary>
			/// 设置Item的RectTransform等，提供方法初始化
			/// </summary>
			/// <param name="gameObject"></param>
			public void Init(GameObject gameObject)
			{
				this.m_GameObject = gameObject;
				this.m_Transform = gameObject.GetComponent<RectTransform>();
				// Centred anchors and pivot make localPosition the effect's centre, which PlayAnim
				// relies on.
				m_Transform.anchorMax = new Vector2(0.5f,0.5f);
				m_Transform.anchorMin = new Vector2(0.5f, 0.5f);
				m_Transform.pivot = new Vector2(0.5f, 0.5f);
				m_Transform.localRotation = Quaternion.identity;
				m_Transform.localScale = Vector3.one;

				CreateXSortingOrder();
			}

			/// <summary>
			/// Create XSortingOrder component
			/// </summary>
			private void CreateXSortingOrder()
			{
				xOrder = m_GameObject.AddComponent<XSortingOrder>();
				xOrder.isUI = false;
				xOrder.sortingOrder = 1;
				xOrder.UpdateSortingOrder();
			}
			#region AnimFunc
			/// <summary>
			/// 只播放一次动画 (多次不实现打断和刷新时间，后面有需求直接加就行咯）
			/// </summary>
			/// <param name="timeLife">Time life.</param>
			/// <param name="posTransform">Position transform.</param>
			public void PlayAnim(float timeLife, RectTransform posTransform, Transform EffectRoot, UnityAction<EffectItem> onDelayRecycle)
			{
				m_TimeLife = timeLife;
				if (m_GameObject) m_GameObject.SetActive(true);
				// The renderer's pivot point is converted into effect-root space, then shifted
				// half the renderer's width right and half its height down. A 200 by 100 renderer
				// shifts it by (100, -50), and the effect takes the renderer's size.
				if (m_Transform)
				{
					//子传入的世界坐标，也就是子的中点为origin,父容器的左下角为(-0.5,0.5)
					Vector3 pos = EffectRoot.InverseTransformPoint(posTransform.position);
					//Set position
					m_Transform.localPosition = pos + new Vector3(posTransform.sizeDelta.x / 2, -posTransform.sizeDelta.y / 2, 0);
					//Set size
					m_Transform.sizeDelta = posTransform.sizeDelta;
				}

				// Cancels any timer from an earlier play, so only the newest lifetime ends the
				// item.
				TimerManager.DelTimer(m_TimeId);
				m_TimeId = TimerManager.AddTimer(new TimerManager.Tick(Recycle), m_TimeLife, 1, 0, true);
				this.m_OnDelayRecycle = onDelayRecycle;
			}
			#endregion

			public void StopAnim()
			{
				// Cancels the pending timer so Recycle does not run a second time when that timer
				// would have expired.
				TimerManager.DelTimer(m_TimeId);
				Recycle();
			}


			/// <summary>
			/// 回收对象
			/// </summary>
			private void Recycle()
			{
				// The callback, set by CreateItemAndPlay, removes this item from the active list
				// and queues it for reuse.
				if(m_OnDelayRecycle != null)
				m_OnDelayRecycle(this);
				if (m_GameObject) m_GameObject.SetActive(false);
			}


			/// <summary>
			/// 当ListView关闭时调用
			/// </summary>
			public void Destroy()
			{
				if (m_OnDelayRecycle != null)
					m_OnDelayRecycle = null;
				GameObject.Destroy(m_GameObject);
			}

		}
		/// <summary>
		/// 获取播放的动画
		/// </summary>
		[SerializeField]
		private List<string> m_EffectNameList;
		/// <summary>
		/// 在组件生成的时候缓存动画对象
		/// </summary>
		[SerializeField]
		private bool isPrestrain;
		/// <summary>
		/// 缓存有要使用的动画对象
		/// </summary>
		private Dictionary<string, GameObject> m_DicEffect;

		/// <summary>
        /// 装有需要播放的item
        /// </summary>
		private Dictionary<string, List<EffectItem>> m_EffectListItems;

		/// <summary>
		/// Hidden items per effect name, queued for reuse by CreateItemAndPlay.
		/// </summary>
		private Dictionary<string, Queue<EffectItem>> m_RecyclePool;

		private EffectItem m_EffectItem;

		private GameObject m_Template;



		#region Func

		public override void Start()
		{
			base.Start();
			Initialized();
		}

		private void Initialized()
		{
			// With isPrestrain set, every listed effect starts loading at Start.
			if (isPrestrain)
			for (int i = 0; i < m_EffectNameList.Count; i++)
			{
				LoadTemplateAsset(m_EffectNameList[i]);
			}
		}

		private void LoadTemplateAsset(string templateAsset, UnityAction action = null)
		{
			if (string.IsNullOrEmpty(templateAsset))
				return;

			StartCoroutine(LoadCoroutine(templateAsset, action));
		}

		private IEnumerator LoadCoroutine(string templateAsset, UnityAction action)
		{
			AssetInternalLoader loader = AssetUtility.LoadAsset<GameObject>(templateAsset);

			if (loader == null)
				yield break;

			// On a load error nothing is cached and the action does not run, so a play waiting on
			// that load does nothing.
			yield return loader;

			if (string.IsNullOrEmpty(loader.Error))
			{
				if(m_DicEffect == null)
					m_DicEffect = new Dictionary<string, GameObject>();
				
				m_DicEffect[templateAsset] = loader.GetRawObject<GameObject>();
				if (action != null)
					action();
			}
		}


		/// <summary>
		/// 播放动画 IEnumerator打断方式 () 表示发送了消息 timeStep参数无法控制、效果为序列播放。 （片段1) （片段2） （片段3)。
		/// </summary>
		/// <param name="EffectName">Effect name.</param>
		/// <param name="idxTable">Index table.</param>
		/// <param name="lifeStep">Life step.</param>
		/// <param name="timeStep">Time step.</param>
		public void PlayAnim(string EffectName, LuaTable idxTable,float lifeStep,float timeStep)
		{
			if(m_DicEffect == null)
				m_DicEffect = new Dictionary<string, GameObject>();

			// A cached effect plays at once. Otherwise it is loaded first, but only when
			// isPrestrain is off, so with isPrestrain on, a call for an effect that is still
			// loading plays nothing.
			if (m_DicEffect.ContainsKey(EffectName))
			{
				PlayAnimEffect(EffectName, idxTable, lifeStep, timeStep);
				return;
			}
			else
			{
				if(!isPrestrain)
				LoadTemplateAsset(EffectName, ()=> 
				{
					PlayAnimEffect(EffectName, idxTable, lifeStep, timeStep);
				});
			}
		}


        private void PlayAnimEffect(string EffectName, LuaTable idxTable, float lifeStep, float timeStep)
        {
			if (tempList == null)
				tempList = new List<int>();
			else
				tempList.Clear();

			// Stopping the earlier sequence means a new call replaces any indices not yet played.
			// Effects already shown run out their own timers.
			if (playCoroutine != null)
			{
				StopCoroutine(playCoroutine);
			}
			playCoroutine = StartCoroutine(playCoroutineFunc(EffectName, idxTable, lifeStep, timeStep));
		}

		/// <summary>
		/// The running sequence from PlayAnimEffect, kept so that a later call can stop it.
		/// </summary>
		private Coroutine playCoroutine;

		private List<int> tempList;

		private IEnumerator playCoroutineFunc(string EffectName, LuaTable idxTable, float lifeStep, float timeStep)
		{
			// Values are copied in ForEach order, so the table's values, not its keys, are the
			// renderer indices.
			idxTable.ForEach<int, int>((int key, int value) => {
				if (tempList == null)
					tempList = new List<int>();
				tempList.Add(value);
			});

			for (int i = 0; i < tempList.Count; i++)
			{
				CreateItemAndPlay(EffectName, tempList[i], lifeStep);
				// With timeStep 0.2 and values 3, 5, 7, the effects start at 0, 0.2 and 0.4
				// seconds. With timeStep 0 they all start in one frame.
				if (timeStep != 0)
					yield return new WaitForSeconds(timeStep);
			}
		}

        private void CreateItemAndPlay(string EffectName,int index, float lifeStep)
        {
			if (m_EffectListItems == null)
				m_EffectListItems = new Dictionary<string, List<EffectItem>>();

			if (!m_EffectListItems.ContainsKey(EffectName))
				m_EffectListItems[EffectName] = new List<EffectItem>();

			XListView.ListItemRenderer itemRenderer = ListView.GetItemRenderer(index);
			// When the list has no renderer for the index, no item is taken, played or tracked.
			if (itemRenderer == null)
				return;

			// Reuses a recycled item of the same effect name when one is queued. Otherwise it
			// makes a new clone under EffectRoot from the cached prefab.
			if (m_RecyclePool != null && m_RecyclePool.ContainsKey(EffectName) && m_RecyclePool[EffectName] != null && m_RecyclePool[EffectName].Count > 0)
                m_EffectItem = m_RecyclePool[EffectName].Dequeue();
            else
			{
				m_EffectItem = new EffectItem();
				m_EffectItem.Init(GameObject.Instantiate(m_DicEffect[EffectName], EffectRoot));
			}
			if (itemRenderer != null)
			{
				// The callback captures EffectName, so the item returns to the list and queue of
				// the effect it was made from.
				m_EffectItem.PlayAnim(lifeStep, itemRenderer.transform, EffectRoot, new UnityAction<EffectItem>((EffectItem effectItem) => 
				{
					//需要控制播放和回收的队列
					m_EffectListItems[EffectName].Remove(effectItem);
					if (m_RecyclePool == null)
						m_RecyclePool = new Dictionary<string, Queue<EffectItem>>();
					if (!m_RecyclePool.ContainsKey(EffectName))
						m_RecyclePool[EffectName] = new Queue<EffectItem>();
					m_RecyclePool[EffectName].Enqueue(effectItem);
				}));
				//需要控制播放和回收的队列
				m_EffectListItems[EffectName].Add(m_EffectItem);
			}
		}

		/// <summary>
		/// 停止播放动画
		/// </summary>
		public void StopAnim()
        {
			// Stopping the coroutines ends any sequence still waiting to start effects.
			StopAllCoroutines();
			transform.DOKill();
            if (m_EffectListItems != null)
            {
                foreach (var key in m_EffectListItems.Keys)
                {
                    // Walks backwards because each StopAnim recycles its item, and the recycle
                    // callback removes that item from this same list.
                    for (int i = m_EffectListItems[key].Count - 1; i >= 0; i--)
                    {
                        m_EffectListItems[key][i].StopAnim();
                    }
                }
            }
			
        }

		private void ClearAll()
		{
            //template's GameObject destroy
            if (m_Template != null)
            {
                Object.Destroy(m_Template);
                m_Template = null;
            }

            //EffectItem delloc
            if (m_EffectItem != null)
            {
                m_EffectItem.Destroy();
                m_EffectItem = null;
            }

            //EffectItem GameObject destroy and gameObject release
            if (m_DicEffect != null)
            {
                // Only prefabs still present in the asset cache are released.
                foreach (var key in m_DicEffect.Keys)
                {
                    //已加载完成的资源
                    if (m_DicEffect[key] != null && AssetManagement.AssetCache.ContainsRawObject(m_DicEffect[key]))
                    {
                        AssetManagement.AssetUtility.DestroyAsset(m_DicEffect[key]);
                    }
                }
            }

            //EffectItem destory GameObject
            if (m_EffectListItems != null)
            {
                foreach (var key in m_EffectListItems.Keys)
                {

                    for (int i = 0; i < m_EffectListItems[key].Count; i++)
                    {
                        m_EffectListItems[key][i].Destroy();
                    }
                    m_EffectListItems[key].Clear();
                }
            }

			//EffectItem destroy GameObject
			if (m_RecyclePool != null)
            {
                foreach (var item in m_RecyclePool.Keys)
                {
                    foreach (var item1 in m_RecyclePool[item])
                    {
                        item1.Destroy();
                    }
                    m_RecyclePool[item].Clear();
                }
            }
            
            //cache
            if(m_DicEffect != null)
			m_DicEffect.Clear();
            // The dictionaries are emptied last, after every object they referenced has been
            // destroyed.
            if (m_EffectListItems != null)
                m_EffectListItems.Clear();
            if (m_RecyclePool != null)
                m_RecyclePool.Clear();
        }

		public override void OnDestroy()
		{
			ClearAll();
			base.OnDestroy();
		}
		#endregion
	}
}
