using UnityEngine;

/// <summary>
/// Planar mirror reflection on a surface (the floor of a UI avatar stage); it is only switched on
/// and off here, and draws nothing in this build.
/// </summary>
public class MirrorReflection : MonoBehaviour
{
}
