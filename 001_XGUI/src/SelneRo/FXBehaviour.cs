using UnityEngine;

namespace SelneRo
{
    // The base of the effect components: their transform, looked up once.
    public class FXBehaviour : MonoBehaviour
    {
        private Transform m_CacheTransform;

        public Transform CacheTransform
        {
            get
            {
                if (m_CacheTransform == null)
                {
                    m_CacheTransform = transform;
                }
                return m_CacheTransform;
            }
        }
    }
}
