// Stand-in for the Unity engine (UnityEngine), which can't be had here: only the members that the game,
// the example and the tests use, and Engine, the player loop that Unity runs, which the example drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.FindAll(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().ToArray();
        }

        public static void Destroy(Object obj)
        {
            // Destroys at once, unlike Unity, which waits until after the current Update loop.
            // Only a GameObject can be passed here, while Unity also destroys a component.
            foreach (GameObject go in Engine.Tree(((GameObject)obj).transform, new List<GameObject>()))
            {
                go.destroyed = true;
                Engine.objects.Remove(go);
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool live;
        internal bool destroyed;
        bool active = true;
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { owner = this };
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Deactivating sends no OnDisable, where Unity sends one.
        /// </summary>
        public void SetActive(bool value)
        {
            bool woken = value && !active;
            active = value;
            if (woken && live)
            {
                Engine.Wake(Engine.Tree(transform, new List<GameObject>()));
            }
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)components.Find(c => c is T);
        }

        /// <summary>
        /// Only records the component. Unity runs Awake and OnEnable at once on an active object;
        /// here they wait for Engine.Awaken or a later SetActive(true).
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { owner = this };
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }

        public T GetComponent<T>() where T : Component
        {
            return owner.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        Transform up;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        /// <summary>
        /// Holds the angles as given. Unity's eulerAngles come back normalized to 0 to 360.
        /// </summary>
        public Quaternion rotation;

        public Transform parent
        {
            get => up;
            // Leaves localPosition as it was, unlike Unity, which keeps the world position when
            // parent is set.
            set
            {
                up?.children.Remove(this);
                up = value;
                value?.children.Add(this);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field, so changing it sends no OnEnable or OnDisable, as Unity's property does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }

        public void StartCoroutine(string methodName)
        {
            StartCoroutine((IEnumerator)Engine.Send(this, methodName));
        }
    }

    /// <summary>
    /// The player loop, as Unity runs it: Awake and OnEnable when objects become active, Start before
    /// a behaviour's first Update, then each frame Update and the coroutines. The host builds the
    /// scenes and carries out the loads that Application asks for.
    /// </summary>
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
        }

        /// <summary>Brings a newly built scene's objects to life.</summary>
        public static void Awaken()
        {
            List<GameObject> built = objects.FindAll(go => !go.live);
            built.ForEach(go => go.live = true);
            Wake(built);
        }

        public static void Frame(float seconds)
        {
            Time.frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            List<MonoBehaviour> running = Behaviours(objects.FindAll(go => go.live));
            foreach (MonoBehaviour b in running)
            {
                if (Runs(b) && !b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in running)
            {
                if (Runs(b))
                {
                    Send(b, "Update");
                }
            }
            foreach (Routine r in routines.ToArray())
            {
                Resume(r);
            }
            Input.keysDown.Clear();
        }

        static bool Runs(MonoBehaviour b)
        {
            return b.enabled && !b.gameObject.destroyed && b.gameObject.activeInHierarchy;
        }

        internal static List<GameObject> Tree(Transform t, List<GameObject> tree)
        {
            tree.Add(t.gameObject);
            for (int i = 0; i < t.childCount; i++)
            {
                Tree(t.GetChild(i), tree);
            }
            return tree;
        }

        static List<MonoBehaviour> Behaviours(List<GameObject> list)
        {
            return list.SelectMany(go => go.components).OfType<MonoBehaviour>().ToList();
        }

        internal static void Wake(List<GameObject> list)
        {
            List<MonoBehaviour> woken = Behaviours(list.FindAll(go => go.activeInHierarchy));
            foreach (MonoBehaviour b in woken.FindAll(b => !b.awoken))
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            foreach (MonoBehaviour b in woken.FindAll(b => b.enabled))
            {
                Send(b, "OnEnable");
            }
        }

        internal static object Send(object target, string method)
        {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return m?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        /// <summary>Runs the routine to its first yield now, the rest in later frames.</summary>
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            r.frame = Time.frameCount;
            if (!r.body.MoveNext())
            {
                routines.Remove(r);
            }
        }

        static void Resume(Routine r)
        {
            if (r.owner.gameObject.destroyed)
            {
                routines.Remove(r);
                return;
            }
            if (r.frame == Time.frameCount
                || r.body.Current is WaitForSeconds wait && (wait.seconds -= Time.deltaTime) > 0
                || r.body.Current is AsyncOperation load && !load.isDone)
            {
                return;
            }
            Step(r);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;
        public static readonly Vector3 zero;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector3(a.x * (1 - t) + b.x * t, a.y * (1 - t) + b.y * t, a.z * (1 - t) + b.z * t);
        }

        public override string ToString() => FormattableString.Invariant($"({x}, {y}, {z})");
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
        public static int frameCount;
    }

    /// <summary>Kept in memory only, for the run.</summary>
    public static class PlayerPrefs
    {
        public static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>();

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key) => values.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key) => values.TryGetValue(key, out object v) && v is string s ? s : "";
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static int loadedLevel;
        /// <summary>The scene asked for, by name or build index; the host loads it at the end of the frame.</summary>
        public static object levelToLoad;
        public static bool hasQuit;
        static AsyncOperation loading;

        public static void LoadLevel(string name) => levelToLoad = name;
        public static void LoadLevel(int index) => levelToLoad = index;

        public static AsyncOperation LoadLevelAsync(string name)
        {
            LoadLevel(name);
            return loading = new AsyncOperation();
        }

        /// <summary>Called by the host once it has built the scene asked for.</summary>
        public static void LevelLoaded(int index)
        {
            loadedLevel = index;
            levelToLoad = null;
            if (loading != null)
            {
                loading.isDone = true;
            }
            loading = null;
        }

        public static void Quit()
        {
            Console.WriteLine("Quit");
            hasQuit = true;
        }

        /// <summary>
        /// Prints the address instead of opening it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("Opened " + url);
    }

    public static class Input
    {
        /// <summary>Keys down this frame, set by the host.</summary>
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    public enum KeyCode { Escape }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public enum RuntimePlatform { OSXEditor, Android }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Needs no clip and prints the source's name. isPlaying stays true until Stop, where in
        /// Unity it turns false when the clip ends.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("Sound: " + name);
        }

        public void Stop() => isPlaying = false;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
