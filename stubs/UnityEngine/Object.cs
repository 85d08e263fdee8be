// A plain stand-in of the Unity engine's objects, components and coroutines, so the game's scripts can run here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject root = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> clones = new Dictionary<Object, Object>();
            // The clone keeps the original's name, where Unity appends (Clone) to it.
            Transform clone = root.Copy(clones).transform;
            foreach (Object o in clones.Values)
            {
                o.PointAt(clones);
            }
            clone.position = position;
            clone.rotation = rotation;
            return clones[original];
        }

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t) => Engine.destroys.Add((obj, Time.now + t));
        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        internal void PointAt(Dictionary<Object, Object> clones)
        {
            for (Type type = GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(this);
                    if (value is Object o && clones.TryGetValue(o, out Object clone))
                    {
                        field.SetValue(this, clone);
                    }
                    else if (value is Object[] array)
                    {
                        Object[] copy = (Object[])array.Clone();
                        for (int i = 0; i < copy.Length; ++i)
                        {
                            if (copy[i] != null && clones.TryGetValue(copy[i], out clone))
                            {
                                copy[i] = clone;
                            }
                        }
                        field.SetValue(this, copy);
                    }
                }
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class GameObject : Object
    {
        public string name = "New Game Object";
        internal List<Component> components = new List<Component>();
        internal bool inScene;

        public GameObject()
        {
            components.Add(new Transform { gameObject = this });
            Engine.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf { get; private set; } = true;
        /// <summary>
        /// Only records the flag: an inactive object still updates, collides and runs coroutines
        /// here, while Unity stops all of that for the object and its children.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Awake and OnEnable are never called; a new behaviour in the scene first runs Start on
        /// the next step. Unity calls Awake at once.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (inScene && component is MonoBehaviour behaviour)
            {
                Engine.behaviours.Add(behaviour);
            }
            return component;
        }

        public void MarkAsPrefab()
        {
            foreach (Transform t in transform.Walk())
            {
                t.gameObject.inScene = false;
                Engine.objects.Remove(t.gameObject);
                Engine.behaviours.RemoveAll(b => b.gameObject == t.gameObject);
            }
        }

        internal GameObject Copy(Dictionary<Object, Object> clones)
        {
            GameObject clone = (GameObject)MemberwiseClone();
            clones[this] = clone;
            clone.components = components.Select(c => (Component)(clones[c] = c.Clone())).ToList();
            clone.transform.children = transform.children.Select(c => c.gameObject.Copy(clones).transform).ToList();
            Engine.Add(clone);
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public Collider collider => GetComponent<Collider>();
        public Renderer renderer => GetComponent<Renderer>();
        public Camera camera => GetComponent<Camera>();
        public AudioSource audio => GetComponent<AudioSource>();
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : Component => GetComponentsInChildren<T>().FirstOrDefault();
        /// <summary>
        /// Includes inactive children, unlike Unity's default, which skips them.
        /// </summary>
        public T[] GetComponentsInChildren<T>() where T : Component => transform.Walk().SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        internal Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        Transform parentTransform;

        internal IEnumerable<Transform> Walk() => children.SelectMany(c => c.Walk()).Prepend(this);
        internal Vector3 lossyScale => parent == null ? localScale : new Vector3(parent.lossyScale.N * localScale.N);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 localEulerAngles { set => localRotation = Quaternion.Euler(value.x, value.y, value.z); }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * new Vector3(parent.lossyScale.N * localPosition.N);
            set => localPosition = parent == null ? value : new Vector3((parent.rotation.inverse * (value - parent.position)).N / parent.lossyScale.N);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : parent.rotation.inverse * value;
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 keptPosition = position;
                Quaternion keptRotation = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = keptPosition;
                rotation = keptRotation;
            }
        }

        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Rotate(Vector3 eulerAngles) => localRotation *= Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 look = (worldPosition - position).normalized;
            if (look.sqrMagnitude > 0)
            {
                const float degrees = 180 / MathF.PI;
                rotation = Quaternion.Euler(-MathF.Asin(Math.Clamp(look.y, -1, 1)) * degrees, MathF.Atan2(look.x, look.z) * degrees, 0);
            }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            coroutine.Resume();
            if (!coroutine.done)
            {
                Engine.routines.Add(coroutine);
            }
            return coroutine;
        }

        internal object Call(string method, params object[] arguments)
        {
            MethodInfo info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return info?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        int frame;
        double wakeTime;

        internal bool ready => frame < Engine.frame && Time.now >= wakeTime - 1e-6 && !(routine.Current is Coroutine inner && !inner.done);

        internal void Resume()
        {
            done = !routine.MoveNext();
            frame = Engine.frame;
            wakeTime = routine.Current is WaitForSeconds wait ? Time.now + wait.seconds : 0;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
