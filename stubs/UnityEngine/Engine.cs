// Stands in for the Unity engine, which can't be had here: a plain replacement with only the members
// that src/ and the example call. No physics, audio, rendering or scene files: the example builds the
// objects, feeds Input and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static implicit operator bool(Object o)
        {
            return o is not null;
        }
    }

    public class GameObject : Object
    {
        public readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        /// <summary>
        /// Calls the method of that name, private ones too, on each component that has it; a method
        /// with no parameter is called without the value. An inactive object gets nothing.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeSelf)
            {
                return;
            }
            foreach (Component component in components.ToArray())
            {
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                method?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
    }

    public class MonoBehaviour : Component
    {
        public static void print(object message)
        {
            Console.WriteLine(message);
        }

        /// <summary>
        /// No frame passes while it runs: the coroutine is run through at once.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            while (routine.MoveNext())
            {
            }
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 eulerAngles;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public void LookAt(Transform target)
        {
            float x = target.position.x - position.x, z = target.position.z - position.z;
            eulerAngles = new Vector3(Degrees(Math.Atan2(position.y - target.position.y, Math.Sqrt(x * x + z * z))), Degrees(Math.Atan2(x, z)), 0);
        }

        /// <summary>
        /// Rotates by the euler angles as the engine orders them: about z, then x, then y.
        /// </summary>
        public Vector3 TransformDirection(Vector3 direction)
        {
            double x = eulerAngles.x * Math.PI / 180, y = eulerAngles.y * Math.PI / 180, z = eulerAngles.z * Math.PI / 180;
            double x1 = direction.x * Math.Cos(z) - direction.y * Math.Sin(z), y1 = direction.x * Math.Sin(z) + direction.y * Math.Cos(z);
            double y2 = y1 * Math.Cos(x) - direction.z * Math.Sin(x), z2 = y1 * Math.Sin(x) + direction.z * Math.Cos(x);
            return new Vector3((float)(x1 * Math.Cos(y) + z2 * Math.Sin(y)), (float)y2, (float)(z2 * Math.Cos(y) - x1 * Math.Sin(y)));
        }

        static float Degrees(double radians)
        {
            return (float)(radians * 180 / Math.PI);
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public static Vector3 zero => new Vector3(0, 0, 0);

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public static class Mathf
    {
        public static float Floor(float f) => (float)Math.Floor(f);
    }

    /// <summary>
    /// Fed by the example: the buttons and axes held in the current frame.
    /// </summary>
    public static class Input
    {
        public static readonly HashSet<string> buttons = new HashSet<string>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        /// <summary>
        /// A held button is a key, and so are the keyboard's Horizontal and Vertical axes; the mouse is not.
        /// </summary>
        public static bool anyKey => buttons.Count > 0 || GetAxis("Horizontal") != 0 || GetAxis("Vertical") != 0;

        public static bool GetButton(string buttonName) => buttons.Contains(buttonName);

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
    }

    public static class Time
    {
        public static float deltaTime => 1f / 60;
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public static class Application
    {
        public static bool isEditor => false;
        public static bool isFocused = true;
        public static event Action quitting;

        public static void OpenURL(string url)
        {
            Console.WriteLine("Opening " + url);
        }

        public static void Quit()
        {
            quitting?.Invoke();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    public class Collision
    {
    }

    public class Collider : Component
    {
    }

    /// <summary>
    /// Moves through the air freely; the only ground is a flat floor at height 0.
    /// </summary>
    public class CharacterController : Collider
    {
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        public void Move(Vector3 motion)
        {
            Vector3 start = transform.position, end = start + motion;
            isGrounded = end.y <= 0;
            if (isGrounded)
            {
                end.y = 0;
            }
            transform.position = end;
            velocity = (end + start * -1) * (1 / Time.deltaTime);
        }
    }

    public class Camera : Component
    {
        public float fieldOfView = 60;
    }

    /// <summary>
    /// Plays no sound: it only knows whether it plays.
    /// </summary>
    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Canvas : Component
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        /// <summary>
        /// No scene file is loaded here: the names asked for wait for the example to build them.
        /// </summary>
        public static readonly List<string> requested = new List<string>();

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            requested.Add(sceneName);
        }
    }
}
