// Stand-in for UnityEngine (the Unity engine, not available here): Playable, ScriptPlayable<T>, PlayableExtensions and FrameData.
// A playable is a handle on a node of its graph: a behaviour (none for a plain playable), inputs with weights, a local
// time and a play state. Play and pause callbacks fire when the node's effective state changes (the director playing
// and, for a clip, the playhead inside it). FrameData carries nothing, as no caller reads it.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    /// <summary>
    /// Handles wrap a shared PlayableNode, so every handle on one node sees the same inputs,
    /// weights, time and play state, and Node throws once the graph's data is marked invalid. Of
    /// Unity's PlayableExtensions, only the getters for graph, inputs, weights, time and duration
    /// exist here, so callers cannot set time, weights or play state, or connect inputs, through
    /// these handles.
    /// </summary>
    public struct FrameData
    {
    }

    public struct Playable
    {
        internal readonly PlayableNode m_Node;

        internal Playable(PlayableNode node)
        {
            m_Node = node;
        }

        /// <summary>
        /// This is internal here, whereas Unity's Playable.Create is public.
        /// </summary>
        internal static Playable Create(PlayableGraph graph, int inputCount)
        {
            return new Playable(graph.CreateNode(null, inputCount));
        }

        internal PlayableNode Node
        {
            get
            {
                if (m_Node == null || !m_Node.m_Graph.m_Valid)
                {
                    throw new InvalidOperationException("This playable is not valid: it is null or its graph was destroyed.");
                }
                return m_Node;
            }
        }
    }

    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        private readonly PlayableNode m_Node;

        private ScriptPlayable(PlayableNode node)
        {
            m_Node = node;
        }

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
        {
            return Attach(graph, new T(), inputCount);
        }

        // Each playable gets its own copy of the template's fields, as in Unity.
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            return Attach(graph, template == null ? new T() : (T)template.CloneBehaviour(), inputCount);
        }

        private static ScriptPlayable<T> Attach(PlayableGraph graph, T behaviour, int inputCount)
        {
            ScriptPlayable<T> playable = new ScriptPlayable<T>(graph.CreateNode(behaviour, inputCount));
            behaviour.OnPlayableCreate(playable);
            return playable;
        }

        public T GetBehaviour()
        {
            return m_Node == null ? null : (T)m_Node.m_Behaviour;
        }

        public static implicit operator Playable(ScriptPlayable<T> playable)
        {
            return new Playable(playable.m_Node);
        }

        public static explicit operator ScriptPlayable<T>(Playable playable)
        {
            PlayableNode node = playable.m_Node;
            if (node != null && !(node.m_Behaviour is T))
            {
                string held = node.m_Behaviour == null ? "a plain Playable" : node.m_Behaviour.GetType().Name;
                throw new InvalidCastException("Incompatible handle: cannot cast " + held + " to ScriptPlayable<" + typeof(T).Name + ">.");
            }
            return new ScriptPlayable<T>(node);
        }
    }

    public static class PlayableExtensions
    {
        public static PlayableGraph GetGraph(this Playable playable)
        {
            return new PlayableGraph(playable.Node.m_Graph);
        }

        public static int GetInputCount(this Playable playable)
        {
            return playable.Node.m_Inputs.Count;
        }

        public static Playable GetInput(this Playable playable, int inputIndex)
        {
            return new Playable(playable.Node.m_Inputs[inputIndex]);
        }

        public static float GetInputWeight(this Playable playable, int inputIndex)
        {
            return playable.Node.m_Weights[inputIndex];
        }

        // A clip's time is counted from its start; a track mixer's is the timeline's.
        public static double GetTime(this Playable playable)
        {
            return playable.Node.m_Time;
        }

        public static double GetDuration(this Playable playable)
        {
            return playable.Node.m_Duration;
        }
    }

    internal sealed class PlayableNode
    {
        internal readonly GraphData m_Graph;
        internal readonly PlayableBehaviour m_Behaviour;
        internal readonly List<PlayableNode> m_Inputs = new List<PlayableNode>();
        internal readonly List<float> m_Weights = new List<float>();
        internal double m_Time;
        internal double m_Duration = double.MaxValue;
        internal bool m_Playing;

        internal PlayableNode(GraphData graph, PlayableBehaviour behaviour, int inputCount)
        {
            m_Graph = graph;
            m_Behaviour = behaviour;
            SetInputCount(inputCount);
        }

        internal void SetInputCount(int count)
        {
            while (m_Inputs.Count < count)
            {
                m_Inputs.Add(null);
                m_Weights.Add(0f);
            }
        }

        internal void Connect(int inputIndex, PlayableNode source)
        {
            SetInputCount(inputIndex + 1);
            m_Inputs[inputIndex] = source;
        }

        internal void SetPlaying(bool playing)
        {
            if (m_Playing == playing)
            {
                return;
            }
            m_Playing = playing;
            if (m_Behaviour == null)
            {
                return;
            }
            Playable self = new Playable(this);
            if (playing)
            {
                EngineLoop.Call(() => m_Behaviour.OnBehaviourPlay(self, default(FrameData)));
            }
            else
            {
                EngineLoop.Call(() => m_Behaviour.OnBehaviourPause(self, default(FrameData)));
            }
        }

        internal void ProcessFrame(object playerData)
        {
            if (m_Behaviour != null)
            {
                Playable self = new Playable(this);
                EngineLoop.Call(() => m_Behaviour.ProcessFrame(self, default(FrameData), playerData));
            }
        }

        internal void Destroy()
        {
            if (m_Behaviour != null)
            {
                Playable self = new Playable(this);
                EngineLoop.Call(() => m_Behaviour.OnPlayableDestroy(self));
            }
        }
    }
}
