// A plain stand-in for the Unity engine: objects, components and transforms, run headless by Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Objects, components and transforms run headless. Each GameObject keeps a component list
    /// whose first entry is its Transform. Equality treats destroyed objects as null, and cloning,
    /// destroying and awakening are handed to Engine.
    /// </summary>
    public class Object
    {
        internal string m_Name;
        internal bool m_Destroyed;

        public string name
        {
            get { return this is Component c ? c.gameObject.m_Name : m_Name; }
            set
            {
                if (this is Component c)
                    c.gameObject.m_Name = value;
                else
                    m_Name = value;
            }
        }

        static bool isNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (isNull(a) || isNull(b))
                return isNull(a) && isNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !isNull(o);
        }

        public override bool Equals(object o)
        {
            return o is Object u ? this == u : isNull(this) && o == null;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name;
        }

        public static Object Instantiate(Object original)
        {
            // The cast throws InvalidCastException for a component, unlike Unity, which clones the
            // component's GameObject and returns the matching component.
            return Engine.Clone((GameObject)original);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = Engine.Clone((GameObject)original);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        public static void Destroy(Object obj)
        {
            if (obj)
                Engine.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : (GameObject)target;
            go.m_KeepOnLoad = true;
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver,
    }

    public sealed class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal bool m_KeepOnLoad;
        internal bool m_IsAsset;
        internal bool m_Marked;
        bool m_Active = true;

        public int layer;
        public string tag = "Untagged";

        public GameObject(string name) : this(name, typeof(Transform)) { }

        public GameObject(string name, params Type[] components)
        {
            m_Name = name;
            Type trans = components.FirstOrDefault(t => t == typeof(RectTransform)) ?? typeof(Transform);
            addComponent(trans);
            foreach (Type t in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                addComponent(t);
            Engine.Register(this);
        }

        public Transform transform { get { return (Transform)m_Components[0]; } }
        public bool activeSelf { get { return m_Active; } }

        public bool activeInHierarchy
        {
            get { return m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            m_Active = value;
            if (!was && activeInHierarchy)
                Engine.AwakeTree(this);
        }

        internal Component addComponent(Type t)
        {
            Component c = (Component)Activator.CreateInstance(t, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            return c;
        }

        /// <summary>
        /// This only attaches the component and runs no Awake or OnEnable, while Unity calls them
        /// at once on an active GameObject.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            return (T)addComponent(typeof(T));
        }

        public T GetComponent<T>()
        {
            return m_Components.Where(c => !c.m_Destroyed).OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return tree().Where(g => g.activeInHierarchy).SelectMany(g => g.m_Components)
                .Where(c => !c.m_Destroyed).OfType<T>().ToArray();
        }

        internal IEnumerable<GameObject> tree()
        {
            yield return this;
            foreach (Transform t in transform)
                foreach (GameObject g in t.gameObject.tree())
                    yield return g;
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                if (!c.m_Destroyed && Engine.Call(c, methodName, value))
                    received = true;
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            // A leading slash leaves an empty first part that never matches, so nothing is found,
            // unlike Unity, where the slash anchors the path at a root object.
            string[] path = name.Split('/');
            return Engine.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && matches(g.transform, path, path.Length - 1));
        }

        static bool matches(Transform t, string[] path, int i)
        {
            if (t == null || t.name != path[i])
                return false;
            return i == 0 || matches(t.parent, path, i - 1);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An undefined tag gives null here, unlike Unity, which throws.
            return Engine.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken, m_Started;

        internal Component copy()
        {
            Component c = (Component)MemberwiseClone();
            c.m_Awoken = c.m_Started = c.m_Destroyed = false;
            return c;
        }

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }

        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            m_GameObject.SendMessage(methodName, value, options);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so setting it calls no OnEnable or OnDisable, unlike Unity's
        /// property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }
    }

    public class Transform : Component, IEnumerable
    {
        Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value); }
        }

        public Vector3 position
        {
            // The parent's rotation and scale are ignored, unlike in Unity, so children of rotated
            // or scaled parents land elsewhere.
            get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set
            {
                if (value.sqrMagnitude > 0)
                    rotation = Quaternion.LookRotation(value);
            }
        }

        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (m_Parent != null)
                m_Parent.m_Children.Remove(this);
            m_Parent = p;
            if (p != null)
                p.m_Children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
        }

        public void SetAsLastSibling()
        {
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
                m_Parent.m_Children.Add(this);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return m_Children.ToArray().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        Vector2 m_Size;

        public enum Axis
        {
            Horizontal,
            Vertical,
        }

        /// <summary>
        /// Unity offsets the rect by the pivot, by default to minus half the size, rather than
        /// starting it at (0,0).
        /// </summary>
        public Rect rect { get { return new Rect(0, 0, m_Size.x, m_Size.y); } }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal)
                m_Size.x = size;
            else
                m_Size.y = size;
        }
    }
}
