/*
 * Subclass adding nothing; it inherits Displace's keyword switching under its own type name.
 */
using UnityEngine;

namespace UnityStandardAssets.Water
{
    [ExecuteInEditMode]
    [RequireComponent (typeof(WaterBase))]
	public class GerstnerDisplace : Displace
	{
		
	}
}
