// Stands in for Unity's player loop: frames, time, messages, coroutines, Invoke and deferred destroys; Engine is the host's handle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Always 1/60 s here; in Unity deltaTime is the measured length of the last frame, and
        /// Time.time, which Step raises by this amount, follows real elapsed time.
        /// </summary>
        public static float deltaTime => Engine.FrameTime;
        public static float time { get; internal set; }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeAt;
        internal bool done;
    }

    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        internal struct Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float due;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroys = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // every live GameObject of the scene, in creation order
        public static IEnumerable<GameObject> SceneObjects => objects.Where(g => !g.destroyed);

        // a coroutine waits on a web request that has not finished
        public static bool Busy => coroutines.Any(c => !c.done && c.wait is AsyncOperation op && !op.isDone);
        // a coroutine waits on an AsyncOperation, answered or not (its answer not yet taken)
        public static bool Pending => coroutines.Any(c => !c.done && c.wait is AsyncOperation);

        public static void Reset()
        {
            objects.Clear();
            invokes.Clear();
            coroutines.Clear();
            destroys.Clear();
            Time.time = 0f;
            Input.Reset();
            Physics.Reset();
            Camera.ResetMain();
            Application.quitRequested = false;
            EventSystem.ResetCurrent();
            Resources.ClearCache();
        }

        // one frame: Start, physics messages, Update, coroutines and Invoke, LateUpdate, destroys, input edges
        public static void Step()
        {
            Time.time += FrameTime;
            foreach (MonoBehaviour mb in Behaviours())
                if (!mb.started && mb.Runs)
                {
                    mb.started = true;
                    if (Message(mb, "Start") is IEnumerator e) StartCoroutine(mb, e);
                }
            Physics.Simulate();
            foreach (MonoBehaviour mb in Behaviours()) if (mb.started && mb.Runs) Message(mb, "Update");
            RunCoroutines();
            RunInvokes();
            foreach (MonoBehaviour mb in Behaviours()) if (mb.started && mb.Runs) Message(mb, "LateUpdate");
            for (int i = 0; i < destroys.Count; i++) DestroyNow(destroys[i]);
            destroys.Clear();
            objects.RemoveAll(g => g.destroyed);
            Input.EndFrame();
        }

        // the running behaviours of the scene when the pass starts (each is checked again before its call)
        static List<MonoBehaviour> Behaviours() => objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(mb => mb.Runs).ToList();

        // calls a message method by name (any visibility) if the behaviour has one, and gives its result
        internal static object Message(MonoBehaviour mb, string name, object arg = null) => Call(mb, name, arg, out _);

        internal static object Call(MonoBehaviour mb, string name, object arg, out bool found)
        {
            if (mb.destroyed) { found = false; return null; }
            Type type = mb.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[(type, name)] = m;
            }
            found = m != null;
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException);
                return null;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        // runs a coroutine to its next wait; a yielded IEnumerator runs nested in it
        static void Advance(Coroutine c)
        {
            c.wait = null;
            while (c.stack.Count > 0)
            {
                bool more;
                try { more = c.stack.Peek().MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); c.stack.Clear(); break; }
                if (!more) { c.stack.Pop(); continue; }
                object y = c.stack.Peek().Current;
                if (y is IEnumerator e) { c.stack.Push(e); continue; }
                c.wait = y;
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                return;
            }
            c.done = true;
            coroutines.Remove(c);
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || !coroutines.Contains(c)) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); continue; }
                // Unlike Unity, where waits follow real scaled time, WaitForSeconds counts the
                // stepped time: a 0.5 s wait resumes on the 30th Step after the yield, and the
                // 1e-5 slack absorbs float drift from summing 1/60 steps.
                bool ready = c.wait switch
                {
                    WaitForSeconds _ => Time.time >= c.resumeAt - 1e-5f,
                    AsyncOperation op => op.isDone,
                    Coroutine other => other.done,
                    _ => true
                };
                if (ready) Advance(c);
            }
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.Where(i => i.due <= Time.time + 1e-5f).ToArray())
            {
                invokes.Remove(i);
                if (i.target) Message(i.target, i.method);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            // Destroying a Transform is silently ignored here; Unity refuses it too, but logs an
            // error telling the caller to destroy the GameObject instead.
            if (obj.destroyed || obj is Transform) return;
            if (obj is GameObject g)
            {
                Bury(g, g.Live);
                g.transform.p?.children.Remove(g.transform);
                g.transform.p = null;
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb) Ending(mb, c.gameObject.Live);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void Bury(GameObject g, bool live)
        {
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour mb) Ending(mb, live);
            foreach (Transform t in g.transform.children.ToArray()) Bury(t.gameObject, live && t.gameObject.active);
            foreach (Component c in g.components) c.destroyed = true;
            g.destroyed = true;
        }

        static void Ending(MonoBehaviour mb, bool live)
        {
            if (!mb.awoken) return;
            if (live && mb.enabled) Message(mb, "OnDisable");
            Message(mb, "OnDestroy");
            mb.destroyed = true;
        }

        // Application.Quit: OnApplicationQuit on every behaviour of the scene
        internal static void Quit()
        {
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && !g.asset)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken) Message(mb, "OnApplicationQuit");
        }
    }
}
