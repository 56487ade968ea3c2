/*
 * Shows queued toast messages that rise up the screen in a stack, each with an optional item icon
 * whose asset names come from a Lua function. ShowAlert queues an AlertData and calls checkShow,
 * which takes a pooled or new AlertRenderer, places it at the first slot and starts its fade
 * sequence. Each frame Update pushes the newest item upward at a speed that grows with the queue
 * length and drags older items along. It also recycles items that reach the exit slot and lets
 * checkShow spawn the next message once the newest item has cleared the second slot. onCloseFunLua
 * fires after a full fade cycle passes with no new alert.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using XLua;

namespace XGUI
{
	public class XAlert : XView
	{
		/// <summary>
		/// One queued message: itemCode 0 means text only, any other code is passed to the Lua
		/// lookup, and sequence picks the animated image over the static icon.
		/// </summary>
		public struct AlertData
		{
			public string content;

			public int itemCode;

			public bool sequence;
		}

		/// <summary>
		/// Wraps one alert GameObject and caches the child components that makeAlert writes to; it
		/// is reused through m_RecyclePool, so each show must set its content again.
		/// </summary>
		public class AlertRenderer
		{
			private int m_InstanceID;

			private GameObject m_GameObject;

			private RectTransform m_Transform;

			private CanvasGroup m_canvasGroup;

			private XTextMeshProUGUI m_label;

			private GradientEffect m_effectColor;

			private UnityEngine.UI.Outline m_outLine;

			private Shadow m_shadow;

			private XImage m_backBoder;

			private XImage m_icon;

			private XImageSequence m_sequence;

			public int instanceID => m_InstanceID;

			public GameObject gameObject => m_GameObject;

			public RectTransform transform => m_Transform;

			public CanvasGroup canvasGroup
			{
				get
				{
					return m_canvasGroup;
				}
				set
				{
					m_canvasGroup = value;
				}
			}

			public XTextMeshProUGUI label
			{
				get
				{
					return m_label;
				}
				set
				{
					m_label = value;
				}
			}

			public Vector2 offset { get; set; }

			public GradientEffect effectColor
			{
				get
				{
					return m_effectColor;
				}
				set
				{
					m_effectColor = value;
				}
			}

			public UnityEngine.UI.Outline outLine
			{
				get
				{
					return m_outLine;
				}
				set
				{
					m_outLine = value;
				}
			}

			public Shadow shadow
			{
				get
				{
					return m_shadow;
				}
				set
				{
					m_shadow = value;
				}
			}

			public XImage BackBoder
			{
				get
				{
					return m_backBoder;
				}
				set
				{
					m_backBoder = value;
				}
			}

			public XImage Icon
			{
				get
				{
					return m_icon;
				}
				set
				{
					m_icon = value;
				}
			}

			public XImageSequence IconSequence
			{
				get
				{
					return m_sequence;
				}
				set
				{
					m_sequence = value;
				}
			}

			/// <summary>
			/// Caches the root's RectTransform, instance id and CanvasGroup, then looks up
			/// components under the child paths Text, item/backBoder, item/icon and
			/// item/imageSequence. CreateAlertItem calls this again on pooled renderers.
			/// </summary>
			public void SetData(GameObject gameObject)
			{
				m_GameObject = gameObject;
				m_Transform = gameObject.GetComponent<RectTransform>();
				m_InstanceID = gameObject.GetInstanceID();
				m_canvasGroup = gameObject.GetComponent<CanvasGroup>();
				m_label = transform.FindComponent("XTextMeshProUGUI", "Text") as XTextMeshProUGUI;
				m_backBoder = transform.FindComponent("XImage", "item/backBoder") as XImage;
				m_icon = transform.FindComponent("XImage", "item/icon") as XImage;
				m_sequence = transform.FindComponent("XImageSequence", "item/imageSequence") as XImageSequence;
				m_effectColor = transform.FindComponent("GradientEffect", "Text") as GradientEffect;
				m_outLine = transform.FindComponent("Outline", "Text") as UnityEngine.UI.Outline;
				m_shadow = transform.FindComponent("Shadow", "Text") as UnityEngine.UI.Shadow;
			}

			public void Destroy()
			{
				UnityEngine.Object.Destroy(m_GameObject);
				// Unity's Destroy takes effect at the end of the frame, so the CanvasGroup is
				// still alive here for DOKill to stop its fade tweens.
				if ((bool)m_canvasGroup)
				{
					m_canvasGroup.DOKill();
				}
			}
		}

		/// <summary>
		/// Asset base names returned by the Lua lookup; makeAlert appends the file extension, plus
		/// the _tx suffix for sequences.
		/// </summary>
		public struct ImageName
		{
			public string icon;

			public string backBoder;

			public string iconSequence;
		}

		public class AlertCloseEventLua : UnityEvent
		{
		}

		/// <summary>
		/// Marked CSharpCallLua so XLua can bind a Lua global function to this delegate type; Awake
		/// fetches it by name.
		/// </summary>
		[CSharpCallLua]
		public delegate ImageName ItemCodeToImage(int itemCode);

		private ItemCodeToImage CodeToImage;

		[SerializeField]
		protected GameObject m_Template;

		[SerializeField]
		protected Transform m_itemMask;

		/// <summary>
		/// posList index where the newest item stops while three or fewer messages wait; it must be
		/// below VisibleNum.
		/// </summary>
		[SerializeField]
		protected int m_StopPos = 2;

		/// <summary>
		/// posList index where items are recycled, and where the newest item stops when more than
		/// three messages wait; it must be below VisibleNum, or Update indexes past posList.
		/// </summary>
		[SerializeField]
		protected int m_ExitPos = 3;

		[SerializeField]
		private Vector3 m_StartPos = Vector3.zero;

		[SerializeField]
		private Vector3 m_OffsetPos = Vector3.zero;

		/// <summary>
		/// Upward step taken by the newest item in the current frame. Update resets it each frame,
		/// and checkShow adds it to the spawn height.
		/// </summary>
		private float appendY = 0f;

		protected Vector3[] posList;

		/// <summary>
		/// Items currently on screen, oldest first, since CreateAlertItem appends new ones at the
		/// end.
		/// </summary>
		protected List<AlertRenderer> m_ListItems;

		protected Queue<AlertRenderer> m_RecyclePool;

		protected Queue<AlertData> tt;

		protected bool m_RecycleDeActive = false;

		protected bool m_IsUpdate = false;

		/// <summary>
		/// Set while the newest item has not yet risen past posList[1]; while it is set, checkShow
		/// spawns nothing.
		/// </summary>
		protected bool m_IsAnimLock;

		protected AlertCloseEventLua m_OnCloseFunLua = new AlertCloseEventLua();

		protected float m_FadeTime = 0.2f;

		protected float m_DelayTime = 1.6f;

		protected float m_FadeOutTime = 0.2f;

		[SerializeField]
		protected float m_Space = 48f;

		[SerializeField]
		protected float m_FastSpeed = 450f;

		[SerializeField]
		protected int m_FastCount = 21;

		[SerializeField]
		protected float m_MediumSpeed = 300f;

		[SerializeField]
		protected int m_MediumCount = 11;

		[SerializeField]
		protected float m_SlowSpeed = 190f;

		[SerializeField]
		protected int m_SlowCount = 5;

		[SerializeField]
		protected float m_DefaultSpeed = 130f;

		/// <summary>
		/// Carried between frames so the speed can only rise while messages are queued; see Update.
		/// </summary>
		protected float m_CurSpeed = 130f;

		/// <summary>
		/// Cleared for 0.2 s after a ShowAlert call with checkClick set.
		/// </summary>
		protected bool m_IsCanPushMsg = true;

		private Sequence sequence;

		protected Coroutine closeCoroutine;

		protected Coroutine canPushCoroutine;

		/// <summary>
		/// A field, so at the start of a frame it still holds the last item handled in the previous
		/// frame, unless that item was recycled.
		/// </summary>
		protected AlertRenderer lastItem;

		protected AlertRenderer tempRender;

		[SerializeField]
		protected int m_VisibleNum = 4;

		public AlertCloseEventLua onCloseFunLua => m_OnCloseFunLua;

		public float DelayTime
		{
			get
			{
				return m_DelayTime;
			}
			set
			{
				m_DelayTime = value;
			}
		}

		public float Space
		{
			get
			{
				return m_Space;
			}
			set
			{
				m_Space = value;
			}
		}

		public int VisibleNum
		{
			get
			{
				return m_VisibleNum;
			}
			set
			{
				m_VisibleNum = value;
			}
		}

		protected void Awake()
		{
			Initialize();
			// Resolved once here; makeAlert skips all icon setup while this delegate is null.
			CodeToImage = LuaEnvironment.Instance.LuaEnv.Global.Get<ItemCodeToImage>("ItemCodeToImage");
		}

		protected void Initialize()
		{
			m_IsAnimLock = false;
			posList = new Vector3[VisibleNum];
			m_ListItems = new List<AlertRenderer>();
			for (int num = m_VisibleNum - 1; num >= 0; num--)
			{
				// Slot i lies at m_StartPos + i * m_OffsetPos. With a zero start, an offset of (0,
				// 48, 0) and four slots, the y values are 0, 48, 96 and 144; slot 0 is where new
				// items appear.
				posList[num] = m_StartPos + m_OffsetPos * num;
			}
		}

		public void ShowAlert(string context, bool checkClick, int itemCode, bool sequence)
		{
			// A checkClick alert arriving within 0.2 s of the previous one is dropped, which
			// throttles repeated clicks; alerts without checkClick are always queued.
			if (checkClick && !m_IsCanPushMsg)
			{
				return;
			}
			if (checkClick)
			{
				m_IsCanPushMsg = false;
				if (canPushCoroutine != null)
				{
					StopCoroutine(canPushCoroutine);
				}
				canPushCoroutine = StartCoroutine(CanPush());
			}
			if (tt == null)
			{
				tt = new Queue<AlertData>();
			}
			AlertData item = default(AlertData);
			item.content = context;
			item.itemCode = itemCode;
			item.sequence = sequence;
			tt.Enqueue(item);
			checkShow();
		}

		protected IEnumerator CanPush()
		{
			yield return new WaitForSeconds(0.2f);
			m_IsCanPushMsg = true;
		}

		protected virtual void checkShow()
		{
			// This local hides the tempRender field, so the fade callback below recycles this
			// exact item and not whatever Update touched last.
			AlertRenderer tempRender;
			// At most one item spawns per call, and only when the lock is clear, so alerts added
			// in the same frame wait in tt for Update.
			if (tt.Count != 0 && !m_IsAnimLock)
			{
				CreateAlertItem(out tempRender);
				tempRender.canvasGroup.alpha = 1f;
				tempRender.transform.localPosition = new Vector3(posList[0].x, posList[0].y + appendY, posList[0].z);
				tempRender.transform.localScale = Vector3.one;
				tempRender.canvasGroup.DOKill();
				Tween tween = tempRender.canvasGroup.DOFade(1f, m_FadeTime);
				// Two fades are chained in one Sequence. The fade-out's completion recycles the
				// item, which does nothing if Update already recycled it at the exit slot.
				Tween tween2 = tempRender.canvasGroup.DOFade(0f, m_FadeOutTime);
				tween2.SetDelay(m_DelayTime);
				tween2.OnComplete(delegate
				{
					Recycle(tempRender);
				});
				sequence = DOTween.Sequence();
				sequence.Append(tween);
				sequence.Append(tween2);
				if (closeCoroutine != null)
				{
					StopCoroutine(closeCoroutine);
				}
				// DelayClose restarts on every spawn, so onCloseFunLua fires only after m_FadeTime
				// + m_DelayTime + m_FadeOutTime (2 s with the defaults) pass with no new alert.
				closeCoroutine = StartCoroutine(DelayClose());
				m_IsAnimLock = true;
				m_IsUpdate = true;
				makeAlert(tempRender, tt.Dequeue());
			}
		}

		private void makeAlert(AlertRenderer render, AlertData alertData)
		{
			render.label.text = alertData.content;
			// An itemCode of 0 hides the whole icon area. Any other code asks Lua for asset names
			// and shows either the animated sequence (name + _tx.png in the souleffect group) or
			// the static icon (name + .png); the border is shown in both cases.
			if (alertData.itemCode != 0)
			{
				if (CodeToImage != null)
				{
					ImageName imageName = CodeToImage(alertData.itemCode);
					render.BackBoder.visible = true;
					if (alertData.sequence)
					{
						render.Icon.visible = false;
						render.IconSequence.visible = true;
						if (!render.IconSequence.enabled)
						{
							render.IconSequence.enabled = true;
						}
						render.IconSequence.groupName = "souleffect";
						render.IconSequence.spriteAssetName = imageName.icon + "_tx.png";
					}
					else
					{
						render.IconSequence.visible = false;
						render.Icon.visible = true;
						render.Icon.spriteAssetName = imageName.icon + ".png";
					}
					render.BackBoder.spriteAssetName = imageName.backBoder + ".png";
				}
			}
			else
			{
				render.BackBoder.visible = false;
				render.Icon.visible = false;
				render.IconSequence.visible = false;
			}
		}

		protected IEnumerator DelayClose()
		{
			yield return new WaitForSeconds(m_FadeTime + m_DelayTime + m_FadeOutTime);
			// Also stops Update, so the stack stops moving after the close event; the next
			// checkShow turns it on again.
			m_IsUpdate = false;
			onCloseFunLua.Invoke();
		}

		protected void CreateAlertItem(out AlertRenderer tempRender)
		{
			tempRender = null;
			// A pooled renderer keeps its GameObject, and SetData runs again to refresh the cached
			// components. In both branches an exception is logged and the renderer is still added
			// to m_ListItems.
			if (m_RecyclePool != null && m_RecyclePool.Count > 0)
			{
				tempRender = m_RecyclePool.Dequeue();
				try
				{
					tempRender.SetData(tempRender.gameObject);
				}
				catch (Exception message)
				{
					XLogger.DEBUG(message.ToString());
				}
			}
			else
			{
				tempRender = new AlertRenderer();
				try
				{
					// A new item is cloned from m_Template under m_itemMask, keeping the
					// template's local transform relative to that parent.
					tempRender.SetData(UnityEngine.Object.Instantiate(m_Template, m_itemMask, false));
				}
				catch (Exception message2)
				{
					XLogger.DEBUG(message2.ToString());
				}
			}
			if (tempRender != null)
			{
				m_ListItems.Add(tempRender);
			}
		}

		protected void Recycle(AlertRenderer tempRender)
		{
			// The fade-out callback and Update's exit check both call this for the same item. The
			// Contains test turns the second call into a no-op, so an item is never pooled twice.
			if (m_ListItems != null && m_ListItems.Contains(tempRender))
			{
				if (m_RecyclePool == null)
				{
					m_RecyclePool = new Queue<AlertRenderer>();
				}
				m_RecyclePool.Enqueue(tempRender);
				m_ListItems.Remove(tempRender);
				if (m_RecycleDeActive)
				{
					tempRender.gameObject.SetActive(false);
				}
				else
				{
					// The item stays active but is moved off-screen; checkShow sets its position
					// again on reuse.
					tempRender.transform.localPosition = new Vector3(-999f, -999f, 0f);
				}
			}
		}

		protected void Update()
		{
			if (m_IsUpdate)
			{
				// The lock is worked out again every frame: cleared here, then set below while the
				// newest item is still at or below posList[1].
				m_IsAnimLock = false;
				float num = m_DefaultSpeed;
				// Picks a speed from the queue length using the default thresholds: 21 or more
				// waiting gives 450, 11 to 20 gives 300, 5 to 10 gives 190, and fewer gives 130.
				num = ((tt != null && tt.Count >= m_FastCount) ? m_FastSpeed : ((tt == null || tt.Count < m_MediumCount) ? ((tt != null && tt.Count >= m_SlowCount) ? m_SlowSpeed : num) : m_MediumSpeed));
				// The speed never drops while messages remain. With 12 queued it becomes 300; when
				// the queue falls to 6 it stays at 300 instead of 190. An empty queue resets it to
				// 130.
				num = ((!(num > m_CurSpeed)) ? m_CurSpeed : num);
				num = ((tt != null && tt.Count > 0) ? num : m_DefaultSpeed);
				m_CurSpeed = num;
				appendY = 0f;
				// Walks from the newest item to the oldest. Recycling the current index during
				// this backward walk leaves the lower indices still to visit unchanged.
				for (int num2 = m_ListItems.Count - 1; num2 >= 0; num2--)
				{
					tempRender = m_ListItems[num2];
					float num3 = 0f;
					if (lastItem != null)
					{
						num3 = tempRender.transform.localPosition.y - lastItem.transform.localPosition.y;
					}
					// If this older item is more than m_Space above its newer neighbour, the
					// neighbour is snapped to exactly m_Space below it, with x and z set to 0.
					if (num3 > m_Space)
					{
						float y = tempRender.transform.localPosition.y - m_Space;
						lastItem.transform.localPosition = new Vector3(0f, y, 0f);
					}
					// Only the newest item is driven directly. It rises speed * deltaTime per
					// frame (about 2.17 units at 130 units/s and 60 fps) until it passes
					// posList[m_StopPos], or posList[m_ExitPos] when more than three messages are
					// queued.
					if (num2 == m_ListItems.Count - 1)
					{
						if (tempRender.transform.localPosition.y <= posList[1].y)
						{
							m_IsAnimLock = true;
						}
						int num4 = (((tt == null || tt.Count <= 3) ? m_StopPos : m_ExitPos));
						if (tempRender.transform.localPosition.y <= posList[num4].y)
						{
							appendY = num * Time.deltaTime;
							tempRender.transform.localPosition += new Vector3(0f, appendY, 0f);
						}
					}
					// Older items move only on frames where the newest item moved, and only while
					// they are within m_Space of their newer neighbour, so the stack rises
					// together.
					if (num2 != m_ListItems.Count - 1 && appendY > 0f && num3 <= m_Space)
					{
						if (tempRender.transform.localPosition.y + appendY > m_Space && lastItem != null)
						{
							tempRender.transform.localPosition = lastItem.transform.localPosition + new Vector3(0f, m_Space, 0f);
						}
						else
						{
							tempRender.transform.localPosition += new Vector3(0f, appendY, 0f);
						}
					}
					lastItem = tempRender;
					// An item reaching the exit slot is recycled. Clearing lastItem keeps the
					// next, older item from being compared with one that has gone.
					if (tempRender.transform.localPosition.y >= posList[m_ExitPos].y)
					{
						Recycle(tempRender);
						lastItem = null;
					}
				}
				// Spawns the next queued alert once the newest item has cleared posList[1].
				if (!m_IsAnimLock)
				{
					checkShow();
				}
			}
		}

		/// <summary>
		/// Stops the animation and kills fades on both visible and pooled items, then releases the
		/// Lua delegate and the close listeners.
		/// </summary>
		public override void OnDestroy()
		{
			StopAnim();
			if (m_ListItems != null)
			{
				for (int i = 0; i < m_ListItems.Count; i++)
				{
					m_ListItems[i].canvasGroup.DOKill();
				}
				m_ListItems.Clear();
				m_ListItems = null;
			}
			if (m_RecyclePool != null)
			{
				foreach (AlertRenderer item in m_RecyclePool)
				{
					item.canvasGroup.DOKill();
				}
				m_RecyclePool.Clear();
				m_RecyclePool = null;
			}
			base.OnDestroy();
			CodeToImage = null;
			m_OnCloseFunLua.RemoveAllListeners();
			m_OnCloseFunLua = null;
		}

		/// <summary>
		/// Halts movement and drops all pending messages but leaves displayed items where they are.
		/// Only the most recent Sequence is killed here.
		/// </summary>
		public void StopAnim()
		{
			if (sequence != null)
			{
				sequence.Kill();
			}
			m_IsUpdate = false;
			if (closeCoroutine != null)
			{
				StopCoroutine(closeCoroutine);
			}
			if (canPushCoroutine != null)
			{
				StopCoroutine(canPushCoroutine);
			}
			m_IsCanPushMsg = true;
			if (tt != null)
			{
				tt.Clear();
			}
			m_IsAnimLock = false;
		}
	}
}
