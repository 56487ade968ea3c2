/*
 * Pools HUD text objects. GetTextObject reuses the oldest recycled object, or instantiates
 * defaultSource under actives, and moves it to last sibling. RecycleTextObject returns an object
 * to the pool, clears its follow target and parks it at local x -30000 without deactivating it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PelviZa
{
	public class HUDFloatRoot : MonoBehaviour
	{
        public Transform actives;
        public GameObject defaultSource;
        private List<HUDTextObject> m_AllTextObjectPool = new List<HUDTextObject>();
        public HUDTextObject GetTextObject()
        {
            HUDTextObject obj = null;
            if (m_AllTextObjectPool.Count > 0)
            {
                obj = m_AllTextObjectPool[0];
                m_AllTextObjectPool.RemoveAt(0);
            }
            else
            {
                // New objects are created only when the pool is empty, so the pool grows to the
                // highest number ever in use at once.
                obj = new HUDTextObject(Instantiate(defaultSource, actives));

            }
            obj.rectTransform.SetAsLastSibling();
            return obj;
        }

        public void RecycleTextObject(HUDTextObject textObject)
        {
            m_AllTextObjectPool.Add(textObject);
            textObject.Reset();
            textObject.rectTransform.localPosition = new Vector3(-30000, 0 , 0);
        } 
	}
} // namespace PelviZa
