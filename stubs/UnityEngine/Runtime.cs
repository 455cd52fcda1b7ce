// A plain stand-in for the Unity engine: time, application, resources, prefs, input, logging, downloads,
// coroutine yields, plain physics and the other components the scripts use. No rendering, sound or
// physics simulation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>Each frame lasts 0.02 s.</summary>
    public static class Time
    {
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        public static float unscaledDeltaTime { get { return 0.02f; } }
        /// <summary>
        /// Time here is a fixed 0.02 s a frame, scaled by timeScale, where Unity measures the real
        /// time of each frame.
        /// </summary>
        public static float deltaTime { get { return 0.02f * timeScale; } }
        public static float time { get; internal set; }
    }

    public static class Application
    {
        public static void LoadLevel(int index) { Engine.s_PendingLoad = index; }
        public static void LoadLevel(string name) { Engine.s_PendingLoad = name; }
        public static void Quit()
        {
            Engine.QuitRequested = true;
            PlayerPrefs.Save();
        }
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Resources
    {
        public static Object Load(string path) { return Engine.Load(path); }
        public static T Load<T>(string path) where T : Object { return Engine.Load(path) as T; }
        public static ResourceRequest LoadAsync(string path) { return new ResourceRequest { asset = Engine.Load(path) }; }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest { asset = Load<T>(path) }; }
    }

    /// <summary>Done at once.</summary>
    public class ResourceRequest : YieldInstruction
    {
        public Object asset { get; internal set; }
        public bool isDone { get { return true; } }
        public float progress { get { return 1; } }
    }

    /// <summary>Kept in memory; Save writes every key to a file beside the program, read back on first use.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Prefs;

        static string path { get { return Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> prefs
        {
            get
            {
                if (s_Prefs == null)
                {
                    s_Prefs = new Dictionary<string, string>();
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path).Where(l => l.Contains('\t')))
                            s_Prefs[line.Substring(0, line.IndexOf('\t'))] = line.Substring(line.IndexOf('\t') + 1);
                    }
                }
                return s_Prefs;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v;
            // The stored text is parsed, so a key set with SetString to non-numeric text throws
            // here, where Unity returns defaultValue for a key of another type.
            return prefs.TryGetValue(key, out v) ? int.Parse(v) : defaultValue;
        }

        public static void SetInt(string key, int value) { prefs[key] = value.ToString(); }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return prefs.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetString(string key, string value) { prefs[key] = value; }
        public static void DeleteAll() { prefs.Clear(); }

        public static void Save()
        {
            File.WriteAllLines(path, prefs.Select(p => p.Key + "\t" + p.Value));
        }
    }

    /// <summary>What the host set through Engine.</summary>
    public static class Input
    {
        static Gyroscope s_Gyro = new Gyroscope();

        /// <summary>
        /// The raw value is returned with no smoothing, unlike Unity's GetAxis, which eases
        /// keyboard and joystick axes toward their target.
        /// </summary>
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

        public static float GetAxisRaw(string axisName)
        {
            float v;
            return Engine.Axes.TryGetValue(axisName, out v) ? v : 0;
        }

        public static Touch[] touches { get { return Engine.Touches; } }
        public static Gyroscope gyro { get { return s_Gyro; } }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Vector3 gravity { get { return Engine.Gravity; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }

        public static void LogError(object message)
        {
            // Unlike Unity, each error is also counted in Engine.ErrorCount.
            Engine.ErrorCount++;
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Engine.ErrorCount++;
            Console.WriteLine(exception);
        }
    }

    /// <summary>Downloads with HttpClient; done once downloaded or failed, with the failure in error.</summary>
    public class WWW
    {
        static HttpClient s_Client = new HttpClient();
        Task<byte[]> m_Task;

        public WWW(string url) { m_Task = s_Client.GetByteArrayAsync(url); }

        public bool isDone { get { return m_Task.IsCompleted; } }
        public byte[] bytes { get { return m_Task.IsCompletedSuccessfully ? m_Task.Result : new byte[0]; } }
        public string error { get { return m_Task.IsCanceled ? "Request timeout" : m_Task.Exception?.GetBaseException().Message; } }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal System.Collections.IEnumerator m_Routine;
        internal object m_Wait;
        internal int m_Frame;
        internal float m_Until;
        internal bool m_Done;
    }

    /// <summary>No simulation: casts against the boxes of the scene's BoxColliders.</summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, float maxDistance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (GameObject g in Engine.SceneObjects().Where(g => g.activeInHierarchy && (layerMask & 1 << g.layer) != 0))
            {
                foreach (BoxCollider b in g.m_Components.OfType<BoxCollider>().Where(b => b.enabled && !b.m_Destroyed))
                {
                    Bounds box = b.bounds;
                    float d;
                    if (!box.Contains(ray.origin) && hits(box, ray, out d) && d <= maxDistance && (!found || d < hitInfo.distance))
                    {
                        hitInfo = new RaycastHit { distance = d, collider = b, point = ray.origin + ray.direction * d };
                        found = true;
                    }
                }
            }
            return found;
        }

        static bool hits(Bounds box, Ray ray, out float distance)
        {
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] min = { box.min.x, box.min.y, box.min.z }, max = { box.max.x, box.max.y, box.max.z };
            float near = 0, far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1E-8f)
                {
                    if (o[i] < min[i] || o[i] > max[i])
                        near = float.MaxValue;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }
    }

    /// <summary>Moves its transform by velocity each fixed step; no gravity.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// The box ignores the transform's rotation and scale, where Unity's bounds are the world
        /// box of the scaled, rotated collider.
        /// </summary>
        public override Bounds bounds { get { return new Bounds(transform.position + center, size); } }
    }

    public class Collision
    {
        internal Collision(Collider collider) { this.collider = collider; }

        public Collider collider { get; private set; }
    }

    /// <summary>Keeps the last parameter values and the last state played.</summary>
    public class Animator : Behaviour
    {
        Dictionary<string, object> m_Params;
        internal string m_State;

        Dictionary<string, object> parameters { get { return m_Params ?? (m_Params = new Dictionary<string, object>()); } }

        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        /// <summary>
        /// The trigger stays set, where Unity clears a trigger once a transition consumes it.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }
        public void Play(string stateName) { m_State = stateName; }

        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && (bool)v; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) ? (int)v : 0; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play() { }
        public void PlayOneShot(AudioClip clip) { }
        public void Stop() { }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { m_Name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class ParticleSystem : Component
    {
        public float emissionRate;
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class LineRenderer : Renderer
    {
        public void SetPosition(int index, Vector3 position) { }
    }

    public class Material : Object { }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; private set; }
    }

    public class Camera : Behaviour { }

    public class Canvas : Behaviour { }

    [AttributeUsage(AttributeTargets.Field)]
    public abstract class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The required type is ignored and nothing is added, where Unity adds the missing
        /// component along with the script.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }

    /// <summary>OnGUI is never called: there is no renderer.</summary>
    public static class GUILayout
    {
        public static void Label(string text) { }
    }
}
