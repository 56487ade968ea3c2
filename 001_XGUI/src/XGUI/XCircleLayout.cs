/*
 * Places the active children of this RectTransform evenly on an ellipse whose radii are half its
 * sizeDelta, starting at the top and going clockwise. Unity's layout pass calls
 * SetLayoutHorizontal, which runs RefreshLayout; the vertical pass does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace XGUI
{
[AddComponentMenu("XUI/2DLayout/XCircleLayout")]
	public class XCircleLayout : UIBehaviour, ILayoutGroup
	{
		[System.NonSerialized] private RectTransform m_Rect;
		
		protected RectTransform rectTransform
		{
			get
			{
				if (m_Rect == null)
					m_Rect = GetComponent<RectTransform>();
				return m_Rect;
			}
		}

		private float radiusX;
		private float radiusY;
		private float radian;

		private void CaclRadius(int count)
		{
			radian = Mathf.PI*2 / count;

			radiusX = rectTransform.sizeDelta.x / 2;
			radiusY = rectTransform.sizeDelta.y / 2;
		}
		
		public void OnTransformChildrenChanged()
		{
		}

		/// <summary>
		/// Angles step by 2π over the active count, with x from sine and y from cosine. Example:
		/// four children in a 200 by 100 rect land at (0,50), (100,0), (0,-50), (-100,0).
		/// </summary>
		public void RefreshLayout()
		{
			if (rectTransform.childCount == 0)
			{
				return;
			}

			List<int> m_activeChildren = new List<int>();

			for (int i = 0; i < rectTransform.childCount; i++)
			{
				RectTransform rect = rectTransform.GetChild(i) as RectTransform;

				if (rect == null || !rect.gameObject.activeInHierarchy)
					continue;

				m_activeChildren.Add(i);
			}

			if(m_activeChildren.Count == 0)
				return;

			CaclRadius(m_activeChildren.Count);

			for (int i = 0; i < m_activeChildren.Count; i++)
			{

				RectTransform rect = rectTransform.GetChild(m_activeChildren[i]) as RectTransform;

				float radian = this.radian * i;

				Vector2 pos;
				pos.x = Mathf.Sin(radian) * radiusX;
				pos.y = Mathf.Cos(radian) * radiusY;
				rect.transform.localPosition = pos;
			}
		}

		IEnumerator LayoutCoroutine()
		{
			//Wait for a frame to pass for layout elements to initialize first.
			yield return null;

			RefreshLayout();
		}

		public void SetLayoutHorizontal()
		{
			RefreshLayout();
		}

		public void SetLayoutVertical()
		{
		}
	}
}
