// Stand-in for the Unity player loop: the scene, the messages it sends to components by name, the
// coroutines, InvokeRepeating, destruction at the end of the frame, the clock and taps. A host
// (stubs/GameHost) sets the paths and the network and calls Frame about 30 times a second.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace UnityStandIn
{
    public static class Engine
    {
        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public int steppedFrame;
            public Coroutine handle;
        }

        private class Repeat
        {
            public MonoBehaviour owner;
            public MethodInfo method;
            public float next;
            public float rate;
        }

        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static readonly List<GameObject> scene = new List<GameObject>();
        private static readonly HashSet<Component> awoken = new HashSet<Component>();
        private static readonly HashSet<Component> started = new HashSet<Component>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly List<Repeat> repeats = new List<Repeat>();
        private static readonly List<UnityEngine.Object> toDestroy = new List<UnityEngine.Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static int frame;

        public static string PersistentDataPath = ".";
        public static string StreamingAssetsPath = "StreamingAssets";
        public static bool NetworkOn = true;

        internal static bool PointerUp;
        internal static Vector3 PointerPosition;
        internal static float FrameTime;
        internal static float DeltaTime;

        /// <summary>Seconds since the player started, from the real clock.</summary>
        public static float Now
        {
            get { return (float)clock.Elapsed.TotalSeconds; }
        }

        internal static void AddToScene(GameObject go)
        {
            scene.Add(go);
        }

        /// <summary>The live objects of the scene, in the order they were made.</summary>
        public static List<GameObject> SceneObjects()
        {
            return scene.FindAll(g => !g.destroyed);
        }

        /// <summary>The objects of the scene that have no parent, each with its tree below it.</summary>
        public static List<GameObject> Roots()
        {
            return scene.FindAll(g => !g.destroyed && g.transform.parent == null);
        }

        /// <summary>The components of an object, its Transform first.</summary>
        public static IReadOnlyList<Component> Components(GameObject go)
        {
            return go.components;
        }

        // ---------------------------------------------------------------- messages

        private static MethodInfo FindMessage(Type type, string name)
        {
            MethodInfo m;
            if (messages.TryGetValue((type, name), out m))
            {
                return m;
            }
            for (Type t = type; m == null && t != null && t != typeof(Component); t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            messages[(type, name)] = m;
            return m;
        }

        /// <summary>Calls a method by name as Unity does; an exception is logged and ends that call only.</summary>
        internal static void Send(Component c, string name)
        {
            MethodInfo m = FindMessage(c.GetType(), name);
            if (m != null)
            {
                // The return value is dropped, so a message declared as an IEnumerator, such as a
                // coroutine Start, only builds its enumerator and none of its body runs, unlike
                // Unity, which starts it as a coroutine.
                Run(() => m.Invoke(c, null));
            }
        }

        internal static bool Run(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception ex)
            {
                if (ex is TargetInvocationException && ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }
                Debug.Log("Exception: " + ex);
                return false;
            }
        }

        internal static void Awaken(Component c)
        {
            if (awoken.Add(c))
            {
                Send(c, "Awake");
            }
            if (!c.destroyed && c.gameObject.activeInHierarchy)
            {
                Send(c, "OnEnable");
            }
        }

        private static void Subtree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.children)
            {
                Subtree(child.gameObject, into);
            }
        }

        /// <summary>Runs Awake and OnEnable, or OnDisable, where an object's activity in the scene changed.</summary>
        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            if (go.isAsset)
            {
                return;
            }
            bool now = go.activeInHierarchy;
            if (now == wasActive)
            {
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            Subtree(go, tree);
            foreach (GameObject g in tree)
            {
                if (g.destroyed || g.activeInHierarchy != now)
                {
                    continue;
                }
                foreach (Component c in g.components.ToArray())
                {
                    if (now)
                    {
                        Awaken(c);
                    }
                    else
                    {
                        Send(c, "OnDisable");
                        routines.RemoveAll(r => r.owner == c);
                    }
                }
            }
        }

        // ---------------------------------------------------------------- destruction

        internal static void DestroyLater(UnityEngine.Object obj)
        {
            if (!(obj is null))
            {
                toDestroy.Add(obj);
            }
        }

        internal static void DestroyNow(UnityEngine.Object obj)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                List<GameObject> tree = new List<GameObject>();
                Subtree(go, tree);
                go.transform.Attach(null);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components)
                    {
                        if (awoken.Contains(c))
                        {
                            // Only OnDestroy is sent; Unity first calls OnDisable on a component
                            // that is active and enabled when its object is destroyed.
                            Send(c, "OnDestroy");
                        }
                        Forget(c);
                    }
                    g.destroyed = true;
                }
                scene.RemoveAll(g => g.destroyed);
            }
            else if (obj is Component c && !(obj is Transform))
            {
                // A component destroyed on its own gets no OnDisable or OnDestroy here, unlike
                // Unity, which sends them to a destroyed script.
                Forget(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void Forget(Component c)
        {
            c.destroyed = true;
            awoken.Remove(c);
            started.Remove(c);
            routines.RemoveAll(r => r.owner == c);
            repeats.RemoveAll(r => r.owner == c);
        }

        // ---------------------------------------------------------------- coroutines and invokes

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body, handle = new Coroutine() };
            if (owner == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object is inactive");
                r.handle.done = true;
                return r.handle;
            }
            routines.Add(r);
            Step(r);
            return r.handle;
        }

        private static void Step(Routine r)
        {
            r.steppedFrame = frame;
            bool more = false;
            if (Run(() => more = r.body.MoveNext()) && more)
            {
                r.wait = r.body.Current;
                if (r.wait is WaitForSecondsRealtime w)
                {
                    // The wait starts now, not when the yield first gets checked.
                    bool unused = w.keepWaiting;
                }
                return;
            }
            r.handle.done = true;
            routines.Remove(r);
        }

        private static bool Waiting(object wait)
        {
            switch (wait)
            {
                case CustomYieldInstruction c:
                    return c.keepWaiting;
                case Coroutine c:
                    return !c.done;
                case AsyncOperation a:
                    return !a.isDone;
                default:
                    // Anything else yielded resumes on the next frame. So, unlike Unity, a
                    // WaitForSeconds that is not a CustomYieldInstruction does not wait out its
                    // seconds, and a WaitForEndOfFrame resumes the next frame rather than at the
                    // end of the current one.
                    return false;
            }
        }

        internal static void InvokeRepeating(MonoBehaviour owner, string method, float time, float rate)
        {
            MethodInfo m = FindMessage(owner.GetType(), method);
            if (m == null)
            {
                Debug.Log("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            repeats.Add(new Repeat { owner = owner, method = m, next = Now + time, rate = rate });
        }

        // ---------------------------------------------------------------- the frame

        /// <summary>One frame: Start, Update, coroutines, invokes, LateUpdate, OnGUI, then destruction.</summary>
        public static void Frame()
        {
            frame++;
            float now = Now;
            DeltaTime = frame == 1 ? 0f : now - FrameTime;
            FrameTime = now;

            // Behaviour.enabled is never checked, so a disabled script still gets Start, Update,
            // LateUpdate and OnGUI, unlike Unity, which skips disabled behaviours; OnGUI is also
            // sent once a frame, where Unity may call it several times for its GUI events.
            List<Behaviour> live = new List<Behaviour>();
            foreach (GameObject go in scene.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (c is Behaviour b)
                        {
                            live.Add(b);
                        }
                    }
                }
            }
            foreach (Behaviour b in live)
            {
                if (!b.destroyed && b.gameObject.activeInHierarchy && started.Add(b))
                {
                    Send(b, "Start");
                }
            }
            foreach (Behaviour b in live)
            {
                if (!b.destroyed && b.gameObject.activeInHierarchy)
                {
                    Send(b, "Update");
                }
            }
            foreach (Routine r in routines.ToArray())
            {
                if (routines.Contains(r) && r.steppedFrame < frame && !Waiting(r.wait))
                {
                    Step(r);
                }
            }
            foreach (Repeat r in repeats.ToArray())
            {
                if (repeats.Contains(r) && Now >= r.next)
                {
                    r.next = r.rate > 0 ? Now + r.rate : float.MaxValue;
                    Run(() => r.method.Invoke(r.owner, null));
                }
            }
            Tweens.Update(DeltaTime);
            foreach (Behaviour b in live)
            {
                if (!b.destroyed && b.gameObject.activeInHierarchy)
                {
                    Send(b, "LateUpdate");
                }
            }
            foreach (Behaviour b in live)
            {
                if (!b.destroyed && b.gameObject.activeInHierarchy)
                {
                    Send(b, "OnGUI");
                }
            }
            PointerUp = false;
            foreach (UnityEngine.Object o in toDestroy.ToArray())
            {
                DestroyNow(o);
            }
            toDestroy.Clear();
        }

        // ---------------------------------------------------------------- input and native calls

        /// <summary>A finger lifted on go: its click handlers, then its Button or Toggle.</summary>
        public static void Tap(GameObject go)
        {
            PointerUp = true;
            PointerPosition = go.transform.position;
            PointerEventData data = new PointerEventData();
            foreach (Component c in go.components.ToArray())
            {
                if (c is IPointerClickHandler h)
                {
                    Run(() => h.OnPointerClick(data));
                }
            }
            Button button = go.GetComponent<Button>();
            if (button != null)
            {
                // The Button's interactable flag is not checked, unlike a Unity Button, which
                // ignores a click while it is not interactable.
                button.onClick.Invoke();
            }
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null)
            {
                Run(() => toggle.Click());
            }
        }

        /// <summary>UnitySendMessage: calls method on every component of go that has it.</summary>
        public static bool SendMessage(GameObject go, string method, string arg)
        {
            bool found = false;
            foreach (Component c in go.components.ToArray())
            {
                for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                {
                    MethodInfo m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                        x => x.Name == method && x.GetParameters().Length <= 1);
                    if (m != null)
                    {
                        ParameterInfo[] ps = m.GetParameters();
                        object[] args = ps.Length == 0 ? null : new[] { Convert.ChangeType(arg, ps[0].ParameterType) };
                        Run(() => m.Invoke(c, args));
                        found = true;
                        break;
                    }
                }
            }
            return found;
        }
    }
}
