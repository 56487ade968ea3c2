/*
 * Once per tickTime seconds, just before the culling group's target camera renders, visible
 * culling indices are ranked by visiblePriority and then by distance to the culling reference.
 * Per-type caps are then applied through SetVisible with the MaxCount tag. The same pass refills
 * s_EntityDisMap with each main avatar's distance to the local entity and sorts it nearest first.
 * n_CurrVisibleTypeCount is reset to zero each pass, and RemoveMaxCountEntity hands back a slot
 * between passes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PelviZa
{
	public class GMEntityVisibleComponet :  MonoBehaviour
	{
		public float tickTime = 3;
		float m_LastTime;
		/// <summary>
		/// Maps entityId to the distance from the local entity. It is rebuilt on every pass and
		/// holds only main avatars.
		/// </summary>
		public static DictionaryExt<int, float> s_EntityDisMap = new DictionaryExt<int, float>(64);
		EntityDistanceComparer m_Comparer = new EntityDistanceComparer();
		EntityShowDistanceComparer m_ShowComparer = new EntityShowDistanceComparer();
		
		//同一类型当前显示了多少
		DictionaryExt<int, int> n_CurrVisibleTypeCount = new DictionaryExt<int, int>();

		public class EntityDistanceComparer : IComparer<int>
		{
			public int Compare(int x, int y)
			{
				var gmEntityX = GMEntityManager.entityCullingGroup.GetCullingObjectByIndex(x) as GMEntity;
				var gmEntityY = GMEntityManager.entityCullingGroup.GetCullingObjectByIndex(y) as GMEntity;
				if(gmEntityX == null || gmEntityY == null)
					return 0;

				// x and y are culling indices. A higher priority ranks first (for example, 2
				// before 1). Equal priorities, including both being 0, fall back to nearest first.
				if(gmEntityX.visiblePriority != 0 || gmEntityY.visiblePriority != 0)
				{
					if(gmEntityX.visiblePriority != gmEntityY.visiblePriority)
					{
						return gmEntityY.visiblePriority.CompareTo(gmEntityX.visiblePriority);
					}
				}

				var distA = Vector3.Distance(gmEntityX.transform.position, GMEntityManager.entityCullingGroup.referenceTransform.position);
				var distB= Vector3.Distance(gmEntityY.transform.position, GMEntityManager.entityCullingGroup.referenceTransform.position);

				return distA.CompareTo(distB);
			}
		}
		public class EntityShowDistanceComparer : IComparer<int>
		{
			public int Compare(int x, int y)
			{
				// Both ids must already be keys in s_EntityDisMap, which holds only when this
				// comparer sorts that map itself.
				var disA= s_EntityDisMap[x];
				var disB = s_EntityDisMap[y];

				return disA.CompareTo(disB);
			}
		}
		
		void Start()
		{
			Camera.onPreRender += CullGroupOnPreRender;
		}

		void OnDestroy()
		{
			Camera.onPreRender -= CullGroupOnPreRender;
		}

		void CullGroupOnPreRender(Camera cam)
		{
			// onPreRender fires for every camera, so passes run only for the culling group's
			// camera.
			if(cam != GMEntityManager.entityCullingGroup.targetCamera)return;
			UpdateVisible();
		}
		
		public void UpdateVisible(bool force = false)
		{
			float time = Time.realtimeSinceStartup;
			// force skips the tickTime wait. The non-short-circuit | still evaluates both
			// operands.
			if(((time - m_LastTime) >= tickTime) | force)
			{
				m_LastTime = time;
				UpdateEntityVisible();
			}
			
		}

		void UpdateEntityVisible()
		{		
			if(GMEntityManager.entityMap.Count < 1)return;
			
			int[] resultIndices;
			int resultCount = GMEntityManager.entityCullingGroup.QueryIndices(true, out resultIndices, 0);
			if(resultCount < 1)
				return;
			
			// Sorting before the caps are applied gives the limited slots to the highest-ranked
			// entities.
			System.Array.Sort(resultIndices, 0, resultCount, m_Comparer);

			s_EntityDisMap.Clear();

			// Counts are set back to zero but the type keys are kept.
			foreach (var k in n_CurrVisibleTypeCount.mList)
			{
				n_CurrVisibleTypeCount[k] = 0;
			}

			for(int i = 0; i < resultCount; i++)
			{
				int index = resultIndices[i];
				var gmEntity = GMEntityManager.entityCullingGroup.GetCullingObjectByIndex(index) as GMEntity;
				// Entities skipped here keep their previous MaxCount state.
				if(gmEntity != null && gmEntity.cullingVisible && !GMEntityManager.IsWaitCreate(gmEntity.entityId))
				{
					if(GMEntityManager.localEntity != null && gmEntity.mainAvatar)
					{
						var dist = Vector3.Distance(gmEntity.transform.position, GMEntityManager.localEntity.transform.position);
						s_EntityDisMap.Add(gmEntity.entityId, dist);
					}
					
					AddMaxCountEntity(gmEntity);
				}
			}
			s_EntityDisMap.Sort(m_ShowComparer);
		}
		
		public void AddMaxCountEntity(GMEntity gmEntity)
		{
			var maxCount = GMEntityDefine.GetEntityTypeVisibleNum(gmEntity.entityType);
			
			// A cap of -1, or a priority of -1, means the entity is always visible and takes no
			// slot.
			if(maxCount == -1 || gmEntity.visiblePriority == -1)
			{
				gmEntity.SetVisible(GMEntity.EntityVisibleTag.MaxCount, true);
				return;
			}
				
			if(!n_CurrVisibleTypeCount.ContainsKey(gmEntity.entityType))
				n_CurrVisibleTypeCount.Add(gmEntity.entityType, 0);

			// For example, with maxCount 2, the third entity of a type reaches count 3, exceeds
			// the cap and is hidden, and the count stays at 2.
			var count = n_CurrVisibleTypeCount[gmEntity.entityType] + 1;
			if(count > maxCount)
			{
				gmEntity.SetVisible(GMEntity.EntityVisibleTag.MaxCount, false);
				return;
			}

			n_CurrVisibleTypeCount[gmEntity.entityType] = count;
			gmEntity.SetVisible(GMEntity.EntityVisibleTag.MaxCount, true);
		}
		
		public void RemoveMaxCountEntity(GMEntity gmEntity)
		{
			// Only entities holding a MaxCount slot give one back, and the count never drops below
			// 0.
			if(!gmEntity.IsVisible(GMEntity.EntityVisibleTag.MaxCount))return;
			if(n_CurrVisibleTypeCount.ContainsKey(gmEntity.entityType))
			{
				if(n_CurrVisibleTypeCount[gmEntity.entityType] > 0)
					n_CurrVisibleTypeCount[gmEntity.entityType] -= 1;
			}
		}
	}
}
