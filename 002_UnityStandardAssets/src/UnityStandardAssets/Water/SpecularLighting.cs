/*
 * Each frame, copies the forward direction of a chosen light transform into the _WorldLightDir
 * vector of the WaterBase's shared material, also in edit mode.
 */
using UnityEngine;

namespace UnityStandardAssets.Water
{
    [RequireComponent (typeof(WaterBase))]
    [ExecuteInEditMode]
	public class SpecularLighting : MonoBehaviour
	{
        public Transform specularLight;
        WaterBase m_WaterBase;

		public void Start ()
		{
            m_WaterBase = (WaterBase) gameObject.GetComponent (typeof(WaterBase));	
		}
		
		public void Update ()
		{
            // Fetches the WaterBase again whenever the cached reference is missing or destroyed.
            if (!m_WaterBase)
                m_WaterBase = (WaterBase) gameObject.GetComponent (typeof(WaterBase));

            // Writes to the shared material, so every object using that material sees the new
            // direction.
            if (specularLight && m_WaterBase.sharedMaterial)
				m_WaterBase.sharedMaterial.SetVector("_WorldLightDir", specularLight.transform.forward);
		}
	}
}
