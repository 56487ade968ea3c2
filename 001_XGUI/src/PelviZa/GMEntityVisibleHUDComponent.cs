/*
 * Applies per-type caps to HUD objects in order of descending visibleHUDPriority. A pass runs when
 * nextFrameForce is set, or tickTime seconds after the first frame in which GMEntityManager
 * reports that a HUD was added or removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PelviZa
{
	public class GMEntityVisibleHUDComponet : MonoBehaviour
	{
		public float tickTime = 1;
		float m_LastTime = -1;
		public static bool nextFrameForce;

		HUDVisibleObjectComparer m_Comparer = new HUDVisibleObjectComparer();
		Dictionary<int, int> m_CullingCount = new Dictionary<int, int>();

		void Update()
		{
			var force = nextFrameForce;
			float time = Time.realtimeSinceStartup;
			//如果是当前帧添加和删除了HUD，开启计时器，计时器完成后执行
			if(GMEntityManager.currFrameHUDAddRemove)
			{
				if(m_LastTime == -1)
					m_LastTime = time;

			}

			if(m_LastTime != -1)
			{
				// While waiting, returning early keeps both m_LastTime and nextFrameForce, so the
				// pending pass is not lost.
				if(time - m_LastTime < tickTime)return;
				force = true;
			}
			
			if(force)
			{
				UpdateEntityHUDVisible();
			}

			//更新最后时间
			m_LastTime = -1;
			nextFrameForce = false;
		}

		void UpdateEntityHUDVisible()
		{
			if(m_CullingCount.Count >0 )
				m_CullingCount.Clear();

			GMEntityManager.allHUDObject.Sort(m_Comparer);
			int count = GMEntityManager.allHUDObject.Count;
			EntityHUDObject hudObject;
			for (int i = 0; i < count; i++)
			{
				hudObject = GMEntityManager.allHUDObject[i];
				var gmEntity = GMEntityManager.GetEntity(hudObject.entityId);
				if(gmEntity == null)continue;
				
				var type = gmEntity.entityType;
				var maxCount = GMEntityDefine.GetEntityHUDTypeVisibleNum(type);
				if(maxCount == -1 || gmEntity.visibleHUDPriority == -1)
				{
					hudObject.SetCullingVisible(true);
					continue;
				}
				
				int curCount;
				// When the type is missing, TryGetValue leaves curCount at 0.
				if(!m_CullingCount.TryGetValue(type, out curCount))
				{
					m_CullingCount.Add(type, 0);
				}
				// For example, with maxCount 3, the fourth HUD of a type is hidden.
				if(curCount >= maxCount)
				{
					hudObject.SetCullingVisible(false);
					continue;
				}
				
				m_CullingCount[type]++;
				hudObject.SetCullingVisible(true);
			}

		}
	}
	
	class HUDVisibleObjectComparer : IComparer<EntityHUDObject>
	{
		public int Compare(EntityHUDObject x, EntityHUDObject y)
		{
			var gmEntityX = GMEntityManager.GetEntity(x.entityId);
			var gmEntityY = GMEntityManager.GetEntity(y.entityId);
			if(gmEntityX == null || gmEntityY == null)
				return 0;
			
			// Sorts in descending priority. If either entity is missing, the pair compares as
			// equal.
			return gmEntityY.visibleHUDPriority.CompareTo(gmEntityX.visibleHUDPriority);
		}
	}
}
