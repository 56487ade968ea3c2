/*
 * Sorts points on the world XZ plane into a square grid of cells and follows a reference transform
 * each frame, reporting the ids of elements whose cells enter or leave the 3x3 block around it
 * through onChangeEvent. Start calls Alloc to build m_RowCount*m_RowCount cells in row-major
 * order. AddElement files a point into its cell and hands back a new id. Update finds the cell
 * under the target and compares the old and new neighbour sets. cellSize has to be set before
 * Alloc runs, because both the allocation and every lookup divide by it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PelviZa
{
	public class GMEntityNGridComponent : MonoBehaviour
	{
		[Serializable]
		class NGridCell
		{
			public int x;
			public int y;
			public List<CellElement> elements;

			public override string ToString()
			{
				return string.Format("{0},{1}", x, y);
			}
		}
		struct CellElement
		{
			public Vector2 pos;
			public int id;
		}
		
		[SerializeField]
		Transform m_ReferenceTarget;
		/// <summary>
		/// The reference point.
		/// </summary>
		Vector3 m_ReferencePoint = s_nonePoint;

		/// <summary>
		/// The reference point.
		/// </summary>
		public Transform referenceTarget
		{
			get{return m_ReferenceTarget;}
			set{m_ReferenceTarget = value;}
		}

		public int totalSize = 500;
		int m_CellSize = 20;
		int m_RowCount;

		List<NGridCell> m_AllCells = new List<NGridCell>();

		NGridCell m_CenterCell;
		List<NGridCell> m_NearCells = new List<NGridCell>();

		/// <summary>
		/// This is shared scratch storage for every instance, used only inside UpdateNearCells and
		/// emptied before and after each use.
		/// </summary>
		static List<NGridCell> m_Temp = new List<NGridCell>();
		static Vector3 s_nonePoint =new Vector3(-1, -1, -1);
		
		public Action<int, bool> onChangeEvent;

		public int cellSize
		{
			get{return m_CellSize;}
			set{m_CellSize = value;}
		}
		
		public bool drawGizom;
		/// <summary>
		/// Despite the s_ prefix this counter belongs to each instance, so ids start at 1 per
		/// component and -1 is left free to mean "not added".
		/// </summary>
		int s_GUID = 0;

		int GetGUID()
		{
			return ++s_GUID;
		}

		void Start()
		{
			Alloc(totalSize);
		}

		void Update()
		{
			m_ReferencePoint = referenceTarget ? referenceTarget.position : s_nonePoint;
			UpdateNearCells();
		}
		void UpdateNearCells()
		{
			// World z becomes grid y. For example, with cellSize 20, position (45,0,70) scales to
			// (2.25,0,3.5) and selects cell (2,3).
			Vector3 axis = m_ReferencePoint / cellSize;
			NGridCell cell = GetCellByAxis(Mathf.FloorToInt(axis.x), Mathf.FloorToInt(axis.z));
			// Events fire only when the target crosses into a different cell, not on every frame.
			if(cell == m_CenterCell)
				return;

			m_CenterCell = cell;

			// A null cell means the target is missing or outside the grid, so every cell that was
			// near is reported as leaving.
			if(cell == null)
			{
				foreach (var c in m_NearCells)
				{
					CallEvent(c, false);
				}
				m_NearCells.Clear();
				return;
			}
			if(m_Temp.Count > 0)m_Temp.Clear();

			// m_Temp holds the previous set. Cells found again are removed from it without an
			// event, new cells fire true, and whatever remains at the end fires false.
			m_Temp.AddRange(m_NearCells);
			m_NearCells.Clear();
			// This walks the 3x3 block around the center cell. At the edges fewer cells exist, so
			// the corner cell (0,0) yields only 4.
			for (int yi = -1; yi < 2; yi++)
			{
				for (int xi = -1; xi < 2; xi++)
				{
					int x = cell.x + xi;
					int y = cell.y + yi;

					NGridCell c = GetCellByAxis(x, y);
					if(c != null)
					{
						int oldIdx = m_Temp.IndexOf(c);
						m_NearCells.Add(c);
						if(oldIdx != -1)
						{
							m_Temp.RemoveAt(oldIdx);
						}
						else
						{
							CallEvent(c, true);
						}
					}
				}
			}

			foreach (var c in m_Temp)
			{
				CallEvent(c, false);
			}
			
			if(m_Temp.Count > 0)
				m_Temp.Clear();
		}
		
		/// <summary>
		/// The callback runs once for each element in the cell. An exception is logged and
		/// rethrown, which stops the remaining notifications.
		/// </summary>
		void CallEvent(NGridCell cell, bool value)
		{
			if(onChangeEvent!=null)
			{
				try
				{
					if(cell.elements != null)
					{
						foreach (var e in cell.elements)
						{
							onChangeEvent(e.id, value);
						}
					}
				}
				catch (Exception e)
				{
					Debug.LogError(e);
					throw;
				}
			}
		}
		
		/// <summary>
		/// This is the inverse of GetIndexByAxis. For example, with m_RowCount 25, index 53 gives
		/// y=2 and x=3.
		/// </summary>
		void GetAxisByIndex(int idx, out int x, out int y)
		{
			y = idx / m_RowCount;
			x = idx % m_RowCount;
		}

		/// <summary>
		/// Coordinates outside the grid return -1, which GetCellByAxis turns into null.
		/// </summary>
		int GetIndexByAxis(int x, int y)
		{
			if(x < 0 || y < 0 || x >= m_RowCount || y >= m_RowCount)
				return -1;

			return x + y * m_RowCount;
		}

		NGridCell GetCellByAxis(int x, int y)
		{
			var idx = GetIndexByAxis(x, y);
			NGridCell cell = null;
			if(m_AllCells != null && idx >= 0 && idx <= m_AllCells.Count-1)
			{
				cell = m_AllCells[idx];
			}

			return cell;
		}

		public void Alloc(int totalSize)
		{
			m_AllCells.Clear();
			// For example, totalSize 500 and cellSize 20 give 25 rows and 625 cells, while 510
			// rounds up to 26 rows.
			m_RowCount = Mathf.CeilToInt((float)totalSize / cellSize);
			for (int i = 0; i < m_RowCount * m_RowCount; i++)
			{
				NGridCell cell = new NGridCell();
				GetAxisByIndex(i, out cell.x, out cell.y);
				m_AllCells.Add(cell);
			}
		}

		/// <summary>
		/// Empties elements and the near set without firing events. The cells and the id counter
		/// are kept.
		/// </summary>
		public void Clear()
		{
			m_CenterCell = null;
			m_NearCells.Clear();
			foreach (var c in m_AllCells)
			{
				if(c.elements != null) c.elements.Clear();
			}
		}

		/// <summary>
		/// x and y are world x and z. A point outside the grid is not stored and -1 is returned.
		/// </summary>
		public int AddElement(float x, float y)
		{
			int guid = -1;
			var cell = GetCellByAxis(Mathf.FloorToInt(x/ m_CellSize), Mathf.FloorToInt(y / m_CellSize));
			if(cell != null)
			{
				if(cell.elements == null)cell.elements = new List<CellElement>();
				guid = GetGUID();
				cell.elements.Add(new CellElement() { pos = new Vector2(x, y), id = guid});
			}
			
			return guid;
		}

		/// <summary>
		/// Drops every element in the cell that contains the point, not just one element, and fires
		/// no events.
		/// </summary>
		public void CleanElement(float x, float y)
		{
			var cell = GetCellByAxis(Mathf.FloorToInt(x/ m_CellSize), Mathf.FloorToInt(y / m_CellSize));
			if(cell != null)
			{
				if(cell.elements == null)
					cell.elements = new List<CellElement>();
				else
					cell.elements.Clear();
			}
			
		}

		void OnDestroy()
		{
			onChangeEvent = null;
		}

		void OnDrawGizmos()
		{
			if(!drawGizom)return;
			if(m_AllCells == null)return;
			Vector3 center = Vector3.zero;
			Vector3 size = Vector3.one * cellSize;
			
			Color color = Color.gray;
			Color color2 = Color.green;
			color2.a = 0.3f;
			color.a = 0.2f;

			var c = Gizmos.color;

			foreach (var cell in m_AllCells)
			{
				if(m_NearCells.Contains(cell))
				{
					Gizmos.color = color2;
				}
				else
				{
					Gizmos.color = color;
				}
				
				// Cells are drawn at the reference height, centered by adding half a cell to each
				// cell's corner.
				center.Set(cell.x * cellSize, m_ReferencePoint.y, cell.y * cellSize);
				center += new Vector3(cellSize*0.5F, 0, cellSize*0.5F);
				Gizmos.DrawWireCube(center, size);

				if(cell.elements!= null)
				{
						
					foreach (var element in cell.elements)
					{
						var ele = element;
						center.Set(ele.pos.x, m_ReferencePoint.y, ele.pos.y);
						Gizmos.DrawWireSphere(center, 0.5F);
					}
				}
			}

			Gizmos.color = c;
		}
	}
}
