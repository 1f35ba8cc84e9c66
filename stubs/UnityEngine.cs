// Stand-in for the Unity engine (UnityEngine), which cannot run here: GameObjects and their
// components, the player loop that calls the scripts' messages by name, coroutines, WWW and the
// few value types the project's scripts use. Engine is the host's side of it.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = Interlocked.Increment(ref nextId);
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }
        public int GetInstanceID() { return id; }

        public static GameObject Instantiate(GameObject original) { return Instantiate(original, null); }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = original.Copy(parent);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        /// <summary>
        /// Unlike Unity, removal is immediate rather than at frame end and sends no OnDisable or
        /// OnDestroy. A component passed in takes its whole GameObject with it, where Unity removes
        /// just that component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is Component c) obj = c.gameObject;
            GameObject go = (GameObject)obj;
            go.transform.SetParent(null);
            go.Remove();
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }
        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<RectTransform>();
            all.Add(this);
        }

        /// <summary>
        /// Only the flag changes. Unity sends OnEnable or OnDisable at once, while here scripts not
        /// yet woken get Awake and OnEnable at the next frame and nothing else is sent.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        public T AddComponent<T>() where T : Component, new()
        {
            // Unity runs Awake and OnEnable inside AddComponent on an active object; here they
            // wait for the next Engine.Frame.
            return (T)Attach(new T());
        }

        Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b) Engine.Add(b);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>(components.OfType<T>());
            foreach (Transform child in transform.children)
                if (child.gameObject.activeInHierarchy) found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            // Unity's default skips inactive GameObjects; this walk ignores active state.
            for (Transform t = transform; t != null; t = t.parent)
                if (t.GetComponent<T>() != null) return t.GetComponent<T>();
            return default(T);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An undefined tag gives an empty array here, unlike Unity, which throws.
            return all.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            RectTransform from = (RectTransform)transform, to = (RectTransform)copy.transform;
            to.anchoredPosition = from.anchoredPosition;
            to.sizeDelta = from.sizeDelta;
            foreach (Component c in components.Where(c => c != transform)) copy.Attach(c.Copy());
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Copy(copy.transform);
            copy.transform.SetParent(parent);
            return copy;
        }

        internal void Remove()
        {
            all.Remove(this);
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>()) Engine.Remove(b);
            foreach (Transform child in transform.children) child.gameObject.Remove();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }

        // As Unity does: a new instance with the public (serialized) fields copied.
        internal virtual Component Copy()
        {
            // Unity also copies [SerializeField] private fields and points references into the
            // copied hierarchy at the copies. Here only public fields are copied as they are, so
            // such references still reach the original.
            Component copy = (Component)Activator.CreateInstance(GetType());
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) field.SetValue(copy, field.GetValue(this));
            return copy;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// anchoredPosition stays as it was. Unity's SetParent keeps the world position by default
        /// and adjusts the local one.
        /// </summary>
        public void SetParent(Transform p)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = p;
            if (p != null) p.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field here; Unity sends OnEnable or OnDisable when it changes.
        /// </summary>
        public bool enabled = true;
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal float resumeAt;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine { routine = routine, owner = this };
            Engine.Step(co);
            return co;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    public class WWW
    {
        readonly Task<byte[]> load;

        public WWW(string url)
        {
            load = url.StartsWith("http://") || url.StartsWith("https://")
                ? Engine.http.GetByteArrayAsync(url)
                : Task.Run(() => File.ReadAllBytes(url.StartsWith("file://") ? new Uri(url).LocalPath : url));
        }

        public bool isDone { get { return load.IsCompleted; } }
        byte[] bytes { get { return load.IsCompletedSuccessfully ? load.Result : new byte[0]; } }
        public string text { get { return new StreamReader(new MemoryStream(bytes), Encoding.UTF8).ReadToEnd(); } }
        public Texture2D texture { get { return Texture2D.Read(bytes); } }
    }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Width and height from a PNG or JPEG header; other data gives the 8x8 error texture.
        internal static Texture2D Read(byte[] b)
        {
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
                return new Texture2D(Big(b, 16) << 16 | Big(b, 18), Big(b, 20) << 16 | Big(b, 22));
            for (int i = 2; b.Length > 10 && b[0] == 0xFF && b[1] == 0xD8 && i + 9 < b.Length; i += 2 + Big(b, i + 2))
                if (b[i + 1] >= 0xC0 && b[i + 1] <= 0xC3) return new Texture2D(Big(b, i + 7), Big(b, i + 5));
            return new Texture2D(8, 8);
        }

        static int Big(byte[] b, int i) { return b[i] << 8 | b[i + 1]; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture };
        }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public float this[int index] { get { return index == 0 ? x : y; } set { if (index == 0) x = value; else y = value; } }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y); }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public override string ToString() { return "(" + x.ToString("0.#") + ", " + y.ToString("0.#") + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public class Font : Object { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int i) { return Math.Abs(i); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
    }

    public static class Application
    {
        public static string dataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "src", "Assets");
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static bool isEditor { get { return false; } }
    }

    // The host's side: one call runs a frame as Unity's player loop does.
    public static class Engine
    {
        internal static readonly HttpClient http = new HttpClient();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> starting = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static readonly MainThread context = new MainThread();

        public static IEnumerable<GameObject> Roots { get { return GameObject.all.Where(g => g.transform.parent == null); } }

        internal static void Add(MonoBehaviour b)
        {
            behaviours.Add(b);
            starting.Add(b);
        }

        internal static void Remove(MonoBehaviour b)
        {
            behaviours.Remove(b);
            starting.Remove(b);
        }

        public static void Frame()
        {
            OnMainThread(() =>
            {
                float now = (float)clock.Elapsed.TotalSeconds;
                // deltaTime is not capped, as Unity caps it with maximumDeltaTime, so the first
                // frame's value spans all the time since the clock started.
                Time.deltaTime = now - Time.time;
                Time.time = now;
                while (context.posted.TryDequeue(out Action posted)) Guard(posted);
                MonoBehaviour[] woken = starting.Where(b => b.gameObject.activeInHierarchy).ToArray();
                starting.RemoveAll(woken.Contains);
                foreach (MonoBehaviour b in woken) { Send(b, "Awake"); Send(b, "OnEnable"); }
                foreach (MonoBehaviour b in woken) Send(b, "Start");
                foreach (MonoBehaviour b in behaviours.ToArray())
                    if (b.enabled && b.gameObject.activeInHierarchy && !starting.Contains(b) && behaviours.Contains(b)) Send(b, "Update");
                foreach (Coroutine co in coroutines.ToArray()) Resume(co);
            });
        }

        // Quits: OnApplicationQuit and OnDisable, then the scene is cleared.
        public static void Quit()
        {
            // Unity also sends OnDestroy at quit; only these two messages are sent here.
            OnMainThread(() =>
            {
                foreach (MonoBehaviour b in behaviours.ToArray()) Send(b, "OnApplicationQuit");
                foreach (MonoBehaviour b in behaviours.ToArray()) Send(b, "OnDisable");
            });
            foreach (GameObject g in GameObject.all.ToArray()) g.Remove();
            coroutines.Clear();
        }

        public static void OnMainThread(Action action)
        {
            SynchronizationContext before = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            try { Guard(action); }
            finally { SynchronizationContext.SetSynchronizationContext(before); }
        }

        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException ? e.InnerException : e); }
        }

        static void Send(MonoBehaviour b, string message)
        {
            MethodInfo m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (m != null) Guard(() => m.Invoke(b, null));
        }

        /// <summary>
        /// Any other yield (null, WaitForEndOfFrame or a nested Coroutine) resumes on the next
        /// frame. Unity resumes WaitForEndOfFrame later in the same frame and waits out a nested
        /// coroutine. A coroutine here also keeps running while its object is inactive, which in
        /// Unity stops it.
        /// </summary>
        static void Resume(Coroutine co)
        {
            object wait = co.routine.Current;
            if (!behaviours.Contains(co.owner)) coroutines.Remove(co);
            else if ((wait is WWW www && !www.isDone) || (wait is WaitForSeconds && Time.time < co.resumeAt)) return;
            else Step(co);
        }

        internal static void Step(Coroutine co)
        {
            bool more = false;
            Guard(() => more = co.routine.MoveNext());
            if (!more) { coroutines.Remove(co); return; }
            if (co.routine.Current is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
            if (!coroutines.Contains(co)) coroutines.Add(co);
        }

        class MainThread : SynchronizationContext
        {
            internal readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
            public override void Post(SendOrPostCallback d, object state) { posted.Enqueue(() => d(state)); }
        }
    }
}
