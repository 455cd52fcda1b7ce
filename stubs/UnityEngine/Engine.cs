// A plain stand-in for the Unity engine: the player loop (awake, start, fixed update, update, coroutines,
// destruction, scene loads), messages by name, cloning, and the host's side of it: the calls that the
// host program and the tests use to register scenes and assets, run frames, feed input and make contacts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Engine
    {
        static List<GameObject> s_Objects = new List<GameObject>();
        static List<KeyValuePair<string, Action>> s_Scenes = new List<KeyValuePair<string, Action>>();
        static Dictionary<string, Object> s_Resources = new Dictionary<string, Object>();
        static List<Coroutine> s_Coroutines = new List<Coroutine>();
        static List<Object> s_ToDestroy = new List<Object>();
        static Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        internal static object s_PendingLoad;

        enum Phase { Fixed, Update, EndOfFrame }

        // The host's side: what the scenes hold, the devices and what the console counted.
        public static string SceneName;
        public static int FrameCount;
        public static int ErrorCount;
        public static int AdsShown;
        public static bool QuitRequested;
        public static Dictionary<string, float> Axes = new Dictionary<string, float>();
        public static Touch[] Touches = new Touch[0];
        public static Vector3 Gravity = Vector3.down;

        /// <summary>Forgets every scene, asset, object and device state, as a fresh start of the program.</summary>
        public static void Reset()
        {
            foreach (GameObject g in s_Objects)
            {
                g.m_Destroyed = true;
                g.m_Components.ForEach(c => c.m_Destroyed = true);
            }
            s_Objects.Clear();
            s_Scenes.Clear();
            s_Resources.Clear();
            s_Coroutines.Clear();
            s_ToDestroy.Clear();
            s_PendingLoad = null;
            SceneName = null;
            ErrorCount = AdsShown = 0;
            QuitRequested = false;
            Axes.Clear();
            Touches = new Touch[0];
            Gravity = Vector3.down;
            Time.timeScale = 1;
            Random.seed = 0;
            Advertisements.Advertisement.s_Initialized = false;
        }

        /// <summary>Registers a scene builder; the first one registered is index 0.</summary>
        public static void AddScene(string name, Action build)
        {
            s_Scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        /// <summary>Makes an asset loadable by Resources; a GameObject (and its children) becomes a prefab.</summary>
        public static void AddResource(string path, Object asset)
        {
            if (asset is GameObject go)
            {
                foreach (GameObject g in go.tree())
                {
                    g.m_IsAsset = true;
                    s_Objects.Remove(g);
                }
            }
            s_Resources[path] = asset;
        }

        internal static Object Load(string path)
        {
            Object asset;
            return s_Resources.TryGetValue(path, out asset) ? asset : null;
        }

        /// <summary>Loads a scene now, by build index or name.</summary>
        public static void LoadScene(object level)
        {
            KeyValuePair<string, Action> scene = level is int i ? s_Scenes[i] : s_Scenes.First(s => s.Key == (string)level);
            foreach (GameObject g in s_Objects.Where(g => g.transform.parent == null && !g.m_KeepOnLoad).ToArray())
                destroyNow(g);
            SceneName = scene.Key;
            scene.Value();
        }

        public static IEnumerable<GameObject> SceneObjects()
        {
            return s_Objects.Where(g => !g.m_Destroyed).ToArray();
        }

        /// <summary>
        /// Two objects start touching: trigger messages when either collider is a trigger, else collision ones.
        /// Only colliders touch: returns the object that has none, and sends nothing, else null.
        /// </summary>
        public static GameObject Contact(GameObject a, GameObject b)
        {
            return touch(a, b, "Enter");
        }

        public static GameObject Separate(GameObject a, GameObject b)
        {
            return touch(a, b, "Exit");
        }

        static GameObject touch(GameObject a, GameObject b, string what)
        {
            Collider ca = a.GetComponent<Collider>(), cb = b.GetComponent<Collider>();
            if (ca == null || cb == null)
                return ca == null ? a : b;
            // Trigger or collision messages go out whenever both objects have colliders, with no
            // Rigidbody check. In Unity, at least one of the two needs a Rigidbody for either kind
            // of message.
            if (ca.isTrigger || cb.isTrigger)
            {
                a.SendMessage("OnTrigger" + what, cb, SendMessageOptions.DontRequireReceiver);
                b.SendMessage("OnTrigger" + what, ca, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                a.SendMessage("OnCollision" + what, new Collision(cb), SendMessageOptions.DontRequireReceiver);
                b.SendMessage("OnCollision" + what, new Collision(ca), SendMessageOptions.DontRequireReceiver);
            }
            return null;
        }

        public static void Frames(int count)
        {
            while (count-- > 0)
                Frame();
        }

        /// <summary>One frame of 0.02 s: awake, start, fixed update and physics, update, coroutines, destruction, load.</summary>
        public static void Frame()
        {
            FrameCount++;
            Time.time += Time.deltaTime;
            foreach (GameObject g in s_Objects.ToArray())
            {
                if (!g.m_Destroyed && g.activeInHierarchy)
                    awake(g);
            }
            foreach (Component c in components())
            {
                if (c.m_Awoken && !c.m_Started && runnable(c))
                {
                    c.m_Started = true;
                    if (invoke(c, "Start", null) is IEnumerator routine)
                        StartCoroutine((MonoBehaviour)c, routine);
                }
            }
            if (Time.timeScale > 0)
            {
                // Exactly one fixed step runs per frame here. Unity runs as many fixed steps as
                // the elapsed time calls for, which can be none or several.
                lifecycle("FixedUpdate");
                // Bodies move only by their own velocity here, with no gravity, drag or collision
                // response. Unity's physics also pulls bodies that have useGravity set.
                foreach (Rigidbody r in components().OfType<Rigidbody>())
                {
                    if (r.gameObject.activeInHierarchy)
                        r.transform.position += r.velocity * Time.fixedDeltaTime;
                }
                resume(Phase.Fixed);
            }
            lifecycle("Update");
            resume(Phase.Update);
            resume(Phase.EndOfFrame);
            while (s_ToDestroy.Count > 0)
            {
                Object[] dead = s_ToDestroy.ToArray();
                s_ToDestroy.Clear();
                foreach (Object o in dead)
                {
                    if (o is GameObject g)
                        destroyNow(g);
                    else
                        destroyComponent((Component)o);
                }
            }
            if (s_PendingLoad != null)
            {
                object level = s_PendingLoad;
                s_PendingLoad = null;
                LoadScene(level);
            }
        }

        static Component[] components()
        {
            return s_Objects.SelectMany(g => g.m_Components).ToArray();
        }

        static bool marked(GameObject g)
        {
            return g.m_Marked || (g.transform.parent != null && marked(g.transform.parent.gameObject));
        }

        static bool runnable(Component c)
        {
            GameObject g = c.m_GameObject;
            return !c.m_Destroyed && !g.m_Destroyed && g.activeInHierarchy && !marked(g) && (!(c is Behaviour b) || b.enabled);
        }

        static void lifecycle(string message)
        {
            foreach (Component c in components())
            {
                if (c.m_Started && runnable(c))
                    invoke(c, message, null);
            }
        }

        static void awake(GameObject g)
        {
            foreach (Component c in g.m_Components.ToArray())
            {
                if (!c.m_Awoken && !g.m_IsAsset && !g.m_Destroyed)
                {
                    c.m_Awoken = true;
                    invoke(c, "Awake", null);
                }
            }
        }

        internal static void Register(GameObject g)
        {
            s_Objects.Add(g);
        }

        internal static void AwakeTree(GameObject root)
        {
            foreach (GameObject g in root.tree().ToArray())
            {
                if (g.activeInHierarchy)
                    awake(g);
            }
        }

        // Messages: found by name, any visibility, up the class chain, with 0 or 1 parameter.
        static MethodInfo find(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!s_Methods.TryGetValue(type, out byName))
                s_Methods[type] = byName = new Dictionary<string, MethodInfo>();
            MethodInfo m;
            if (!byName.TryGetValue(name, out m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                }
                byName[name] = m;
            }
            return m;
        }

        internal static bool Call(Component c, string name, object arg)
        {
            if (find(c.GetType(), name) == null)
                return false;
            invoke(c, name, arg);
            return true;
        }

        static object invoke(Component c, string name, object arg)
        {
            MethodInfo m = find(c.GetType(), name);
            if (m == null)
                return null;
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && arg is IConvertible && ps[0].ParameterType.IsPrimitive)
                    arg = Convert.ChangeType(arg, ps[0].ParameterType);
                return m.Invoke(c, ps.Length == 0 ? null : new[] { arg });
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                return null;
            }
        }

        // Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine };
            s_Coroutines.Add(co);
            step(co);
            return co;
        }

        static void step(Coroutine co)
        {
            try
            {
                if (!co.m_Routine.MoveNext())
                {
                    co.m_Done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                co.m_Done = true;
                return;
            }
            co.m_Wait = co.m_Routine.Current;
            co.m_Frame = FrameCount;
            if (co.m_Wait is WaitForSeconds w)
                co.m_Until = Time.time + w.m_Seconds;
        }

        static bool ready(Coroutine co, Phase phase)
        {
            bool later = FrameCount > co.m_Frame;
            switch (co.m_Wait)
            {
                case WaitForFixedUpdate _: return phase == Phase.Fixed && later;
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
                case WaitForSeconds _: return phase == Phase.Update && later && Time.time >= co.m_Until;
                case Coroutine other: return phase == Phase.Update && other.m_Done;
                case WWW www: return phase == Phase.Update && www.isDone;
                default: return phase == Phase.Update && later;
            }
        }

        static void resume(Phase phase)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                // A coroutine stops here only when its owner is destroyed. In Unity, deactivating
                // the owner's GameObject also stops it.
                if (!co.m_Owner || co.m_Owner.gameObject.m_Destroyed)
                    co.m_Done = true;
                else if (!co.m_Done && ready(co, phase))
                    step(co);
            }
            s_Coroutines.RemoveAll(co => co.m_Done);
        }

        // Destruction
        internal static void Destroy(Object obj)
        {
            if (obj is GameObject g)
                g.m_Marked = true;
            s_ToDestroy.Add(obj);
        }

        static void destroyNow(GameObject g)
        {
            if (g.m_Destroyed)
                return;
            foreach (Component c in g.m_Components.ToArray())
            {
                if (c.m_Awoken)
                    invoke(c, "OnDestroy", null);
            }
            foreach (Transform child in g.transform)
                destroyNow(child.gameObject);
            g.m_Destroyed = true;
            foreach (Component c in g.m_Components)
                c.m_Destroyed = true;
            if (g.transform.parent != null)
                g.transform.parent.m_Children.Remove(g.transform);
            s_Objects.Remove(g);
        }

        static void destroyComponent(Component c)
        {
            if (c.m_Destroyed)
                return;
            if (c.m_Awoken)
                invoke(c, "OnDestroy", null);
            c.m_Destroyed = true;
            c.m_GameObject.m_Components.Remove(c);
        }

        // Instantiate: the tree is copied, then fields that point into it are pointed at the copy.
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = cloneTree(original, map);
            root.m_Name = original.m_Name + "(Clone)";
            foreach (Component c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
                remap(c, map);
            AwakeTree(root);
            return root;
        }

        static GameObject cloneTree(GameObject o, Dictionary<Object, Object> map)
        {
            Transform ot = o.transform;
            GameObject g = new GameObject(o.m_Name, ot.GetType());
            g.layer = o.layer;
            g.tag = o.tag;
            g.SetActive(o.activeSelf);
            Transform t = g.transform;
            t.localPosition = ot.localPosition;
            t.localRotation = ot.localRotation;
            t.localScale = ot.localScale;
            if (ot is RectTransform rt)
            {
                ((RectTransform)t).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rt.rect.width);
                ((RectTransform)t).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rt.rect.height);
            }
            map[o] = g;
            map[ot] = t;
            foreach (Component c in o.m_Components.Skip(1).Where(c => !c.m_Destroyed))
            {
                Component copy = c.copy();
                copy.m_GameObject = g;
                g.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in ot)
                cloneTree(child.gameObject, map).transform.SetParent(t, false);
            return g;
        }

        static void remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    Object mapped;
                    if (value is Object o && map.TryGetValue(o, out mapped))
                        f.SetValue(c, mapped);
                    else if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                    {
                        Array copy = (Array)a.Clone();
                        for (int i = 0; i < copy.Length; i++)
                        {
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out mapped))
                                copy.SetValue(mapped, i);
                        }
                        f.SetValue(c, copy);
                    }
                    else if (value is UnityEvent ev)
                        f.SetValue(c, ev.remap(map));
                }
            }
        }
    }
}
