// Unity engine stand-in: GameObject with components, activation and lifecycle messages (working replacement).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal static readonly List<GameObject> AllLive = new List<GameObject>();

        internal readonly List<Component> ComponentList = new List<Component>();
        private bool activeSelfValue = true;
        internal bool dontDestroyOnLoad;
        internal bool isPrefabAsset;
        internal bool loading;
        internal int sceneHandle;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            sceneHandle = SceneManager.ActiveSceneHandle;
            isPrefabAsset = EngineLoop.BuildingPrefab;
            loading = SceneManager.Loading;
            var transformType = components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            var t = (Transform)Activator.CreateInstance(transformType, true);
            t.gameObjectRef = this;
            ComponentList.Add(t);
            AllLive.Add(this);
            foreach (var type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                {
                    AddComponent(type);
                }
            }
        }

        public Transform transform => (Transform)ComponentList[0];

        public GameObject gameObject => this;

        /// <summary>
        /// Any int is stored here, whereas Unity accepts only layers 0 to 31 and reports an error
        /// for other values.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted and kept in this stub, whereas Unity throws when the assigned tag
        /// is not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool isStatic { get; set; }

        public Scene scene => SceneManager.SceneFromHandle(transform.root.gameObject.isPrefabAsset ? 0 : transform.root.gameObject.dontDestroyOnLoad ? -1 : transform.root.gameObject.sceneHandle);

        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy
        {
            get
            {
                if (isDestroyed)
                {
                    return false;
                }
                var p = transform.parent;
                return activeSelfValue && (p == null || p.gameObject.activeInHierarchy);
            }
        }

        internal bool InScene
        {
            get
            {
                var root = transform.root.gameObject;
                return !root.isPrefabAsset && !root.loading;
            }
        }

        internal bool IsLive => InScene && activeInHierarchy;

        /// <summary>
        /// Plain string equality here, so a tag that is not defined simply gives false, whereas
        /// Unity reports an error for it.
        /// </summary>
        public bool CompareTag(string tagName)
        {
            return tag == tagName;
        }

        internal void SetActiveSilently(bool value)
        {
            activeSelfValue = value;
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value || isDestroyed)
            {
                activeSelfValue = value;
                return;
            }
            bool wasLive = IsLive;
            activeSelfValue = value;
            // As in Unity, OnDisable already sees the object inactive.
            if (!value && wasLive)
            {
                Lifecycle.Deactivate(this);
            }
            if (value && IsLive)
            {
                Lifecycle.Activate(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return ReplaceTransform(componentType);
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObjectRef = this;
            ComponentList.Add(c);
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            if (IsLive)
            {
                Lifecycle.AwakeAndEnable(c);
            }
            return c;
        }

        private Transform ReplaceTransform(Type type)
        {
            var old = transform;
            if (old.GetType() == type)
            {
                return old;
            }
            var t = (Transform)Activator.CreateInstance(type, true);
            t.gameObjectRef = this;
            t.CopyFrom(old);
            ComponentList[0] = t;
            return t;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in ComponentList)
            {
                if (type.IsInstanceOfType(c) && !c.isDestroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            return ComponentList.FirstOrDefault(c => c.GetType().Name == type && !c.isDestroyed);
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null && !((component as Object)?.isDestroyed ?? false);
        }

        public T[] GetComponents<T>()
        {
            return GetComponents(typeof(T)).Cast<T>().ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return ComponentList.Where(c => type.IsInstanceOfType(c) && !c.isDestroyed).ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponents<T>());
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return ComponentsInChildren(type, includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return ComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return ComponentsInChildren(type, includeInactive).ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            GetComponentsInChildren(false, results);
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }

        internal IEnumerable<Component> ComponentsInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                yield break;
            }
            foreach (var c in GetComponents(type))
            {
                yield return c;
            }
            foreach (var child in transform.Children.ToList())
            {
                foreach (var c in child.gameObject.ComponentsInChildren(type, includeInactive))
                {
                    yield return c;
                }
            }
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentInParent<T>(false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInParent(typeof(T), includeInactive);
        }

        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            return ComponentsInParent(type, includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            return ComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        internal IEnumerable<Component> ComponentsInParent(Type type, bool includeInactive)
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (var c in t.gameObject.GetComponents(type))
                {
                    yield return c;
                }
            }
        }

        /// <summary>
        /// options is ignored, so a method name that no behaviour defines passes without notice
        /// even under RequireReceiver, whereas Unity reports an error in that case.
        /// </summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var c in ComponentList.OfType<MonoBehaviour>().ToList())
            {
                Lifecycle.CallMessage(c, methodName, value);
            }
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                var root = AllLive.FirstOrDefault(g => g.IsLive && g.transform.parent == null && g.name == parts[0]);
                return root?.transform.Find(parts[1])?.gameObject;
            }
            return AllLive.FirstOrDefault(g => g.IsLive && g.name == name);
        }

        internal override void DestroyNow()
        {
            if (isDestroyed)
            {
                return;
            }
            if (IsLive)
            {
                Lifecycle.Deactivate(this);
            }
            foreach (var child in transform.Children.ToList())
            {
                child.gameObject.DestroyNow();
            }
            foreach (var c in ComponentList.ToList())
            {
                Lifecycle.DestroyComponent(c, false);
            }
            if (transform.parent != null)
            {
                transform.parent.Children.Remove(transform);
            }
            isDestroyed = true;
            AllLive.Remove(this);
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
