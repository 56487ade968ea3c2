// Stand-in for USpringBone (a spring-bone physics library, not available here): SpringManager and SpringBone; plain, nothing is simulated, the manager only reports its start-up through OnInit.
using System;
using UnityEngine;

namespace USpringBone
{
    public class SpringManager : MonoBehaviour
    {
        // While set, the manager waits before it starts; clearing it lets it start on its next update.
        public bool waitInit;

        // Called once when the manager has started.
        public Action OnInit;

        private bool m_Initialized;

        private void Update()
        {
            if (m_Initialized || waitInit)
            {
                return;
            }
            m_Initialized = true;
            if (OnInit != null)
            {
                OnInit();
            }
        }
    }

    public class SpringBone : MonoBehaviour
    {
    }
}
