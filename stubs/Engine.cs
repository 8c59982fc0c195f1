// Stand-in for the Unity 4 engine (UnityEngine), headless: objects, components, transforms, scripts and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        string m_Name;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.m_Destroyed;
            bool bNull = (object)b == null || b.m_Destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull && ((object)a == null || (object)b == null || ReferenceEquals(a, b));
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return this == other as Object; }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Destroys at once, children first, and is internal; Unity's public Object.Destroy takes
        /// effect only at the end of the current frame.
        /// </summary>
        internal static void Destroy(GameObject go)
        {
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                Destroy(child.gameObject);
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                c.DestroyComponent();
            }
            go.transform.Attach(null);
            go.m_Destroyed = true;
            EngineHost.s_Objects.Remove(go);
        }
    }

    /// <summary>
    /// Holds one type only; Unity's RequireComponent also has constructors taking two or three
    /// types.
    /// </summary>
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        bool m_ActiveSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            EngineHost.s_Objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; private set; }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        // Unity 4's deprecated `active`: reads activeInHierarchy, writes SetActive.
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf != value && !m_Destroyed)
            {
                m_ActiveSelf = value;
                Refresh();
            }
        }

        internal void Refresh()
        {
            foreach (Component c in m_Components.ToArray())
            {
                c.Refresh();
            }
            foreach (Transform child in transform.m_Children.ToArray())
            {
                child.gameObject.Refresh();
            }
        }

        public T AddComponent<T>() where T : Component
        {
            foreach (RequireComponent r in typeof(T).GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.m_Type0) == null)
                {
                    Add(r.m_Type0);
                }
            }
            return (T)Add(typeof(T));
        }

        Component Add(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour)
            {
                EngineHost.s_Behaviours.Add((MonoBehaviour)c);
            }
            c.Refresh();
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>
        /// Compares the whole name only; Unity's GameObject.Find also accepts a slash-separated
        /// path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineHost.s_Objects)
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public Renderer renderer { get { return gameObject.renderer; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual void Refresh()
        {
        }

        internal virtual void DestroyComponent()
        {
            m_Destroyed = true;
            gameObject.m_Components.Remove(this);
        }
    }

    public sealed class Transform : Component
    {
        internal List<Transform> m_Children = new List<Transform>();
        Transform m_Parent;

        public Vector3 localPosition = Vector3.zero;
        /// <summary>
        /// Private here, unlike Unity's public localRotation, so a caller can change rotation only
        /// through the rotation property.
        /// </summary>
        Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        Transform()
        {
        }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        /// <summary>
        /// Private here, as are TransformPoint and InverseTransformPoint below; Unity exposes all
        /// three publicly.
        /// </summary>
        Vector3 lossyScale
        {
            get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); }
        }

        // Setting the parent keeps the world position, rotation and scale, as in Unity.
        public Transform parent
        {
            get { return m_Parent; }
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                Vector3 s = lossyScale;
                Attach(value);
                position = p;
                rotation = r;
                Vector3 ps = m_Parent == null ? Vector3.one : m_Parent.lossyScale;
                localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
                gameObject.Refresh();
            }
        }

        internal void Attach(Transform parent)
        {
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = parent;
            if (parent != null)
            {
                parent.m_Children.Add(this);
            }
        }

        Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
            return m_Parent == null ? v : m_Parent.TransformPoint(v);
        }

        Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(localRotation) * ((m_Parent == null ? p : m_Parent.InverseTransformPoint(p)) - localPosition);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    Refresh();
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_Live;

        // Awake once when first active in the loaded scene; OnEnable/OnDisable as (enabled && activeInHierarchy) changes.
        internal override void Refresh()
        {
            if (!EngineHost.s_Loaded || m_Destroyed)
            {
                return;
            }
            if (!m_Awoken && gameObject.activeInHierarchy)
            {
                m_Awoken = true;
                Send("Awake");
            }
            bool active = gameObject.activeInHierarchy && !m_Destroyed;
            if (!active)
            {
                StopAllCoroutines();
            }
            bool live = active && enabled && m_Awoken;
            if (live != m_Live)
            {
                m_Live = live;
                Send(live ? "OnEnable" : "OnDisable");
            }
        }

        internal override void DestroyComponent()
        {
            if (m_Live)
            {
                m_Live = false;
                Send("OnDisable");
            }
            StopAllCoroutines();
            if (m_Awoken)
            {
                Send("OnDestroy");
            }
            base.DestroyComponent();
            EngineHost.s_Behaviours.Remove(this);
        }

        internal void Send(string message, params object[] args)
        {
            MethodInfo method = FindMessage(GetType(), message, args.Length == 0 ? Type.EmptyTypes : new Type[] { typeof(bool) });
            if (method == null)
            {
                return;
            }
            try
            {
                IEnumerator routine = method.Invoke(this, args) as IEnumerator;
                if (routine != null)
                {
                    StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                EngineHost.ReportError(e.InnerException);
            }
        }

        static MethodInfo FindMessage(Type type, string message, Type[] parameters)
        {
            Dictionary<string, MethodInfo> messages;
            if (!s_Messages.TryGetValue(type, out messages))
            {
                messages = new Dictionary<string, MethodInfo>();
                s_Messages[type] = messages;
            }
            MethodInfo method;
            if (!messages.TryGetValue(message, out method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
                }
                messages[message] = method;
            }
            return method;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            c.Step();
            if (!c.m_Done)
            {
                EngineHost.s_Coroutines.Add(c);
            }
            return c;
        }

        /// <summary>
        /// Internal here, while Unity's StopAllCoroutines is public; routines are only marked done,
        /// and EngineHost.Frame drops them afterwards.
        /// </summary>
        internal void StopAllCoroutines()
        {
            foreach (Coroutine c in EngineHost.s_Coroutines)
            {
                if (c.m_Owner == this)
                {
                    c.m_Done = true;
                }
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    // Resumed by EngineHost.Frame after Update: yield null (next frame), WaitForSeconds (game time), WWW (done), Coroutine (finished).
    public sealed class Coroutine
    {
        internal MonoBehaviour m_Owner;
        internal bool m_Done;
        IEnumerator m_Routine;
        object m_Wait;
        float m_WaitUntil;
        int m_Frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
        }

        internal bool Ready
        {
            get
            {
                if (m_Done || Time.frameCount <= m_Frame)
                {
                    return false;
                }
                if (m_Wait is WaitForSeconds)
                {
                    return Time.time >= m_WaitUntil;
                }
                if (m_Wait is WWW)
                {
                    return ((WWW)m_Wait).isDone;
                }
                return !(m_Wait is Coroutine) || ((Coroutine)m_Wait).m_Done;
            }
        }

        internal void Step()
        {
            try
            {
                if (!m_Routine.MoveNext())
                {
                    m_Done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                m_Done = true;
                EngineHost.ReportError(e);
                return;
            }
            m_Wait = m_Routine.Current;
            m_Frame = Time.frameCount;
            if (m_Wait is WaitForSeconds)
            {
                m_WaitUntil = Time.time + ((WaitForSeconds)m_Wait).m_Seconds;
            }
        }
    }
}
