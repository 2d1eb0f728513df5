// Stand-in for the Unity engine (UnityEngine): the player loop (Engine host API), coroutines, Invoke timers,
// Instantiate/Destroy, and Time, Debug, Application, WWW, Resources.
/*
 * Host API: Engine.Step(dt) runs one frame: pending Start calls, Update, due coroutines and Invoke timers,
 * the OnFrame handlers, then Animator clips. Engine.Run(seconds, dt) steps until that much frame time has
 * passed. Engine.Reset() destroys every object, clears Resources registrations, timers, coroutines and the
 * clock; OnFrame handlers stay. Lifecycle and message methods are looked up by name on the component's type,
 * the most-derived declaration first (private ones included), and cached. Exceptions thrown by scripts reach
 * the caller of Step instead of being logged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public double next;
            public float rate;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static double now;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly object Skip = new object();

        public static event Action<float> OnFrame;

        public static void Step(float dt = 0.1f)
        {
            Time.deltaTime = dt;
            now += dt;
            Behaviour[] all = objects.ToArray().SelectMany(g => g.components).OfType<Behaviour>().ToArray();
            foreach (Behaviour b in all)
                if (b.live && !b.started) { b.started = true; Call(b, "Start"); }
            foreach (Behaviour b in all)
                if (b.live && b.started) Call(b, "Update");
            foreach (Coroutine c in routines.ToArray()) c.Advance();
            routines.RemoveAll(c => c.done);
            foreach (Timer t in timers.ToArray())
                while (timers.Contains(t) && t.next <= now + 1e-6)
                {
                    if (t.owner.destroyed || !(t.rate > 0f)) timers.Remove(t);
                    else t.next += t.rate;
                    if (!t.owner.destroyed) Call(t.owner, t.method);
                }
            OnFrame?.Invoke(dt);
            foreach (Behaviour b in all)
                if (b.live && b is Animator a) a.Tick(dt);
        }

        public static void Run(float seconds, float dt = 0.1f)
        {
            for (double end = now + seconds; now + 1e-6 < end;) Step(dt);
        }

        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray())
                if (g.transform.parent is null) Destroy(g);
            objects.Clear();
            routines.Clear();
            timers.Clear();
            Resources.assets.Clear();
            Resources.Unloaded.Clear();
            now = 0;
            Time.deltaTime = 0f;
            Application.LastOpenedURL = null;
        }

        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        internal static object Run(object target, MethodInfo m, object arg) =>
            m?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { arg } : null, null);

        /// Calls the named method if the target's type has one; false when it has none.
        internal static bool Call(object target, string name, object arg = null)
        {
            MethodInfo m = Find(target.GetType(), name);
            Run(target, m, arg);
            return m != null;
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e, string method)
        {
            if (e == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine " + method + " couldn't be started on '" + owner.name + "' (inactive object or no routine)");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, method = method };
            c.stack.Push(e);
            routines.Add(c);
            c.Advance();
            return c;
        }

        internal static void StopRoutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in routines)
                if (ReferenceEquals(c.owner, owner) && match(c)) c.done = true;
        }

        internal static void Destroy(Object obj)
        {
            if (!obj) return;
            if (obj is Component c && !(c is Transform))
            {
                Kill(c);
                c.go.components.Remove(c);
                return;
            }
            if (!(obj is GameObject g))
            {
                obj.destroyed = true;
                return;
            }
            g.transform.Attach(null);
            DestroyTree(g);
        }

        static void DestroyTree(GameObject g)
        {
            foreach (Transform t in g.transform.children.ToArray()) DestroyTree(t.gameObject);
            foreach (Component c in g.components.ToArray()) Kill(c);
            g.destroyed = true;
            objects.Remove(g);
        }

        static void Kill(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.live) { b.live = false; Call(b, "OnDisable"); }
                if (b.awoken) Call(b, "OnDestroy");
                if (b is MonoBehaviour m)
                {
                    StopRoutines(m, r => true);
                    timers.RemoveAll(t => ReferenceEquals(t.owner, m));
                }
            }
            c.destroyed = true;
        }

        /// Instantiate: copies the hierarchy with new components (constructor and field initializers run), then
        /// their public and [SerializeField] fields, references into the copied hierarchy remapped to the copies
        /// (also inside List<> and arrays, and inside [Serializable] classes, which are copied too). Fields of
        /// other reference types keep their initializer value. Then the copy enters the scene (Awake, OnEnable).
        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map.ToArray())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
            copy.isAsset = false;
            copy.SyncState();
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject g = new GameObject(source.name) { isAsset = parent is null, active = source.active };
            Transform t = g.transform, s = source.transform;
            t.localPosition = s.localPosition;
            t.localRotation = s.localRotation;
            t.localScale = s.localScale;
            t.Attach(parent);
            map[source] = g;
            map[s] = t;
            foreach (Component c in source.components)
                if (!(c is Transform)) map[c] = g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in s.children) CopyTree(child.gameObject, t, map);
            return g;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsNotSerialized)
                    {
                        object v = CopyValue(f.GetValue(from), map);
                        if (v != Skip) f.SetValue(to, v);
                    }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string) return v;
            if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type type = v.GetType();
            if (type.IsValueType) return v;
            if (v is Array a)
            {
                Array r = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Element(a.GetValue(i), map), i);
                return r;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList r = (IList)Activator.CreateInstance(type);
                foreach (object x in (IList)v) r.Add(Element(x, map));
                return r;
            }
            if (v is Delegate || !type.IsSerializable || (type.Namespace ?? "").StartsWith("System")) return Skip;
            object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(v, copy, map);
            return copy;
        }

        static object Element(object x, Dictionary<object, object> map)
        {
            object r = CopyValue(x, map);
            return r == Skip ? null : r;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal double until;
        internal Coroutine waitFor;
        internal bool done;

        /// Runs the routine until its next wait: null (next frame), WaitForSeconds, a Coroutine or a nested IEnumerator.
        internal void Advance()
        {
            while (!done && (waitFor == null || waitFor.done) && Engine.now + 1e-6 >= until)
            {
                waitFor = null;
                if (stack.Count == 0) { done = true; return; }
                IEnumerator e = stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch { done = true; throw; }
                if (!more) { stack.Pop(); continue; }
                switch (e.Current)
                {
                    case WaitForSeconds w: until = Engine.now + w.seconds; return;
                    case Coroutine c: waitFor = c; break;
                    case IEnumerator n: stack.Push(n); break;
                    default: return;
                }
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time => (float)Engine.now;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        /// Host side: the last URL passed to OpenURL.
        public static string LastOpenedURL { get; internal set; }

        public static void OpenURL(string url)
        {
            LastOpenedURL = url;
            Console.WriteLine("OpenURL: " + url);
        }
    }

    /// A download: no network here, so the answer is a blank placeholder image named after the address.
    public class WWW
    {
        public readonly string url;
        public WWW(string url) { this.url = url; }
        public Texture2D texture => new Texture2D(1, 1) { name = url.Substring(url.LastIndexOf('/') + 1) };
        public static string EscapeURL(string s) => Uri.EscapeDataString(s);
    }

    /// A registry of assets by path, filled by the host (Register) instead of a Resources folder.
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        /// Host side: assets passed to UnloadAsset and not loaded again since.
        public static readonly HashSet<Object> Unloaded = new HashSet<Object>(ReferenceEqualityComparer.Instance);

        public static void Register(string path, Object asset) => assets[path] = asset;

        public static T Load<T>(string path) where T : Object
        {
            T asset = assets.TryGetValue(path, out Object o) ? o as T : null;
            if (asset != null) Unloaded.Remove(asset);
            return asset;
        }

        public static void UnloadAsset(Object assetToUnload) => Unloaded.Add(assetToUnload);

        /// Nothing to free: unreferenced managed assets go with the garbage collector.
        public static void UnloadUnusedAssets() { }
    }
}
