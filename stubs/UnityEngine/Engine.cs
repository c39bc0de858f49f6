// Stand-in for Unity's engine (UnityEngine): the player loop. The host (example/, the tests) builds a
// scene's objects, hands them to LoadScene and calls Frame; the loop calls the scripts' messages by
// name as Unity does: Awake, OnEnable, Start, Update, coroutines, OnGUI, OnDisable, OnDestroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> live = new List<GameObject>();
        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string, Type), MethodInfo> messages = new Dictionary<(Type, string, Type), MethodInfo>();
        static readonly HashSet<Component> awoken = new HashSet<Component>(ReferenceEqualityComparer.Instance);
        static readonly HashSet<Component> started = new HashSet<Component>(ReferenceEqualityComparer.Instance);
        static bool quitRequested;
        static int scripting;
        internal static int cloning;

        /// <summary>Called by Application.LoadLevel with the level's index or name.</summary>
        public static Action<object> LevelLoader;

        /// <summary>True once Application.Quit (or Quit) has run OnApplicationQuit on every script.</summary>
        public static bool HasQuit { get; private set; }

        public static int FrameCount { get; private set; }

        /// <summary>Run at the start of every frame, before the scripts: a network client's dispatch.</summary>
        internal static event Action BeforeFrame;

        /// <summary>What GUI.Label and GUILayout.Label drew in the last frame.</summary>
        public static readonly List<string> GuiText = new List<string>();

        /// <summary>An object a script makes while the game runs joins the loaded scene, as in Unity.</summary>
        internal static void Created(GameObject go)
        {
            if (scripting > 0 && cloning == 0) { go.live = true; live.Add(go); }
        }

        /// <summary>Application.LoadLevel: the host builds and loads the level at once (its objects are the scene's, not a script's).</summary>
        internal static void LoadLevel(object level)
        {
            if (LevelLoader == null) return;
            int depth = scripting;
            scripting = 0;
            try { LevelLoader(level); }
            finally { scripting += depth; }
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return live.ToArray();
        }

        /// <summary>The loaded scene's root objects, in load order.</summary>
        public static List<GameObject> Roots()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in live)
                if (go.transform.parent == null && !go.destroyed) roots.Add(go);
            return roots;
        }

        /// <summary>
        /// Unloads the current scene and loads these objects and their children: Awake on every
        /// active component, then OnEnable on every enabled one; Start comes before its first Update.
        /// </summary>
        public static void LoadScene(params GameObject[] roots)
        {
            Unload();
            PlayerPrefs.Reload();
            List<GameObject> loaded = new List<GameObject>();
            foreach (GameObject root in roots) Collect(root, loaded);
            foreach (GameObject go in loaded) { go.live = true; live.Add(go); }
            scripting++;
            try { Awaken(loaded); }
            finally { scripting--; }
        }

        static void Awaken(List<GameObject> loaded)
        {
            List<Component> active = new List<Component>();
            foreach (GameObject go in loaded)
                if (go.activeInHierarchy) active.AddRange(go.components);
            foreach (Component c in active) Awake(c);
            foreach (Component c in active)
                if (c is Behaviour b && b.enabled && !c.destroyed) Call(c, "OnEnable");
        }

        /// <summary>Disables and destroys every object of the loaded scene (OnDisable, then OnDestroy).</summary>
        public static void Unload()
        {
            foreach (GameObject go in Roots())
                if (go.activeInHierarchy) Deactivate(go);
            foreach (GameObject go in live.ToArray())
                if (!go.destroyed) DestroyTree(go);
            live.Clear();
            foreach (Coroutine c in running) c.done = true;
            running.Clear();
            toDestroy.Clear();
            awoken.Clear();
            started.Clear();
            quitRequested = false;
            HasQuit = false;
        }

        /// <summary>Runs one frame: Start where due, Update, coroutines, animations, OnGUI, then the destroys.</summary>
        public static void Frame()
        {
            scripting++;
            try { RunFrame(); }
            finally { scripting--; }
        }

        static void RunFrame()
        {
            FrameCount++;
            Time.BeginFrame();
            Input.BeginFrame();
            if (BeforeFrame != null) BeforeFrame();
            GameObject[] snapshot = live.ToArray();
            foreach (GameObject go in snapshot)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Behaviour b && b.enabled && awoken.Contains(c) && started.Add(c))
                        Call(c, "Start");
                }
            }
            // Only what was active and enabled when the loop began gets this frame's Update, as in Unity.
            List<Behaviour> updating = new List<Behaviour>();
            foreach (GameObject go in snapshot)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is Behaviour b && b.enabled && started.Contains(c)) updating.Add(b);
            }
            foreach (Behaviour b in updating)
                if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "Update");
            foreach (Coroutine c in running.ToArray())
            {
                if (!c.done && Ready(c)) Step(c);
            }
            running.RemoveAll(c => c.done);
            foreach (GameObject go in snapshot)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is Animation a && a.enabled) a.Advance(Time.deltaTime);
            }
            GuiText.Clear();
            foreach (GameObject go in snapshot)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is Behaviour b && b.enabled && started.Contains(c)) Call(c, "OnGUI");
            }
            DestroyPending();
            if (quitRequested && !HasQuit) Quit();
        }

        /// <summary>Ends the game as a player closing it does: OnApplicationQuit on every script.</summary>
        public static void Quit()
        {
            if (HasQuit) return;
            Broadcast("OnApplicationQuit", null);
            HasQuit = true;
        }

        /// <summary>The player sent the game to the background (true) or back (false).</summary>
        public static void SendApplicationPause(bool paused)
        {
            Broadcast("OnApplicationPause", paused);
        }

        internal static void RequestQuit()
        {
            quitRequested = true;
        }

        /// <summary>Sends a message by name to every script on the active objects, as Photon's callbacks are sent.</summary>
        internal static void Broadcast(string method, object value)
        {
            foreach (GameObject go in live.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour)) continue;
                    MethodInfo m = FindMessage(c.GetType(), method, value);
                    if (m != null) Invoke(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
                }
            }
        }

        static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, into);
        }

        /// <summary>An object made by Instantiate joins the scene; if active it wakes at once.</summary>
        internal static void Register(GameObject root)
        {
            List<GameObject> objects = new List<GameObject>();
            Collect(root, objects);
            foreach (GameObject go in objects) { go.live = true; live.Add(go); }
            if (root.activeInHierarchy) Activate(root);
        }

        /// <summary>The object has become active in the hierarchy: Awake where not yet run, then OnEnable.</summary>
        internal static void Activate(GameObject go)
        {
            if (!go.activeSelf || go.destroyed) return;
            foreach (Component c in go.components.ToArray()) Awaken(c, true);
            foreach (Transform child in go.transform.children.ToArray())
                if (go.activeInHierarchy) Activate(child.gameObject);
        }

        /// <summary>The object is no longer active in the hierarchy: OnDisable, and its coroutines stop.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && b.enabled && awoken.Contains(c)) Call(c, "OnDisable");
                if (c is MonoBehaviour m) m.StopAllCoroutines();
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void Awaken(Component c, bool enable)
        {
            Awake(c);
            if (enable && c is Behaviour b && b.enabled && !c.destroyed) Call(c, "OnEnable");
        }

        static void Awake(Component c)
        {
            if (awoken.Add(c)) Call(c, "Awake");
        }

        internal static void EnableBehaviour(Behaviour b)
        {
            if (!awoken.Contains(b)) { Awake(b); }
            Call(b, "OnEnable");
        }

        internal static void DisableBehaviour(Behaviour b)
        {
            if (awoken.Contains(b)) Call(b, "OnDisable");
        }

        internal static void ScheduleDestroy(Object obj)
        {
            if (!toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        static void DestroyPending()
        {
            Object[] pending = toDestroy.ToArray();
            toDestroy.Clear();
            foreach (Object obj in pending)
            {
                if (obj.destroyed) continue;
                if (obj is GameObject go)
                {
                    if (go.live && go.activeInHierarchy) Deactivate(go);
                    go.transform.SetParentLocal(null);
                    DestroyTree(go);
                }
                else if (obj is Component c)
                {
                    if (c is Behaviour b && b.enabled && c.gameObject.live && c.gameObject.activeInHierarchy) Call(c, "OnDisable");
                    if (c is MonoBehaviour m) m.StopAllCoroutines();
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                }
                else obj.destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components)
            {
                if (go.live && awoken.Contains(c)) Call(c, "OnDestroy");
                c.destroyed = true;
            }
            go.destroyed = true;
            go.live = false;
            live.Remove(go);
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
        }

        #region Messages

        /// <summary>The method Unity would call for this message: the most derived one, public or not.</summary>
        internal static MethodInfo FindMessage(Type type, string name, object value)
        {
            Type valueType = value == null ? null : value.GetType();
            var key = (type, name, valueType);
            if (messages.TryGetValue(key, out MethodInfo found)) return found;
            MethodInfo none = null, one = null;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 && none == null) none = m;
                    else if (ps.Length == 1 && one == null && value != null && ps[0].ParameterType.IsInstanceOfType(value)) one = m;
                }
                if (none != null || one != null) break;
            }
            found = one ?? none;
            messages[key] = found;
            return found;
        }

        static void Call(Component c, string message)
        {
            MethodInfo m = FindMessage(c.GetType(), message, null);
            if (m != null) Invoke(c, m, null);
        }

        /// <summary>Calls a script's method; an exception is logged and the game goes on, as in Unity.</summary>
        internal static void Invoke(Component c, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(c, args);
                if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine, name);
            owner.coroutines.Add(c);
            running.Add(c);
            Step(c);
            return c;
        }

        static bool Ready(Coroutine c)
        {
            if (c.waitingFor is WWW www) return www.isDone;
            if (c.waitingFor is Coroutine other) return other.done;
            return FrameCount >= c.resumeFrame && Time.time >= c.resumeAt;
        }

        static void Step(Coroutine c)
        {
            c.waitingFor = null;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    moved = false;
                    c.stack.Clear();
                }
                if (c.done) return;
                if (!moved)
                {
                    if (c.stack.Count > 0) c.stack.Pop();
                    if (c.stack.Count == 0) Finish(c);
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.resumeFrame = FrameCount + 1;
                c.resumeAt = 0;
                if (yielded is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                else if (yielded is WWW || yielded is Coroutine) c.waitingFor = yielded;
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            c.owner.coroutines.Remove(c);
        }

        #endregion
    }
}
