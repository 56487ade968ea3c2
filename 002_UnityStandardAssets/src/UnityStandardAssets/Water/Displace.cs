/*
 * Component that switches the global shader keyword pair WATER_VERTEX_DISPLACEMENT_ON/OFF to
 * follow its enabled state, also in edit mode.
 */
using UnityEngine;

namespace UnityStandardAssets.Water
{
    [ExecuteInEditMode]
    [RequireComponent (typeof(WaterBase))]
	public class Displace : MonoBehaviour
	{
        public void Awake ()
		{
			// Runs once at Awake so the keywords match even when the component starts disabled and
			// OnDisable would not otherwise be called.
			if( enabled )
				OnEnable();
			else
				OnDisable();
		}
		
		public void OnEnable()
		{
			// Both keywords are set each time, so only one of the pair is left on.
			Shader.EnableKeyword( "WATER_VERTEX_DISPLACEMENT_ON" );
			Shader.DisableKeyword( "WATER_VERTEX_DISPLACEMENT_OFF" );
		}
		
		public void OnDisable()
		{
			Shader.EnableKeyword( "WATER_VERTEX_DISPLACEMENT_OFF" );
			Shader.DisableKeyword( "WATER_VERTEX_DISPLACEMENT_ON" );
		}
	}
}
