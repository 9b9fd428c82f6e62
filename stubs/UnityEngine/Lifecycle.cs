// Unity engine stand-in: calls the lifecycle and event messages on behaviours (working replacement).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found))
            {
                return found;
            }
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    .OrderBy(m => m.GetParameters().Length)
                    .FirstOrDefault();
                if (found != null)
                {
                    break;
                }
            }
            methods[(type, name)] = found;
            return found;
        }

        internal static bool Has(Object target, string name)
        {
            return Find(target.GetType(), name) != null;
        }

        internal static object Call(Object target, string name)
        {
            return CallMessage(target, name, null);
        }

        internal static object CallMessage(Object target, string name, object argument)
        {
            var method = Find(target.GetType(), name);
            if (method == null)
            {
                return null;
            }
            try
            {
                var args = method.GetParameters().Length == 0 ? null : new[] { argument };
                var result = method.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb && (name == "Start" || IsEventMessage(name)))
                {
                    mb.StartCoroutine(routine);
                }
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        private static bool IsEventMessage(string name)
        {
            return name.StartsWith("OnTrigger") || name.StartsWith("OnCollision");
        }

        internal static void AwakeAndEnable(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null)
            {
                (c as Playables.PlayableDirector)?.PlayOnAwake();
                (c as Animator)?.PlayOnAwake();
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                EngineLoop.Register(mb);
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.isDestroyed && mb.gameObject.IsLive)
            {
                Enable(mb);
            }
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                AwakeAndEnable(mb);
                return;
            }
            Call(mb, "OnEnable");
            if (!mb.started && !mb.startQueued)
            {
                mb.startQueued = true;
                EngineLoop.QueueStart(mb);
            }
        }

        internal static void Activate(GameObject go)
        {
            foreach (var c in go.ComponentList.ToList())
            {
                if (!go.IsLive)
                {
                    return;
                }
                AwakeAndEnable(c);
            }
            foreach (var child in go.transform.Children.ToList())
            {
                if (child.gameObject.activeSelf && child.gameObject.IsLive)
                {
                    Activate(child.gameObject);
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var child in go.transform.Children.ToList())
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
            foreach (var mb in go.ComponentList.OfType<MonoBehaviour>().ToList())
            {
                Coroutines.Stop(mb, c => true);
                if (mb.awoken && mb.enabled && !mb.isDestroyed)
                {
                    Call(mb, "OnDisable");
                }
            }
        }

        internal static void DestroyComponent(Component c, bool single)
        {
            if (c.isDestroyed)
            {
                return;
            }
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (single && mb.awoken && mb.enabled && mb.gameObject.IsLive)
                {
                    Call(mb, "OnDisable");
                }
                Coroutines.Stop(mb, co => true);
                Invokes.Cancel(mb, null);
                if (mb.awoken)
                {
                    Call(mb, "OnDestroy");
                }
            }
            c.isDestroyed = true;
            if (single)
            {
                c.gameObject.ComponentList.Remove(c);
            }
            EngineLoop.OnComponentDestroyed(c);
        }
    }
}
