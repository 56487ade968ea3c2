// Stand-in for DynamicBone (an Asset Store spring-bone script, not available here): a plain component; nothing is simulated.
using UnityEngine;

public class DynamicBone : MonoBehaviour
{
}
