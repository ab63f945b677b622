// Stand-in for the Unity player loop: Engine (driven by the host) steps frames of stepped time and runs Unity's lifecycle, coroutines, invokes, destroys, scenes and mouse messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time, s_unscaledTime, s_fixedTime;
        internal static float s_delta, s_unscaledDelta, s_fixedDelta = 0.02f, s_timeScale = 1;
        internal static int s_frame;
        internal static bool s_inFixed;
        public static float time { get { return (float)(s_inFixed ? s_fixedTime : s_time); } }
        public static float deltaTime { get { return s_inFixed ? s_fixedDelta : s_delta; } }
        public static float unscaledDeltaTime { get { return s_unscaledDelta; } }
        public static float fixedDeltaTime { get { return s_fixedDelta; } set { s_fixedDelta = Math.Max(value, 0.0001f); } }
        public static float timeScale { get { return s_timeScale; } set { s_timeScale = Math.Max(0, value); } }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float m_seconds; public WaitForSeconds(float seconds) { m_seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, Nested }
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal string m_method;
        internal bool m_done;
        internal Wait m_wait;
        internal double m_until;
        internal Coroutine m_waitFor;
        internal readonly List<Coroutine> m_waiters = new List<Coroutine>();
    }

    public static class Engine
    {
        /// <summary>
        /// Each Step advances unscaled time by this fixed 1/30 s, whatever real time has passed; in
        /// Unity, deltaTime follows the real frame time.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        public static string PersistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "save");
        public static Dictionary<string, string[]> SceneTable = new Dictionary<string, string[]>();
        /// <summary>The host's scene content: by scene name (or data prefab class), what it adds to the built root before it wakes.</summary>
        public static Dictionary<string, Action<GameObject>> Content = new Dictionary<string, Action<GameObject>>();

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        class InvokeCall { public MonoBehaviour target; public string method; public double time; public float repeat; }
        static readonly List<InvokeCall> s_invokes = new List<InvokeCall>();
        static readonly List<KeyValuePair<Object, double>> s_pendingDestroy = new List<KeyValuePair<Object, double>>();
        static readonly Queue<KeyValuePair<Vector2, bool>> s_mouse = new Queue<KeyValuePair<Vector2, bool>>();
        static GameObject s_mouseTarget;
        static bool s_inStep, s_endOfFramePassed;

        // ---- the host's calls ----

        /// <summary>One frame: Start, FixedUpdate+physics, mouse messages, Update, coroutines/invokes, animation, LateUpdate, end of frame, destroys.</summary>
        public static void Step()
        {
            s_inStep = true;
            s_endOfFramePassed = false;
            Time.s_frame++;
            Time.s_unscaledDelta = FrameTime;
            Time.s_delta = FrameTime * Time.s_timeScale;
            Time.s_time += Time.s_delta;
            Time.s_unscaledTime += FrameTime;
            UpdateMouse();
            foreach (MonoBehaviour b in s_behaviours.ToArray())
                if (!b.m_started && b.m_awoken && b.m_enabled && Live(b)) { b.m_started = true; Send(b, "Start", null); }
            while (Time.s_fixedTime + Time.s_fixedDelta <= Time.s_time + 1e-6)
            {
                Time.s_fixedTime += Time.s_fixedDelta;
                Time.s_inFixed = true;
                try
                {
                    CallAll("FixedUpdate");
                    Physics.Simulate(Time.s_fixedDelta);
                }
                finally { Time.s_inFixed = false; }
            }
            SendMouseMessages();
            CallAll("Update");
            Resume(Coroutine.Wait.Frame);
            RunInvokes();
            foreach (GameObject go in s_objects.ToArray())
                if (go.activeInHierarchy) foreach (Component c in go.m_components.ToArray()) if (c is IFrameTicker && !c.m_destroyed && c.IsEnabled) ((IFrameTicker)c).Tick(Time.s_delta);
            CallAll("LateUpdate");
            s_endOfFramePassed = true;
            Resume(Coroutine.Wait.EndOfFrame);
            ProcessDestroys();
            s_inStep = false;
        }

        /// <summary>Steps frames until that much unscaled time has passed.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>Destroys every object at once (no messages); time, input, coroutines and the Resources cache back to zero.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_objects)
            {
                go.m_destroyed = true;
                foreach (Component c in go.m_components) c.m_destroyed = true;
            }
            s_objects.Clear(); s_behaviours.Clear(); s_coroutines.Clear(); s_invokes.Clear(); s_pendingDestroy.Clear(); s_mouse.Clear();
            s_mouseTarget = null;
            Time.s_time = Time.s_unscaledTime = Time.s_fixedTime = 0;
            Time.s_delta = Time.s_unscaledDelta = 0;
            Time.s_frame = 0;
            Time.s_timeScale = 1;
            Input.s_mouse = Vector2.zero;
            Input.s_pressed = Input.s_down = Input.s_up = false;
            Physics.Clear();
            Resources.ClearCache();
        }

        public static void SetMouse(Vector2 screenPos, bool pressed) { s_mouse.Enqueue(new KeyValuePair<Vector2, bool>(screenPos, pressed)); }

        /// <summary>Sends a message to every live behaviour on an active object that has the method.</summary>
        public static void SendToAll(string message, object arg)
        {
            foreach (MonoBehaviour b in s_behaviours.ToArray()) if (Live(b)) Send(b, message, arg);
        }

        static readonly Dictionary<string, Type> s_typeCache = new Dictionary<string, Type>();
        static int s_typeCacheAssemblies;
        /// <summary>A class by simple or full name over the loaded assemblies (the game's own win over the stubs; framework types by full name only).</summary>
        public static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
            if (asms.Length != s_typeCacheAssemblies)
            {
                s_typeCache.Clear();
                s_typeCacheAssemblies = asms.Length;
                Dictionary<string, int> rank = new Dictionary<string, int>();
                foreach (Assembly a in asms)
                {
                    string an = a.GetName().Name;
                    if (a.IsDynamic || an.StartsWith("System") || an.StartsWith("Microsoft") || an == "mscorlib" || an == "netstandard" || an.StartsWith("xunit") || an.StartsWith("Newtonsoft")) continue;
                    int r = a == typeof(Engine).Assembly ? 1 : 0;
                    Type[] types;
                    try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    foreach (Type t in types)
                    {
                        string simple = t.Name.Replace('+', '.');
                        foreach (string key in new[] { simple, t.FullName })
                        {
                            int old;
                            if (key == null || (rank.TryGetValue(key, out old) && old <= r)) continue;
                            rank[key] = r;
                            s_typeCache[key] = t;
                        }
                    }
                }
            }
            Type found;
            if (s_typeCache.TryGetValue(name, out found)) return found;
            if (LoadReferenced()) return FindType(name);
            return Type.GetType(name, false);
        }

        /// <summary>Loads the not yet loaded assemblies that loaded ones reference (the game's may not be loaded when a scene is first asked for).</summary>
        static bool LoadReferenced()
        {
            bool any = false;
            HashSet<string> loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic) continue;
                foreach (AssemblyName r in a.GetReferencedAssemblies())
                {
                    if (loaded.Contains(r.Name) || r.Name.StartsWith("System") || r.Name.StartsWith("Microsoft") || r.Name == "netstandard" || r.Name == "mscorlib") continue;
                    loaded.Add(r.Name);
                    try { Assembly.Load(r); any = true; } catch (Exception) { }
                }
            }
            return any;
        }

        /// <summary>Builds a scene root (inactive), adds its components (SceneTable entry, else the class named like the scene, else SGScene),
        /// fills null GameObject/Component fields with blank placeholders, adds the host's content, then activates it if asked.</summary>
        public static GameObject LoadScene(string name, bool active = true)
        {
            GameObject root = new GameObject(name);
            root.m_active = false;
            string[] entries;
            if (SceneTable == null || !SceneTable.TryGetValue(name, out entries))
            {
                Type own = FindType(name);
                entries = new[] { own != null && typeof(Component).IsAssignableFrom(own) ? name : "SGScene" };
            }
            foreach (string e in entries)
            {
                if (e.StartsWith("#"))
                {
                    GameObject child = new GameObject(e.Substring(1));
                    child.tag = e.Substring(1);
                    child.m_placeholder = true;
                    child.m_transform.SetParent(root.m_transform, false);
                    continue;
                }
                // "Name:X" names Name the placeholder made for a root field X, else adds a placeholder child Name carrying component X
                int colon = e.IndexOf(':');
                Transform made = colon > 0 ? root.m_transform.Find(e.Substring(colon + 1)) : null;
                if (made != null) { made.m_go.name = e.Substring(0, colon); continue; }
                GameObject owner = colon > 0 ? new GameObject(e.Substring(0, colon)) { m_placeholder = true } : root;
                if (colon > 0) owner.m_transform.SetParent(root.m_transform, false);
                Type t = FindType(e.Substring(colon + 1));
                if (t == null || !typeof(Component).IsAssignableFrom(t)) { Debug.LogWarning("scene " + name + ": no component class " + e); continue; }
                Component c = AddComponent(owner, t);
                if (c != null) Serialization.FillPlaceholders(c, new List<Type> { t });
            }
            AddContent(name, root);
            if (active) root.SetActive(true);
            return root;
        }

        internal static void AddContent(string name, GameObject root)
        {
            Action<GameObject> content;
            if (Content != null && Content.TryGetValue(name, out content)) content(root);
        }

        // ---- lifecycle ----

        internal static bool Live(Component c) { return !c.m_destroyed && c.m_go != null && c.m_go.activeInHierarchy; }

        internal static bool CanBlank(Type t) { return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters && t != typeof(Component); }

        internal static Component AddComponent(GameObject go, Type t, List<Type> placeholderPath = null)
        {
            if (go == null || go.m_destroyed) return null;
            if (t == null || !CanBlank(t)) { Debug.LogError("AddComponent: cannot add " + t); return null; }
            if (t == typeof(Transform)) return go.m_transform;
            foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type r in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (r != null && go.Own(r) == null && CanBlank(r)) AddComponent(go, r);
            Component c;
            try { c = (Component)Activator.CreateInstance(t, true); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException ? e.InnerException : e); return null; }
            c.m_go = go;
            go.m_components.Add(c);
            if (c is MonoBehaviour) s_behaviours.Add((MonoBehaviour)c);
            Serialization.InitFields(c, 0);
            if (go.m_placeholder) Serialization.FillPlaceholders(c, placeholderPath ?? new List<Type> { t });
            if (go.activeInHierarchy) AwakeAndEnable(c);
            return c;
        }

        /// <summary>Raw attach used by Instantiate: no fields set, no messages.</summary>
        internal static Component AttachRaw(GameObject go, Type t)
        {
            if (t == typeof(Transform)) return go.m_transform;
            Component c = (Component)Activator.CreateInstance(t, true);
            c.m_go = go;
            go.m_components.Add(c);
            if (c is MonoBehaviour) s_behaviours.Add((MonoBehaviour)c);
            return c;
        }

        internal static void AwakeAndEnable(Component c)
        {
            if (!c.m_awoken)
            {
                c.m_awoken = true;
                Send(c, "Awake", null);
            }
            if (!c.m_enabledState && c.IsEnabled && Live(c))
            {
                c.m_enabledState = true;
                c.EngineEnable();
                Send(c, "OnEnable", null);
            }
        }

        static void Disable(Component c)
        {
            if (!c.m_enabledState) return;
            c.m_enabledState = false;
            c.EngineDisable();
            Send(c, "OnDisable", null);
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            if (now) Activate(go); else Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (!c.m_destroyed) AwakeAndEnable(c);
            }
            foreach (Transform ch in go.m_transform.m_children.ToArray())
                if (ch.m_go.m_active && go.activeInHierarchy) Activate(ch.m_go);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                Disable(c);
                if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, co => true);
            }
            foreach (Transform ch in go.m_transform.m_children.ToArray())
                if (ch.m_go.m_active) Deactivate(ch.m_go);
        }

        internal static void EnabledChanged(Component c)
        {
            if (!Live(c)) return;
            if (c.IsEnabled) AwakeAndEnable(c); else Disable(c);
        }

        // ---- messages ----

        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> s_methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static bool IsEngineBase(Type t)
        {
            return t == null || t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(ScriptableObject) || t == typeof(object);
        }

        /// <summary>The methods of that name declared by the most derived class that declares any (a call on it dispatches to overrides).</summary>
        static MethodInfo[] Methods(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            MethodInfo[] found;
            if (s_methods.TryGetValue(key, out found)) return found;
            found = new MethodInfo[0];
            for (Type t = type; !IsEngineBase(t); t = t.BaseType)
            {
                MethodInfo[] m = t.GetMethods(Declared).Where(x => x.Name == name && !x.IsGenericMethodDefinition).ToArray();
                if (m.Length > 0) { found = m; break; }
            }
            s_methods[key] = found;
            return found;
        }

        static MethodInfo Pick(MethodInfo[] ms, object arg, out object[] args)
        {
            args = null;
            foreach (MethodInfo m in ms)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { args = new[] { arg }; return m; }
            }
            foreach (MethodInfo m in ms) if (m.GetParameters().Length == 0) return m;
            return null;
        }


        /// <summary>Calls a message by name; exceptions are logged, not thrown (as Unity). Returns false when there is no such method.</summary>
        internal static bool Send(Object target, string name, object arg)
        {
            if (!(target is MonoBehaviour) && !(target is ScriptableObject)) return false;
            MethodInfo[] ms = Methods(target.GetType(), name);
            if (ms.Length == 0) return false;
            object[] args;
            MethodInfo m = Pick(ms, arg, out args);
            if (m == null) return false;
            Call(target, m, args);
            return true;
        }

        static object Call(Object target, MethodInfo m, object[] args)
        {
            object result = null;
            try { result = m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            // Any message whose declared return type is an IEnumerator type starts as a coroutine
            // here, Update included. Unity does this only for messages that may be coroutines,
            // such as Start, and reports an error for a coroutine Update.
            if (result is IEnumerator && target is MonoBehaviour && m.ReturnType != typeof(object))
            {
                MonoBehaviour mb = (MonoBehaviour)target;
                if (Live(mb)) StartCoroutine(mb, (IEnumerator)result, m.Name);
            }
            return result;
        }

        /// <summary>For StartCoroutine(string): returns what the method returns.</summary>
        internal static object CallMethod(MonoBehaviour target, string name, object arg)
        {
            object[] args;
            MethodInfo m = Pick(Methods(target.GetType(), name), arg, out args);
            if (m == null) { Debug.LogError("Coroutine '" + name + "' couldn't be started!"); return null; }
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        internal static bool SendToObject(GameObject go, string name, object arg)
        {
            bool any = false;
            foreach (Component c in go.m_components.ToArray())
                if (!c.m_destroyed && c is MonoBehaviour) any |= Send(c, name, arg);
            return any;
        }

        static void CallAll(string name)
        {
            foreach (MonoBehaviour b in s_behaviours.ToArray())
                if (b.m_started && b.m_enabled && Live(b)) Send(b, name, null);
        }

        // ---- coroutines and invokes ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!Live(owner))
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_owner = owner, m_routine = routine, m_method = method };
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            if (co.m_done) return;
            bool more;
            try { more = co.m_routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (co.m_done) return;
            if (!more) { Finish(co); return; }
            object y = co.m_routine.Current;
            co.m_waitFor = null;
            if (y is WaitForSeconds) { co.m_wait = Coroutine.Wait.Seconds; co.m_until = Time.s_time + ((WaitForSeconds)y).m_seconds; }
            else if (y is WaitForEndOfFrame) { co.m_wait = Coroutine.Wait.EndOfFrame; co.m_until = s_inStep && !s_endOfFramePassed ? Time.s_frame : Time.s_frame + 1; }
            else if (y is Coroutine || y is IEnumerator)
            {
                Coroutine child = y as Coroutine ?? StartCoroutine(co.m_owner, (IEnumerator)y, null);
                if (child != null && !child.m_done)
                {
                    co.m_wait = Coroutine.Wait.Nested;
                    co.m_waitFor = child;
                    child.m_waiters.Add(co);
                    return;
                }
                co.m_wait = Coroutine.Wait.Frame; co.m_until = Time.s_frame + 1;
            }
            else { co.m_wait = Coroutine.Wait.Frame; co.m_until = Time.s_frame + 1; }
        }

        static void Finish(Coroutine co)
        {
            co.m_done = true;
            s_coroutines.Remove(co);
            foreach (Coroutine w in co.m_waiters.ToArray())
                if (!w.m_done && w.m_waitFor == co && Live(w.m_owner)) Advance(w);
        }

        static void Resume(Coroutine.Wait phase)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done) continue;
                if (!Live(co.m_owner)) { Kill(co); continue; }
                bool ready;
                switch (co.m_wait)
                {
                    case Coroutine.Wait.Frame: ready = phase == Coroutine.Wait.Frame && Time.s_frame >= co.m_until; break;
                    case Coroutine.Wait.Seconds: ready = phase == Coroutine.Wait.Frame && Time.s_time >= co.m_until - 1e-5; break;
                    case Coroutine.Wait.EndOfFrame: ready = phase == Coroutine.Wait.EndOfFrame && Time.s_frame >= co.m_until; break;
                    default: ready = false; break;
                }
                if (ready) Advance(co);
            }
        }

        static void Kill(Coroutine co) { co.m_done = true; s_coroutines.Remove(co); }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine co in s_coroutines.ToArray()) if (co.m_owner == (object)owner && match(co)) Kill(co);
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
        {
            s_invokes.Add(new InvokeCall { target = target, method = method, time = Time.s_time + delay, repeat = repeat });
        }
        internal static void CancelInvokes(MonoBehaviour target, string method) { s_invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method)); }

        static void RunInvokes()
        {
            foreach (InvokeCall i in s_invokes.ToArray())
            {
                if (!s_invokes.Contains(i)) continue;
                if (i.target.m_destroyed) { s_invokes.Remove(i); continue; }
                if (Time.s_time < i.time - 1e-5 || !Live(i.target)) continue;
                if (i.repeat > 0) i.time += i.repeat; else s_invokes.Remove(i);
                Send(i.target, i.method, null);
            }
        }

        // ---- destroying ----

        internal static void Destroy(Object o, float delay)
        {
            if (o == null) return;
            if (o is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
            s_pendingDestroy.Add(new KeyValuePair<Object, double>(o, Time.s_time + delay));
        }

        static void ProcessDestroys()
        {
            foreach (KeyValuePair<Object, double> p in s_pendingDestroy.ToArray())
            {
                if (p.Value > Time.s_time + 1e-5) continue;
                s_pendingDestroy.Remove(p);
                DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            GameObject go = o as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy) Deactivate(go);
                SendDestroy(go);
                if (go.m_transform.m_parent != null) go.m_transform.m_parent.m_children.Remove(go.m_transform);
                MarkDestroyed(go);
                return;
            }
            Component c = o as Component;
            if (c != null)
            {
                if (c is Transform) return;
                Disable(c);
                if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, co => true);
                if (c.m_awoken) Send(c, "OnDestroy", null);
                c.m_destroyed = true;
                c.m_go.m_components.Remove(c);
                if (c is MonoBehaviour) { s_behaviours.Remove((MonoBehaviour)c); CancelInvokes((MonoBehaviour)c, null); }
                return;
            }
            if (o is ScriptableObject) Send(o, "OnDestroy", null);
            o.m_destroyed = true;
        }

        static void SendDestroy(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray()) if (c.m_awoken && !c.m_destroyed) Send(c, "OnDestroy", null);
            foreach (Transform ch in go.m_transform.m_children.ToArray()) SendDestroy(ch.m_go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_destroyed = true;
            s_objects.Remove(go);
            foreach (Component c in go.m_components)
            {
                c.m_destroyed = true;
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) { s_behaviours.Remove(mb); StopCoroutines(mb, co => true); CancelInvokes(mb, null); }
            }
            foreach (Transform ch in go.m_transform.m_children) MarkDestroyed(ch.m_go);
        }

        // ---- finding and copying ----

        internal static Object[] FindObjects(Type type, bool firstOnly)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in s_objects)
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) found.Add(c);
                if (firstOnly && found.Count > 0) break;
            }
            return found.ToArray();
        }

        internal static Object Instantiate(Object original, Transform parent, bool setPose, Vector3 pos, Quaternion rot, bool worldStays = false)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original is Component ? ((Component)original).m_go : null);
            if (src == null)
            {
                Object copy = Serialization.CloneAsset(original);
                copy.m_name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(src, map, pairs);
            root.m_name = src.m_name + "(Clone)";
            root.m_active = false;
            foreach (KeyValuePair<Component, Component> p in pairs) Serialization.CopyFields(p.Key, p.Value, map);
            if (parent != null) root.m_transform.SetParent(parent, worldStays);
            if (setPose) { root.m_transform.position = pos; root.m_transform.rotation = rot; }
            root.m_active = src.m_active;
            if (root.activeInHierarchy) Activate(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject g = new GameObject(src.m_name);
            g.m_active = src.m_active;
            g.tag = src.tag;
            g.layer = src.layer;
            g.isStatic = src.isStatic;
            g.m_placeholder = src.m_placeholder;
            g.m_asset = false;
            map[src] = g;
            Transform st = src.m_transform, gt = g.m_transform;
            map[st] = gt;
            gt.m_localPosition = st.m_localPosition; gt.m_localRotation = st.m_localRotation; gt.m_localScale = st.m_localScale;
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component n = AttachRaw(g, c.GetType());
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform ch in st.m_children)
            {
                GameObject cg = CloneTree(ch.m_go, map, pairs);
                cg.m_transform.m_parent = gt;
                gt.m_children.Add(cg.m_transform);
            }
            return g;
        }

        // ---- mouse ----

        static void UpdateMouse()
        {
            Input.s_down = Input.s_up = false;
            if (s_mouse.Count == 0) return;
            KeyValuePair<Vector2, bool> m = s_mouse.Dequeue();
            Input.s_mouse = m.Key;
            if (m.Value == Input.s_pressed) return;
            Input.s_pressed = m.Value;
            Input.s_down = m.Value;
            Input.s_up = !m.Value;
        }

        static GameObject UnderMouse()
        {
            Camera cam = Camera.main;
            RaycastHit hit;
            if (cam == null || !Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, Physics.DefaultRaycastLayers)) return null;
            return hit.collider.gameObject;
        }

        /// <summary>
        /// Only OnMouseDown, OnMouseDrag, OnMouseUp and OnMouseUpAsButton are sent. Unity also
        /// sends OnMouseEnter, OnMouseOver and OnMouseExit, which never arrive here.
        /// </summary>
        static void SendMouseMessages()
        {
            if (Input.s_down)
            {
                s_mouseTarget = UnderMouse();
                if (s_mouseTarget != null) SendToObject(s_mouseTarget, "OnMouseDown", null);
            }
            else if (Input.s_pressed && s_mouseTarget != null) SendToObject(s_mouseTarget, "OnMouseDrag", null);
            if (Input.s_up && s_mouseTarget != null)
            {
                GameObject t = s_mouseTarget;
                s_mouseTarget = null;
                SendToObject(t, "OnMouseUp", null);
                if (t != null && UnderMouse() == t) SendToObject(t, "OnMouseUpAsButton", null);
            }
        }
    }

    /// <summary>Engine components that advance with frame time (Animation, ParticleSystem).</summary>
    internal interface IFrameTicker { void Tick(float dt); }
}
