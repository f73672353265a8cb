// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform
// and RectTransform, with only the members the game scripts and the host call. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static implicit operator bool(Object o) { return Alive(o); }

        public static bool operator ==(Object a, Object b)
        {
            if (!Alive(a) || !Alive(b)) return !Alive(a) && !Alive(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return ReferenceEquals(this, other); }

        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = Engine.Copy(source, parent);
            if (original is GameObject) return (T)(Object)copy;
            return (T)(Object)copy.components[source.components.IndexOf((Component)(Object)original)];
        }

        public static void Destroy(Object obj) { Engine.Destroy(obj, false); }

        public static void DestroyImmediate(Object obj) { Engine.Destroy(obj, true); }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.components.OfType<T>().FirstOrDefault(c => Alive(c) && ((Component)(Object)c).gameObject.activeInHierarchy);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;

        public GameObject(string name)
        {
            this.name = name;
            Engine.gameObjects.Add(this);
            // Every new object gets a RectTransform, where Unity gives a plain Transform.
            Engine.Attach(this, new RectTransform());
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public bool activeSelf { get { return activeFlag; } }

        public bool activeInHierarchy
        {
            get { return !destroyed && activeFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == activeFlag || destroyed) return;
            bool was = activeInHierarchy;
            activeFlag = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            Component component = (Component)Activator.CreateInstance(type, true);
            Engine.Attach(this, component);
            // Unlike Unity's AddComponent, null serialized references get a new child object here.
            Engine.Fill(component, this);
            if (component is MonoBehaviour behaviour) Engine.Enable(behaviour);
            return component;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => Alive(c) && type.IsInstanceOfType(c));
        }

        public T[] GetComponents<T>() { return components.Where(c => Alive(c)).OfType<T>().ToArray(); }

        public static GameObject Find(string name)
        {
            // Only whole names are matched; unlike Unity, a name with '/' is not read as a path
            // through the hierarchy.
            return Engine.gameObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }

        public Transform transform { get { return owner.transform; } }

        public override string name { get { return owner.name; } set { owner.name = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            Engine.Step(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) { Engine.Finish(routine); }

        public void StopAllCoroutines() { Engine.StopCoroutines(this); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }

        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == (object)this && i.method.Name == methodName); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        [SerializeField] Vector3 m_LocalScale = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }

        public void SetParent(Transform newParent)
        {
            bool was = gameObject.activeInHierarchy;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            Engine.ActiveChanged(gameObject, was);
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// Matches direct children by name only; Unity's Transform.Find also takes a '/' path to
        /// deeper children.
        /// </summary>
        public Transform Find(string name) { return children.FirstOrDefault(c => c.name == name); }

        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] Vector2 m_AnchorMin, m_AnchorMax, m_OffsetMin, m_OffsetMax, m_SizeDelta;

        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
        public Vector2 offsetMin { get { return m_OffsetMin; } set { m_OffsetMin = value; } }
        public Vector2 offsetMax { get { return m_OffsetMax; } set { m_OffsetMax = value; } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        /// <summary>
        /// Always at origin with sizeDelta as its size, whatever the anchors and pivot. In Unity
        /// this holds only for equal anchors and a zero pivot.
        /// </summary>
        public Rect rect { get { return new Rect(0, 0, m_SizeDelta.x, m_SizeDelta.y); } }
    }
}
