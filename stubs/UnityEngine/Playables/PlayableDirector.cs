// Stand-in for UnityEngine (the Unity engine, not available here): PlayableDirector, PlayState, DirectorWrapMode and DirectorUpdateMode.
// The loop sends messages to MonoBehaviours only, so a hidden driver object ("[PlayableDirector]", made with the first
// director) steps every director in its LateUpdate: after the Update messages and coroutines, as Unity's director update.
// A step notices the director turning active and enabled (then playOnAwake plays it, so an asset assigned right after
// AddComponent still plays on awake) or turning inactive or disabled (then it stops), runs a DeferredEvaluate, and
// advances a playing director by Time.deltaTime (unscaled for UnscaledGameTime and DSPClock, not at all for Manual,
// which moves through playableGraph.Evaluate). The first step after Play or Resume evaluates without advancing; a
// DeferredEvaluate is served by that step's evaluation.
// At the end of the timeline: Hold keeps evaluating the last frame, Loop wraps the time, None stops. Stop destroys the
// graph (pause, then OnPlayableDestroy callbacks), puts time back to initialTime and raises stopped.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused = 0,
        Playing = 1
    }

    public enum DirectorWrapMode
    {
        Hold = 0,
        Loop = 1,
        None = 2
    }

    public enum DirectorUpdateMode
    {
        DSPClock = 0,
        GameTime = 1,
        UnscaledGameTime = 2,
        Manual = 3
    }

    public class PlayableDirector : Behaviour, IExposedPropertyTable
    {
        [Serializable]
        private sealed class Binding
        {
            public Object key;
            public Object value;
        }

        [Serializable]
        private sealed class Reference
        {
            public string name;
            public Object value;
        }

        private static readonly List<PlayableDirector> s_Directors = new List<PlayableDirector>();
        private static PlayableDirectorDriver s_Driver;

        [SerializeField]
        private PlayableAsset m_PlayableAsset;
        [SerializeField]
        private List<Binding> m_Bindings = new List<Binding>();
        [SerializeField]
        private List<Reference> m_References = new List<Reference>();

        private double? m_Time;
        private PlayState m_State = PlayState.Paused;
        private GraphData m_Graph;
        private bool m_WasActive;
        private bool m_JustStarted;
        private bool m_DeferredEvaluate;
        private bool m_Evaluating;
        private readonly List<Action> m_AfterEvaluation = new List<Action>();

        public PlayableDirector()
        {
            s_Directors.Add(this);
            EnsureDriver();
        }

        public event Action<PlayableDirector> stopped;

        public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.Hold;

        public DirectorUpdateMode timeUpdateMode { get; set; } = DirectorUpdateMode.GameTime;

        public bool playOnAwake { get; set; } = true;

        public double initialTime { get; set; }

        // Changing the asset rebuilds a graph that exists, keeping the play state; clearing it pauses the director.
        public PlayableAsset playableAsset
        {
            get { return m_PlayableAsset; }
            set
            {
                if (m_PlayableAsset == value)
                {
                    return;
                }
                m_PlayableAsset = value;
                if (m_Graph != null)
                {
                    RebuildGraph();
                }
            }
        }

        public double time
        {
            get { return m_Time ?? initialTime; }
            set { m_Time = value; }
        }

        public double duration
        {
            get { return m_PlayableAsset != null ? m_PlayableAsset.duration : 0.0; }
        }

        public PlayState state
        {
            get { return m_State; }
        }

        public PlayableGraph playableGraph
        {
            get { return new PlayableGraph(m_Graph); }
        }

        public void Play()
        {
            EnsureDriver();
            if (m_PlayableAsset == null)
            {
                return;
            }
            if (m_Graph == null)
            {
                BuildGraph();
            }
            if (m_State == PlayState.Playing)
            {
                return;
            }
            m_State = PlayState.Playing;
            m_JustStarted = true;
            m_Graph.SetPlaying(true);
        }

        public void Pause()
        {
            if (m_State != PlayState.Playing)
            {
                return;
            }
            m_State = PlayState.Paused;
            m_Graph?.SetPlaying(false);
        }

        public void Resume()
        {
            if (m_State == PlayState.Playing || m_Graph == null)
            {
                return;
            }
            m_State = PlayState.Playing;
            m_JustStarted = true;
            m_Graph.SetPlaying(true);
        }

        public void Stop()
        {
            if (m_Evaluating)
            {
                m_AfterEvaluation.Add(Stop);
                return;
            }
            bool hadGraph = m_Graph != null;
            m_State = PlayState.Paused;
            DestroyGraph();
            m_Time = null;
            if (hadGraph)
            {
                Action<PlayableDirector> handler = stopped;
                if (handler != null)
                {
                    EngineLoop.Call(() => handler(this));
                }
            }
        }

        public void RebuildGraph()
        {
            if (m_Evaluating)
            {
                m_AfterEvaluation.Add(RebuildGraph);
                return;
            }
            DestroyGraph();
            if (m_PlayableAsset == null)
            {
                m_State = PlayState.Paused;
                return;
            }
            BuildGraph();
            if (m_State == PlayState.Playing)
            {
                m_Graph.SetPlaying(true);
            }
        }

        // Builds the graph when there is none, then processes the current time without advancing it.
        public void Evaluate()
        {
            if (m_PlayableAsset == null)
            {
                return;
            }
            if (m_Graph == null)
            {
                BuildGraph();
            }
            EvaluateNow();
        }

        public void DeferredEvaluate()
        {
            EnsureDriver();
            m_DeferredEvaluate = true;
        }

        public void SetGenericBinding(Object key, Object value)
        {
            foreach (Binding binding in m_Bindings)
            {
                if (binding.key == key)
                {
                    binding.value = value;
                    return;
                }
            }
            m_Bindings.Add(new Binding { key = key, value = value });
        }

        public Object GetGenericBinding(Object key)
        {
            foreach (Binding binding in m_Bindings)
            {
                if (binding.key == key)
                {
                    return binding.value;
                }
            }
            return null;
        }

        public void SetReferenceValue(PropertyName id, Object value)
        {
            string name = id.ToString();
            foreach (Reference reference in m_References)
            {
                if (reference.name == name)
                {
                    reference.value = value;
                    return;
                }
            }
            m_References.Add(new Reference { name = name, value = value });
        }

        public Object GetReferenceValue(PropertyName id, out bool idValid)
        {
            string name = id.ToString();
            foreach (Reference reference in m_References)
            {
                if (reference.name == name)
                {
                    idValid = true;
                    return reference.value;
                }
            }
            idValid = false;
            return null;
        }

        // Moves a playing director on by deltaTime and evaluates; a paused one is evaluated where it stands.
        internal void Advance(double deltaTime)
        {
            if (m_Graph == null)
            {
                return;
            }
            if (m_State == PlayState.Playing)
            {
                double t = time + deltaTime;
                double end = duration;
                if (t >= end)
                {
                    if (extrapolationMode == DirectorWrapMode.None)
                    {
                        m_Time = end;
                        Stop();
                        return;
                    }
                    t = extrapolationMode == DirectorWrapMode.Loop && end > 0.0 ? t % end : end;
                }
                m_Time = t;
            }
            EvaluateNow();
        }

        private void EvaluateNow()
        {
            if (m_Graph == null || m_Evaluating)
            {
                return;
            }
            double t = time;
            double end = duration;
            bool hold = extrapolationMode == DirectorWrapMode.Hold && t >= end;
            m_Evaluating = true;
            try
            {
                m_Graph.Evaluate(hold ? end : t, hold);
            }
            finally
            {
                m_Evaluating = false;
            }
            if (m_AfterEvaluation.Count > 0)
            {
                Action[] pending = m_AfterEvaluation.ToArray();
                m_AfterEvaluation.Clear();
                foreach (Action action in pending)
                {
                    action();
                }
            }
        }

        private void BuildGraph()
        {
            GraphData graph = new GraphData(this);
            m_Graph = graph;
            Playable root = default(Playable);
            try
            {
                root = m_PlayableAsset.CreatePlayable(new PlayableGraph(graph), gameObject);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            graph.m_Root = root.m_Node;
        }

        private void DestroyGraph()
        {
            GraphData graph = m_Graph;
            if (graph == null)
            {
                return;
            }
            m_Graph = null;
            graph.Destroy();
        }

        private void Tick()
        {
            bool active = isActiveAndEnabled;
            if (active != m_WasActive)
            {
                m_WasActive = active;
                if (active && playOnAwake)
                {
                    Play();
                }
                else if (!active && m_Graph != null)
                {
                    Stop();
                }
            }
            if (!active)
            {
                return;
            }
            bool advancing = m_State == PlayState.Playing && timeUpdateMode != DirectorUpdateMode.Manual;
            if (m_DeferredEvaluate)
            {
                m_DeferredEvaluate = false;
                if (!advancing)
                {
                    Evaluate();
                }
            }
            if (!advancing)
            {
                return;
            }
            // DSPClock advances here by Time.unscaledDeltaTime, unlike Unity, which moves a
            // DSPClock director by the audio system's DSP clock.
            float deltaTime = timeUpdateMode == DirectorUpdateMode.GameTime ? Time.deltaTime : Time.unscaledDeltaTime;
            Advance(m_JustStarted ? 0.0 : deltaTime);
            m_JustStarted = false;
        }

        private static void EnsureDriver()
        {
            if (s_Driver != null)
            {
                return;
            }
            GameObject go = new GameObject("[PlayableDirector]");
            go.hideFlags = HideFlags.HideAndDontSave;
            Object.DontDestroyOnLoad(go);
            s_Driver = go.AddComponent<PlayableDirectorDriver>();
        }

        // A director that is destroyed has its graph destroyed at the next step.
        internal static void StepAll()
        {
            foreach (PlayableDirector director in s_Directors.ToArray())
            {
                if (director.m_Destroyed)
                {
                    s_Directors.Remove(director);
                    director.m_State = PlayState.Paused;
                    director.DestroyGraph();
                    continue;
                }
                director.Tick();
            }
        }

        // The driver goes only when EngineLoop.Reset destroys every object; the directors went with it, without callbacks.
        internal static void OnDriverDestroyed(PlayableDirectorDriver driver)
        {
            if (!ReferenceEquals(driver, s_Driver))
            {
                return;
            }
            s_Driver = null;
            s_Directors.Clear();
        }
    }

    internal sealed class PlayableDirectorDriver : MonoBehaviour
    {
        private void LateUpdate()
        {
            PlayableDirector.StepAll();
        }

        private void OnDestroy()
        {
            PlayableDirector.OnDriverDestroyed(this);
        }
    }
}
