// Unity engine stand-in: Component and Behaviour (working replacement).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Component : Object
    {
        internal GameObject gameObjectRef;

        public GameObject gameObject => gameObjectRef;

        public Transform transform => gameObjectRef?.transform;

        internal override string NameInternal
        {
            get
            {
                return gameObjectRef != null ? gameObjectRef.name : base.NameInternal;
            }
            set
            {
                if (gameObjectRef != null)
                {
                    gameObjectRef.name = value;
                }
                else
                {
                    base.NameInternal = value;
                }
            }
        }

        public string tag
        {
            get
            {
                return gameObject.tag;
            }
            set
            {
                gameObject.tag = value;
            }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }

        public Component GetComponent(string type)
        {
            return gameObject.GetComponent(type);
        }

        public bool TryGetComponent<T>(out T component)
        {
            return gameObject.TryGetComponent(out component);
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public Component[] GetComponents(Type type)
        {
            return gameObject.GetComponents(type);
        }

        public void GetComponents<T>(List<T> results)
        {
            gameObject.GetComponents(results);
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public Component GetComponentInChildren(Type type)
        {
            return gameObject.GetComponentInChildren(type);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren(type, includeInactive);
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            gameObject.GetComponentsInChildren(results);
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            gameObject.GetComponentsInChildren(includeInactive, results);
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return gameObject.GetComponentInParent<T>(includeInactive);
        }

        public Component GetComponentInParent(Type type)
        {
            return gameObject.GetComponentInParent(type);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInParent<T>(includeInactive);
        }

        internal override void DestroyNow()
        {
            // A Transform here takes its whole GameObject with it, while Unity refuses to destroy
            // a Transform and logs an error instead.
            if (this is Transform)
            {
                gameObject.DestroyNow();
                return;
            }
            Lifecycle.DestroyComponent(this, true);
        }
    }

    public partial class Behaviour : Component
    {
        private bool enabledValue = true;

        public bool enabled
        {
            get
            {
                return enabledValue;
            }
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                var mb = this as MonoBehaviour;
                bool live = gameObject != null && gameObject.IsLive && !isDestroyed;
                enabledValue = value;
                if (mb != null && live)
                {
                    if (value)
                    {
                        Lifecycle.Enable(mb);
                    }
                    else
                    {
                        Lifecycle.Call(mb, "OnDisable");
                    }
                }
            }
        }

        internal void SetEnabledSilently(bool value)
        {
            enabledValue = value;
        }

        public bool isActiveAndEnabled => enabledValue && gameObject != null && gameObject.IsLive && !isDestroyed;
    }
}
