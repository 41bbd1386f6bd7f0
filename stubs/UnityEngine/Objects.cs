// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform): objects live in the scene that Host runs; a destroyed object compares equal to null.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        /// Destroys at the end of the frame, or after the given seconds of game time.
        public static void Destroy(Object obj, float t = 0) { Host.Destroy(obj, t); }
        public static void DestroyObject(Object obj, float t = 0) { Host.Destroy(obj, t); }
        public static void DontDestroyOnLoad(Object obj) { Host.KeepOnLoad(obj); }

        public static T Instantiate<T>(T original) where T : Object { return Host.Clone(original); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Host.Clone(original, position, rotation);
        }

        public static Object FindObjectOfType(Type type) { return Host.Find(type); }
        public static T FindObjectOfType<T>() where T : Object { return (T)Host.Find(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Host.FindAll<T>(); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab, keepOnLoad;
        bool active = true;

        public int layer;
        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Host.Register(this);
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// Deactivating stops the coroutines of the object and its children, as in Unity.
        public void SetActive(bool value)
        {
            active = value;
            if (!value)
                Host.StopCoroutinesUnder(this);
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components)
                if (!c.destroyed && c is T t)
                    return t;
            return null;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type) { return Host.AddComponent(this, type, true); }

        /// Calls the named method on every script of an active object, private ones included.
        public void SendMessage(string methodName, object value = null) { Host.Send(this, methodName, value); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
        public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so changing it runs no code: no OnEnable or OnDisable call,
        /// unlike setting Unity's enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
        public void StopAllCoroutines() { Host.StopCoroutines(this); }

        /// Calls the named method after the given seconds of game time.
        public void Invoke(string methodName, float time) { Host.Invoke(this, methodName, time); }
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        Transform parentTrans;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// These are fields here, so code can assign one component, such as
        /// transform.localPosition.x, which does not compile against Unity's properties of the same
        /// names.
        /// </summary>
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 lossyScale { get { return parentTrans is null ? localScale : Vector3.Scale(parentTrans.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return parentTrans is null ? localPosition : parentTrans.TransformPoint(localPosition); }
            set { localPosition = parentTrans is null ? value : parentTrans.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTrans is null ? localRotation : parentTrans.rotation * localRotation; }
            set { localRotation = parentTrans is null ? value : Quaternion.Inverse(parentTrans.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        /// Reparenting keeps the world position, rotation and scale.
        public Transform parent
        {
            get { return parentTrans; }
            set
            {
                Vector3 pos = position, scale = lossyScale;
                Quaternion rot = rotation;
                parentTrans?.children.Remove(this);
                parentTrans = value;
                parentTrans?.children.Add(this);
                position = pos;
                rotation = rot;
                localScale = parentTrans is null ? scale : Divide(scale, parentTrans.lossyScale);
            }
        }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p) { return Divide(Quaternion.Inverse(rotation) * (p - position), lossyScale); }

        static Vector3 Divide(Vector3 a, Vector3 b) { return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z); }

        /// Moves along the object's own axes (Self) or the world axes, in world units.
        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.World ? translation : rotation * translation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }
        public void LookAt(Transform target) { LookAt(target.position); }

        public void DetachChildren()
        {
            foreach (Transform child in children.ToArray())
                child.parent = null;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}
