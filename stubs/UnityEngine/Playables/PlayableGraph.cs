// Stand-in for UnityEngine (the Unity engine, not available here): PlayableGraph, the graph a PlayableDirector builds and owns.
// Its resolver is the director; Evaluate(deltaTime) steps the director by that time (a director in Manual update mode
// moves only this way). A graph is valid from the director's build until its stop or rebuild.
using System;
using System.Collections.Generic;
using UnityEngine.Timeline;

namespace UnityEngine.Playables
{
    public struct PlayableGraph
    {
        internal readonly GraphData m_Data;

        internal PlayableGraph(GraphData data)
        {
            m_Data = data;
        }

        public bool IsValid()
        {
            return m_Data != null && m_Data.m_Valid;
        }

        public IExposedPropertyTable GetResolver()
        {
            return Data.m_Director;
        }

        public void Evaluate(float deltaTime = 0f)
        {
            Data.m_Director.Advance(deltaTime);
        }

        internal PlayableNode CreateNode(PlayableBehaviour behaviour, int inputCount)
        {
            PlayableNode node = new PlayableNode(Data, behaviour, inputCount);
            m_Data.m_Nodes.Add(node);
            return node;
        }

        private GraphData Data
        {
            get
            {
                if (!IsValid())
                {
                    throw new InvalidOperationException("The PlayableGraph is invalid: it was never created or has been destroyed.");
                }
                return m_Data;
            }
        }
    }

    internal sealed class GraphData
    {
        internal readonly PlayableDirector m_Director;
        internal readonly List<PlayableNode> m_Nodes = new List<PlayableNode>();
        internal PlayableNode m_Root;
        internal bool m_Valid = true;
        internal bool m_Playing;

        internal GraphData(PlayableDirector director)
        {
            m_Director = director;
        }

        internal void SetPlaying(bool playing)
        {
            m_Playing = playing;
            if (m_Root == null)
            {
                return;
            }
            if (m_Root.m_Behaviour is TimelinePlayable timeline)
            {
                timeline.SetPlaying(playing);
            }
            else
            {
                m_Root.SetPlaying(playing);
            }
        }

        internal void Evaluate(double time, bool hold)
        {
            if (m_Root == null)
            {
                return;
            }
            if (m_Root.m_Behaviour is TimelinePlayable timeline)
            {
                timeline.Evaluate(this, time, hold);
                return;
            }
            m_Root.m_Time = time;
            m_Root.SetPlaying(m_Playing);
            m_Root.ProcessFrame(null);
        }

        // Pauses what plays, then lets every behaviour of the graph know it is destroyed, in creation order.
        internal void Destroy()
        {
            SetPlaying(false);
            foreach (PlayableNode node in m_Nodes.ToArray())
            {
                node.Destroy();
            }
            m_Valid = false;
        }
    }
}
