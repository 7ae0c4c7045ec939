// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// ScriptableObject, Transform and RectTransform. A Transform's world position is its parent's
// world position plus its local one: rotation and scale do not compose.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        public HideFlags hideFlags;
        internal bool destroyed;

        static bool Alive(Object o) => (object)o != null && !o.destroyed;

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Clones a GameObject with its children and components; fields that point into the cloned
        /// hierarchy point at the clones. The clone wakes at once.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            Engine.holding++;
            // Only a GameObject can be cloned here: for any other original the cast gives null and
            // Clone throws on it, whereas Unity also clones a component's GameObject and returns
            // the copied component.
            var clone = Clone(original as GameObject, null, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
                    {
                        // Copies every instance field declared below Component, private and
                        // non-serialized ones included, whereas Unity copies only serialized
                        // fields.
                        foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            var value = field.GetValue(from);
                            field.SetValue(pair.Value, value is Object o && map.TryGetValue(o, out var cloned) ? cloned : value);
                        }
                    }
                }
            }
            clone.name += "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Engine.holding--;
            Engine.WakeAll();
            return (T)(Object)clone;
        }

        static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(original.name);
            clone.activeSelf = original.activeSelf;
            clone.transform.SetParent(parent);
            clone.transform.localPosition = original.transform.localPosition;
            clone.transform.localRotation = original.transform.localRotation;
            clone.transform.localScale = original.transform.localScale;
            map[original] = clone;
            foreach (var component in original.components)
            {
                map[component] = component is Transform ? clone.transform : clone.AddComponent(component.GetType());
            }
            foreach (var child in original.transform.children)
            {
                Clone(child.gameObject, clone.transform, map);
            }
            return clone;
        }

        /// <summary>Takes effect at the end of the frame; a GameObject goes with its children.</summary>
        public static void Destroy(Object obj) => Engine.doomed.Add(obj);

        /// <summary>
        /// The cast throws for a component, whereas Unity's DontDestroyOnLoad accepts one and keeps
        /// its GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        // stand-in only: the live components of a type, in creation order.
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(o => o.Live).SelectMany(o => o.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        public bool isPrefab; // stand-in only: a prefab asset gets no messages and is only cloned

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        GameObject root => transform.parent == null ? this : transform.parent.gameObject.root;
        internal bool Live => !destroyed && activeInHierarchy && !root.isPrefab;
        internal bool Kept => root.kept;

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.WakeAll();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            if (component is Transform rect)
            {
                // A RectTransform replaces the Transform.
                rect.SetParent(transform.parent);
                rect.localPosition = transform.localPosition;
                transform.SetParent(null);
                components[0] = rect;
            }
            else
            {
                components.Add(component);
            }
            Engine.WakeAll();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(routine);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only constructs the object: unlike Unity, no Awake or OnEnable is sent.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent => parentTransform;
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        /// <summary>
        /// Always the local rotation, even under a rotated parent, unlike Unity, where rotation is
        /// the world rotation.
        /// </summary>
        public Quaternion rotation { get => localRotation; set => localRotation = value; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        /// <summary>Keeps the world position, as Unity does.</summary>
        public void SetParent(Transform newParent)
        {
            var world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = world;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMax;
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }
}
