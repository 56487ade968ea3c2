// Stand-in for UnityEngine (the Unity engine, not available here): Animator, its state info, update and culling modes, AnimatorUtility.
// Plain: parameters are stored and read back; a state is entered by Play and its time runs with Time (lazily, as the
// loop does not step engine components) and with Update(dt). There are no transitions: IsInTransition is false.
// AnimationEvents of the current clip are sent during Update(dt) and by the loop's animation step each frame.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorUpdateMode
    {
        Normal = 0,
        AnimatePhysics = 1,
        UnscaledTime = 2
    }

    public enum AnimatorCullingMode
    {
        AlwaysAnimate = 0,
        CullUpdateTransforms = 1,
        CullCompletely = 2
    }

    public class Animator : Behaviour
    {
        private sealed class LayerState
        {
            public string name;
            public float time;
        }

        private static uint[] s_CrcTable;
        private static readonly Dictionary<int, string> s_HashNames = new Dictionary<int, string>();
        private static readonly List<Animator> s_Animators = new List<Animator>();

        private readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> m_Ints = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, LayerState> m_Layers = new Dictionary<int, LayerState>();
        [SerializeField]
        private RuntimeAnimatorController m_Controller;
        [SerializeField]
        private float m_Speed = 1f;
        private float m_SyncTime = float.NaN;
        private bool m_Recording;
        private bool m_Playback;
        private float m_RecordedTime;
        private float m_RecordStartStateTime;
        private string m_EventState;
        private float m_EventTime;

        public Animator()
        {
            lock (s_Animators)
            {
                s_Animators.Add(this);
            }
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set
            {
                m_Controller = value;
                m_Layers.Clear();
            }
        }

        /// <summary>
        /// Stored only: nothing here reads the avatar, whereas Unity uses it to drive humanoid
        /// bones.
        /// </summary>
        public Avatar avatar { get; set; }

        /// <summary>
        /// Stored and never read in this stub, so a culled animator keeps advancing; Unity stops or
        /// reduces updates for animators that are off screen.
        /// </summary>
        public AnimatorCullingMode cullingMode { get; set; }

        /// <summary>
        /// Only UnscaledTime changes anything here (Sync then reads Time.unscaledTime);
        /// AnimatePhysics runs on Time.time, while Unity steps such animators in the physics
        /// update.
        /// </summary>
        public AnimatorUpdateMode updateMode { get; set; }

        public float speed
        {
            get { return m_Speed; }
            set
            {
                Sync();
                m_Speed = value;
            }
        }

        public bool isInitialized
        {
            get { return isActiveAndEnabled && m_Controller != null; }
        }

        public float recorderStartTime { get; set; }

        public float recorderStopTime { get; set; }

        public float playbackTime { get; set; }

        // CRC-32 of the UTF-8 bytes, as Unity hashes names.
        public static int StringToHash(string name)
        {
            if (s_CrcTable == null)
            {
                uint[] table = new uint[256];
                for (uint i = 0; i < 256; i++)
                {
                    uint c = i;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[i] = c;
                }
                s_CrcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? string.Empty))
            {
                crc = s_CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            int hash = unchecked((int)(crc ^ 0xFFFFFFFFu));
            lock (s_HashNames)
            {
                s_HashNames[hash] = name ?? string.Empty;
            }
            return hash;
        }

        public void SetFloat(string name, float value)
        {
            m_Floats[StringToHash(name)] = value;
        }

        public void SetFloat(int id, float value)
        {
            m_Floats[id] = value;
        }

        public float GetFloat(string name)
        {
            return GetFloat(StringToHash(name));
        }

        public float GetFloat(int id)
        {
            m_Floats.TryGetValue(id, out float v);
            return v;
        }

        public void SetInteger(string name, int value)
        {
            m_Ints[StringToHash(name)] = value;
        }

        public void SetInteger(int id, int value)
        {
            m_Ints[id] = value;
        }

        public int GetInteger(string name)
        {
            return GetInteger(StringToHash(name));
        }

        public int GetInteger(int id)
        {
            m_Ints.TryGetValue(id, out int v);
            return v;
        }

        public void SetBool(string name, bool value)
        {
            m_Bools[StringToHash(name)] = value;
        }

        public void SetBool(int id, bool value)
        {
            m_Bools[id] = value;
        }

        public bool GetBool(string name)
        {
            return GetBool(StringToHash(name));
        }

        public bool GetBool(int id)
        {
            m_Bools.TryGetValue(id, out bool v);
            return v;
        }

        // With no transitions to consume it, a trigger stays set until ResetTrigger; GetBool reads it.
        public void SetTrigger(string name)
        {
            m_Bools[StringToHash(name)] = true;
        }

        public void SetTrigger(int id)
        {
            m_Bools[id] = true;
        }

        public void ResetTrigger(string name)
        {
            m_Bools[StringToHash(name)] = false;
        }

        public void ResetTrigger(int id)
        {
            m_Bools[id] = false;
        }

        public void Play(string stateName)
        {
            Play(stateName, -1, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, float.NegativeInfinity);
        }

        // Without a normalized time a state that is already playing goes on; otherwise it starts there.
        public void Play(string stateName, int layer, float normalizedTime)
        {
            Sync();
            LayerState state = Layer(layer);
            string shortName = ShortName(stateName);
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (state.name != shortName)
                {
                    state.time = 0f;
                }
            }
            else
            {
                state.time = normalizedTime * StateLength(shortName);
            }
            state.name = shortName;
        }

        // The state is named by a hash that StringToHash made.
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            string stateName;
            lock (s_HashNames)
            {
                s_HashNames.TryGetValue(stateNameHash, out stateName);
            }
            Play(stateName ?? stateNameHash.ToString(), layer, normalizedTime);
        }

        public void Update(float deltaTime)
        {
            Sync();
            if (m_Recording)
            {
                m_RecordedTime += deltaTime;
            }
            LayerState state = Layer(0);
            if (m_Playback)
            {
                state.time = m_RecordStartStateTime + Mathf.Clamp(playbackTime, recorderStartTime, recorderStopTime) * m_Speed;
                return;
            }
            float from = state.time;
            foreach (LayerState layer in m_Layers.Values)
            {
                layer.time += deltaTime * m_Speed;
            }
            SendEvents(state.name, from, state.time);
            m_EventState = state.name;
            m_EventTime = state.time;
        }

        // The loop's animation step, once a frame after Update: each playing animator sends the events of its current
        // clip that the state time has passed since the last step (from the start, for a state entered since).
        internal static void SendFrameEvents()
        {
            Animator[] animators;
            lock (s_Animators)
            {
                s_Animators.RemoveAll(a => !IsAlive(a));
                animators = s_Animators.ToArray();
            }
            foreach (Animator animator in animators)
            {
                if (IsAlive(animator) && animator.isActiveAndEnabled && !animator.m_Playback)
                {
                    animator.Sync();
                    LayerState state = animator.Layer(0);
                    float from = state.name == animator.m_EventState ? animator.m_EventTime : -1e-6f;
                    animator.m_EventState = state.name;
                    animator.m_EventTime = state.time;
                    animator.SendEvents(state.name, from, state.time);
                }
            }
        }

        public void Rebind()
        {
            m_Floats.Clear();
            m_Ints.Clear();
            m_Bools.Clear();
            m_Layers.Clear();
            m_SyncTime = float.NaN;
        }

        /// <summary>
        /// Unlike Unity, which uses frameCount to size the recording buffer, this stub ignores it:
        /// the recording length is only the sum of the deltaTime values passed to Update while
        /// recording.
        /// </summary>
        public void StartRecording(int frameCount)
        {
            Sync();
            m_Recording = true;
            m_Playback = false;
            m_RecordedTime = 0f;
            m_RecordStartStateTime = Layer(0).time;
        }

        public void StopRecording()
        {
            if (m_Recording)
            {
                m_Recording = false;
                recorderStopTime = recorderStartTime + m_RecordedTime;
            }
        }

        public void StartPlayback()
        {
            Sync();
            m_Playback = true;
        }

        public void StopPlayback()
        {
            Sync();
            m_Playback = false;
        }

        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Sync();
            LayerState state = Layer(layerIndex);
            return state.name == null ? default(AnimatorStateInfo) : new AnimatorStateInfo(state.name, state.time, StateLength(state.name));
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            // Always the default value in this stub, since no state is ever in transition; Unity
            // fills it with the next state while a transition runs.
            return default(AnimatorStateInfo);
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            LayerState state = Layer(layerIndex);
            AnimationClip clip = StateClip(state.name);
            return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo(clip) };
        }

        // Brings the state time up to now; the loop does not step engine components, so this runs on every query.
        private void Sync()
        {
            float now = updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time;
            if (!float.IsNaN(m_SyncTime) && !m_Playback && isActiveAndEnabled && now > m_SyncTime)
            {
                foreach (LayerState layer in m_Layers.Values)
                {
                    layer.time += (now - m_SyncTime) * m_Speed;
                }
            }
            m_SyncTime = now;
        }

        private LayerState Layer(int layer)
        {
            layer = Math.Max(layer, 0);
            if (!m_Layers.TryGetValue(layer, out LayerState state))
            {
                state = new LayerState();
                if (layer == 0 && m_Controller != null)
                {
                    state.name = m_Controller.defaultStateName;
                }
                m_Layers[layer] = state;
            }
            return state;
        }

        private static string ShortName(string stateName)
        {
            int dot = stateName == null ? -1 : stateName.LastIndexOf('.');
            return dot < 0 ? stateName : stateName.Substring(dot + 1);
        }

        private AnimationClip StateClip(string stateName)
        {
            return m_Controller == null || stateName == null ? null : m_Controller.FindStateClip(stateName);
        }

        private float StateLength(string stateName)
        {
            AnimationClip clip = StateClip(stateName);
            return clip != null && clip.length > 0f ? clip.length : 1f;
        }

        private void SendEvents(string stateName, float from, float to)
        {
            AnimationClip clip = StateClip(stateName);
            if (clip == null || clip.length <= 0f)
            {
                return;
            }
            foreach (AnimationEvent evt in clip.events)
            {
                int first = clip.isLooping ? (int)Math.Floor((from - evt.time) / clip.length) : 0;
                int last = clip.isLooping ? (int)Math.Floor((to - evt.time) / clip.length) : 0;
                for (int k = first; k <= last; k++)
                {
                    float at = evt.time + k * clip.length;
                    if (at > from && at <= to)
                    {
                        SendEvent(evt);
                    }
                }
            }
        }

        private void SendEvent(AnimationEvent evt)
        {
            bool received = false;
            foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
            {
                MethodInfo method = EngineLoop.FindMessage(mb.GetType(), evt.functionName);
                if (method == null)
                {
                    continue;
                }
                ParameterInfo[] parameters = method.GetParameters();
                object[] args = null;
                if (parameters.Length == 1)
                {
                    Type p = parameters[0].ParameterType;
                    args = new[] { p == typeof(string) ? evt.stringParameter : p == typeof(AnimationEvent) ? evt : (p.IsValueType ? Activator.CreateInstance(p) : null) };
                }
                received = true;
                EngineLoop.Call(() => method.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null));
            }
            if (!received && evt.messageOptions == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("AnimationEvent '" + evt.functionName + "' on animator " + name + " has no receiver!");
            }
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly int m_FullPathHash;
        private readonly int m_ShortNameHash;
        private readonly float m_NormalizedTime;

        internal AnimatorStateInfo(string stateName, float time, float length)
        {
            // The path always uses "Base Layer." whatever layer was asked for, so IsName with
            // another layer's path never matches here; Unity builds it from the layer's own name.
            m_FullPathHash = Animator.StringToHash("Base Layer." + stateName);
            m_ShortNameHash = Animator.StringToHash(stateName);
            m_NormalizedTime = time / length;
        }

        public float normalizedTime
        {
            get { return m_NormalizedTime; }
        }

        // Takes the state name or its path ("Base Layer.Idle").
        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return m_ShortNameHash != 0 && (hash == m_FullPathHash || hash == m_ShortNameHash);
        }
    }

    public struct AnimatorClipInfo
    {
        private readonly AnimationClip m_Clip;

        internal AnimatorClipInfo(AnimationClip clip)
        {
            m_Clip = clip;
        }

        public AnimationClip clip
        {
            get { return m_Clip; }
        }
    }

    public class AnimatorUtility
    {
        // Transform hierarchies are never optimised here, so there is nothing to restore.
        public static void DeoptimizeTransformHierarchy(GameObject go)
        {
        }
    }
}
