// Stand-in for the Unity engine, not the real one: the player loop, messages, coroutines, time and
// scenes. Engine is the host-side control that the example and the tests use in place of the
// engine itself (Start, Step, Quit, PressKey); it is not part of Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal class SceneData
        {
            public readonly string name;
            public SceneData(string name) { this.name = name; }
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static List<MethodInfo> initializeOnLoadMethods;
        internal static SceneData activeScene = new SceneData("Untitled");
        static readonly SceneData dontDestroyOnLoadScene = new SceneData("DontDestroyOnLoad");
        internal static bool inFixedStep;
        static int fixedStepCount;

        /// <summary>
        /// Starts the player from empty: opens the first scene, then runs the
        /// [RuntimeInitializeOnLoadMethod] methods (after the scene load, Unity's default).
        /// </summary>
        public static void Start(string firstScene)
        {
            Reset();
            Application.isPlaying = true;
            activeScene = new SceneData(firstScene);
            foreach (var method in InitializeOnLoadMethods()) method.Invoke(null, null);
        }

        /// <summary>
        /// One frame of deltaTime seconds: fixed steps, Start, Update, coroutines, LateUpdate, then the
        /// frame's deferred destroys.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.frameCount++;
            Time.unscaledDelta = deltaTime;
            Time.delta = deltaTime * Time.timeScale;
            Time.unscaledTimeValue += deltaTime;
            Time.timeValue += Time.delta;
            Time.smoothDeltaTime = Time.frameCount == 1 ? Time.delta : Time.smoothDeltaTime * 0.8f + Time.delta * 0.2f;

            RunPendingStarts();
            while (Time.fixedTimeValue + Time.fixedDeltaTime <= Time.timeValue + 1e-5)
            {
                Time.fixedTimeValue += Time.fixedDeltaTime;
                fixedStepCount++;
                inFixedStep = true;
                SendToBehaviours("FixedUpdate");
                foreach (var body in components.OfType<Rigidbody2D>().Where(b => b && b.gameObject.activeInHierarchy).ToList())
                    body.Simulate(Time.fixedDeltaTime);
                ResumeCoroutines(true);
                inFixedStep = false;
            }
            RunPendingStarts();
            SendToBehaviours("Update");
            ResumeCoroutines(false);
            SendToBehaviours("LateUpdate");

            foreach (var obj in toDestroy.ToList()) DestroyNow(obj);
            toDestroy.Clear();
            Input.EndFrame();
        }

        public static void Steps(int count, float deltaTime)
        {
            for (int i = 0; i < count; i++) Step(deltaTime);
        }

        /// <summary>OnApplicationQuit to every behaviour, then every scene object is destroyed.</summary>
        public static void Quit()
        {
            SendToBehaviours("OnApplicationQuit", false);
            DestroyRoots(go => true);
            Application.isPlaying = false;
        }

        /// <summary>The key reads as pressed (Input.GetKeyDown) during the next Step.</summary>
        public static void PressKey(KeyCode key) => Input.Press(key);

        static void Reset()
        {
            DestroyRoots(go => true);
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            Time.Reset();
            fixedStepCount = 0;
            SceneManager.ClearListeners();
            Application.ClearListeners();
            Analytics.Analytics.Reset();
            Physics2D.Reset();
            Input.EndFrame();
        }

        static IEnumerable<MethodInfo> InitializeOnLoadMethods()
        {
            if (initializeOnLoadMethods != null) return initializeOnLoadMethods;
            // Assemblies built against the engine, and those they reference that are built against it too.
            var name = typeof(Engine).Assembly.GetName().Name;
            bool UsesEngine(Assembly a) => a.GetReferencedAssemblies().Any(r => r.Name == name);
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(UsesEngine).ToList();
            for (int i = 0; i < assemblies.Count; i++)
                foreach (var reference in assemblies[i].GetReferencedAssemblies())
                {
                    var loaded = Assembly.Load(reference);
                    if (!assemblies.Contains(loaded) && UsesEngine(loaded)) assemblies.Add(loaded);
                }
            initializeOnLoadMethods = assemblies.SelectMany(a => a.GetTypes())
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)))
                .ToList();
            return initializeOnLoadMethods;
        }

        internal static void Register(GameObject go)
        {
            go.sceneData = activeScene;
            objects.Add(go);
        }

        /// <summary>Calls the named message, whatever its access, as the engine does.</summary>
        internal static object Send(object target, string message)
        {
            var type = target.GetType();
            if (!messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, message)] = method;
            }
            if (method == null) return null;
            try
            {
                return method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        static void SendToBehaviours(string message, bool startedOnly = true)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
                if (behaviour && behaviour.isActiveAndEnabled && (behaviour.started || !startedOnly))
                    Send(behaviour, message);
        }

        static void RunPendingStarts()
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                if (!behaviour || behaviour.started || !behaviour.awoken || !behaviour.isActiveAndEnabled) continue;
                behaviour.started = true;
                if (Send(behaviour, "Start") is IEnumerator routine) behaviour.StartCoroutine(routine);
            }
        }

        internal static void ComponentAdded(Component component)
        {
            components.Add(component);
            if (component.gameObject.activeInHierarchy) Wake(component);
        }

        static void Wake(Component component)
        {
            if (!component.awoken)
            {
                component.awoken = true;
                Send(component, "Awake");
            }
            if (component && component is Behaviour behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                Send(component, "OnEnable");
        }

        /// <summary>The object and its descendants that are active in the hierarchy.</summary>
        internal static List<GameObject> ActiveHierarchy(GameObject go)
        {
            var result = new List<GameObject>();
            if (!go.activeInHierarchy) return result;
            result.Add(go);
            foreach (Transform child in go.transform) result.AddRange(ActiveHierarchy(child.gameObject));
            return result;
        }

        internal static void Activate(List<GameObject> gameObjects)
        {
            foreach (var go in gameObjects)
                foreach (var component in go.components.ToList())
                    Wake(component);
        }

        internal static void Deactivate(List<GameObject> gameObjects)
        {
            foreach (var go in gameObjects)
                foreach (var component in go.components.ToList())
                {
                    if (component is Behaviour behaviour && behaviour.enabled && behaviour.awoken) Send(behaviour, "OnDisable");
                    if (component is MonoBehaviour mono) StopCoroutines(mono);
                }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (!behaviour.gameObject.activeInHierarchy || !behaviour.awoken) return;
            Send(behaviour, behaviour.enabled ? "OnEnable" : "OnDisable");
        }

        internal static void DestroyAtEndOfFrame(Object obj)
        {
            if (obj && !toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            switch (obj)
            {
                case GameObject go:
                    bool active = go.activeInHierarchy;
                    foreach (var component in go.components.ToList()) DestroyComponent(component, active);
                    foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                    go.transform.SetParent(null, false);
                    go.destroyed = true;
                    objects.Remove(go);
                    break;
                case Transform transform:
                    DestroyNow(transform.gameObject);
                    break;
                case Component component:
                    DestroyComponent(component, component.gameObject.activeInHierarchy);
                    component.gameObject.components.Remove(component);
                    break;
                default:
                    Send(obj, "OnDisable");
                    Send(obj, "OnDestroy");
                    obj.destroyed = true;
                    break;
            }
        }

        /// <summary>Destroys at once each root object that matches, with its children.</summary>
        static void DestroyRoots(Func<GameObject, bool> match)
        {
            foreach (var go in objects.Where(o => o.transform.parent == null && match(o)).ToList()) DestroyNow(go);
        }

        static void DestroyComponent(Component component, bool active)
        {
            if (active && component is Behaviour behaviour && behaviour.enabled && component.awoken) Send(component, "OnDisable");
            if (component.awoken) Send(component, "OnDestroy");
            if (component is MonoBehaviour mono) StopCoroutines(mono);
            component.destroyed = true;
            components.Remove(component);
        }

        internal static Object FindObjectOfType(Type type) =>
            components.FirstOrDefault(c => c && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy);

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.sceneData = dontDestroyOnLoadScene;
        }

        internal static Scene LoadScene(string sceneName)
        {
            var old = activeScene;
            DestroyRoots(go => go.sceneData == old);
            activeScene = new SceneData(sceneName);
            return new Scene(old);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var coroutine in coroutines.Where(c => c.owner == (object)owner)) coroutine.done = true;
        }

        static void Advance(Coroutine coroutine)
        {
            bool running;
            try
            {
                running = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                running = false;
            }
            if (!running)
            {
                coroutine.done = true;
                return;
            }
            var instruction = coroutine.routine.Current;
            coroutine.waitingFor = instruction;
            coroutine.frame = Time.frameCount;
            coroutine.fixedStep = fixedStepCount;
            if (instruction is WaitForSeconds wait) coroutine.resumeAt = Time.timeValue + wait.seconds;
            if (instruction is WaitForSecondsRealtime realtime) coroutine.resumeAt = Time.unscaledTimeValue + realtime.waitTime;
        }

        static bool IsReady(Coroutine coroutine, bool fixedPhase)
        {
            switch (coroutine.waitingFor)
            {
                case WaitForFixedUpdate _:
                    return fixedPhase && fixedStepCount > coroutine.fixedStep;
                case object _ when fixedPhase:
                    return false;
                case WaitForSeconds _:
                    return Time.frameCount > coroutine.frame && Time.timeValue + 1e-5 >= coroutine.resumeAt;
                case WaitForSecondsRealtime _:
                    return Time.frameCount > coroutine.frame && Time.unscaledTimeValue + 1e-5 >= coroutine.resumeAt;
                case Coroutine other:
                    return other.done;
                // Any other yielded value, an IEnumerator included, waits a single frame here.
                // Unity runs a yielded IEnumerator as a nested coroutine and resumes only once it
                // ends.
                default:
                    return !fixedPhase && Time.frameCount > coroutine.frame;
            }
        }

        static void ResumeCoroutines(bool fixedPhase)
        {
            foreach (var coroutine in coroutines.ToList())
            {
                if (!coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy) coroutine.done = true;
                if (!coroutine.done && IsReady(coroutine, fixedPhase)) Advance(coroutine);
            }
            coroutines.RemoveAll(c => c.done);
        }
    }

    public static class Time
    {
        internal static double timeValue, unscaledTimeValue, fixedTimeValue;
        internal static float delta, unscaledDelta;

        /// <summary>Inside a fixed step this is the fixed time, as in Unity.</summary>
        public static float time => (float)(Engine.inFixedStep ? fixedTimeValue : timeValue);
        public static float deltaTime => Engine.inFixedStep ? fixedDeltaTime : delta;
        public static float unscaledTime => (float)unscaledTimeValue;
        public static float unscaledDeltaTime => Engine.inFixedStep ? fixedUnscaledDeltaTime : unscaledDelta;
        public static float smoothDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime => timeScale > 0 ? fixedDeltaTime / timeScale : fixedDeltaTime;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            timeValue = unscaledTimeValue = fixedTimeValue = 0;
            delta = unscaledDelta = smoothDeltaTime = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1;
            frameCount = 0;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal object waitingFor;
        internal int frame, fixedStep;
        internal double resumeAt;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>
    /// In Unity this class derives from CustomYieldInstruction and is itself an IEnumerator. In
    /// this stub it has no base class, and only Engine.IsReady knows how to wait on it.
    /// </summary>
    public class WaitForSecondsRealtime
    {
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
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
        internal readonly Engine.SceneData data;
        internal Scene(Engine.SceneData data) { this.data = data; }

        /// <summary>Null for an object that is in no scene.</summary>
        public string name => data?.name;
        public int rootCount
        {
            get
            {
                var scene = data;
                return scene == null ? 0 : Engine.objects.Count(o => o && o.sceneData == scene && o.transform.parent == null);
            }
        }
    }

    public static class SceneManager
    {
        public static event Events.UnityAction<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() => new Scene(Engine.activeScene);

        /// <summary>Destroys the active scene's objects (not those under DontDestroyOnLoad), then makes the new scene active.</summary>
        public static void LoadScene(string sceneName)
        {
            // This stub loads at once: the old scene's roots are destroyed and the new scene is
            // active before the call returns, and any name is accepted. Unity finishes the load in
            // a later frame and logs an error for a scene that is not in the build.
            var old = Engine.LoadScene(sceneName);
            activeSceneChanged?.Invoke(old, GetActiveScene());
        }

        internal static void ClearListeners() => activeSceneChanged = null;
    }
}
