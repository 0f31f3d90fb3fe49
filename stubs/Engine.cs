// Stand-in for the game engine's player loop and services (messages, coroutines, Invoke, Destroy,
// scene loading, Time, Input, Debug, PlayerPrefs, Application, SceneManagement). It is not
// the engine: the host (example/, tests/) registers scenes and drives frames through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Routine { public MonoBehaviour owner; public IEnumerator it; public int frame; public double at; public Func<bool> until; }
        internal class Call { public MonoBehaviour owner; public string method; public double at; }

        /// <summary>The ad strategy the Android activity answers to getGGtype.</summary>
        public static int AdStrategy = 2;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Call> invokes = new List<Call>();
        internal static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool building;
        internal static int sceneIndex = -1;
        static int? pendingLoad;
        internal static double clock, unscaledClock;
        static int frame;

        /// <summary>Registers a scene under the next build index.</summary>
        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        public static void Press(int button) => Input.next[button] = true;
        public static void Release(int button) => Input.next[button] = false;
        public static void MovePointer(float dx, float dy) => Input.nextPosition += new Vector3(dx, dy, 0);

        /// <summary>Unscaled seconds since the start.</summary>
        public static float time => (float)unscaledClock;

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.unscaledDeltaTime); i > 0; i--) Step();
        }

        /// <summary>One frame of 1/30 s.</summary>
        public static void Step()
        {
            frame++;
            clock += Time.deltaTime;
            unscaledClock += Time.unscaledDeltaTime;
            Input.NextFrame();
            foreach (MonoBehaviour b in Live())
                if (!b.started && Runs(b)) { b.started = true; Send(b, "Start"); }
            Physics.Step();
            foreach (MonoBehaviour b in Live())
                if (b.started && Runs(b)) Send(b, "Update");
            foreach (Routine r in routines.ToList())
                if (r.frame != frame && routines.Contains(r) && Guard(() => r.until != null ? r.until() : clock >= r.at - 1e-6, r.owner))
                    Advance(r);
            foreach (Call c in invokes.Where(c => c.at <= clock + 1e-6).ToList())
                if (invokes.Remove(c)) Send(c.owner, c.method);
            RunDestroys();
            if (pendingLoad is int index)
            {
                pendingLoad = null;
                Load(index);
                RunDestroys();
            }
        }

        /// <summary>The components of type T on active objects, in creation order.</summary>
        internal static IEnumerable<T> Active<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>());

        static List<MonoBehaviour> Live() => Active<MonoBehaviour>().Where(b => b.awoken).ToList();

        static bool Runs(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator it)
        {
            Routine r = new Routine { owner = owner, it = it };
            routines.Add(r);
            Advance(r);
        }

        static void Advance(Routine r)
        {
            r.frame = frame;
            if (!Guard(r.it.MoveNext, r.owner)) { routines.Remove(r); return; }
            r.until = (r.it.Current as WaitUntil)?.predicate;
            r.at = clock + ((r.it.Current as WaitForSeconds)?.seconds ?? 0);
        }

        /// <summary>An exception is logged, as the engine does, and counts as false.</summary>
        static bool Guard(Func<bool> f, Object owner)
        {
            try { return f(); }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException ? e.InnerException : e;
                Debug.Log(inner.GetType().Name + ": " + inner.Message + " (" + owner?.name + ")");
                return false;
            }
        }

        /// <summary>Calls a message by name on a script, any visibility; false when it has none.</summary>
        internal static bool Send(MonoBehaviour b, string name, object arg = null)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[(type, name)] = m;
            }
            if (m == null) return false;
            Guard(() => { m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null); return true; }, b);
            return true;
        }

        /// <summary>Awake the first time, then OnEnable when enabled.</summary>
        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
                if (go.activeInHierarchy) Wake(b);
            foreach (Transform c in go.transform.children.ToList())
                if (c.gameObject.activeInHierarchy) Activate(c.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().Where(b => b.awoken && b.enabled).ToList()) Send(b, "OnDisable");
            foreach (Transform c in go.transform.children.ToList())
                if (c.gameObject.activeSelf) Deactivate(c.gameObject);
            Prune();
        }

        /// <summary>Coroutines and Invokes end with their object's destruction or deactivation.</summary>
        static void Prune()
        {
            routines.RemoveAll(r => r.owner.destroyed || !r.owner.gameObject.activeInHierarchy);
            invokes.RemoveAll(c => c.owner.destroyed || !c.owner.gameObject.activeInHierarchy);
            Physics.contacts.RemoveWhere(p => p.a.destroyed || p.b.destroyed);
        }

        static void RunDestroys()
        {
            foreach (var d in destroys.Where(d => d.at <= clock + 1e-6).ToList())
            {
                destroys.Remove(d);
                if (d.obj is GameObject go) Kill(go);
                else if (d.obj is Component c) { c.gameObject.components.Remove(c); c.destroyed = true; }
            }
            Prune();
        }

        static void Kill(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform c in go.transform.children.ToList()) Kill(c.gameObject);
            go.transform.parent?.children.Remove(go.transform);
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            objects.Remove(go);
        }

        internal static void RequestLoad(int index, string name)
        {
            if (index < 0 || index >= scenes.Count) Debug.Log("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings");
            else pendingLoad = index;
        }

        internal static int IndexOf(string name) => scenes.FindIndex(s => s.name == name);
        internal static string SceneName(int index) => index < 0 ? "" : scenes[index].name;

        static void Load(int index)
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keep).ToList()) Kill(go);
            Prune();
            int first = objects.Count;
            sceneIndex = index;
            building = true;
            try { scenes[index].build(); }
            finally { building = false; }
            foreach (GameObject go in objects.Skip(first).Where(o => o.transform.parent == null).ToList())
                if (go.activeInHierarchy) Activate(go);
        }

        /// <summary>For tests: destroys everything, clears PlayerPrefs and the Android call record.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) Kill(go);
            routines.Clear();
            invokes.Clear();
            destroys.Clear();
            scenes.Clear();
            Physics.contacts.Clear();
            PlayerPrefs.ints.Clear();
            AndroidJavaObject.calls.Clear();
            Input.Clear();
            pendingLoad = null;
            sceneIndex = -1;
            clock = unscaledClock = 0;
            Time.timeScale = 1;
            AdStrategy = 2;
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime => unscaledDeltaTime * timeScale;
        /// <summary>
        /// Every frame lasts exactly 1/30 s in this stub, unlike Unity, where unscaledDeltaTime is
        /// the measured length of the previous frame.
        /// </summary>
        public static float unscaledDeltaTime => 1f / 30;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public static class Input
    {
        internal static readonly bool[] next = new bool[3];
        static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        internal static Vector3 nextPosition;
        static Vector3 moved;

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];

        /// <summary>"Mouse X" / "Mouse Y": the pointer's movement this frame times 0.1.</summary>
        public static float GetAxis(string axisName) => (axisName == "Mouse X" ? moved.x : axisName == "Mouse Y" ? moved.y : 0) * 0.1f;

        internal static void NextFrame()
        {
            for (int b = 0; b < 3; b++)
            {
                down[b] = next[b] && !held[b];
                up[b] = !next[b] && held[b];
                held[b] = next[b];
            }
            moved = nextPosition - mousePosition;
            mousePosition = nextPosition;
        }

        internal static void Clear()
        {
            Array.Clear(next);
            nextPosition = Vector3.zero;
            NextFrame();
        }
    }

    public static class Debug
    {
        /// <summary>Standard error, so standard output keeps the screen.</summary>
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key) => ints.TryGetValue(key, out int v) ? v : 0;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static bool HasKey(string key) => ints.ContainsKey(key);
    }

    public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English }

    public static class Application
    {
        /// <summary>From LANG: zh... is ChineseSimplified, anything else English.</summary>
        public static SystemLanguage systemLanguage =>
            (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("zh") ? SystemLanguage.ChineseSimplified : SystemLanguage.English;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex => Engine.sceneIndex;
        public string name => Engine.SceneName(Engine.sceneIndex);

        /// <summary>The scene's root objects; those kept by DontDestroyOnLoad are not in it.</summary>
        public GameObject[] GetRootGameObjects() => Engine.objects.Where(o => o.transform.parent == null && !o.keep).ToArray();
    }

    /// <summary>Loads take effect at the end of the frame.</summary>
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestLoad(sceneBuildIndex, null);
        public static void LoadScene(string sceneName) => Engine.RequestLoad(Engine.IndexOf(sceneName), sceneName);
        /// <summary>
        /// Every Scene value in this stub reads whichever scene is current, so one held across a
        /// load reports the new scene. In Unity a Scene keeps referring to the scene it was
        /// obtained for.
        /// </summary>
        public static Scene GetActiveScene() => new Scene();
    }
}
