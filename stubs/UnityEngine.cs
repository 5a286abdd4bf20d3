// A plain stand-in for the Unity engine (UnityEngine), which can't be had here: only the members that the game's
// scripts, its start and its tests call. Objects, components, messages, coroutines and the player's data are real;
// nothing is drawn or heard.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || !Alive(a) && !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        // Here a destroy is done at once, not at the end of the frame.
        public static void Destroy(GameObject obj) => DestroyImmediate(obj);

        public static void DestroyImmediate(GameObject obj)
        {
            if (!obj) return;
            obj.destroyed = true;
            foreach (var child in obj.transform.children.ToArray()) DestroyImmediate(child.gameObject);
            foreach (var component in obj.components)
            {
                component.destroyed = true;
                if (component is MonoBehaviour behaviour && behaviour.awake) behaviour.Send("OnDestroy");
                PlayerLoop.behaviours.Remove(component as MonoBehaviour);
            }
            obj.transform.SetParent(null);
            GameObject.all.Remove(obj);
        }

        // Scenes are never unloaded here: every object outlives a load.
        public static void DontDestroyOnLoad(Object target) { }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            all.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            // Turning an object off returns here without sending OnDisable, which Unity sends to
            // the enabled scripts.
            if (!activeInHierarchy) return;
            foreach (var behaviour in GetComponentsInChildren<MonoBehaviour>())
                if (behaviour && behaviour.gameObject.activeInHierarchy) behaviour.Wake();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                PlayerLoop.behaviours.Add(behaviour);
                if (activeInHierarchy) behaviour.Wake();
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// Components on inactive children are included too, unlike Unity's
        /// GetComponentsInChildren, which by default skips inactive objects.
        /// </summary>
        public T[] GetComponentsInChildren<T>() =>
            GetComponents<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();

        // How a native SDK's UnitySendMessage reaches a script.
        public void SendMessage(string methodName, object value = null)
        {
            var received = false;
            foreach (var behaviour in GetComponents<MonoBehaviour>()) received |= behaviour.Send(methodName, value);
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// Matches the name alone; Unity also reads a name containing '/' as a path.
        /// </summary>
        public static GameObject Find(string name) => all.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public Transform Find(string path)
        {
            var found = this;
            foreach (var name in path.Split('/')) found = found?.children.FirstOrDefault(child => child.gameObject.name == name);
            return found;
        }
    }

    public class RectTransform : Transform { }
    public class CanvasRenderer : Component { }
    public class Sprite : Object { }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    // Nothing is heard: a source plays from Play until Stop.
    public class AudioSource : Component
    {
        public AudioClip clip;
        public float time;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    // Every state lasts one second of the player loop's clock.
    public class Animator : Component
    {
        float playedAt, startTime;

        public static int StringToHash(string name) => name.GetHashCode();

        /// <summary>
        /// The state hash and layer are ignored in this stub, while Unity plays the named state on
        /// that layer.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            playedAt = PlayerLoop.time;
            startTime = normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { normalizedTime = startTime + PlayerLoop.time - playedAt };
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, started;
        const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal void Wake()
        {
            var first = !awake;
            awake = true;
            if (first) Send("Awake");
            if (destroyed) return;
            Send("OnEnable");
            if (first) Send("OnApplicationPause", false);
        }

        internal bool Send(string methodName, object value = null)
        {
            var method = GetType().GetMethod(methodName, Methods);
            method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            return method != null;
        }

        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)GetType().GetMethod(methodName, Methods).Invoke(this, null));

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            PlayerLoop.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => PlayerLoop.coroutines.Remove(routine);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;

        internal void Step()
        {
            // Anything yielded other than WaitForSeconds resumes on the next frame, so a yielded
            // AsyncOperation or nested coroutine is not waited for as it is in Unity.
            if (!routine.MoveNext()) PlayerLoop.coroutines.Remove(this);
            else resumeAt = routine.Current is WaitForSeconds wait ? PlayerLoop.time + wait.seconds : 0;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AsyncOperation
    {
        public float progress { get; private set; }
        public bool allowSceneActivation = true;
        internal System.Action loaded;

        internal void Advance()
        {
            if (progress < 0.9f) progress = System.Math.Min(0.9f, progress + 0.1f);
            else if (allowSceneActivation)
            {
                progress = 1;
                PlayerLoop.loads.Remove(this);
                loaded();
            }
        }
    }

    // Not Unity's API: the player loop, which the host drives with a frame call and a pause call.
    public static class PlayerLoop
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();

        public static float time { get; private set; }
        public static int coroutinesRunning => coroutines.Count;

        public static void Frame()
        {
            // Time moves a fixed 1/60 s per frame, unlike Unity's Time, which follows the real
            // clock.
            time += 1f / 60;
            var resumed = coroutines.ToArray();
            foreach (var behaviour in behaviours.ToArray())
            {
                if (!behaviour || !behaviour.awake || behaviour.started || !behaviour.gameObject.activeInHierarchy) continue;
                behaviour.started = true;
                behaviour.Send("Start");
            }
            foreach (var coroutine in resumed)
            {
                // Only a destroyed owner ends a coroutine; Unity also stops coroutines when the
                // owner's object is deactivated.
                if (!coroutine.owner) coroutines.Remove(coroutine);
                else if (coroutines.Contains(coroutine) && time >= coroutine.resumeAt) coroutine.Step();
            }
            foreach (var load in loads.ToArray()) load.Advance();
        }

        public static void Pause(bool paused)
        {
            foreach (var behaviour in behaviours.ToArray())
                if (behaviour && behaviour.awake && behaviour.gameObject.activeInHierarchy) behaviour.Send("OnApplicationPause", paused);
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    // Kept as "key=value" lines in a file in persistentDataPath, read again by the next start.
    public static class PlayerPrefs
    {
        static Dictionary<string, int> prefs;
        static string file;

        static Dictionary<string, int> Prefs
        {
            get
            {
                var path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
                if (file == path) return prefs;
                file = path;
                prefs = !File.Exists(path) ? new Dictionary<string, int>()
                    : File.ReadAllLines(path).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]));
                return prefs;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var value) ? value : defaultValue;
        public static void SetInt(string key, int value) => Prefs[key] = value;

        public static void Save()
        {
            if (file == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllLines(file, prefs.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    public static class Application
    {
        public static string persistentDataPath { get; set; }
        public static string identifier { get; set; }
        public static event System.Action<string, string, LogType> logMessageReceived;

        internal static void Log(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        // There is no browser or store here: the address is printed.
        public static void OpenURL(string url) => System.Console.WriteLine("OpenURL: " + url);

        /// <summary>
        /// Here Quit saves the prefs, destroys every object and drops pending loads while the
        /// process goes on; Unity's Quit ends the player.
        /// </summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            foreach (var obj in GameObject.all.ToArray()) Object.DestroyImmediate(obj);
            PlayerLoop.loads.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log);
        public static void LogError(object message) => Write(message, LogType.Error);

        static void Write(object message, LogType type)
        {
            System.Console.WriteLine(message);
            Application.Log(message.ToString(), new System.Diagnostics.StackTrace(2).ToString(), type);
        }
    }

    /// <summary>
    /// Only three members, so their numbers differ from Unity's LogType, which also has Assert and
    /// Warning.
    /// </summary>
    public enum LogType { Error, Log, Exception }

    public class HeaderAttribute : System.Attribute
    {
        public HeaderAttribute(string header) { }
    }

    /// <summary>
    /// RequireComponent adds nothing here, while Unity's AddComponent also adds the required
    /// component.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : System.Attribute
    {
        public RequireComponent(System.Type requiredComponent) { }
    }
}
