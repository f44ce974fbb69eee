// Stand-in for the Unity engine: the frame loop, coroutines, input, time, scenes and settings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The part of the engine that the start program drives: it registers and loads scenes and
    /// runs frames at a fixed step. Sounds, scene loads and script errors are written to Out.
    /// </summary>
    public static class Engine
    {
        public static float step = 0.02f;
        internal static double time;
        public static TextWriter Out = Console.Out;
        public static bool quit;
        public static string sceneName;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, double wakeAt)> routines = new List<(MonoBehaviour, IEnumerator, double)>();
        static readonly List<(MonoBehaviour, IEnumerator, double)> newRoutines = new List<(MonoBehaviour, IEnumerator, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static string pendingScene;
        internal static int version;
        static readonly Dictionary<Type, (int version, object list)> caches = new Dictionary<Type, (int, object)>();

        public static IReadOnlyList<GameObject> Objects => objects;

        public static void Register(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void Load(string name)
        {
            objects.ForEach(o => o.destroyed = true);
            objects.Clear();
            version++;
            doomed.Clear();
            routines.Clear();
            newRoutines.Clear();
            Physics.touching.Clear();
            pendingScene = null;
            sceneName = name;
            Out.WriteLine("scene: " + name);
            scenes[name]();
        }

        public static void Frame()
        {
            time += step;
            foreach (var behaviour in Behaviours())
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (var behaviour in Behaviours())
            {
                // One FixedUpdate per frame, at the same step as Update; Unity may run several or
                // none in a frame.
                Call(behaviour, "FixedUpdate");
            }
            Physics.Step();
            foreach (var behaviour in Behaviours())
            {
                Call(behaviour, "Update");
            }
            foreach (var (owner, routine, wakeAt) in routines.ToArray())
            {
                if (time + 1e-6 >= wakeAt && routines.Remove((owner, routine, wakeAt)))
                {
                    Advance(owner, routine);
                }
            }
            routines.AddRange(newRoutines);
            newRoutines.Clear();
            foreach (var animator in All<Animator>())
            {
                if (animator.gameObject.activeInHierarchy)
                {
                    animator.Step(step);
                }
            }
            foreach (var gameObject in doomed.ToArray())
            {
                Doom(gameObject);
            }
            doomed.Clear();
            routines.RemoveAll(r => r.owner.gameObject.destroyed);
            Input.EndFrame();
            if (pendingScene != null)
            {
                Load(pendingScene);
            }
        }

        static void Doom(GameObject gameObject)
        {
            gameObject.destroyed = true;
            objects.Remove(gameObject);
            version++;
            gameObject.transform.SetParentRaw(null);
            foreach (var child in gameObject.transform.children.ToArray())
            {
                Doom(child.gameObject);
            }
        }

        // Every component of a type in the scene, in creation order; kept until an object or component comes or goes.
        internal static List<T> All<T>()
        {
            if (!caches.TryGetValue(typeof(T), out var cache) || cache.version != version)
            {
                cache = (version, objects.SelectMany(o => o.components.OfType<T>()).ToList());
                caches[typeof(T)] = cache;
            }
            return (List<T>)cache.list;
        }

        // Started behaviours run; one that is not started yet only gets its Start.
        static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (var behaviour in All<MonoBehaviour>())
            {
                if (behaviour.gameObject.activeInHierarchy && behaviour.enabled)
                {
                    yield return behaviour;
                }
            }
        }

        internal static void Call(Component target, string name, params object[] args)
        {
            var key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
            {
                method = methods[key] = key.Item1.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            if (method == null || (name != "Start" && target is MonoBehaviour { started: false }))
            {
                return;
            }
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Out.WriteLine($"error: {e.InnerException.GetType().Name} in {key.Item1.Name}.{name}: {e.InnerException.Message}");
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Advance(owner, routine);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            routines.RemoveAll(r => r.owner == owner);
            newRoutines.RemoveAll(r => r.Item1 == owner);
        }

        static void Advance(MonoBehaviour owner, IEnumerator routine)
        {
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Out.WriteLine($"error: {e.GetType().Name} in {owner.GetType().Name} coroutine: {e.Message}");
                return;
            }
            if (more)
            {
                double wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
                newRoutines.Add((owner, routine, time + wait));
            }
        }

        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(original, null, map);
            copy.transform.localPosition = original.transform.position;
            copy.transform.localRotation = original.transform.rotation;
            copy.transform.localScale = original.transform.lossyScale;
            // References inside the copied hierarchy point at the copies, as in Unity.
            foreach (var component in map.Values.OfType<Component>())
            {
                for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(component) is Object value && map.TryGetValue(value, out var mapped))
                        {
                            field.SetValue(component, mapped);
                        }
                    }
                }
            }
            version++;
            return copy;
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.SetParentRaw(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var component in source.components.Skip(1))
            {
                var componentCopy = component.Copy();
                componentCopy.gameObject = copy;
                if (componentCopy is MonoBehaviour behaviour)
                {
                    behaviour.started = false;
                }
                copy.components.Add(componentCopy);
                map[component] = componentCopy;
            }
            foreach (var child in source.transform.children.ToArray())
            {
                Copy(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        internal static void Sound(AudioClip clip)
        {
            Out.WriteLine("sound: " + clip);
        }
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Always the fixed step, 0.02 unless changed; Unity's deltaTime is the measured time of
        /// the last frame.
        /// </summary>
        public static float deltaTime => Engine.step;
    }

    /// <summary>Keys by name, the left mouse button and the mouse and movement axes; the start program presses them.</summary>
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>();
        static readonly HashSet<string> down = new HashSet<string>();
        static readonly HashSet<string> up = new HashSet<string>();
        static bool mouseDown;
        static float mouseX;
        static float mouseY;

        public static bool GetKey(string key) => held.Contains(key);
        public static bool GetKeyDown(string key) => down.Contains(key);
        public static bool GetKeyUp(string key) => up.Contains(key);
        /// <summary>
        /// Only the left button; any other button number always gives false here, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

        public static float GetAxis(string axis)
        {
            switch (axis)
            {
                case "Mouse X": return mouseX;
                case "Mouse Y": return mouseY;
                // Raw -1, 0 or 1 from w, a, s and d, changing at once; Unity's default Horizontal
                // and Vertical axes are smoothed and also read the arrow keys.
                case "Horizontal": return (GetKey("d") ? 1 : 0) - (GetKey("a") ? 1 : 0);
                case "Vertical": return (GetKey("w") ? 1 : 0) - (GetKey("s") ? 1 : 0);
                default: return 0;
            }
        }

        public static void Press(string key)
        {
            held.Add(key);
            down.Add(key);
        }

        public static void Release(string key)
        {
            held.Remove(key);
            up.Add(key);
        }

        public static void Click()
        {
            mouseDown = true;
        }

        public static void MoveMouse(float x, float y)
        {
            mouseX = x;
            mouseY = y;
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            mouseDown = false;
            mouseX = mouseY = 0;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory only and lost when the program ends; Unity saves PlayerPrefs to disk.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key) => ints.TryGetValue(key, out var value) ? value : 0;

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            // Only raises the flag that Game checks between frames and commands, so the current
            // frame runs to its end; Unity closes the application.
            Engine.quit = true;
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        /// <summary>
        /// A plain field: setting it has no effect, whereas Unity locks the pointer.
        /// </summary>
        public static CursorLockMode lockState;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene changes at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
        }
    }
}
