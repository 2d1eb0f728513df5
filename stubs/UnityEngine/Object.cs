// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour, Transform,
// Animator, BoxCollider2D and the SerializeField / ContextMenu attributes.
/*
 * Scene objects as Unity keeps them: a GameObject holds its components, its Transform places it in a
 * hierarchy of named children, and activation (SetActive, enabled, SetParent, AddComponent) runs the
 * lifecycle calls Awake, OnEnable and OnDisable by name, parent before children. Objects under a root made
 * with GameObject.CreateAsset are prefabs outside the scene and get no lifecycle calls. A destroyed object
 * compares equal to null and converts to false, like Unity's fake null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public readonly string menuItem;
        public ContextMenu(string itemName) { menuItem = itemName; }
    }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; } = "";

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => !a ? !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && !this;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().Name + ")";

        /// Deep copy of a GameObject hierarchy (or of a component's object) into the scene, see Engine.Clone.
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original);
        /// Immediate (Unity defers to the end of the frame): OnDisable and OnDestroy run, the object leaves the scene.
        public static void Destroy(Object obj) => Engine.Destroy(obj);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset, active = true;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            Engine.objects.Add(this);
        }

        /// Host side: a prefab root outside the scene; nothing below it gets lifecycle calls.
        public static GameObject CreateAsset(string name) => new GameObject(name) { isAsset = true };

        internal bool InScene => !transform.root.gameObject.isAsset;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            SyncState();
        }

        /// Brings every behaviour below to the state its activation asks for (Awake/OnEnable/OnDisable).
        internal void SyncState()
        {
            foreach (Component c in components.ToArray()) (c as Behaviour)?.SyncState();
            foreach (Transform t in transform.children.ToArray()) t.gameObject.SyncState();
        }

        internal Component Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Attach((Component)Activator.CreateInstance(typeof(T), true));
            (c as Behaviour)?.SyncState();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            list.AddRange(components.OfType<T>());
            foreach (Transform t in transform.children) t.gameObject.Collect(list, includeInactive);
        }

        /// Calls the method of that name (no parameter, or one taking value) on every MonoBehaviour here.
        /// As in the engine, an inactive object receives no message.
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (Component c in components.ToArray())
                received |= c is MonoBehaviour && Engine.Call(c, methodName, value);
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal bool awoken, live, started;

        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; SyncState(); }
        }

        public bool isActiveAndEnabled => m_Enabled && go.activeInHierarchy;

        internal void SyncState()
        {
            if (destroyed) return;
            if (!awoken && go.activeInHierarchy && go.InScene)
            {
                awoken = true;
                Engine.Call(this, "Awake");
            }
            bool on = !destroyed && m_Enabled && go.activeInHierarchy && go.InScene;
            if (on == live) return;
            live = on;
            Engine.Call(this, on ? "OnEnable" : "OnDisable");
            if (!on && !go.activeInHierarchy && this is MonoBehaviour m) Engine.StopRoutines(m, r => true);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => Engine.StartRoutine(this, (IEnumerator)Engine.Run(this, Engine.Find(GetType(), methodName), null), methodName);
        public void StopCoroutine(Coroutine routine) => Engine.StopRoutines(this, r => r == routine);
        public void StopCoroutine(IEnumerator routine) => Engine.StopRoutines(this, r => r.stack.Last() == routine);
        public void StopCoroutine(string methodName) => Engine.StopRoutines(this, r => r.method == methodName);
        public void StopAllCoroutines() => Engine.StopRoutines(this, r => true);

        public void Invoke(string methodName, float time) => Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, next = Engine.now + time });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, next = Engine.now + time, rate = repeatRate });
        public void CancelInvoke(string methodName) => Engine.timers.RemoveAll(t => ReferenceEquals(t.owner, this) && t.method == methodName);
        public bool IsInvoking(string methodName) => Engine.timers.Exists(t => ReferenceEquals(t.owner, this) && t.method == methodName);
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Transform parent { get => parentT; set => SetParent(value); }
        public Transform root => parentT is null ? this : parentT.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        /// Local position, rotation and scale are kept as they are (there are no world coordinates here).
        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Attach(p);
            gameObject.SyncState();
        }

        internal void Attach(Transform p)
        {
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
        }

        /// Child by name, or by a path of names "a/b"; inactive children are found too.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.name == part)) is null) return null;
            return t;
        }
    }

    public class BoxCollider2D : Behaviour { }

    /// Plays named clips; each animation event calls SendMessage(function) on this object once its time has passed.
    public class Animator : Behaviour
    {
        [Serializable]
        class Clip
        {
            public string state;
            public float length;
            public (float time, string function)[] events;
        }

        [SerializeField] List<Clip> clips = new List<Clip>();
        Clip playing;
        float clipTime;
        int nextEvent;

        public string CurrentState { get; private set; }

        /// Host side: declares a state's clip (seconds) and its events.
        public void AddClip(string state, float length, params (float time, string function)[] events)
        {
            clips.Add(new Clip { state = state, length = length, events = events.OrderBy(e => e.time).ToArray() });
        }

        public void Play(string stateName)
        {
            CurrentState = stateName;
            playing = clips.Find(c => c.state == stateName);
            clipTime = 0f;
            nextEvent = 0;
        }

        internal void Tick(float dt)
        {
            Clip clip = playing;
            if (clip == null) return;
            clipTime += dt;
            while (playing == clip && nextEvent < clip.events.Length && clip.events[nextEvent].time <= clipTime)
                gameObject.SendMessage(clip.events[nextEvent++].function);
            if (playing == clip && clipTime >= clip.length) playing = null;
        }
    }
}

namespace UnityEngine.UI { }
