// Stand-in of the Unity engine's player loop and runtime services (Time, Input, Screen, Random, Debug,
// Application, Resources, JsonUtility, SceneManager, coroutines): the frame loop that the host calls, a
// simulated clock, the input that the host sets, real files, JSON and scene loading through the host's builders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using UnityEngine.SceneManagement;

[assembly: InternalsVisibleTo("Plugins")]
[assembly: InternalsVisibleTo("host")]
[assembly: InternalsVisibleTo("Balao.Tests")]

namespace UnityEngine
{
    // The engine's frame loop: Awake, Start, FixedUpdate and the physics step, Update, coroutines, LateUpdate,
    // destroys and scene loads, each message found by name. The host builds the scenes and calls Frame().
    public static class PlayerLoop
    {
        /// <summary>
        /// Every frame is taken to last exactly this long, and realtimeSinceStartup advances by it
        /// as well, whereas Unity measures real elapsed time for both.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static readonly List<(Object obj, float time)> _destroys = new List<(Object, float)>();
        static readonly List<Routine> _routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();
        static List<MonoBehaviour> _deferredWakes;
        static float _fixedTime;
        static string _pendingScene;

        public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();
        public static readonly Dictionary<string, Object> Resources = new Dictionary<string, Object>();
        public static bool CreatingAssets;
        public static bool QuitRequested { get; internal set; }
        public static TextWriter Log = Console.Out;
        public static int ExceptionCount;
        public static Scene ActiveScene { get; private set; }

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float resumeAt;
        }

        internal static void Register(GameObject go)
        {
            Physics.SceneChanged();
            if (!go._isAsset) _objects.Add(go);
        }

        internal static IEnumerable<GameObject> SceneObjects() => _objects.Where(go => !go._destroyed);

        // Every object now in the scene, in the order it was made.
        public static List<GameObject> Objects() => SceneObjects().ToList();

