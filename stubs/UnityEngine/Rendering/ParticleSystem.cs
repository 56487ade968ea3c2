// Stand-in for UnityEngine (the Unity engine, not available here): ParticleSystem and its main and emission modules; play state is kept, nothing is simulated.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        // Modules are views of their system: a copy's changes reach the system, as in Unity.
        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public bool loop
            {
                get { return m_System.m_Loop; }
                set { m_System.m_Loop = value; }
            }

            public int maxParticles
            {
                get { return m_System.m_MaxParticles; }
                set { m_System.m_MaxParticles = value; }
            }

            public float simulationSpeed
            {
                get { return m_System.m_SimulationSpeed; }
                set { m_System.m_SimulationSpeed = value; }
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system)
            {
                m_System = system;
            }

            public bool enabled
            {
                get { return m_System.m_EmissionEnabled; }
                set { m_System.m_EmissionEnabled = value; }
            }
        }

        [SerializeField]
        private bool m_Loop = true;
        [SerializeField]
        private int m_MaxParticles = 1000;
        [SerializeField]
        private float m_SimulationSpeed = 1f;
        [SerializeField]
        private bool m_EmissionEnabled = true;
        private bool m_Playing = true;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public Color startColor { get; set; } = Color.white;

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.m_Playing = true;
            }
        }

        public void Pause(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.m_Playing = false;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.m_Playing = false;
            }
        }

        /// <summary>
        /// The body is empty because this stub holds no particles, whereas Unity removes all live
        /// particles.
        /// </summary>
        public void Clear(bool withChildren = true)
        {
        }

        // Fast-forwarding leaves the system paused, as in Unity.
        public void Simulate(float t, bool withChildren = true, bool restart = true)
        {
            // This stub ignores t and restart and only pauses, whereas Unity also advances the
            // simulation by t seconds, restarting first when restart is true.
            Pause(withChildren);
        }

        private IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }
}
