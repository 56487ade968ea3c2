/*
 * Lays out list items inside a top-left anchored "Content" child, extending XLayoutLoader. Awake
 * finds or creates Content and pins it to the top-left corner. AdjustAnchors pins each item the
 * same way and applies m_ChildScale. RecalculateView then calls UpdateItems, which in play mode
 * with data positions the items in Grid layout and resizes Content to fit them.
 */
using UnityEngine;
using XGUI;

public class XLayoutLoaderList : XLayoutLoader
{
	public enum GridConstraint
	{
		ColumnCount,
		RowCount
	}
	
	public enum ListLayout
	{
		Horizontal,
		Vertical,
		Grid
	}

	[HideInInspector, SerializeField]
        Vector2 m_Spacing = Vector2.zero;

	[HideInInspector, SerializeField]
	GridConstraint  m_GridConstraint = GridConstraint.RowCount;

	[HideInInspector, SerializeField]
	int m_GridConstraintCount = 2;

	[SerializeField]
	ListLayout m_ListLayout =ListLayout.Vertical;

	[HideInInspector, SerializeField]
	Vector3 m_ChildScale = Vector3.one;

	void Awake()
	{
                Transform t = transform.Find("Content");
		// A missing Content child is created. The top-left anchor and pivot make items grow
		// rightwards and downwards, with negative y.
		GameObject con = t != null ? t.gameObject : new GameObject("Content");
		con.transform.SetParentOEx(transform);
                content = con.GetComponent<RectTransform>();
		if (content == null)
		{
			content = con.AddComponent<RectTransform>();
		}
		content.anchorMin = new Vector2(0, 1);
		content.anchorMax = new Vector2(0, 1);
		content.pivot = new Vector2(0, 1);
		content.anchoredPosition = new Vector2(0, 0);
	}

	protected override void RecalculateView()
	{
		base.RecalculateView();
		this.UpdateItems();
	}

	protected override void AdjustAnchors(LayoutItemRenderer item)
	{
		base.AdjustAnchors(item);
		item.transform.anchorMin = new Vector2(0, 1);
		item.transform.anchorMax = new Vector2(0, 1);
		item.transform.pivot = new Vector2(0, 1);
		item.transform.localScale = this.m_ChildScale;
	}

	protected void UpdateItems()
	{
		if (!Application.isPlaying)
		{
			return;
		}
		if (this.m_DataCount < 1)
		{
			return;
		}
		if (this.m_ListLayout == ListLayout.Grid)
		{
			this.UpdateHorizontalAndVertical();
			return;
		}
	}

	protected void UpdateHorizontalOrVertical(int v)
	{
	}

	protected void UpdateHorizontalAndVertical()
	{
		float maxWidth = 0f;
		float maxHeight = 0f;
		for (int i = 0; i < this.m_ListItems.Count; i++)
		{
			LayoutItemRenderer item = this.m_ListItems[i];
			// m_GridConstraintCount must be at least 1, since it is used as a divisor. Under
			// RowCount it is the number of items per horizontal line; under ColumnCount it is the
			// number per vertical line. Example with count 2, items 100x50 and spacing (10,5):
			// under RowCount, index 2 goes to (0,-55) and index 3 to (110,-55); under ColumnCount,
			// index 2 goes to (110,0).
			int row = i % this.m_GridConstraintCount;
			int col = i / this.m_GridConstraintCount;
			Vector2 size = item.transform.sizeDelta;
			Vector2 pos;
			if (this.m_GridConstraint == GridConstraint.RowCount)
			{
				float posX = (size.x + this.m_Spacing.x) * row ;
				float posY =  (size.y + this.m_Spacing.y) * col ;
				pos = new Vector2(posX, -posY);
			}
			else
			{
				float posY = (size.y + this.m_Spacing.y) * row ;
				float posX = (size.x + this.m_Spacing.x) * col;
				pos = new Vector2(posX, -posY );
			}
			maxWidth = Mathf.Max(maxWidth, pos.x + size.x);
			// Extents are measured from the origin, so four items in the RowCount example give a
			// Content size of 210 by 105.
			maxHeight = Mathf.Max(maxHeight, Mathf.Abs(pos.y) + size.y);
			// The last item sets the content size from the largest extent over all items.
			if (i == this.m_ListItems.Count - 1)
			{
				float contentWidth = maxWidth;
				float contentHeight = maxHeight;
				this.content.sizeDelta = new Vector2(contentWidth, contentHeight);
				if (UpdateContentSize != null)
					UpdateContentSize(contentWidth, contentHeight);
			}
			item.transform.anchoredPosition = pos;
                        item.gameObject.name = "ItemClone_" + i;
		}
	}

	public Vector2 Spacing
	{
		get
		{
			return this.m_Spacing;
		}
		// This setter stores the spacing without the ForceRefresh that the per-axis setters call
		// when their value changes.
		set
		{
			this.m_Spacing = value;
		}
	}
	public float horizontalSpacing
	{
		get
		{
			return this.m_Spacing.x;
		}
		set
		{
			if (this.m_Spacing.x != value)
			{
				this.m_Spacing.x = value;
				this.ForceRefresh();
			}
		}
	}
	public float verticalSpacing
	{
		get
		{
			return this.m_Spacing.y;
		}
		set
		{
			if (this.m_Spacing.y != value)
			{
				this.m_Spacing.y = value;
				this.ForceRefresh();
			}
		}
	}

        public override void OnDestroy()
        {
                base.OnDestroy();

                UpdateContentSize = null;
        }
}
