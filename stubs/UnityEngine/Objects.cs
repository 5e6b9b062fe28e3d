// Stand-in for the Unity engine: objects, GameObjects, components and transforms, with the
// hierarchy and active state that the scripts rely on. Only what the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string m_Name;
        internal bool destroyed;

        public virtual string name { get => m_Name; set => m_Name = value; }

        /// <summary>Clones the whole hierarchy of the original as Unity does (see Cloner).</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Instantiate(original, parent);

        /// <summary>
        /// The object is marked destroyed at once. Unity waits until the end of the current frame,
        /// so in Unity the object still compares unequal to null until then.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
                obj.DestroyNow();
        }

        /// <summary>
        /// A component destroyed on its own gets neither OnDisable nor OnDestroy here; Unity sends
        /// both to a script that was active.
        /// </summary>
        internal virtual void DestroyNow() => destroyed = true;

        // Like Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool m_Active = true;

        /// <summary>A new object has a RectTransform and, until it gets a parent, is a scene root.</summary>
        public GameObject(string name)
        {
            this.name = name;
            Attach(new RectTransform());
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_Active == value)
                return;
            m_Active = value;
            Messages.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Attach((Component)Activator.CreateInstance(typeof(T), true));
            Messages.Refresh(this);
            return component;
        }

        internal Component Attach(Component component)
        {
            component.m_GameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
                Frames.Register(behaviour);
            return component;
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();

        /// <summary>Itself first, then its children depth-first.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (destroyed || !includeInactive && !activeInHierarchy)
                return;
            found.AddRange(components.Where(c => !c.destroyed).OfType<T>());
            foreach (var child in transform.children)
                child.gameObject.Collect(found, includeInactive);
        }

        /// <summary>
        /// Through Refresh, scripts below get OnDisable, but unlike Unity none of them gets
        /// OnDestroy.
        /// </summary>
        internal override void DestroyNow()
        {
            if (destroyed)
                return;
            m_Active = false;
            Messages.Refresh(this);
            MarkDestroyed(this);
            transform.Attach(null);
        }

        static void MarkDestroyed(GameObject gameObject)
        {
            gameObject.destroyed = true;
            foreach (var component in gameObject.components)
                component.destroyed = true;
            foreach (var child in gameObject.transform.children)
                MarkDestroyed(child.gameObject);
        }

        internal void SetActiveSilently(bool value) => m_Active = value;
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;
        public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
    }

    /// <summary>Positions are plain stored values; a parent's position does not move its children.</summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform m_Parent;
        [SerializeField] Vector3 m_Position;

        public Vector3 position { get => m_Position; set => m_Position = value; }
        public Transform parent => m_Parent;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform parent)
        {
            Attach(parent);
            Messages.Refresh(gameObject);
        }

        internal void Attach(Transform parent)
        {
            m_Parent?.children.Remove(this);
            m_Parent = parent;
            parent?.children.Add(this);
        }

        /// <summary>
        /// A root always gives 0 here, and SetSiblingIndex leaves it in place, while Unity also
        /// orders the roots of a scene.
        /// </summary>
        public int GetSiblingIndex() => m_Parent == null ? 0 : m_Parent.children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null)
                return;
            var siblings = m_Parent.children;
            siblings.Remove(this);
            siblings.Insert(Math.Clamp(index, 0, siblings.Count), this);
        }
    }

    public class RectTransform : Transform
    {
        [SerializeField] Vector2 m_AnchoredPosition;

        public Vector2 anchoredPosition { get => m_AnchoredPosition; set => m_AnchoredPosition = value; }
    }

    /// <summary>Gets Awake, OnEnable, Start, Update and OnDisable by name, whatever their access.</summary>
    public class MonoBehaviour : Component
    {
        internal bool awoken, enabledInScene, started;

        public void StartCoroutine(IEnumerator routine) => Frames.StartCoroutine(this, routine);
    }
}
