// Stand-in for Unity: objects, components, the scene and the frame loop that runs the scripts'
// Awake, Start, Update and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public static T FindFirstObjectByType<T>() where T : Object
        {
            foreach (GameObject gameObject in Player.Scene)
            {
                T found = gameObject.activeInHierarchy ? gameObject.GetComponent<T>() : null;
                if (found != null) return found;
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        public string name;
        public Transform transform;
        readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Player.Scene.Add(this);
        }

        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes here; Unity would also call OnEnable or OnDisable on the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component
        {
            // Unity calls Awake of an active object's new behaviour inside AddComponent; here
            // Awake waits for the next Player.Frame.
            T component = (T)Activator.CreateInstance(typeof(T));
            component.gameObject = this;
            if (component is Transform added)
            {
                // A RectTransform takes the place of the plain Transform, as in Unity.
                components.Remove(transform);
                transform = added;
            }
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine();
            coroutine.routines.Push(routine);
            if (coroutine.Step()) coroutines.Add(coroutine);
            return coroutine;
        }

        internal void Call(string method)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);
        }
    }

    public class Coroutine
    {
        internal readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
        float resumeTime;
        int lastFrame = -1;

        // Runs the routine on to its next wait; false once it has ended.
        internal bool Step()
        {
            if (lastFrame == Player.frameCount || Time.unscaledTime < resumeTime) return true;
            lastFrame = Player.frameCount;
            while (routines.Count > 0)
            {
                IEnumerator routine = routines.Peek();
                if (!routine.MoveNext())
                {
                    routines.Pop();
                }
                else if (routine.Current is IEnumerator nested)
                {
                    routines.Push(nested);
                }
                else
                {
                    if (routine.Current is WaitForSeconds wait) resumeTime = Time.unscaledTime + wait.seconds;
                    return true;
                }
            }
            return false;
        }
    }

    public class WaitForSeconds(float seconds)
    {
        internal readonly float seconds = seconds;
    }

    public class Transform : Component
    {
        public Transform parent;
        public bool hasChanged;
        Vector3 m_Position;

        /// <summary>
        /// The position is stored as given: unlike Unity, moving a parent leaves its children's
        /// positions unchanged.
        /// </summary>
        public Vector3 position
        {
            get => m_Position;
            set { m_Position = value; hasChanged = true; }
        }

        public Vector3 eulerAngles { get; private set; }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            eulerAngles += new Vector3(xAngle, yAngle, zAngle);
            hasChanged = true;
        }
    }

    public class RectTransform : Transform
    {
        Vector2 m_Size;

        public Vector2 sizeDelta
        {
            get => m_Size;
            set { m_Size = value; hasChanged = true; }
        }

        // Unity's order: bottom-left, top-left, top-right, bottom-right, around a centred pivot.
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            float halfWidth = m_Size.x / 2, halfHeight = m_Size.y / 2;
            fourCornersArray[0] = position + new Vector3(-halfWidth, -halfHeight, 0);
            fourCornersArray[1] = position + new Vector3(-halfWidth, halfHeight, 0);
            fourCornersArray[2] = position + new Vector3(halfWidth, halfHeight, 0);
            fourCornersArray[3] = position + new Vector3(halfWidth, -halfHeight, 0);
        }
    }

    /// <summary>
    /// The player: one scene and the frame loop that the example and the tests drive.
    /// </summary>
    public static class Player
    {
        public static readonly List<GameObject> Scene = new List<GameObject>();
        public static bool HasQuit { get; internal set; }
        internal static int frameCount;

        public static void Clear()
        {
            Scene.Clear();
            HasQuit = false;
        }

        public static void Frame(float deltaTime)
        {
            frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            Time.unscaledTime += deltaTime;
            MonoBehaviour[] behaviours = Scene.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                behaviour.Call("Awake");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                behaviour.Call("Update");
            }
            // Behaviours of inactive objects are skipped, so their coroutines pause and resume on
            // reactivation, whereas Unity stops them when the object is deactivated.
            foreach (MonoBehaviour behaviour in behaviours)
            {
                foreach (Coroutine coroutine in behaviour.coroutines.ToArray())
                {
                    if (!coroutine.Step()) behaviour.coroutines.Remove(coroutine);
                }
            }
        }
    }

    public static class Time
    {
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
    }
}
