// Stand-in for the Unity engine's object model (not Unity itself): Object, GameObject, Component,
// Transform and MonoBehaviour, with only the members that src/ calls and the few a host needs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        // A destroyed object compares equal to null, as Unity's do
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return obj != null;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = SourceOf(original);
            return Instantiate(original, source.transform.position, source.transform.rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = SourceOf(original);
            GameObject copy = source.CloneAt(position, rotation);
            if (original is GameObject)
            {
                return copy as T;
            }
            return copy.components[source.components.IndexOf(original as Component)] as T;
        }

        static GameObject SourceOf(Object original)
        {
            if (original is GameObject gameObject)
            {
                return gameObject;
            }
            return ((Component)original).gameObject;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        // Carried out at the end of the frame, or once the delay has passed in scaled time
        public static void Destroy(Object obj, float t)
        {
            if (obj != null)
            {
                World.destroys.Add((obj, World.time + t));
            }
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject gameObject in World.objects)
            {
                if (gameObject.destroyed || !gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (gameObject is T self)
                {
                    found.Add(self);
                }
                foreach (Component component in gameObject.components)
                {
                    if (component is T match)
                    {
                        found.Add(match);
                    }
                }
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        /// <summary>
        /// Any string is accepted here, and FindGameObjectsWithTag just returns an empty array for
        /// an unknown tag; Unity throws for a tag not defined in the project, both when setting it
        /// and when searching.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject
        {
            get { return this; }
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            World.objects.Add(this);
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            if (was && !activeInHierarchy)
            {
                World.StopInactiveCoroutines();
            }
            if (!was && activeInHierarchy)
            {
                Awaken();
            }
        }

        // Awake for each behaviour below this object that has just become active
        void Awaken()
        {
            foreach (Component component in components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.awoken)
                {
                    behaviour.awoken = true;
                    World.Send(behaviour, "Awake", null);
                }
            }
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    child.gameObject.Awaken();
                }
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            if (component is MonoBehaviour && activeInHierarchy)
            {
                Awaken();
            }
            return component;
        }

        void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                World.behaviours.Add(behaviour);
            }
            if (component is Collider2D collider)
            {
                World.colliders.Add(collider);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T match)
                {
                    return match;
                }
            }
            return default(T);
        }

        /// <summary>
        /// A name is matched whole, so a '/' in it is not read as a path through the hierarchy, as
        /// it is by Unity's Find.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject gameObject in World.objects)
            {
                if (gameObject.name == name && !gameObject.destroyed && gameObject.activeInHierarchy)
                {
                    return gameObject;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject gameObject in World.objects)
            {
                if (gameObject.tag == tag && !gameObject.destroyed && gameObject.activeInHierarchy)
                {
                    found.Add(gameObject);
                }
            }
            return found.ToArray();
        }

        // A clone at root level: each component a new instance with the public and serialized fields copied,
        // references to the original object or its components pointed at the clone's
        internal GameObject CloneAt(Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(name + "(Clone)");
            copy.tag = tag;
            copy.active = active;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.localScale = transform.localScale;
            // Only this object's own components are copied; its children are not cloned, unlike
            // Unity's Instantiate, which copies the whole hierarchy.
            for (int i = 1; i < components.Count; i++)
            {
                Type type = components[i].GetType();
                Component component = (Component)Activator.CreateInstance(type, true);
                copy.Attach(component);
            }
            for (int i = 1; i < components.Count; i++)
            {
                for (Type type = components[i].GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                        {
                            // A list or array in a field ends up shared between original and
                            // clone, whereas Unity serializes it into a separate copy for the
                            // clone.
                            object value = field.GetValue(components[i]);
                            if (ReferenceEquals(value, this))
                            {
                                value = copy;
                            }
                            else if (value is Component own && ReferenceEquals(own.gameObject, this))
                            {
                                value = copy.components[components.IndexOf(own)];
                            }
                            field.SetValue(copy.components[i], value);
                        }
                    }
                }
            }
            if (copy.activeInHierarchy)
            {
                copy.Awaken();
            }
            return copy;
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
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        // The parent decides activity only: a child keeps its own world position
        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public void SetParent(Transform value)
        {
            if (parentTransform is not null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = value;
            if (value is not null)
            {
                value.children.Add(this);
            }
        }

        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return World.StartCoroutine(this, routine);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double wakeTime;
        internal int wakeFrame;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
