/*
 * Tracks, for each hot-radius index, which entities lie within that radius of the local entity,
 * and batches notifications of the changes. Callers pass entities to UpdateEntity, which checks
 * every positive radius and moves ids between each group's enterIds and leaveIds. On a fifth frame
 * after something changed, with pauseLock off, Update invokes onHotChange and then clears each
 * group's isChange and leaveIds, so handlers see exits only during that call.
 */
using UnityEngine;
using System;

namespace PelviZa
{
    public class GMEntityHotRadiusComponet : MonoBehaviour
    {
		/// <summary>
		/// Per-radius state: enterIds holds ids currently inside, leaveIds ids that left since the
		/// last notification; both dictionaries are used as sets.
		/// </summary>
		public class HotRadiusGroup
		{
			public bool isChange = false;
			public  DictionaryExt<int, bool> enterIds = new DictionaryExt<int, bool>();
            public DictionaryExt<int, bool> leaveIds = new DictionaryExt<int, bool>();
        }
        
        public Action onHotChange { get; set; }

		private DictionaryExt<int, HotRadiusGroup> m_GroupMap = new DictionaryExt<int, HotRadiusGroup>();
        public DictionaryExt<int, HotRadiusGroup> groupMap { get { return m_GroupMap; } }
        public bool pauseLock = false;
        /// <summary>
        /// Does nothing until a local entity exists; an index whose radius is zero or less is
        /// skipped and keeps its earlier membership.
        /// </summary>
        public void UpdateEntity(GMEntity entity)
        {
            if (GMEntityManager.localEntity == null)
            {
                return;
            }
            for(int i = 0; i < entity.hotRadius.Length; ++i)
            {
                if (entity.hotRadius[i] > 0)
                {
                    CheckEntity(entity, i, entity.hotRadius[i]);
                }
            }
        }

        bool isGroupChange = false;
        private void CheckEntity(GMEntity entity, int idx, float radius)
        {
            HotRadiusGroup group;
            if(!groupMap.TryGetValue(idx, out group))
            {
                group = new HotRadiusGroup();
                groupMap.Add(idx, group);
            }

            // Uses full 3D distance including height, and the boundary counts as inside, so at
            // radius 5 an entity exactly 5 away enters.
            if (Vector3.Distance(entity.transform.position, GMEntityManager.localEntity.transform.position) <= radius)
            {
                if (!group.enterIds.ContainsKey(entity.entityId))
                {
                    isGroupChange = true;
                    group.isChange = true;
                    group.enterIds.Add(entity.entityId, true);
                    // Re-entering before the next notification cancels the pending leave.
                    if(group.leaveIds.ContainsKey(entity.entityId))
                    {
                        group.leaveIds.Remove(entity.entityId);
                    }
                }
            }
            else
            {
                if (group.enterIds.ContainsKey(entity.entityId))
                {
                    group.isChange = true;
                    isGroupChange = true;
                    group.enterIds.Remove(entity.entityId);
                    if (!group.leaveIds.ContainsKey(entity.entityId))
                    {
                        group.leaveIds.Add(entity.entityId, true);
                    }
                }
            }
        }

		
		void Update()
		{
            // While paused, UpdateEntity still records changes, and they are delivered on the
            // first qualifying frame after unlock.
            if(pauseLock)
            {
                return;
            }
			if(Time.frameCount % 5 == 0 && isGroupChange)
			{
                isGroupChange = false;
                if (onHotChange != null)
                {
                    try
                    {
                        onHotChange();
                    }
                    catch (Exception ex)
                    {
                        // A failing handler is logged, and the groups' pending state is still
                        // reset below.
                        XLogger.ERROR(ex.ToString());
                    }
                }
				foreach(var pair in groupMap)
				{
					pair.Value.isChange = false;
                    if(pair.Value.leaveIds.Count > 0)
                    {
                        pair.Value.leaveIds.Clear();
                    }
				}
			}
		}

		void OnDestroy()
		{
            onHotChange = null;
        }
    }
}
