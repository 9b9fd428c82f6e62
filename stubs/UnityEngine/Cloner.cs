// Unity engine stand-in: Instantiate's copy of objects and hierarchies over their serialized fields (working replacement).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                var map = new Dictionary<object, object> { [so] = copy };
                CopyFields(so, copy, map, typeof(ScriptableObject));
                copy.name = so.name + "(Clone)";
                ScriptableObject.Live.Add(copy);
                Lifecycle.Call(copy, "Awake");
                Lifecycle.Call(copy, "OnEnable");
                return copy;
            }
            var sourceGo = original as GameObject ?? ((Component)original).gameObject;
            var objectMap = new Dictionary<object, object>();
            var clone = CreateHierarchy(sourceGo, objectMap);
            foreach (var pair in objectMap.ToList())
            {
                if (pair.Key is Component sourceComponent && !(sourceComponent is Transform))
                {
                    CopyFields(sourceComponent, pair.Value, objectMap, typeof(MonoBehaviour));
                }
                else if (pair.Key is Transform sourceTransform)
                {
                    var t = (Transform)pair.Value;
                    t.localPosition = sourceTransform.localPosition;
                    t.localRotation = sourceTransform.localRotation;
                    t.localScale = sourceTransform.localScale;
                    CopyFields(sourceTransform, t, objectMap, typeof(Transform));
                }
            }
            clone.name = sourceGo.name + "(Clone)";
            var ct = clone.transform;
            if (parent != null)
            {
                if (position.HasValue)
                {
                    ct.SetParent(parent, false);
                    ct.position = position.Value;
                    ct.rotation = rotation.Value;
                }
                else
                {
                    ct.SetParent(parent, false);
                    if (worldPositionStays)
                    {
                        ct.position = sourceGo.transform.position;
                        ct.rotation = sourceGo.transform.rotation;
                    }
                }
            }
            else if (position.HasValue)
            {
                ct.position = position.Value;
                ct.rotation = rotation.Value;
            }
            else
            {
                ct.position = sourceGo.transform.position;
                ct.rotation = sourceGo.transform.rotation;
            }
            if (clone.IsLive)
            {
                Lifecycle.Activate(clone);
            }
            return original is GameObject ? (Object)clone : (Object)objectMap[original];
        }

        private static GameObject CreateHierarchy(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, source.transform.GetType());
            go.isPrefabAsset = false;
            go.layer = source.layer;
            go.tag = source.tag;
            go.isStatic = source.isStatic;
            go.SetActiveSilently(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.ComponentList.Skip(1))
            {
                if (c.isDestroyed)
                {
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObjectRef = go;
                go.ComponentList.Add(copy);
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).SetEnabledSilently(b.enabled);
                }
                map[c] = copy;
            }
            foreach (var child in source.transform.Children)
            {
                var childCopy = CreateHierarchy(child.gameObject, map);
                childCopy.transform.AttachSilently(go.transform);
            }
            return go;
        }

        private static FieldInfo[] SerializedFields(Type type, Type stopAt)
        {
            if (fieldCache.TryGetValue(type, out var cached))
            {
                return cached;
            }
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t != stopAt && t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Auto-property backing fields are skipped here even when marked [field:
                    // SerializeField], which Unity does serialize.
                    if (f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(CompilerGeneratedAttribute), false))
                    {
                        continue;
                    }
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || IsStubState(t))
                    {
                        list.Add(f);
                    }
                }
            }
            var result = list.ToArray();
            fieldCache[type] = result;
            return result;
        }

        private static bool IsStubState(Type t)
        {
            return t.Assembly == typeof(Cloner).Assembly;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map, Type stopAt)
        {
            foreach (var f in SerializedFields(source.GetType(), stopAt))
            {
                if (f.DeclaringType.Assembly == typeof(Cloner).Assembly && (f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(Behaviour) || f.DeclaringType == typeof(MonoBehaviour) || f.DeclaringType == typeof(Transform)))
                {
                    continue;
                }
                if (!Serializable(f.FieldType) && !IsStubState(f.DeclaringType))
                {
                    continue;
                }
                f.SetValue(target, CopyValue(f.GetValue(source), map, IsStubState(f.DeclaringType)));
            }
        }

        // As the engine's serializer does for a new object: a serialized array or list starts empty.
        internal static void EmptySerializedCollections(object target, Type stopAt)
        {
            foreach (var f in SerializedFields(target.GetType(), stopAt))
            {
                var t = f.FieldType;
                if (f.GetValue(target) == null && Serializable(t) && (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
                {
                    f.SetValue(target, t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t));
                }
            }
        }

        private static bool Serializable(Type t)
        {
            // Every struct passes here, while Unity serializes a custom struct only when it is
            // marked [Serializable].
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            // An array or list is judged by its element type alone, so nested ones such as int[][]
            // pass, though Unity does not serialize nested arrays or lists.
            if (t.IsArray)
            {
                return Serializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(t.GetGenericArguments()[0]);
            }
            return t.IsSerializable && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t);
        }

        private static object CopyValue(object value, Dictionary<object, object> map, bool shallow)
        {
            // A null array or list stays null in the copy, whereas a Unity clone gets an empty
            // one, since its serializer stores a null collection as empty.
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out var mapped) ? mapped : o;
            }
            var t = value.GetType();
            // An event's listeners are copied; one set on an object inside the copied hierarchy calls the copy, as a persistent listener would.
            if (value is Events.UnityEventBase unityEvent)
            {
                var copiedEvent = (Events.UnityEventBase)Activator.CreateInstance(t);
                foreach (var call in unityEvent.Listeners)
                {
                    if (call.Target is Events.IArgumentCall argumentCall && argumentCall.Call.Target is Object callTarget && map.TryGetValue(callTarget, out var copiedCallTarget))
                    {
                        copiedEvent.Listeners.Add(argumentCall.With(Delegate.CreateDelegate(argumentCall.Call.GetType(), copiedCallTarget, argumentCall.Call.Method)));
                        continue;
                    }
                    copiedEvent.Listeners.Add(call.Target is Object target && map.TryGetValue(target, out var copiedTarget)
                        ? Delegate.CreateDelegate(call.GetType(), copiedTarget, call.Method) : call);
                }
                return copiedEvent;
            }
            if (t.IsPrimitive || t.IsEnum || value is string || shallow || typeof(Delegate).IsAssignableFrom(t))
            {
                return value;
            }
            if (value is Array array)
            {
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, false), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)value)
                {
                    list.Add(CopyValue(item, map, false));
                }
                return list;
            }
            if (t.IsValueType && t.Assembly == typeof(Cloner).Assembly)
            {
                return value;
            }
            if (!t.IsSerializable)
            {
                return value;
            }
            var instance = t.IsValueType ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                f.SetValue(instance, CopyValue(f.GetValue(value), map, false));
            }
            return instance;
        }
    }
}
