// Stand-in for the Unity engine's object model (UnityEngine): Object, GameObject, Component,
// Behaviour, MonoBehaviour and Transform, with Unity's lifecycle messages (Awake, OnEnable, Start,
// Update, OnDisable, OnDestroy) sent by name, coroutines and Invoke. Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { DontRequireReceiver }

    public class Object
    {
        internal bool destroyed;

        private string objectName;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(b, null)) return IsNull(a);
            if (ReferenceEquals(a, null)) return IsNull(b);
            return false;
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Unity clones any object passed in. This stub only rebuilds a GameObject, or the owner of
        /// a Component, by running its stored builder, and throws when there is none. For a
        /// Component it returns the clone's first component of the same type.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            GameObject prefab = original as GameObject ?? (original as Component)?.gameObject;
            if (prefab == null || prefab.builder == null)
            {
                throw new ArgumentException("Only prefabs registered with EngineLoop.RegisterPrefab can be instantiated here");
            }
            GameObject go = EngineLoop.Build(prefab.builder);
            go.name = prefab.name + "(Clone)";
            return original is Component c ? go.GetComponent(c.GetType()) : go;
        }

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineLoop.DestroyLater(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (GameObject go in EngineLoop.objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (go is T g) list.Add(g);
                foreach (Component c in go.components)
                {
                    if (c is T t && !c.destroyed) list.Add(t);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Only the name is returned; Unity's Object.ToString also appends the type in parentheses,
        /// as "name (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Func<GameObject> builder;
        internal bool keepOnLoad;
        private bool active = true;

        /// <summary>
        /// Any string can be assigned or searched for in this stub, and a tag no object has just
        /// gives false or null. Unity throws when a tag that is not defined in its tag list is set,
        /// and FindGameObjectWithTag also throws for such a tag.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            Transform t = new Transform();
            t.gameObject = this;
            this.name = name;
            components.Add(t);
            transform = t;
            if (inScene) EngineLoop.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            EngineLoop.Refresh(this);
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed) return t;
            }
            return null;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            }
            return null;
        }

        public Component[] GetComponents()
        {
            return components.FindAll(c => !c.destroyed).ToArray();
        }

        public T GetComponentInParent<T>() where T : class
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            EngineLoop.ComponentAdded(c);
            return c;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in EngineLoop.objects)
            {
                if (!go.destroyed && go.activeInHierarchy && go.tag == tag) return go;
            }
            return null;
        }

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    EngineLoop.Send(mb, methodName, value);
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public bool CompareTag(string t) => gameObject.tag == t;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public T GetComponentInParent<T>() where T : class => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        private bool enabledSelf = true;

        public bool enabled
        {
            get => enabledSelf;
            set
            {
                if (enabledSelf == value) return;
                enabledSelf = value;
                if (this is MonoBehaviour) EngineLoop.Refresh(gameObject);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int resumeFrame;
        internal float resumeTime = -1f;
        internal bool endOfFrame;
        internal Coroutine waitingFor;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool enabledSent;
        internal bool pendingAwake;

        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine);

        public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineLoop.AddInvoke(this, methodName, time, repeatRate);

        public void CancelInvoke(string methodName) => EngineLoop.CancelInvoke(this, methodName);
    }

    public class Transform : Component, IEnumerable
    {
        private Vector3 localPos;
        private Quaternion localRot = Quaternion.identity;
        private Vector3 localScl = Vector3.one;
        private Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => parentT;
            set => SetParent(value, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            parentT?.children.Remove(this);
            parentT = newParent;
            newParent?.children.Add(this);
            // Only world position and rotation are restored here, so a parent with a scale other
            // than one changes the child's world scale. Unity's SetParent with worldPositionStays
            // also adjusts localScale to keep the world scale.
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
        }

        public Transform root => parentT == null ? this : parentT.root;
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Vector3 localPosition
        {
            get => localPos;
            set => localPos = value;
        }

        public Quaternion localRotation
        {
            get => localRot;
            set => localRot = value.Normalized();
        }

        public Vector3 localScale
        {
            get => localScl;
            set => localScl = value;
        }

        public Vector3 lossyScale => parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl);

        public Vector3 position
        {
            get => parentT == null ? localPos : parentT.TransformPoint(localPos);
            set => localPos = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentT == null ? localRot : parentT.rotation * localRot;
            set => localRot = (parentT == null ? value.Normalized() : Quaternion.Inverse(parentT.rotation) * value.Normalized());
        }

        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }

        public void Translate(Vector3 translation) => position += rotation * translation;
    }
}
