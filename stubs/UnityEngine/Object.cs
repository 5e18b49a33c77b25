// A stand-in for the Unity engine, not the engine: objects, the hierarchy and the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        public static implicit operator bool(Object obj) => obj is not null && !obj.destroyed;

        /// <summary>
        /// Destruction happens at once here; Unity's Destroy waits until the end of the current
        /// frame.
        /// </summary>
        public static void Destroy(Object obj) => DestroyImmediate(obj);

        public static void DestroyImmediate(Object obj)
        {
            // Only a GameObject is destroyed here, and no OnDestroy message is sent. Unity also
            // destroys a lone component and calls OnDestroy.
            if (obj is not GameObject go || go.destroyed) return;
            go.transform.SetParent(null, true);
            foreach (GameObject child in go.transform.Descendants().Select(t => t.gameObject).ToList())
            {
                child.destroyed = true;
                child.components.ForEach(c => c.destroyed = true);
                GameObject.all.Remove(child);
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original is Component component ? component.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            foreach (Transform t in source.transform.Descendants())
            {
                var go = (GameObject)t.gameObject.MemberwiseClone();
                map[t.gameObject] = go;
                t.gameObject.components.ForEach(c => map[c] = (Object)c.MemberwiseClone());
                GameObject.all.Add(go);
            }
            foreach (Object copy in map.Values)
            {
                for (Type type = copy.GetType(); type != typeof(object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(copy);
                        if (value is Object obj && map.TryGetValue(obj, out Object mapped)) field.SetValue(copy, mapped);
                        else if (value is IList list && value.GetType().IsGenericType)
                        {
                            var own = (IList)Activator.CreateInstance(value.GetType());
                            foreach (object item in list) own.Add(item is Object o && map.TryGetValue(o, out Object m) ? m : item);
                            field.SetValue(copy, own);
                        }
                    }
                }
            }
            var root = (GameObject)map[source];
            root.name = source.name + "(Clone)";
            root.transform.parentTransform = null;
            root.transform.localPosition = source.transform.position;
            root.transform.localRotation = source.transform.rotation;
            foreach (Object copy in map.Values) if (copy is Component c) Engine.Send(c, "Awake");
            return (T)map[original];
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            all.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform { get; private set; }
        public int layer { get; set; }
        public bool activeSelf { get; private set; } = true;
        internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes here; Unity also sends OnEnable or OnDisable to the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component
        {
            foreach (RequireComponent require in typeof(T).GetCustomAttributes<RequireComponent>(true))
            {
                foreach (Type type in require.types)
                {
                    if (!components.Any(type.IsInstanceOfType)) AddComponent(type);
                }
            }
            return (T)AddComponent(typeof(T));
        }

        Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            // Awake is sent at once here even when the object is inactive, whereas Unity waits
            // until the object becomes active in the hierarchy.
            Engine.Send(component, "Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// No Awake or OnEnable is sent here, unlike Unity's CreateInstance.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Transform parent => parentTransform;
        public int childCount => children.Count;
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 up => rotation * Vector3.up;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

        public void Translate(Vector3 translation) => position = position + rotation * translation;

        internal IEnumerable<Transform> Descendants() => children.SelectMany(c => c.Descendants()).Prepend(this);
    }

    // The stand-in's own player loop, not an engine API: one frame of Start and Update.
    public static class Engine
    {
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            List<MonoBehaviour> behaviours = GameObject.all.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour && started.Add(behaviour)) Send(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour) Send(behaviour, "Update");
            }
        }

        internal static void Send(Component component, string message)
        {
            component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(component, null);
        }
    }
}
