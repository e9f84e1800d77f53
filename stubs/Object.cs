// Stand-in for the Unity engine: objects, game objects, components, transforms and behaviours with
// their coroutines, following Unity's rules for the parts the game uses. A destroyed object equals
// null, and destruction waits for the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        private static bool Alive(Object obj)
        {
            return (object)obj != null && !obj.destroyed;
        }

        public static implicit operator bool(Object obj)
        {
            return Alive(obj);
        }

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            return Alive(a) && Alive(b) ? ReferenceEquals(a, b) : Alive(a) == Alive(b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object obj && this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        // Takes effect at the end of the current frame.
        public static void Destroy(Object obj)
        {
            if (obj)
            {
                EngineHost.destroyQueue.Add(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject gameObject = target is Component component ? component.gameObject : (GameObject)target;
            gameObject.persistent = true;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            return EngineHost.Instantiate(original, position, rotation);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool live;                 // Part of the running game, rather than being built or a prefab asset.
        internal bool persistent;           // Kept through scene loads.
        private bool active = true;

        public string tag = "Untagged";

        // A game object made by the host joins the scene when the scene is complete.
        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool madeByHost)
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            if (madeByHost)
            {
                EngineHost.created.Add(this);
            }
        }

        public Transform transform { get; }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;
        }

        // The component wakes at once on a live object; its Start comes before its first Update.
        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Attach(new T());
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (live)
            {
                EngineHost.Awaken(component);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        // The object itself first, then its active children depth first.
        public T[] GetComponentsInChildren<T>()
        {
            return transform.Walk().Where(t => t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
        }

        // The earliest-made active object with the tag, else null.
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return EngineHost.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public sealed class Transform : Component
    {
        internal Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        // Keeps the world position and rotation.
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
        }

        // Rotates by Euler angles in degrees around the object's own axes.
        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        public void LookAt(Transform target)
        {
            rotation = Quaternion.LookRotation(target.position - position);
        }

        // This transform, then its children depth first.
        internal IEnumerable<Transform> Walk()
        {
            return new[] { this }.Concat(children.ToList().SelectMany(child => child.Walk()));
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        // Runs the routine at once up to its first yield.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return new Coroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
            }
        }
    }

    public sealed class Coroutine
    {
        private readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        internal bool done;
        private int yieldFrame;
        private float resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            Step();
            EngineHost.coroutines.Add(this);
        }

        // A destroyed or inactive object's coroutines stop.
        internal bool Stopped
        {
            get { return done || !owner || !owner.gameObject.activeInHierarchy; }
        }

        // Waits at least one frame, and for WaitForSeconds until that much scaled time has passed.
        internal bool Ready
        {
            get { return yieldFrame < EngineHost.frameCount && Time.time >= resumeTime; }
        }

        internal void Step()
        {
            done = !routine.MoveNext();
            yieldFrame = EngineHost.frameCount;
            resumeTime = Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0f);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
