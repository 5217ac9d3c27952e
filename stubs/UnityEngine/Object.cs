// Stand-in for the Unity engine (not the engine): objects, game objects, components and transforms.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of what a scene holds. A destroyed object equals null, as the engine's does.
    /// </summary>
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aIsNull = a is null || a.destroyed, bIsNull = b is null || b.destroyed;
            return aIsNull || bIsNull ? aIsNull && bIsNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Copies the whole hierarchy with its components' field values; fields that point inside
        /// it point at the copies. The copy starts fresh, active or inactive as the original is.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copies = new Dictionary<Object, Object>();
            GameObject clone = Copy(original, copies);
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;

            foreach (Component component in copies.Values.OfType<Component>())
            {
                for (System.Type type = component.GetType(); type != null; type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(component) is Object value && copies.TryGetValue(value, out Object copy))
                            field.SetValue(component, copy);
                    }
                }
                component.Fresh();
            }

            Engine.Wake(clone);
            return clone;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> copies)
        {
            var clone = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            copies[original] = clone;
            copies[original.transform] = clone.transform;

            foreach (Component component in original.components)
            {
                var copy = (Component)component.MemberwiseClone();
                clone.components.Add(copy);
                copies[component] = copy;
            }

            foreach (Transform child in original.transform.children)
            {
                GameObject childClone = Copy(child.gameObject, copies);
                childClone.transform.parent = clone.transform;
                childClone.transform.localPosition = child.localPosition;
            }

            return clone;
        }

        /// <summary>
        /// Takes the object and its children out of the scene at the end of the frame.
        /// </summary>
        public static void Destroy(GameObject obj) => Engine.destroying.Add(obj);

        public static void DontDestroyOnLoad(GameObject target) { }

        public static T FindAnyObjectByType<T>() where T : Object => Engine.Active<T>().FirstOrDefault();

        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object => Engine.Active<T>().ToArray();
    }

    public enum FindObjectsSortMode { None, InstanceID }

    /// <summary>
    /// An object in the scene, or kept out of it as a prefab (see Engine.Prefab).
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;

        public string tag = "Untagged";

        public Transform transform { get; }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy =>
            activeSelf && !destroyed && (transform.parent is null ? !isPrefab : transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            Engine.Wake(this);
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() where T : class
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
                found ??= child.gameObject.GetComponentInChildren<T>();
            return found;
        }

        /// <summary>
        /// Calls the named method, public or not, on every script of this object.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
                Engine.Send(behaviour, methodName);
        }

        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();

        /// <summary>
        /// Gives a copy made by Instantiate state of its own.
        /// </summary>
        internal virtual void Fresh() { }
    }

    /// <summary>
    /// Position only: children keep their offset from their parent and move with it.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPosition;

        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform is null ? value : value - parentTransform.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }
}
