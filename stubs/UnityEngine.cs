// Stand-in for the Unity engine's runtime (UnityEngine): only the members that the game's scripts
// call, written from those callers, plus Engine, through which the player plays the engine's part:
// scenes, frames of 1/60 s, held keys, trigger contacts and collisions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        static bool Gone(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Gone(o);

        /// <summary>
        /// Destruction happens at once here, with components, children, timers and coroutines
        /// removed immediately, while Unity delays it to the end of the current frame.
        /// </summary>
        public static void Destroy(Object o) => Engine.Destroy(o);
        public static void DontDestroyOnLoad(Object o) => ((o as Component)?.gameObject ?? (GameObject)o).kept = true;
        public static Object FindObjectOfType(Type t) => Engine.Components(t).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Components(typeof(T)).Cast<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "GameObject", params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.roots.Add(transform);
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            Engine.Refresh(this);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        /// <summary>
        /// Matches the whole name only, whereas Unity's GameObject.Find also accepts a path
        /// containing slashes.
        /// </summary>
        public static GameObject Find(string name) => Engine.All().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        /// <summary>
        /// position is stored per object and does not follow the parent, unlike Unity, where moving
        /// a parent moves its children.
        /// </summary>
        public Vector3 position, eulerAngles, localScale = new Vector3(1, 1, 1);
        public Quaternion rotation => new Quaternion { eulerAngles = eulerAngles };
        public int childCount => children.Count;

        public void SetParent(Transform p)
        {
            (parent?.children ?? Engine.roots).Remove(this);
            parent = p;
            (p?.children ?? Engine.roots).Add(this);
            Engine.Refresh(gameObject);
        }

        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Looks only at direct children by exact name; Unity's Transform.Find also accepts a path
        /// such as a/b.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get => on;
            set { if (on != value) { on = value; Engine.Refresh(gameObject); } }
        }
        public bool isActiveAndEnabled => on && !destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool awake, live, started;

        /// <summary>Calls the named method, private ones included, as the engine does its messages.</summary>
        internal void Send(string method, params object[] args)
        {
            if (destroyed) return;
            var key = (GetType(), method);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null) Engine.Guard(() => m.Invoke(this, args.Take(m.GetParameters().Length).ToArray()));
        }

        public static void print(object message) => Engine.Say("" + message);
        public void Invoke(string method, float time) => InvokeRepeating(method, time, 0);
        public void InvokeRepeating(string method, float time, float repeatRate) =>
            Engine.timers.Add(new Engine.Timer { owner = this, method = method, at = Time.time + time, repeat = repeatRate });
        public void CancelInvoke(string method) => Engine.timers.RemoveAll(t => ReferenceEquals(t.owner, this) && t.method == method);

        /// <summary>
        /// The coroutine starts even on an inactive object, whereas Unity logs an error and does
        /// not start it.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal Func<bool> ready;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float seconds) : base(seconds) { }
    }

    /// <summary>The engine's part: scene registry and loading, the frame loop, input and physics contacts.</summary>
    public static class Engine
    {
        internal class Timer { public MonoBehaviour owner; public string method; public float at, repeat; }

        public static readonly List<Transform> roots = new List<Transform>();
        public static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<string> sceneNames = new List<string>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<(Collider trigger, Collider other)> contacts = new List<(Collider, Collider)>();
        static bool building;
        static string pending;
        static float physics;
        public static int frame;
        public static bool quit;
        public static string scene;

        public static void Say(string line) => Console.WriteLine(line);

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Say("Exception: " + ((e as TargetInvocationException)?.InnerException ?? e)); }
        }

        public static void Register(string name, Action build)
        {
            sceneNames.Add(name);
            builders[name] = build;
        }

        internal static void LoadScene(string name) => pending = name;
        internal static void LoadScene(int index) => pending = sceneNames[index];

        /// <summary>Destroys every object not kept by DontDestroyOnLoad, then builds the named scene and wakes it.</summary>
        public static void Load(string name)
        {
            foreach (var t in roots.ToList()) if (!t.gameObject.kept) Destroy(t.gameObject);
            building = true;
            builders[name]();
            building = false;
            scene = name;
            Say("scene " + name);
            foreach (var t in roots.ToList()) Refresh(t.gameObject);
        }

        public static void Reset()
        {
            roots.Clear(); prefs.Clear(); keys.Clear(); timers.Clear(); coroutines.Clear();
            sceneNames.Clear(); builders.Clear(); contacts.Clear();
            pending = null; physics = 0; frame = 0; quit = false; scene = null;
            Time.timeScale = 1; Time.time = Time.realtimeSinceStartup = Time.deltaTime = 0;
            QualitySettings.SetQualityLevel(0);
            Tapdaq.AdManager.Reset();
        }

        public static IEnumerable<GameObject> All() => roots.ToList().SelectMany(Tree);
        static IEnumerable<GameObject> Tree(Transform t) => new[] { t.gameObject }.Concat(t.children.ToList().SelectMany(Tree));
        internal static IEnumerable<Component> Components(Type type) =>
            All().Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType);
        static List<MonoBehaviour> Live() => Components(typeof(MonoBehaviour)).Cast<MonoBehaviour>().Where(b => b.enabled).ToList();

        /// <summary>Calls Awake, OnEnable and OnDisable where being active changed below g, and stops the coroutines of what went inactive.</summary>
        internal static void Refresh(GameObject g)
        {
            if (building || g.destroyed) return;
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (!b.awake && g.activeInHierarchy) { b.awake = true; b.Send("Awake"); }
                bool on = b.isActiveAndEnabled;
                if (on != b.live) { b.live = on; b.Send(on ? "OnEnable" : "OnDisable"); }
            }
            if (!g.activeInHierarchy) coroutines.RemoveAll(c => ReferenceEquals(c.owner.gameObject, g));
            foreach (var t in g.transform.children.ToList()) Refresh(t.gameObject);
        }

        internal static void Destroy(Object o)
        {
            var g = o as GameObject;
            if (g == null)
            {
                var c = (Component)o;
                c.gameObject.components.Remove(c);
                Kill(c);
                return;
            }
            (g.transform.parent?.children ?? roots).Remove(g.transform);
            Kill(g);
        }

        static void Kill(GameObject g)
        {
            foreach (var c in g.components.ToList()) Kill(c);
            foreach (var t in g.transform.children.ToList()) Kill(t.gameObject);
            g.destroyed = true;
        }

        static void Kill(Component c)
        {
            // A destroyed behaviour gets OnDisable only; OnDestroy is never sent here, unlike
            // Unity.
            if (c is MonoBehaviour b && b.live) { b.live = false; b.Send("OnDisable"); }
            c.destroyed = true;
            timers.RemoveAll(t => ReferenceEquals(t.owner, c));
            coroutines.RemoveAll(r => ReferenceEquals(r.owner, c));
        }

        /// <summary>Runs a coroutine to its next yield and sets when it may go on.</summary>
        internal static void Step(Coroutine c)
        {
            bool more = false;
            Guard(() => more = c.routine.MoveNext());
            if (!more) { coroutines.Remove(c); return; }
            int f = frame;
            float at = Time.time, real = Time.realtimeSinceStartup;
            switch (c.routine.Current)
            {
                case WaitForSecondsRealtime w: real += w.seconds; c.ready = () => Time.realtimeSinceStartup >= real; break;
                case WaitForSeconds w: at += w.seconds; c.ready = () => Time.time >= at; break;
                default: c.ready = () => frame > f; break;
            }
        }

        /// <summary>One frame of 1/60 s: Start, physics steps, Update, Invokes, coroutines, the IK pass, then a pending scene load.</summary>
        public static void Frame()
        {
            frame++;
            Time.realtimeSinceStartup += Time.unscaledDeltaTime = 1 / 60f;
            Time.deltaTime = Time.timeScale / 60f;
            Time.time += Time.deltaTime;
            List<MonoBehaviour> fresh;
            while ((fresh = Live().Where(b => !b.started).ToList()).Count > 0)
                foreach (var b in fresh) if (!b.started && b.isActiveAndEnabled) { b.started = true; b.Send("Start"); }
            // FixedUpdate and LateUpdate are never sent in this loop, unlike Unity; the 0.02 s
            // physics steps deliver only OnTriggerStay. At time scale 1 each frame adds 1/60 s, so
            // the first frame runs no step, the second runs one and leaves about 0.0133 s, and
            // steps run on about five of every six frames.
            for (physics += Time.deltaTime; physics >= 0.02f; physics -= 0.02f)
                foreach (var (t, o) in contacts.ToList())
                    if (Touching(t, o)) { Message(t.gameObject, "OnTriggerStay", o); Message(o.gameObject, "OnTriggerStay", t); }
            foreach (var b in Live()) if (b.started && b.isActiveAndEnabled) b.Send("Update");
            foreach (var t in timers.ToList())
                if (timers.Contains(t) && t.at <= Time.time)
                {
                    if (t.repeat > 0) t.at += t.repeat; else timers.Remove(t);
                    t.owner.Send(t.method);
                }
            foreach (var c in coroutines.ToList()) if (coroutines.Contains(c) && c.ready()) Step(c);
            foreach (var a in Components(typeof(Animator)).Cast<Animator>().Where(a => a.isActiveAndEnabled).ToList())
                Message(a.gameObject, "OnAnimatorIK", 0);
            keys.Clear();
            if (pending != null) { var s = pending; pending = null; Load(s); }
        }

        static void Message(GameObject g, string method, object arg)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) b.Send(method, arg);
        }

        static bool Touching(Collider a, Collider b) => a && b && a.isActiveAndEnabled && b.isActiveAndEnabled;

        /// <summary>other comes into trigger: OnTriggerEnter on both; false when either has no enabled collider.</summary>
        public static bool Enter(GameObject trigger, GameObject other)
        {
            Collider t = trigger.GetComponent<Collider>(), o = other.GetComponent<Collider>();
            if (!Touching(t, o) || contacts.Contains((t, o))) return false;
            contacts.Add((t, o));
            Message(trigger, "OnTriggerEnter", o);
            Message(other, "OnTriggerEnter", t);
            return true;
        }

        public static bool Exit(GameObject trigger, GameObject other)
        {
            Collider t = trigger.GetComponent<Collider>(), o = other.GetComponent<Collider>();
            if (!contacts.Remove((t, o)) || !Touching(t, o)) return false;
            Message(trigger, "OnTriggerExit", o);
            Message(other, "OnTriggerExit", t);
            return true;
        }

        public static bool Hit(GameObject a, GameObject b)
        {
            if (!Touching(a.GetComponent<Collider>(), b.GetComponent<Collider>())) return false;
            Message(a, "OnCollisionEnter", new Collision { gameObject = b });
            Message(b, "OnCollisionEnter", new Collision { gameObject = a });
            return true;
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
    }

    public static class Mathf
    {
        public static float Clamp01(float v) => v < 0 ? 0 : v > 1 ? 1 : v;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    /// <summary>
    /// Prefs live only in memory and are lost when the process ends, unlike Unity, which keeps them
    /// between runs.
    /// </summary>
    public static class PlayerPrefs
    {
        public static int GetInt(string key) => Engine.prefs.TryGetValue(key, out var v) && v is int i ? i : 0;
        public static void SetInt(string key, int value) => Engine.prefs[key] = value;
        public static float GetFloat(string key) => Engine.prefs.TryGetValue(key, out var v) && v is float f ? f : 0;
        public static void SetFloat(string key, float value) => Engine.prefs[key] = value;
        public static void DeleteAll() => Engine.prefs.Clear();
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Engine.keys.Contains(key);
    }

    public class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void PlayOneShot(AudioClip sound)
        {
            if (sound != null && isActiveAndEnabled) Engine.Say("sound " + sound.name);
        }
    }

    public static class QualitySettings
    {
        static int level;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index)
        {
            if (index != level) Engine.Say("quality " + index);
            level = index;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public static class Application
    {
        public static string identifier { get; set; }
        public static void OpenURL(string url) => Engine.Say("open " + url);
        public static void Quit() { Engine.quit = true; Engine.Say("quit"); }
    }

    public static class Handheld
    {
        public static void Vibrate() => Engine.Say("vibrate");
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Say("" + message);
    }

    public class Collider : Behaviour { }
    public class BoxCollider : Collider { }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class SpriteRenderer : Behaviour
    {
        public Color color = Color.white;
    }

    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    public class Animator : Behaviour
    {
        public string state;
        public float lookAtWeight;
        public Vector3 lookAtPosition;
        public readonly float[] positionWeight = new float[4], rotationWeight = new float[4];
        public readonly Vector3[] goalPosition = new Vector3[4];
        public readonly Quaternion[] goalRotation = new Quaternion[4];

        public void Play(string stateName) => state = stateName;
        public void SetLookAtWeight(float weight) => lookAtWeight = weight;
        public void SetLookAtPosition(Vector3 p) => lookAtPosition = p;
        public void SetIKPositionWeight(AvatarIKGoal goal, float weight) => positionWeight[(int)goal] = weight;
        public void SetIKRotationWeight(AvatarIKGoal goal, float weight) => rotationWeight[(int)goal] = weight;
        public void SetIKPosition(AvatarIKGoal goal, Vector3 p) => goalPosition[(int)goal] = p;
        public void SetIKRotation(AvatarIKGoal goal, Quaternion q) => goalRotation[(int)goal] = q;
    }

    public class Texture2D : Object
    {
        public int width, height;
        public byte[] data;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        /// <summary>
        /// Ignores rect and pivot and names every sprite downloaded.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = "downloaded" };
    }

    /// <summary>Performs its GET at once through HttpClient, which honours the http_proxy setting.</summary>
    public class WWW
    {
        public string error, text;
        byte[] bytes;

        /// <summary>
        /// The download finishes before the constructor returns, whereas Unity's WWW loads in the
        /// background and is read after yielding it or checking isDone.
        /// </summary>
        public WWW(string url)
        {
            try
            {
                using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                var r = client.GetAsync(url).Result;
                bytes = r.Content.ReadAsByteArrayAsync().Result;
                text = Encoding.UTF8.GetString(bytes);
                if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
            }
            catch (Exception e) { error = e.GetBaseException().Message; }
        }

        /// <summary>
        /// Stores the raw response bytes without decoding them or changing width and height, unlike
        /// Unity, which decodes PNG or JPG data into the texture.
        /// </summary>
        public void LoadImageIntoTexture(Texture2D texture) => texture.data = bytes;
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string name) => Engine.LoadScene(name);
        public static void LoadScene(int index) => Engine.LoadScene(index);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke()
        {
            foreach (var c in calls.ToList()) Engine.Guard(() => c());
        }
    }
}

namespace UnityEngine.EventSystems
{
    class Imported { }
}

namespace DarkTonic.MasterAudio
{
    class Imported { }
}

namespace UnityStandardAssets.Vehicles.Car
{
    class Imported { }
}
