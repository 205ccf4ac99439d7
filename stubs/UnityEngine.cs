// Stand-in for the Unity engine (UnityEngine), which is not to be had here and is not rebuilt: only
// the members that src/ and example/ call, and the frame the engine runs (Scene.Frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name = "";

        // A deep copy with its components and children, placed at the scene's root.
        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = new GameObject(original.name);
            copy.transform.position = original.transform.position;
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                copy.Add(component.Copy());
            }
            foreach (Transform child in original.transform)
            {
                Instantiate(child.gameObject).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        // As in the engine, the object goes at the end of the frame; until then it is still found.
        public static void Destroy(GameObject obj)
        {
            Scene.pending.Add(obj);
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            transform.SetParent(null, true);
        }

        internal T Add<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return Add(new T());
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        // A path such as Canvas/Data/State, from a root object down, first match in child order.
        public static GameObject Find(string path)
        {
            return Scene.root.Find(path)?.gameObject;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class MonoBehaviour : Component
    {
        // Runs the coroutine through, and each IEnumerator it yields.
        public void StartCoroutine(IEnumerator routine)
        {
            while (routine.MoveNext())
            {
                if (routine.Current is IEnumerator inner)
                {
                    StartCoroutine(inner);
                }
            }
        }
    }

    // Positions are world positions; a parent's does not move its children.
    public class Transform : Component, IEnumerable
    {
        public Vector3 position;
        internal Transform parent;
        internal List<Transform> children = new List<Transform>();

        // With no parent the object goes to the scene's root.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            this.parent?.children.Remove(this);
            this.parent = parent ?? Scene.root;
            this.parent.children.Add(this);
        }

        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
            {
                found = found.children.FirstOrDefault(c => c.gameObject.name == part);
                if (found == null)
                {
                    return null;
                }
            }
            return found;
        }

        public IEnumerator GetEnumerator()
        {
            return children.GetEnumerator();
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        // A critically damped spring, solved exactly over one Time.deltaTime: it nears the target
        // in about smoothTime without overshooting it.
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
        {
            float omega = 2f / smoothTime;
            float decay = (float)Math.Exp(-omega * Time.deltaTime);
            Vector3 offset = current - target;
            Vector3 drift = (currentVelocity + offset * omega) * Time.deltaTime;
            currentVelocity = (currentVelocity - drift * omega) * decay;
            return target + (offset + drift) * decay;
        }
    }

    public static class Time
    {
        // The engine's fixed time step.
        public static float deltaTime = 1f / 60;
    }

    // The engine's one scene and its frame; New starts an empty one.
    public static class Scene
    {
        internal static Transform root = new Transform();
        internal static List<GameObject> pending = new List<GameObject>();
        static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

        public static void New()
        {
            root = new Transform();
            pending.Clear();
            started.Clear();
        }

        // Start once on each MonoBehaviour before its first Update, then Update, then the frame's
        // pending destroys.
        public static void Frame()
        {
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            Collect(root, behaviours);
            foreach (MonoBehaviour b in behaviours)
            {
                if (started.Add(b))
                {
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours)
            {
                Call(b, "Update");
            }
            foreach (GameObject obj in pending)
            {
                obj.transform.parent.children.Remove(obj.transform);
            }
            pending.Clear();
        }

        static void Collect(Transform t, List<MonoBehaviour> behaviours)
        {
            foreach (Transform child in t.children)
            {
                behaviours.AddRange(child.gameObject.components.OfType<MonoBehaviour>());
                Collect(child, behaviours);
            }
        }

        static void Call(MonoBehaviour b, string method)
        {
            b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(b, null);
        }
    }
}
