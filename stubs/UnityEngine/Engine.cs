// Engine stand-in: the player loop that Unity runs, one Frame() a frame, for the example's host to drive.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each Frame() advances the clock by exactly this step, so after 3 frames now is 0.1 s;
        /// Unity's frame time follows the real frame rate instead of a fixed step.
        /// </summary>
        public const float frameTime = 1f / 30f;

        /// <summary>Where exceptions that scripts throw are printed.</summary>
        public static Action<string> log = Console.WriteLine;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool loadingScene;
        internal static int frame;
        internal static double now;
        static string lastError;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The last scene's objects are destroyed, OnDestroy first, as Unity does when it loads another.</summary>
        static void Reset()
        {
            foreach (GameObject go in Roots()) DestroyTree(go);
            pendingDestroy.Clear();
            coroutines.Clear();
            frame = 0;
            now = 0;
            lastError = null;
            Input.touches = new Touch[0];
            Input.keysUp.Clear();
            EventSystems.EventSystem.current = null;
        }

        /// <summary>Builds a new scene as Unity loads one: Awake and OnEnable once everything is there.</summary>
        public static void LoadScene(Action build)
        {
            Reset();
            loadingScene = true;
            try
            {
                build();
            }
            finally
            {
                loadingScene = false;
            }
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && go.activeInHierarchy) Activate(go, true);
        }

        /// <summary>The scene's top objects, in the order they were made.</summary>
        public static List<GameObject> Roots() => objects.FindAll(go => go.transform.parent == null);

        /// <summary>One frame: Start for new scripts, the event system, Update, coroutines, destroys, then layout.</summary>
        public static void Frame()
        {
            List<MonoBehaviour> scripts = Scripts();
            foreach (MonoBehaviour s in scripts) StartIfDue(s);
            EventSystems.EventSystem.current?.Process();
            // Newest first: an object's scripts added at run time act on a touch before the scene's.
            List<MonoBehaviour> updates = Scripts();
            updates.Reverse();
            foreach (MonoBehaviour s in updates)
            {
                StartIfDue(s);
                if (Runs(s)) Send(s, "Update");
            }
            foreach (Coroutine c in coroutines.ToArray())
                if (c.steppedFrame < frame && now >= c.resumeAt - 1e-6 && coroutines.Contains(c)) Step(c);
            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (!o.destroyed) DestroyNow(o);
            }
            UI.GridLayoutGroup.LayoutAll();
            frame++;
            now = frame * (double)frameTime;
        }

        static List<MonoBehaviour> Scripts()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects)
                foreach (Component c in go.components)
                    if (c is MonoBehaviour m) list.Add(m);
            return list;
        }

        static bool Runs(MonoBehaviour s) => !s.destroyed && s.enabled && s.go.activeInHierarchy;

        static void StartIfDue(MonoBehaviour s)
        {
            if (s.started || !Runs(s)) return;
            s.started = true;
            Send(s, "Start");
        }

        internal static void Awaken(Component c)
        {
            c.awoken = true;
            Send(c, "Awake");
            if (c is Behaviour b && b.enabled && c.go.activeInHierarchy) Send(c, "OnEnable");
        }

        /// <summary>A subtree that became active (Awake, OnEnable) or inactive (OnDisable, coroutines stopped).</summary>
        internal static void Activate(GameObject go, bool active)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (active && !c.awoken) Awaken(c);
                else if (c is Behaviour b && b.enabled && c.awoken) Send(c, active ? "OnEnable" : "OnDisable");
                if (!active) coroutines.RemoveAll(r => r.owner == c);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.active) Activate(child.gameObject, active);
        }

        static void DestroyNow(Object o)
        {
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) Activate(go, false);
                go.transform.Attach(null);
                DestroyTree(go);
            }
            else if (o is Component c && !(c is Transform))
            {
                if (c is Behaviour b && b.enabled && c.go.activeInHierarchy) Send(c, "OnDisable");
                c.go.components.Remove(c);
                coroutines.RemoveAll(r => r.owner == c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            objects.Remove(go);
            foreach (Component c in go.components)
                if (c.awoken) Send(c, "OnDestroy");
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            coroutines.RemoveAll(r => r.owner.go == go);
            foreach (Transform child in go.transform.children) DestroyTree(child.gameObject);
        }

        internal static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    coroutines.Remove(c);
                    return;
                }
                // Any yield other than WaitForSeconds, a nested Coroutine included, resumes on the
                // next frame here, whereas Unity waits for a yielded Coroutine to finish.
                c.resumeAt = now + (c.routine.Current is WaitForSeconds w ? w.seconds : 0);
                c.steppedFrame = frame;
            }
            catch (Exception e)
            {
                coroutines.Remove(c);
                Report(c.owner.GetType().Name + " coroutine", e);
            }
        }

        /// <summary>Calls a script's message (Awake, Start, Update ...) if it has one; an exception is printed.</summary>
        internal static void Send(Component c, string message)
        {
            Type type = c.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, message)] = method;
            }
            if (method == null) return;
            try
            {
                // The return value is dropped, so the body of an IEnumerator Start never runs
                // here, while Unity runs such a Start as a coroutine.
                method.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Report(type.Name + "." + message, e.InnerException);
            }
        }

        internal static void Report(string where, Exception e)
        {
            string text = $"exception in {where}: {e.GetType().Name}: {e.Message} {e.StackTrace?.Split('\n')[0].Trim()}";
            // A message equal to the one before it is not printed again, unlike Unity, which logs
            // every exception that a script throws.
            if (text != lastError) log(text);
            lastError = text;
        }
    }
}
