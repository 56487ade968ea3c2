// Stand-in only, no Unity counterpart: the player loop that the Unity engine itself runs. It steps frames, advances Time and
// calls the components' messages, coroutines, Invoke and delayed destruction in Unity's order; the host and the tests drive it.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float repeat;
        }

        private enum Phase
        {
            Update,
            EndOfFrame
        }

        private static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly List<AsyncOperation> s_Operations = new List<AsyncOperation>();
        private static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        private static float s_FixedAccumulator;

        public const float DefaultDeltaTime = 1f / 60f;

        public static bool quitRequested { get; private set; }

        public static void Step()
        {
            Step(DefaultDeltaTime);
        }

        /// <summary>
        /// Each frame advances game time by the given deltaTime, not by the real time that has
        /// passed as in Unity. RunUntil, for one, sleeps in real time but still moves game time by
        /// DefaultDeltaTime per step.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.BeginFrame(deltaTime);
            Microphone.Fill();
            while (s_Posted.TryDequeue(out Action action))
            {
                Call(action);
            }
            foreach (AsyncOperation op in s_Operations.ToArray())
            {
                if (op.Update())
                {
                    s_Operations.Remove(op);
                }
            }
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            RunStarts();
            s_FixedAccumulator += Time.deltaTime;
            // At most ten fixed steps run per frame, and any excess stays in the accumulator for
            // later frames. Unity bounds this catch-up with Time.maximumDeltaTime instead of a
            // step count. With fixedDeltaTime 0.02 and a 0.25 frame, ten steps use 0.2 and 0.05
            // carries over.
            for (int i = 0; i < 10 && s_FixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f; i++)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Time.BeginFixedStep();
                SendAll("FixedUpdate");
                Physics2DWorld.Simulate(Time.fixedDeltaTime);
                Time.EndFixedStep();
            }
            RunStarts();
            SendAll("Update");
            RunCoroutines(Phase.Update);
            RunInvokes();
            Animator.SendFrameEvents();
            UnityEngine.Animations.ParentConstraint.ApplyAll();
            SendAll("LateUpdate");
            Canvas.SendWillRenderCanvases();
            Camera.RenderAll();
            GUI.labels.Clear();
            // OnGUI is called once per behaviour per frame, with GUILayout.Begin run before each
            // call. Unity calls OnGUI several times a frame, once for each GUI event such as
            // layout, repaint and input.
            SendAll("OnGUI", GUILayout.Begin);
            RunCoroutines(Phase.EndOfFrame);
            // Queued destroys run last, after the cameras, OnGUI and end-of-frame coroutines.
            // Unity carries out Destroy after the Update loop and before rendering.
            ProcessDestroys();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Step(DefaultDeltaTime);
            }
        }

        // Steps frames until the condition holds or the real time runs out; waits a little each frame for background work.
        public static bool RunUntil(Func<bool> condition, float timeoutSeconds = 10f)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(timeoutSeconds);
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                {
                    return false;
                }
                Step(DefaultDeltaTime);
                Thread.Sleep(1);
            }
            return true;
        }

        // Runs an action on the main thread at the start of the next frame; safe from any thread.
        public static void Post(Action action)
        {
            s_Posted.Enqueue(action);
        }

        // Destroys every object, the newest first, and clears the loop and Time, for a fresh run in the same process.
        public static void Reset()
        {
            // Again for the objects that OnDestroy calls create (a lazily made singleton, say).
            for (int created = s_GameObjects.Count, done = 0; done < created; done = created, created = s_GameObjects.Count)
            {
                GameObject[] all = s_GameObjects.ToArray();
                for (int i = all.Length - 1; i >= done; i--)
                {
                    if (Object.IsAlive(all[i]) && all[i].transform.parent == null)
                    {
                        DestroyNow(all[i]);
                    }
                }
            }
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_PendingStart.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_DestroyQueue.Clear();
            s_Operations.Clear();
            while (s_Posted.TryDequeue(out Action _))
            {
            }
            s_FixedAccumulator = 0f;
            quitRequested = false;
            Time.Reset();
            Input.Reset();
            Screen.Reset();
        }

        // Destroys every root object that is not kept with DontDestroyOnLoad.
        internal static void UnloadScene()
        {
            foreach (GameObject go in SceneObjects())
            {
                if (go.transform.parent == null && !go.m_DontDestroyOnLoad)
                {
                    DestroyNow(go);
                }
            }
        }

        internal static void Quit()
        {
            if (quitRequested)
            {
                return;
            }
            quitRequested = true;
            SendAll("OnApplicationQuit");
        }

        internal static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void TrackOperation(AsyncOperation op)
        {
            lock (s_Operations)
            {
                s_Operations.Add(op);
            }
        }

        internal static void RegisterGameObject(GameObject go)
        {
            s_GameObjects.Add(go);
        }

        internal static void RegisterBehaviour(MonoBehaviour mb)
        {
            s_Behaviours.Add(mb);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            s_GameObjects.RemoveAll(go => go.m_Destroyed);
            return s_GameObjects.ToArray();
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                    continue;
                }
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                    {
                        yield return c;
                    }
                }
            }
        }

        // ---- messages ----

        internal static MethodInfo FindMessage(Type type, string name)
        {
            lock (s_Messages)
            {
                if (!s_Messages.TryGetValue(type, out Dictionary<string, MethodInfo> table))
                {
                    table = new Dictionary<string, MethodInfo>();
                    s_Messages[type] = table;
                }
                if (table.TryGetValue(name, out MethodInfo found))
                {
                    return found;
                }
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && !m.IsAbstract && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
                            && (found == null || m.GetParameters().Length == 0))
                        {
                            found = m;
                        }
                    }
                }
                table[name] = found;
                return found;
            }
        }

        private static object Send(MonoBehaviour mb, MethodInfo method, object value)
        {
            try
            {
                object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
                return method.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        private static object Send(MonoBehaviour mb, string name)
        {
            MethodInfo method = FindMessage(mb.GetType(), name);
            return method == null ? null : Send(mb, method, null);
        }

        internal static bool SendMessageTo(MonoBehaviour mb, string name, object value)
        {
            MethodInfo method = FindMessage(mb.GetType(), name);
            if (method == null)
            {
                return false;
            }
            Send(mb, method, value);
            return true;
        }

        internal static object CallByName(MonoBehaviour mb, string name, object value)
        {
            MethodInfo method = FindMessage(mb.GetType(), name);
            if (method == null)
            {
                Debug.LogError("Trying to call method: " + mb.GetType().Name + "." + name + " couldn't be called.");
                return null;
            }
            return Send(mb, method, value);
        }

        private static void SendAll(string name, Action before = null)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started && !mb.m_Destroyed && mb.m_Enabled && mb.gameObject.activeInHierarchy)
                {
                    MethodInfo method = FindMessage(mb.GetType(), name);
                    if (method != null)
                    {
                        before?.Invoke();
                        Send(mb, method, null);
                    }
                }
            }
        }

        // ---- lifecycle ----

        internal static void Awaken(Component component)
        {
            if (!(component is Behaviour b) || b.m_Awoken)
            {
                return;
            }
            b.m_Awoken = true;
            if (!(b is MonoBehaviour mb))
            {
                return;
            }
            Send(mb, "Awake");
            if (!mb.m_Destroyed && mb.m_Enabled && mb.gameObject.activeInHierarchy)
            {
                Enable(mb);
            }
        }

        private static void Enable(MonoBehaviour mb)
        {
            Send(mb, "OnEnable");
            if (!mb.m_Started && !s_PendingStart.Contains(mb))
            {
                s_PendingStart.Add(mb);
            }
        }

        private static void Disable(MonoBehaviour mb)
        {
            Send(mb, "OnDisable");
        }

        internal static void ActivateNew(GameObject root)
        {
            if (root.activeInHierarchy)
            {
                OnActiveChanged(root, true);
            }
        }

        internal static void OnActiveChanged(GameObject go, bool active)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed || go.m_Destroyed || !(c is Behaviour b))
                {
                    continue;
                }
                if (active)
                {
                    if (!b.m_Awoken)
                    {
                        Awaken(b);
                    }
                    else if (b.m_Enabled && b is MonoBehaviour mb)
                    {
                        Enable(mb);
                    }
                }
                else if (b.m_Awoken && b is MonoBehaviour mb)
                {
                    if (b.m_Enabled)
                    {
                        Disable(mb);
                    }
                    StopCoroutines(mb, co => true);
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf && !child.m_Destroyed)
                {
                    OnActiveChanged(child.gameObject, active);
                }
            }
        }

        internal static void OnEnabledChanged(Behaviour b, bool enabled)
        {
            if (b is MonoBehaviour mb)
            {
                if (enabled)
                {
                    Enable(mb);
                }
                else
                {
                    Disable(mb);
                }
            }
        }

        private static void RunStarts()
        {
            while (s_PendingStart.Count > 0)
            {
                MonoBehaviour[] pending = s_PendingStart.ToArray();
                s_PendingStart.Clear();
                foreach (MonoBehaviour mb in pending)
                {
                    if (mb.m_Destroyed || mb.m_Started || !mb.isActiveAndEnabled)
                    {
                        continue;
                    }
                    mb.m_Started = true;
                    if (Send(mb, "Start") is IEnumerator routine)
                    {
                        StartCoroutine(mb, routine, null);
                    }
                }
            }
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void ProcessDestroys()
        {
            foreach (KeyValuePair<Object, float> pair in s_DestroyQueue.ToArray())
            {
                if (pair.Value <= Time.time)
                {
                    s_DestroyQueue.Remove(pair);
                    DestroyNow(pair.Key);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy && !go.m_IsAsset)
                {
                    OnActiveChanged(go, false);
                }
                Transform parent = go.transform.parent;
                DestroyTree(go);
                if (parent != null)
                {
                    parent.m_Children.Remove(go.transform);
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.m_Awoken)
                {
                    if (mb.m_Enabled && mb.gameObject.activeInHierarchy)
                    {
                        Disable(mb);
                    }
                    Send(mb, "OnDestroy");
                    StopCoroutines(mb, co => true);
                }
                c.gameObject.RemoveComponent(c);
                c.m_Destroyed = true;
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.m_Awoken)
                {
                    Send(mb, "OnDestroy");
                    StopCoroutines(mb, co => true);
                }
                c.m_Destroyed = true;
            }
            go.m_Destroyed = true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                Debug.LogError("Coroutine couldn't be started because the routine is null!");
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine, methodName);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Owner == (object)owner && match(co))
                {
                    Finish(co);
                }
            }
        }

        private static void Finish(Coroutine co)
        {
            co.m_Done = true;
            s_Coroutines.Remove(co);
        }

        private static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.m_Done)
                {
                    return;
                }
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_Wait = current;
                co.m_WaitFrame = Time.frameCount;
                if (current is WaitForSeconds seconds)
                {
                    co.m_WaitUntil = Time.time + seconds.m_Seconds;
                }
                return;
            }
        }

        private static bool Ready(Coroutine co, Phase phase)
        {
            object wait = co.m_Wait;
            if (wait is WaitForEndOfFrame)
            {
                return phase == Phase.EndOfFrame;
            }
            if (phase != Phase.Update)
            {
                return false;
            }
            if (wait is WaitForSeconds)
            {
                return Time.time >= co.m_WaitUntil;
            }
            if (wait is Coroutine other)
            {
                return other.m_Done;
            }
            if (wait is AsyncOperation op)
            {
                return op.isDone;
            }
            return Time.frameCount > co.m_WaitFrame;
        }

        private static void RunCoroutines(Phase phase)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done)
                {
                    continue;
                }
                if (co.m_Owner.m_Destroyed || !co.m_Owner.gameObject.activeInHierarchy)
                {
                    Finish(co);
                }
                else if (Ready(co, phase))
                {
                    Advance(co);
                }
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_Invokes.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry entry in s_Invokes.ToArray())
            {
                if (entry.owner.m_Destroyed)
                {
                    s_Invokes.Remove(entry);
                    continue;
                }
                if (Time.time < entry.time || !s_Invokes.Contains(entry))
                {
                    continue;
                }
                if (entry.repeat > 0f)
                {
                    entry.time += entry.repeat;
                }
                else
                {
                    s_Invokes.Remove(entry);
                }
                CallByName(entry.owner, entry.method, null);
            }
        }
    }
}