        internal static MethodInfo FindMessage(Type type, string name)
        {
            if (_messages.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            return _messages[(type, name)] = m;
        }

        // Calls a message by name on one behaviour; an exception is logged and the frame goes on, as in Unity.
        internal static object Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo m = FindMessage(b.GetType(), message);
            if (m == null) return null;
            try
            {
                return m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour b) || b._awoken) return;
            b._awoken = true;
            _behaviours.Add(b);
            if (_deferredWakes != null) _deferredWakes.Add(b);
            else Send(b, "Awake");
        }

        internal static void WakeTree(GameObject go)
        {
            if (!go._active) return;
            foreach (Component c in go._components.ToList()) Wake(c);
            foreach (Transform child in go.transform._children.ToList()) WakeTree(child.gameObject);
        }

        static bool Runs(MonoBehaviour b) => !b._destroyed && b.enabled && b.gameObject.activeInHierarchy;

        static void SendAll(string message, params object[] args)
        {
            foreach (MonoBehaviour b in _behaviours.ToList())
                if (Runs(b) && b._started) Send(b, message, args);
        }

        static void StartPending()
        {
            foreach (MonoBehaviour b in _behaviours.ToList())
            {
                if (!b._started && Runs(b))
                {
                    b._started = true;
                    Send(b, "Start");
                }
            }
        }

        // Runs one frame of the game.
        public static void Frame()
        {
            Time.realtimeSinceStartup += FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;

            StartPending();
            _fixedTime += Time.deltaTime;
            while (_fixedTime >= Time.fixedDeltaTime)
            {
                _fixedTime -= Time.fixedDeltaTime;
                // Time.deltaTime still holds the frame's delta during FixedUpdate, whereas Unity
                // returns fixedDeltaTime there.
                SendAll("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            StartPending();
            SendAll("Update");
            RunCoroutines();
            SendAll("LateUpdate");
            RunDestroys();
            if (_pendingScene != null) LoadScene();
            Input.EndFrame();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            Step(routine);
            return new Coroutine();
        }

        static void Step(Routine r)
        {
            bool more;
            try
            {
                more = r.body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            _routines.Remove(r);
            if (!more) return;
            // Only WaitForSeconds delays a routine. Any other yielded value, a Coroutine included,
            // resumes it on the next frame, whereas Unity makes a routine that yields a Coroutine
            // wait until that one finishes.
            r.resumeAt = r.body.Current is WaitForSeconds w ? Time.time + w.m_Seconds : 0f;
            _routines.Add(r);
        }

        static void RunCoroutines()
        {
            foreach (Routine r in _routines.ToList())
            {
                if (r.owner._destroyed || !r.owner.gameObject.activeInHierarchy) _routines.Remove(r);
                else if (Time.time >= r.resumeAt) Step(r);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay) => _destroys.Add((obj, Time.time + delay));

        static void RunDestroys()
        {
            foreach (var d in _destroys.ToList())
            {
                if (d.time > Time.time) continue;
                _destroys.Remove(d);
                DestroyNow(d.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            Physics.SceneChanged();
            if (obj is GameObject go)
            {
                go.transform._parent?._children.Remove(go.transform);
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                c._destroyed = true;
                c.gameObject._components.Remove(c);
                if (c is MonoBehaviour b) _behaviours.Remove(b);
            }
            else obj._destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            go._destroyed = true;
            _objects.Remove(go);
            foreach (Component c in go._components)
            {
                c._destroyed = true;
                if (c is MonoBehaviour b) _behaviours.Remove(b);
            }
            foreach (Transform child in go.transform._children) MarkDestroyed(child.gameObject);
        }

        internal static void RequestScene(string name) => _pendingScene = name;

        // Loads a scene now: every object not kept by DontDestroyOnLoad goes, the host's builder makes the new
        // scene, its objects wake once all exist, and activeSceneChanged is raised.
        public static void LoadScene(string name = null)
        {
            name ??= _pendingScene;
            _pendingScene = null;
            foreach (GameObject go in SceneObjects().Where(g => g.transform._parent == null && !g._keepOnLoad).ToList())
                DestroyNow(go);
            _routines.RemoveAll(r => r.owner._destroyed);
            Scene previous = ActiveScene;
            ActiveScene = new Scene(name);
            BuildScene(SceneBuilders[name]);
            RunDestroys();
            SceneManager.RaiseActiveSceneChanged(previous, ActiveScene);
        }

        // Runs a builder that makes objects; they wake (Awake, in the order made) when it has made them all.
        public static void BuildScene(Action builder)
        {
            _deferredWakes = new List<MonoBehaviour>();
            List<MonoBehaviour> wakes = _deferredWakes;
            try
            {
                builder();
            }
            finally
            {
                _deferredWakes = null;
            }
            foreach (MonoBehaviour b in wakes)
                if (!b._destroyed) Send(b, "Awake");
        }

        // Application.Quit: OnApplicationQuit on every behaviour, then the host stops.
        public static void Quit()
        {
            foreach (MonoBehaviour b in _behaviours.ToList())
                if (!b._destroyed) Send(b, "OnApplicationQuit");
            QuitRequested = true;
        }

        // The state the host leaves behind, so that a test can start again from nothing.
        public static void Reset()
        {
            foreach (GameObject go in SceneObjects().Where(g => g.transform._parent == null).ToList()) DestroyNow(go);
            _objects.Clear();
            _behaviours.Clear();
            _destroys.Clear();
            _routines.Clear();
            _pendingScene = null;
            _fixedTime = 0f;
            QuitRequested = false;
            ExceptionCount = 0;
            ActiveScene = default;
            Resources.Clear();
            SceneBuilders.Clear();
            SceneManager.Reset();
            Application.Reset();
            Input.Reset();
            Physics.Reset();
            Time.timeScale = 1f;
            Time.time = Time.realtimeSinceStartup = 0f;
            Random.InitState(0);
        }
    }

    public sealed class Coroutine
    {
    }

    public class WaitForSeconds
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public class AsyncOperation
    {
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = PlayerLoop.FrameTime;
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float fixedDeltaTime { get; internal set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed values, whereas Unity reports the current window or display size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public enum KeyCode
    {
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8,
        G = 103, I = 105, J, K, M = 109, N, P = 112, T = 116, U, V,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7,
        RightControl = 305,
        Escape = 27
    }

    // The input of this frame, as the host sets it.
    public static class Input
    {
        static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();
        static readonly bool[] _buttons = new bool[3];
        static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; internal set; } = new Vector3(640f, 360f, 0f);
        public static bool GetKey(KeyCode key) => _held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => _up.Contains(key);
        public static bool GetMouseButton(int button) => _buttons[button];
        /// <summary>
        /// An axis that was not set this frame reads 0, and so does an unknown axis name, whereas
        /// Unity throws for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => _axes.TryGetValue(axisName, out float v) ? v : 0f;

        internal static void SetKey(KeyCode key, bool held)
        {
            if (held && _held.Add(key)) _down.Add(key);
            if (!held && _held.Remove(key)) _up.Add(key);
        }

        internal static void SetMouseButton(int button, bool held) => _buttons[button] = held;
        internal static void SetAxis(string axisName, float value) => _axes[axisName] = value;

        internal static void EndFrame()
        {
            _down.Clear();
            _up.Clear();
            _axes.Clear();
        }

        internal static void Reset()
        {
            _held.Clear();
            EndFrame();
            Array.Clear(_buttons);
            mousePosition = new Vector3(640f, 360f, 0f);
        }
    }

    public static class Random
    {
        /// <summary>
        /// The generator is seeded with 0, and again by Reset, so each run draws the same sequence,
        /// whereas Unity seeds its generator differently on each start.
        /// </summary>
        static System.Random _rng = new System.Random(0);

        public static void InitState(int seed) => _rng = new System.Random(seed);
        public static int Range(int min, int max) => max <= min ? min : _rng.Next(min, max);
        public static float Range(float min, float max) => min + (float)_rng.NextDouble() * (max - min);
    }

    public enum LogType { Log = 3, Exception = 4 }

    public static class Debug
    {
        public static void Log(object message)
        {
            PlayerLoop.Log.WriteLine("log: " + message);
            Application.RaiseLog(message?.ToString(), Environment.StackTrace, LogType.Log);
        }

        internal static void LogException(Exception e)
        {
            PlayerLoop.ExceptionCount++;
            string condition = e.GetType().Name + ": " + e.Message;
            string stackTrace = string.Join("\n", (e.StackTrace ?? "").Split('\n').Where(l => !l.Contains(" System.Reflection.")));
            PlayerLoop.Log.WriteLine("exception: " + condition + "\n" + stackTrace);
            Application.RaiseLog(condition, stackTrace, LogType.Exception);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static string persistentDataPath
        {
            get
            {
                // Unity builds this path from the platform and the company and product names. This
                // stub takes an environment variable or a folder under the user's home, and
                // creates the directory on every read.
                string path = Environment.GetEnvironmentVariable("BALAO_DATA");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".balao");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit() => PlayerLoop.Quit();

        internal static void RaiseLog(string condition, string stackTrace, LogType type) =>
            logMessageReceived?.Invoke(condition, stackTrace, type);

        internal static void Reset() => logMessageReceived = null;
    }

    // Resources.Load: the prefab (or material) that the host registered under that name.
    public static class Resources
    {
        public static Object Load(string path) =>
            PlayerLoop.Resources.TryGetValue(path, out Object o) ? o : null;

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object o = Load(path);
            // A path with nothing registered gives a new Material, which is stored for later
            // loads, whereas Unity returns null for a path that holds no asset.
            if (o == null && systemTypeInstance == typeof(Material)) PlayerLoop.Resources[path] = o = new Material();
            return systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json with IncludeFields also writes public properties and skips private
        /// SerializeField fields, whereas Unity's JsonUtility handles serializable fields only.
        /// </summary>
        static readonly JsonSerializerOptions _options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), _options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, _options);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name) { this.name = name; }

        public string name { get; }
    }

    public static class SceneManager
    {
        public static event Events.UnityAction<Scene, Scene> activeSceneChanged;

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // The scene loads at the end of the current Frame rather than over later frames as in
            // Unity, and the returned operation carries no progress.
            PlayerLoop.RequestScene(sceneName);
            return new AsyncOperation();
        }

        internal static void RaiseActiveSceneChanged(Scene previous, Scene next) => activeSceneChanged?.Invoke(previous, next);
        internal static void Reset() => activeSceneChanged = null;
    }
}

// UnityEngine.UI and EventSystems: the scripts name these namespaces but use none of their types.
namespace UnityEngine.UI
{
    static class Namespace
    {
    }
}

namespace UnityEngine.EventSystems
{
    static class Namespace
    {
    }
}
