// Stand-in for the Unity engine (no renderer): the player loop, time, input, coroutines and scene
// loading. The host registers a builder per scene, sets the input and runs frames at 60 a second.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> destroying = new List<GameObject>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly List<MonoBehaviour> unawakened = new List<MonoBehaviour>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static bool building;

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public double until;
        }

        // One frame: Start, physics, Update, coroutines, then Destroy and a pending scene load.
        public static void Frame()
        {
            Time.Advance();
            List<MonoBehaviour> behaviours = GameObject.all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (Runs(behaviour) && !behaviour.started)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                body.position += body.velocity * Time.deltaTime;
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (Runs(behaviour) && behaviour.started) Send(behaviour, "Update");
            }
            foreach (Routine routine in routines.ToList())
            {
                if (!routine.owner.gameObject.activeInHierarchy) routines.Remove(routine);
                else if (routine.body.Current is WaitForSeconds ? Time.now >= routine.until : Time.frameCount > routine.frame)
                {
                    if (!Step(routine)) routines.Remove(routine);
                }
            }
            while (destroying.Count > 0)
            {
                List<GameObject> dying = destroying.ToList();
                destroying.Clear();
                dying.ForEach(Kill);
            }
            SceneManager.Apply();
            Input.EndFrame();
        }

        private static bool Runs(MonoBehaviour behaviour) => behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        // Awake, Start, Update and OnDestroy are found by name, private ones too. An exception is
        // logged and the frame goes on, as in Unity.
        private static void Send(MonoBehaviour behaviour, string message)
        {
            Type type = behaviour.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                }
                messages[(type, message)] = method;
            }
            try
            {
                // A Start that returns IEnumerator is invoked here but its enumerator is dropped,
                // so none of its body runs. Unity runs such a Start as a coroutine.
                method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Awake(MonoBehaviour behaviour)
        {
            if (building) unawakened.Add(behaviour);
            else Send(behaviour, "Awake");
        }

        // Runs to the first yield at once.
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            if (Step(routine)) routines.Add(routine);
        }

        private static bool Step(Routine routine)
        {
            try
            {
                if (!routine.body.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
            routine.frame = Time.frameCount;
            if (routine.body.Current is WaitForSeconds wait) routine.until = Time.now + wait.seconds;
            return true;
        }

        internal static void Kill(GameObject gameObject)
        {
            if (gameObject.destroyed) return;
            gameObject.transform.children.ToList().ForEach(child => Kill(child.gameObject));
            gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(b => Send(b, "OnDestroy"));
            gameObject.destroyed = true;
            gameObject.transform.SetParent(null, false);
            GameObject.all.Remove(gameObject);
        }

        // Builds a scene: every new component gets Awake once the builder has set its links.
        internal static void Build(Action builder)
        {
            building = true;
            builder();
            building = false;
            List<MonoBehaviour> awakening = unawakened.ToList();
            unawakened.Clear();
            awakening.ForEach(b => Send(b, "Awake"));
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        internal static double now;
        internal static int frameCount;

        public static float timeScale = 1f;

        public static float deltaTime { get; private set; }

        // Scaled time, so it stands still at timeScale 0.
        public static float time => (float)now;

        internal static void Advance()
        {
            // Each frame lasts a fixed 1/60 second times timeScale. Unity measures the real frame
            // time.
            deltaTime = timeScale / 60f;
            now += deltaTime;
            frameCount++;
        }
    }

    public enum KeyCode
    {
        A, D, L, P, S, W
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
        private static bool clicked;

        // Screen pixels, set by the host.
        public static Vector3 mousePosition { get; set; }

        // The host's calls: keys held until the next Hold, and a key or the left button pressed
        // for the next frame only.
        public static void Hold(IEnumerable<KeyCode> keys)
        {
            held.Clear();
            held.UnionWith(keys);
        }

        public static void Press(KeyCode key) => pressed.Add(key);

        public static void Click() => clicked = true;

        internal static void EndFrame()
        {
            pressed.Clear();
            clicked = false;
        }

        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

        public static bool GetMouseButtonDown(int button) => button == 0 && clicked;

        /// <summary>
        /// Only Horizontal and Vertical are read, from W, A, S and D. Any other name gives 0 here,
        /// whereas Unity throws an ArgumentException for an axis not set up in the Input Manager.
        /// </summary>
        public static float GetAxisRaw(string axisName) =>
            axisName == "Horizontal" ? Key(KeyCode.D) - Key(KeyCode.A) : axisName == "Vertical" ? Key(KeyCode.W) - Key(KeyCode.S) : 0f;

        private static float Key(KeyCode key) => held.Contains(key) || pressed.Contains(key) ? 1f : 0f;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static string active, pending;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        // The host's call: what a scene holds, built in code.
        public static void Register(string sceneName, Action builder) => builders[sceneName] = builder;

        // Takes effect at the end of the frame.
        public static void LoadScene(string sceneName) => pending = sceneName;

        public static Scene GetActiveScene() => new Scene { name = active };

        internal static void Apply()
        {
            if (pending == null) return;
            active = pending;
            pending = null;
            GameObject.all.Where(g => g.transform.parent is null && !g.kept).ToList().ForEach(PlayerLoop.Kill);
            // A scene name that was never registered throws KeyNotFoundException here, after the
            // old scene is already gone. Unity logs an error and loads nothing.
            PlayerLoop.Build(builders[active]);
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }
    }
}
