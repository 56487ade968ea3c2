// Stand-in for DynamicBone (the Asset Store "Dynamic Bone" package, not available here): the spring-bone component, which the
// game only switches on and off. Plain: nothing is simulated.
using UnityEngine;

public class DynamicBone : MonoBehaviour
{
}
