// Plain stand-in for the Unity engine: only the members that the mod and its host side call.
// No physics runs here; the host side sets positions, velocities and collisions by hand, and
// moves the clock on with Time.Advance.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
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

        public static Vector3 zero => new Vector3(0f, 0f, 0f);

        public float sqrMagnitude => x * x + y * y + z * z;

        public float magnitude => (float)Math.Sqrt(sqrMagnitude);

        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        public static Vector3 Cross(Vector3 a, Vector3 b) =>
            new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }

    public static class Mathf
    {
        public static float Min(float a, float b) => Math.Min(a, b);

        public static float Max(float a, float b) => Math.Max(a, b);

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

        public static float Clamp01(float value) => Clamp(value, 0f, 1f);

        public static float Abs(float f) => Math.Abs(f);

        public static float Log(float f) => (float)Math.Log(f);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class Object
    {
        public string name;

        // Takes a component off its GameObject at once (the engine waits for the frame's end).
        public static void Destroy(Object obj)
        {
            // A GameObject passed in is left as it is here, while Unity destroys it together with
            // its components and children.
            if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public int layer;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
        }

        public Transform transform => (Transform)components[0];

        // As the engine does, the new component's Awake runs before AddComponent returns.
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this, name = name };
            components.Add(component);
            Call(component, "Awake", null);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        // Calls the named method, public or private, on every component that has it.
        public void SendMessage(string methodName, object value)
        {
            // If no component has the method, nothing happens here, while Unity's SendMessage by
            // default logs an error when it finds no receiver.
            foreach (Component component in components.ToArray())
            {
                Call(component, methodName, value);
            }
        }

        private static void Call(Component component, string methodName, object value)
        {
            MethodInfo method = component.GetType().GetMethod(methodName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
            {
                method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    // No rotation: a child's position is its parent's plus its local position.
    public class Transform : Component
    {
        private Transform parentTransform;

        public Vector3 localPosition;

        /// <summary>
        /// A fixed field here, while Unity derives up from the rotation; unless something sets it,
        /// every transform's up is world y.
        /// </summary>
        public Vector3 up = new Vector3(0f, 1f, 0f);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        // Keeps the world position, as the engine's setter does.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                parentTransform = value;
                position = world;
            }
        }
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Returns nothing, unlike Unity, which returns a Coroutine handle that StopCoroutine can
        /// take.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Time.Run(routine);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // The stand-in clock: coroutines wait on it, and the host side moves it on.
    public static class Time
    {
        private static readonly List<KeyValuePair<float, IEnumerator>> waiting =
            new List<KeyValuePair<float, IEnumerator>>();

        public static float time { get; private set; }

        // Runs a coroutine to its next yield, then queues it for when its wait is over.
        internal static void Run(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                // A yield of anything other than WaitForSeconds resumes at the same clock time on
                // the next Advance, while Unity resumes a yield of null on the next frame.
                float wait = routine.Current is WaitForSeconds w ? w.seconds : 0f;
                waiting.Add(new KeyValuePair<float, IEnumerator>(time + wait, routine));
            }
        }

        // Moves the clock on, resuming each coroutine at the time it is due.
        public static void Advance(float seconds)
        {
            float end = time + seconds;
            while (waiting.Count > 0)
            {
                KeyValuePair<float, IEnumerator> next = waiting.OrderBy(p => p.Key).First();
                if (next.Key > end)
                {
                    break;
                }
                waiting.Remove(next);
                time = next.Key;
                Run(next.Value);
            }
            time = end;
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public Vector3 velocity;
        public Vector3 angularVelocity;

        /// <summary>
        /// Measured from the transform's position, while Unity measures from the rigidbody's centre
        /// of mass.
        /// </summary>
        public Vector3 GetPointVelocity(Vector3 worldPoint) =>
            velocity + Vector3.Cross(angularVelocity, worldPoint - transform.position);
    }

    // A point-sized collider at its transform's position.
    public class Collider : Component
    {
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        public Vector3 ClosestPoint(Vector3 position) => transform.position;
    }

    public enum ConfigurableJointMotion
    {
        Locked,
        Limited,
        Free
    }

    public struct JointDrive
    {
        public float positionSpring;
        public float positionDamper;
        public float maximumForce;
    }

    public class ConfigurableJoint : Component
    {
        public Vector3 anchor;
        public Rigidbody connectedBody;
        /// <summary>
        /// Motions default to Locked here, the enum's first member, while Unity gives a new
        /// ConfigurableJoint Free motion on every axis.
        /// </summary>
        public ConfigurableJointMotion angularXMotion;
        public ConfigurableJointMotion angularYMotion;
        public ConfigurableJointMotion angularZMotion;
        public ConfigurableJointMotion xMotion;
        public ConfigurableJointMotion yMotion;
        public ConfigurableJointMotion zMotion;
        public bool enableCollision;
        public JointDrive angularXDrive;
        public JointDrive angularYZDrive;
        public JointDrive xDrive;
        public JointDrive yDrive;
        public JointDrive zDrive;
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    // Filled by the host side, as the physics engine would on a contact.
    public class Collision
    {
        public GameObject gameObject;
        public Rigidbody rigidbody;
        public ContactPoint[] contacts;
        public Vector3 impulse;
    }

    public static class LayerMask
    {
        private static readonly string[] layers = { "Default", "Player", "Weapons" };

        public static int NameToLayer(string layerName) => Array.IndexOf(layers, layerName);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The attribute has no effect here, while Unity's AddComponent also adds the required
        /// component.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        private static Scene active = new Scene { name = "Main" };

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => active = new Scene { name = sceneName };
    }
}
