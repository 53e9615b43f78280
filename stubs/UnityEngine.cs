// Stand-in for the Unity engine (UnityEngine): a plain stand-in with only what the plug-in calls, not the engine.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // Unity calls a script's message methods by name, private ones too.
        internal void Call(string method)
        {
            MethodInfo info = this.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null)
            {
                info.Invoke(this, null);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return this.gameObject.transform; }
        }

        public T GetComponent<T>() where T : Component
        {
            return this.gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        private bool m_enabled = true;

        public bool enabled
        {
            get { return this.m_enabled; }
            set
            {
                if (value != this.m_enabled)
                {
                    this.m_enabled = value;
                    this.Call(value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class GameObject : Object
    {
        public Transform transform;
        public bool activeSelf = true;
        private readonly List<Component> m_components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            this.transform = this.AddComponent<Transform>();
        }

        /// <summary>
        /// Only the flag changes here. Unity's SetActive also runs OnEnable or OnDisable on the
        /// object's behaviours and affects its children.
        /// </summary>
        public void SetActive(bool value)
        {
            this.activeSelf = value;
        }

        // As Unity does: Awake, then OnEnable.
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.name = this.name;
            component.gameObject = this;
            this.m_components.Add(component);
            component.Call("Awake");
            component.Call("OnEnable");
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in this.m_components)
            {
                if (component is T)
                {
                    return (T)component;
                }
            }
            return null;
        }

        // The host calls Start, Update and LateUpdate through this; disabled behaviours are skipped.
        public void SendMessage(string methodName)
        {
            foreach (Component component in this.m_components.ToArray())
            {
                Behaviour behaviour = component as Behaviour;
                if (behaviour == null || behaviour.enabled)
                {
                    component.Call(methodName);
                }
            }
        }
    }

    /// <summary>
    /// Here position, localPosition and up are separate fields that never affect each other. In
    /// Unity, position follows localPosition through the parents, and up follows the rotation.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 up = Vector3.up;
        public Vector3 localPosition;
        public Vector3 localEulerAngles;
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static Vector3 up
        {
            get { return new Vector3(0f, 1f, 0f); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        public static Vector3 ProjectOnPlane(Vector3 vector, Vector3 planeNormal)
        {
            return vector - planeNormal * (Dot(vector, planeNormal) / Dot(planeNormal, planeNormal));
        }

        public override string ToString()
        {
            return "(" + this.x + ", " + this.y + ", " + this.z + ")";
        }
    }

    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public override string ToString()
        {
            return "(" + this.x + ", " + this.y + ", " + this.z + ", " + this.w + ")";
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = (float)(180.0 / Math.PI);

        public static float Atan2(float y, float x)
        {
            return (float)Math.Atan2(y, x);
        }

        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static float Max(float a, float b)
        {
            return Math.Max(a, b);
        }
    }

    /// <summary>
    /// This is a settable field here. Unity's deltaTime is a read-only property that the engine
    /// sets each frame.
    /// </summary>
    public static class Time
    {
        // The host sets this before each frame.
        public static float deltaTime;
    }

    public static class Debug
    {
        /// <summary>
        /// Only the message reaches standard error here and the context is ignored. Unity shows the
        /// error in its console and log, linked to that object.
        /// </summary>
        public static void LogError(object message, Object context)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
    }

    public class Light : Behaviour
    {
    }

    public class Texture : Object
    {
    }

    public class Renderer : Component
    {
        private readonly MaterialPropertyBlock m_block = new MaterialPropertyBlock();

        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.CopyFrom(this.m_block);
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            this.m_block.CopyFrom(properties);
        }
    }

    public class MaterialPropertyBlock
    {
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            this.m_values.Clear();
            foreach (KeyValuePair<string, object> pair in other.m_values)
            {
                this.m_values[pair.Key] = pair.Value;
            }
        }

        // An unset name, or one set as another kind, reads as 0, zero or null.
        private T Get<T>(string name)
        {
            object value;
            return this.m_values.TryGetValue(name, out value) && value is T ? (T)value : default(T);
        }

        public void SetFloat(string name, float value)
        {
            this.m_values[name] = value;
        }

        public float GetFloat(string name)
        {
            return this.Get<float>(name);
        }

        public void SetVector(string name, Vector4 value)
        {
            this.m_values[name] = value;
        }

        public Vector4 GetVector(string name)
        {
            return this.Get<Vector4>(name);
        }

        public void SetTexture(string name, Texture value)
        {
            this.m_values[name] = value;
        }

        public Texture GetTexture(string name)
        {
            return this.Get<Texture>(name);
        }

        public void Clear()
        {
            this.m_values.Clear();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }
}
