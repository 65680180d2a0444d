// Stand-in for the Unity engine's player loop: it builds the scenes that the start registers,
// calls Awake, Start, FixedUpdate, Update, the coroutines and OnGUI of every live script, copies
// and destroys objects, and takes the start's input. It renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        private sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public int afterFrame;
            public double untilTime;
        }

        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly List<GameObject> liveObjects = new List<GameObject>();
        private static readonly List<Component> liveComponents = new List<Component>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        private static bool buildingScene;
        private static bool buildingPrefab;
        private static bool inFrame;
        private static string pendingScene;

        /// <summary>Frames begun since the program started; game time is 0.02 s a frame.</summary>
        public static int FrameCount { get; private set; }

        public static string SceneName { get; private set; }

        public static IEnumerable<GameObject> LiveObjects { get { return liveObjects.ToArray(); } }

        /// <summary>
        /// In this stub, game time advances a fixed 0.02 s per frame. Unity's Time.time follows the
        /// real duration of each frame.
        /// </summary>
        internal static double GameTime { get { return (inFrame ? FrameCount - 1 : FrameCount) * 0.02; } }

        public static void RegisterScene(string sceneName, Action build)
        {
            scenes[sceneName] = build;
        }

        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            prefabBuilders[path] = build;
            prefabs.Remove(path);
        }

        /// <summary>Outside a frame the scene is replaced at once; inside one, at its end.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!scenes.ContainsKey(sceneName)) throw new ArgumentException("no scene named " + sceneName);
            // Outside a frame, this stub replaces the scene at once. Unity's
            // SceneManager.LoadScene always completes the load in the next frame.
            if (inFrame)
            {
                pendingScene = sceneName;
                return;
            }
            foreach (GameObject live in liveObjects.ToArray()) Destroy(live);
            routines.Clear();
            SceneName = sceneName;
            Console.WriteLine("scene: " + sceneName);
            buildingScene = true;
            try { scenes[sceneName](); }
            finally { buildingScene = false; }
            foreach (Component component in liveComponents.ToArray())
            {
                if (!component.awoken && !component.gameObject.destroyed) Awake(component);
            }
        }

        /// <summary>The pointer (mouse or touch) for the coming frames, in pixels from the bottom
        /// left. A press counts as "down" in the first frame it is held.</summary>
        public static void SetPointer(bool held, float x, float y)
        {
            Input.mouseButtonDown = held && !Input.mouseButtonHeld;
            Input.mouseButtonHeld = held;
            Input.mousePosition = new Vector3(x, y, 0);
        }

        public static void SetKey(bool held)
        {
            Input.keyDown = held && !Input.keyHeld;
            Input.keyHeld = held;
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        public static void Frame()
        {
            FrameCount++;
            inFrame = true;
            try
            {
                Component[] snapshot = liveComponents.ToArray();
                foreach (Component component in snapshot)
                {
                    if (Alive(component) && !component.started)
                    {
                        component.started = true;
                        Send(component, "Start");
                    }
                }
                // FixedUpdate is sent exactly once per frame here. Unity sends it zero or more
                // times per frame, according to its fixed timestep.
                SendAll(snapshot, "FixedUpdate");
                SendAll(snapshot, "Update");
                foreach (Routine routine in routines.ToArray())
                {
                    if (!Alive(routine.owner))
                    {
                        routines.Remove(routine);
                    }
                    else if (FrameCount > routine.afterFrame && GameTime >= routine.untilTime)
                    {
                        routines.Remove(routine);
                        Step(routine);
                    }
                }
                // OnGUI is sent once per frame here. Unity may call it several times per frame,
                // once for each GUI event.
                SendAll(snapshot, "OnGUI");
            }
            finally
            {
                inFrame = false;
                Input.mouseButtonDown = false;
                Input.keyDown = false;
            }
            if (pendingScene != null)
            {
                string sceneName = pendingScene;
                pendingScene = null;
                LoadScene(sceneName);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            Step(new Routine { owner = owner, steps = steps });
        }

        private static void Step(Routine routine)
        {
            if (!routine.steps.MoveNext()) return;
            WaitForSeconds wait = routine.steps.Current as WaitForSeconds;
            routine.afterFrame = FrameCount;
            routine.untilTime = wait != null ? GameTime + wait.seconds : 0;
            routines.Add(routine);
        }

        internal static void Register(GameObject gameObject)
        {
            if (buildingPrefab) return;
            gameObject.live = true;
            liveObjects.Add(gameObject);
        }

        internal static void Added(Component component)
        {
            if (!component.gameObject.live) return;
            liveComponents.Add(component);
            if (!buildingScene) Awake(component);
        }

        internal static GameObject Find(string name)
        {
            foreach (GameObject live in liveObjects)
            {
                if (live.name == name) return live;
            }
            return null;
        }

        internal static Object LoadPrefab(string path)
        {
            GameObject prefab;
            if (prefabs.TryGetValue(path, out prefab)) return prefab;
            Func<GameObject> build;
            if (!prefabBuilders.TryGetValue(path, out build)) return null;
            buildingPrefab = true;
            try { prefab = build(); }
            finally { buildingPrefab = false; }
            prefabs[path] = prefab;
            return prefab;
        }

        /// <summary>Copies the original's object with its children into the live scene. Fields
        /// that pointed into the original point into the copy; Awake runs at once.</summary>
        internal static Object Copy(Object original, Vector3? position, Quaternion? rotation)
        {
            Component originalComponent = original as Component;
            GameObject root = originalComponent != null ? originalComponent.gameObject : (GameObject)original;
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            List<Component> added = new List<Component>();
            GameObject copy = CopyObject(root, null, copies, added);
            copy.name = root.name + "(Clone)";
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, copies);
            }
            foreach (Component component in added) Added(component);
            return copies[original];
        }

        private static GameObject CopyObject(GameObject source, Transform parent, Dictionary<Object, Object> copies, List<Component> added)
        {
            GameObject copy = new GameObject(source.name);
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            copy.transform.position = source.transform.position;
            copy.transform.rotation = source.transform.rotation;
            copy.transform.SetParent(parent);
            foreach (Component component in source.components)
            {
                if (component is Transform) continue;
                Component copied = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(copied);
                copies[component] = copied;
                added.Add(copied);
            }
            foreach (Transform child in source.transform.children.ToArray())
            {
                CopyObject(child.gameObject, copy.transform, copies, added);
            }
            return copy;
        }

        /// <summary>Public fields of the game's scripts are copied, as the engine copies what it
        /// saves; the stand-ins' own state is copied whole.</summary>
        private static void CopyFields(Object source, Object copy, Dictionary<Object, Object> copies)
        {
            for (Type type = source.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields marked SerializeField are not copied here, although Unity's
                    // Instantiate copies them.
                    if (!field.IsPublic && type.Assembly != typeof(Engine).Assembly) continue;
                    object value = field.GetValue(source);
                    Object target = value as Object;
                    Object counterpart;
                    if (target != null && copies.TryGetValue(target, out counterpart)) value = counterpart;
                    field.SetValue(copy, value);
                }
            }
        }

        /// <summary>
        /// Objects leave the scene at once and no OnDestroy is sent. In Unity, Object.Destroy
        /// completes after the current update loop and calls OnDestroy.
        /// </summary>
        internal static void Destroy(GameObject gameObject)
        {
            if (gameObject.destroyed) return;
            gameObject.destroyed = true;
            foreach (Transform child in gameObject.transform.children.ToArray()) Destroy(child.gameObject);
            gameObject.transform.SetParent(null);
            liveObjects.Remove(gameObject);
            foreach (Component component in gameObject.components) liveComponents.Remove(component);
        }

        private static bool Alive(Component component)
        {
            return !component.gameObject.destroyed;
        }

        /// <summary>
        /// Only Awake is sent. Unity also sends OnEnable right after Awake.
        /// </summary>
        private static void Awake(Component component)
        {
            component.awoken = true;
            Send(component, "Awake");
        }

        private static void SendAll(Component[] snapshot, string message)
        {
            foreach (Component component in snapshot)
            {
                if (Alive(component) && component.started) Send(component, message);
            }
        }

        private static void Send(Component component, string message)
        {
            if (!(component is MonoBehaviour)) return;
            Type type = component.GetType();
            string key = type.FullName + "." + message;
            MethodInfo method;
            if (!messages.TryGetValue(key, out method))
            {
                method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                messages[key] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(component, null);
            }
            catch (TargetInvocationException e)
            {
                // A script's exception is rethrown here and ends the frame. Unity logs the
                // exception and goes on with the other scripts.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
