// PS.OptimizationTools stand-in: a pool of prefab instances over Object.Instantiate and SetActive (working replacement).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PS.OptimizationTools
{
    public partial class GameObjectPool : MonoBehaviour
    {
        // Where instances of offscreen-pooled prefabs wait: they stay active there instead of being disabled.
        public static Vector3 OffscreenPosition = new Vector3(100000f, 100000f, 0f);

        private readonly Dictionary<Transform, Stack<Transform>> freeByPrefab = new Dictionary<Transform, Stack<Transform>>(ReferenceEqualityComparer.Instance);
        private readonly Dictionary<string, Stack<Transform>> freeByName = new Dictionary<string, Stack<Transform>>();
        private readonly Dictionary<Transform, Transform> prefabOfInstance = new Dictionary<Transform, Transform>(ReferenceEqualityComparer.Instance);
        private readonly HashSet<Transform> pooled = new HashSet<Transform>(ReferenceEqualityComparer.Instance);
        private readonly HashSet<Transform> offscreenPrefabs = new HashSet<Transform>(ReferenceEqualityComparer.Instance);
        private Transform storage;

        public Transform RequestInstance(Transform prefab, Action<Transform> beforeActivation = null, bool activate = true)
        {
            if (prefab == null)
            {
                return null;
            }
            Transform instance = TakeFree(prefab);
            bool fresh = instance == null;
            if (fresh)
            {
                instance = Instantiate(prefab, Storage, false);
                instance.gameObject.SetActive(false);
                prefabOfInstance[instance] = prefab;
                instance.SetParent(null, true);
                instance.SetPositionAndRotation(prefab.position, prefab.rotation);
            }
            else if (instance.parent == Storage)
            {
                instance.SetParent(null, true);
            }
            beforeActivation?.Invoke(instance);
            instance.gameObject.SetActive(activate);
            return instance;
        }

        public Transform RequestInstance<T>(Transform prefab, out T component, Action<Transform> beforeActivation = null, bool activate = true)
        {
            Transform instance = RequestInstance(prefab, beforeActivation, activate);
            component = instance == null ? default(T) : instance.GetComponent<T>();
            return instance;
        }

        public void ReturnInstance(Transform instance)
        {
            if (instance == null || pooled.Contains(instance))
            {
                return;
            }
            Transform prefab;
            prefabOfInstance.TryGetValue(instance, out prefab);
            if (prefab != null && offscreenPrefabs.Contains(prefab))
            {
                instance.position = OffscreenPosition;
            }
            else
            {
                instance.gameObject.SetActive(false);
                instance.SetParent(Storage, true);
            }
            pooled.Add(instance);
            if (prefab != null)
            {
                Bucket(freeByPrefab, prefab).Push(instance);
            }
            else
            {
                Bucket(freeByName, BaseName(instance.name)).Push(instance);
            }
        }

        public void ClearType(Transform prefab)
        {
            if (prefab == null)
            {
                return;
            }
            if (freeByPrefab.TryGetValue(prefab, out var free))
            {
                DestroyAll(free);
            }
            if (freeByName.TryGetValue(prefab.name, out var named))
            {
                DestroyAll(named);
            }
        }

        public void SetPrefabToOfscreenPooling(Transform prefab, bool offscreen)
        {
            if (prefab == null)
            {
                return;
            }
            if (offscreen)
            {
                offscreenPrefabs.Add(prefab);
            }
            else
            {
                offscreenPrefabs.Remove(prefab);
            }
        }

        public int PooledCount(Transform prefab)
        {
            int count = 0;
            if (freeByPrefab.TryGetValue(prefab, out var free))
            {
                count += free.Count;
            }
            if (freeByName.TryGetValue(prefab.name, out var named))
            {
                count += named.Count;
            }
            return count;
        }

        private Transform TakeFree(Transform prefab)
        {
            Transform found = Pop(freeByPrefab, prefab);
            if (found == null)
            {
                found = Pop(freeByName, prefab.name);
                if (found != null)
                {
                    prefabOfInstance[found] = prefab;
                }
            }
            return found;
        }

        private Transform Pop<TKey>(Dictionary<TKey, Stack<Transform>> buckets, TKey key)
        {
            if (!buckets.TryGetValue(key, out var stack))
            {
                return null;
            }
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                pooled.Remove(t);
                if (t != null)
                {
                    return t;
                }
                prefabOfInstance.Remove(t);
            }
            return null;
        }

        private void DestroyAll(Stack<Transform> stack)
        {
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                pooled.Remove(t);
                prefabOfInstance.Remove(t);
                if (t != null)
                {
                    Destroy(t.gameObject);
                }
            }
        }

        private static Stack<Transform> Bucket<TKey>(Dictionary<TKey, Stack<Transform>> buckets, TKey key)
        {
            if (!buckets.TryGetValue(key, out var stack))
            {
                stack = new Stack<Transform>();
                buckets[key] = stack;
            }
            return stack;
        }

        private static string BaseName(string name)
        {
            const string suffix = "(Clone)";
            while (name.EndsWith(suffix, StringComparison.Ordinal))
            {
                name = name.Substring(0, name.Length - suffix.Length).TrimEnd();
            }
            return name;
        }

        private Transform Storage
        {
            get
            {
                if (storage == null)
                {
                    var go = new GameObject(name + " Pool");
                    go.SetActive(false);
                    go.transform.SetParent(transform, false);
                    storage = go.transform;
                }
                return storage;
            }
        }
    }
}
