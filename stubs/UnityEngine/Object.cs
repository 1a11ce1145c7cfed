// Stand-in of the Unity engine: objects, game objects and components, written for running the game's
// scripts here. Only the members the scripts call are present.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;
        internal bool dying;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        /// <summary>Takes effect at the end of the frame, as in Unity.</summary>
        public static void Destroy(Object obj) { Engine.QueueDestroy(obj); }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj is Component c ? c.gameObject : obj as GameObject;
            if (go != null) go.kept = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            GameObject clone = source.Clone();
            if (original is GameObject) return (T)(Object)clone;
            return (T)(Object)clone.components[source.components.IndexOf((Component)(Object)original)];
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T clone = Instantiate(original);
            Transform t = clone is Component c ? c.transform : ((GameObject)(Object)clone).transform;
            t.position = position;
            // The rotation argument is dropped and the clone's angles are zeroed, unlike Unity,
            // which applies the given rotation.
            t.eulerAngles = Vector3.zero;
            return clone;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        bool active = true;

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.Register(this);
        }

        public void SetActive(bool value)
        {
            active = value;
            if (value) Engine.AwakeAll();
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

        public T AddComponent<T>() where T : Component, new() { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            Engine.AwakeAll();
            return c;
        }

        public static GameObject Find(string name) { return Engine.Find(go => go.name == name); }

        public static GameObject FindWithTag(string tag) { return Engine.Find(go => go.tag == tag); }

        internal GameObject Clone()
        {
            GameObject clone = new GameObject(name + "(Clone)") { tag = tag, active = active };
            clone.transform.position = transform.position;
            clone.transform.localScale = transform.localScale;
            clone.transform.eulerAngles = transform.eulerAngles;
            foreach (Component c in components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = c.CloneFor(clone);
                clone.components.Add(copy);
            }
            Engine.AwakeAll();
            return clone;
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        internal Component CloneFor(GameObject owner)
        {
            // A shallow copy: list and array fields stay shared with the original, unlike Unity,
            // which copies serialized fields into the clone.
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            copy.awoken = false;
            copy.started = false;
            copy.AfterClone();
            return copy;
        }

        internal virtual void AfterClone() { }
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain field that a parent never shifts, unlike Unity's position, which is in world
        /// space.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;
        public Transform parent;

        /// <summary>
        /// Angles add up without wrapping, so turning z from 350 by 20 gives 370, where Unity
        /// reports 10.
        /// </summary>
        public void Rotate(Vector3 eulers) { eulerAngles = eulerAngles + eulers; }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
