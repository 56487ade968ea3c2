// Stand-in for Cinemachine (Unity's camera package, not available here): CinemachineVirtualCamera and CinemachineSmoothPath; plain, values are kept and no camera is driven.
using UnityEngine;

namespace Cinemachine
{
    [DisallowMultipleComponent]
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        // The live camera is the enabled one with the highest priority.
        public int m_Priority = 10;

        public Transform m_Follow;

        public int Priority
        {
            get { return m_Priority; }
            set { m_Priority = value; }
        }

        public Transform Follow
        {
            get { return m_Follow; }
            set { m_Follow = value; }
        }
    }

    [DisallowMultipleComponent]
    public class CinemachineSmoothPath : MonoBehaviour
    {
    }
}
