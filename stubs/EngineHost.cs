// Stand-in for the Unity engine: the calls that Unity makes itself, for the host that plays the game
// (example/) and for the tests. Not a Unity class: it registers scene builders, marks prefab assets,
// plays frames, presses keys, resets everything and holds the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Purchasing;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameStep = 0.02f;                           // Unscaled seconds in one frame.

        internal static readonly List<GameObject> objects = new List<GameObject>();   // Live objects, in the order they went live.
        internal static readonly List<GameObject> created = new List<GameObject>();   // Made by the host, not yet in a scene.
        internal static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        private static string sceneToLoad;
        private static string dataPath;
        private static KeyCode? pressedKey;
        internal static int frameCount;

        public static string SceneName { get; private set; }

        public static int Vibrations { get; internal set; }

        // The live objects of the loaded scene and those kept through loads.
        public static IEnumerable<GameObject> Objects
        {
            get { return objects.ToList(); }
        }

        // Application.persistentDataPath: a folder under the user's local data folder unless the host sets one.
        public static string DataPath
        {
            get
            {
                string path = dataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DiceGame");
                Directory.CreateDirectory(path);
                return path;
            }
            set { dataPath = value; }
        }

        // The builder makes the scene's objects with new GameObject; they wake once the whole scene exists.
        public static void RegisterScene(string name, Action build)
        {
            sceneBuilders[name] = build;
        }

        // A prefab asset lives outside any scene: no calls, no physics, not found by tag.
        public static void MarkPrefab(GameObject prefab)
        {
            foreach (Transform t in prefab.transform.Walk())
            {
                created.Remove(t.gameObject);
            }
        }

        // Input.GetKeyDown is true for the key in the next frame.
        public static void PressKey(KeyCode key)
        {
            pressedKey = key;
        }

        public static void Play(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameStep); i > 0; i--)
            {
                PlayFrame();
            }
        }

        public static void PlayFrame()
        {
            frameCount++;
            Time.deltaTime = FrameStep * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.keyDown = pressedKey;
            pressedKey = null;

            // Starts, also of behaviours that other Starts add.
            for (bool started = true; started;)
            {
                started = false;
                foreach (MonoBehaviour behaviour in pendingStarts.ToList())
                {
                    if (!behaviour)
                    {
                        pendingStarts.Remove(behaviour);
                    }
                    else if (behaviour.gameObject.activeInHierarchy)
                    {
                        pendingStarts.Remove(behaviour);
                        behaviour.started = started = true;
                        Call(behaviour, "Start");
                    }
                }
            }

            foreach (GameObject obj in objects.ToList())
            {
                Rigidbody body = obj.GetComponent<Rigidbody>();
                if (body && obj.activeInHierarchy)
                {
                    body.Step(Time.deltaTime);
                }
            }

            foreach (GameObject obj in objects.ToList())
            {
                foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>().ToList())
                {
                    if (behaviour.started && behaviour && obj.activeInHierarchy)
                    {
                        Call(behaviour, "Update");
                    }
                }
            }

            foreach (Coroutine routine in coroutines.ToList())
            {
                if (!routine.Stopped && routine.Ready)
                {
                    routine.Step();
                }
            }
            coroutines.RemoveAll(routine => routine.Stopped);

            foreach (Object obj in destroyQueue.ToList())
            {
                if (obj is GameObject gameObject)
                {
                    Remove(gameObject);
                }
                else if (obj is Component component)
                {
                    component.destroyed = true;
                    component.gameObject.components.Remove(component);
                }
            }
            destroyQueue.Clear();

            if (sceneToLoad != null)
            {
                Load(sceneToLoad);
            }
            Input.keyDown = null;
        }

        // Clears the engine, for a test that starts the game anew.
        public static void Reset()
        {
            objects.Clear();
            created.Clear();
            pendingStarts.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            sceneBuilders.Clear();
            sceneToLoad = SceneName = dataPath = null;
            pressedKey = Input.keyDown = null;
            frameCount = Vibrations = 0;
            Time.time = Time.deltaTime = 0f;
            Time.timeScale = 1f;
            StandInStore.approveNextPurchase = false;
        }

        internal static void RequestScene(string name)
        {
            if (sceneBuilders.ContainsKey(name))
            {
                sceneToLoad = name;
            }
            else
            {
                Debug.Log("Error: scene '" + name + "' is not registered, so it cannot be loaded.");
            }
        }

        internal static void Awaken(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                Call(behaviour, "Awake");
                pendingStarts.Add(behaviour);
            }
        }

        // Copies the object with its children, components and their field values. The copy wakes at once.
        internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Copy(original, null);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            GoLive(copy.transform.Walk().Select(t => t.gameObject).ToList());
            return copy;
        }

        private static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name, false);
            copy.tag = original.tag;
            copy.SetActive(original.activeSelf);
            copy.transform.SetParent(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                Component clone = (Component)Activator.CreateInstance(component.GetType());
                for (Type type = component.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        field.SetValue(clone, field.GetValue(component));
                    }
                }
                if (clone is Renderer renderer && renderer.material != null)
                {
                    renderer.material = new Material(renderer.material);
                }
                copy.Attach(clone);
            }
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, copy.transform);
            }
            return copy;
        }

        // Destroys every scene object not kept through loads, builds the scene, then wakes it.
        private static void Load(string name)
        {
            sceneToLoad = null;
            foreach (GameObject obj in objects.ToList())
            {
                Transform root = obj.transform;
                while (root.parent != null)
                {
                    root = root.parent;
                }
                if (!root.gameObject.persistent)
                {
                    Remove(obj);
                }
            }
            SceneName = name;
            sceneBuilders[name]();
            List<GameObject> made = created.ToList();
            created.Clear();
            GoLive(made);
        }

        // Every object joins the game before any of them wakes.
        private static void GoLive(List<GameObject> made)
        {
            made.ForEach(obj => obj.live = true);
            objects.AddRange(made);
            made.ForEach(obj => obj.components.ToList().ForEach(Awaken));
        }

        private static void Remove(GameObject gameObject)
        {
            gameObject.transform.parent?.children.Remove(gameObject.transform);
            foreach (Transform t in gameObject.transform.Walk())
            {
                t.gameObject.destroyed = true;
                t.gameObject.components.ForEach(component => component.destroyed = true);
                objects.Remove(t.gameObject);
            }
        }

        // Calls a behaviour's own Awake, Start or Update, public or not, if it has one.
        private static void Call(MonoBehaviour behaviour, string method)
        {
            MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null)
            {
                ((Action)info.CreateDelegate(typeof(Action), behaviour))();
            }
        }
    }
}
