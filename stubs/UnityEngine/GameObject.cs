// Stand-in for the Unity engine's scene objects (Object, Component, MonoBehaviour, GameObject,
// Transform): the engine is not rebuilt, only what the game's scripts use.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour { }

    public class Transform : Component
    {
        public Vector3 position;
    }

    public class GameObject : Object
    {
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        /// <summary>
        /// As the engine does: the serializer gives each null serialized field of a [Serializable]
        /// class a fresh instance, then Awake runs.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            c.name = name;
            foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                Type t = f.FieldType;
                if (serialized && t.IsClass && t.IsDefined(typeof(SerializableAttribute), false)
                    && t.GetConstructor(Type.EmptyTypes) != null && f.GetValue(c) == null)
                    f.SetValue(c, Activator.CreateInstance(t));
            }
            components.Add(c);
            Frames.Call(c, "Awake");
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
                if (c is T found) return found;
            return null;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class RPC : Attribute { }
}
