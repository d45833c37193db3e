// Stand-in for the Unity engine (no renderer): objects, components and the hierarchy.
// Covers Object's null rule, Destroy, DontDestroyOnLoad and FindObjectsOfType, GameObject,
// Component, Behaviour, MonoBehaviour, Transform, RectTransform, SerializeField and Debug, with
// only the members the game's scripts and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Components keep a name field of their own, which AddComponent leaves null, while Unity's
        /// Component.name reads and writes its GameObject's name.
        /// </summary>
        public string name;

        internal virtual bool Alive => true;

        // A destroyed object equals null and is false.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || !a.Alive, bNull = b is null || !b.Alive;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        public override bool Equals(object o) => base.Equals(o);

        public override int GetHashCode() => base.GetHashCode();

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            // Only GameObjects are queued here; destroying a component does nothing in this stub,
            // while Unity removes that component.
            if (obj is GameObject gameObject) PlayerLoop.destroying.Add(gameObject);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            if (obj is GameObject gameObject) gameObject.kept = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed, kept;
        private bool active = true;

        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
            transform = Attach(new Transform());
        }

        internal override bool Alive => !destroyed;

        public Transform transform { get; private set; }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only sets the flag; this stub makes no OnEnable or OnDisable calls, which Unity makes
        /// when activation changes.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = Attach(new T());
            // UI components need a RectTransform, which takes the place of the plain one.
            if (component is EventSystems.UIBehaviour && !(transform is RectTransform))
            {
                Transform plain = transform;
                transform = Attach(new RectTransform { localPosition = plain.localPosition, localRotation = plain.localRotation });
                transform.SetParent(plain.parent, false);
                plain.SetParent(null, false);
                components.Remove(plain);
            }
            if (component is MonoBehaviour behaviour) PlayerLoop.Awake(behaviour);
            return component;
        }

        private T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        // The object itself and every depth below it, skipping inactive objects.
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject gameObject, List<T> found)
        {
            if (!gameObject.activeInHierarchy) return;
            found.AddRange(gameObject.components.OfType<T>());
            foreach (Transform child in gameObject.transform.children) Collect(child.gameObject, found);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        internal override bool Alive => gameObject.Alive;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => PlayerLoop.StartCoroutine(this, routine);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Quaternion localRotation = Quaternion.identity;

        public Vector3 localPosition;

        public Transform parent { get; private set; }

        public Vector3 position
        {
            get => parent is null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent is null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent is null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 right => rotation * new Vector3(1, 0, 0);

        public Vector3 up => rotation * new Vector3(0, 1, 0);

        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 oldPosition = position;
            Quaternion oldRotation = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = oldPosition;
                rotation = oldRotation;
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta, anchoredPosition;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public static class Debug
    {
        // Unity's player log: standard error.
        public static void Log(object message) => Console.Error.WriteLine(message);

        internal static void LogException(Exception exception) => Console.Error.WriteLine(exception);

        // No renderer: nothing is drawn.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f)
        {
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }
}
