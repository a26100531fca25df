// Stand-in for the Unity engine's player loop: the one entry through which the start runs frames.
// It keeps the scene's objects, calls the life-cycle messages (Awake, OnEnable, Start, Update,
// LateUpdate, OnGUI, OnDisable, OnDestroy, OnApplicationPause, OnApplicationQuit), steps coroutines,
// destroys objects at the end of the frame, and clones hierarchies for Instantiate. It also holds
// the asset table that Resources.Load reads for everything but text files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> gameObjects = new List<GameObject>();
        private static readonly List<Behaviour> behaviours = new List<Behaviour>();
        private static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<(Type, string, bool), MethodInfo> methodCache = new Dictionary<(Type, string, bool), MethodInfo>();
        private static int suppressLifecycle;

        /// <summary>Assets that Resources.Load returns by path (prefabs, level configs, sprites...).</summary>
        public static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

        /// <summary>While true, new GameObjects are assets (prefabs): no life cycle, not found in the scene.</summary>
        public static bool CreatingAssets { get; set; }

        public static bool QuitRequested { get; internal set; }

        /// <summary>Runs one frame of dt seconds of real time.</summary>
        public static void Step(float dt)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            foreach (var b in behaviours.ToArray())
            {
                if (!b.started && b.isActiveAndEnabled && b.awoken)
                {
                    b.started = true;
                    var result = Call(b, "Start", null);
                    var routine = result as IEnumerator;
                    if (routine != null && b is MonoBehaviour)
                        ((MonoBehaviour)b).StartCoroutine(routine);
                }
            }
            SendToStarted("Update");
            foreach (var b in behaviours.OfType<MonoBehaviour>().ToArray())
            {
                if (b.destroyed || !b.gameObject.activeInHierarchy)
                    continue;
                foreach (var c in b.coroutines.ToArray())
                {
                    if (c.done)
                        continue;
                    c.Step();
                    if (c.done)
                        b.coroutines.Remove(c);
                }
            }
            SendToStarted("LateUpdate");
            // OnGUI runs once per frame here; Unity can call it several times a frame, once per
            // GUI event such as layout and repaint.
            SendToStarted("OnGUI");
            foreach (var entry in pendingDestroy.ToArray())
            {
                if (entry.Value <= Time.time)
                {
                    pendingDestroy.Remove(entry);
                    DestroyNow(entry.Key);
                }
            }
            Input.EndFrame();
        }

        /// <summary>Sends a per-frame message to every started, active and enabled behaviour.</summary>
        private static void SendToStarted(string message)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (b.started && b.isActiveAndEnabled)
                    Call(b, message, null);
            }
        }

        /// <summary>Sends OnApplicationPause to every behaviour.</summary>
        public static void Pause(bool paused)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (!b.destroyed && !b.gameObject.isAsset)
                    Call(b, "OnApplicationPause", new object[] { paused });
            }
        }

        internal static void Quit()
        {
            if (QuitRequested)
                return;
            QuitRequested = true;
            foreach (var b in behaviours.ToArray())
            {
                if (!b.destroyed && !b.gameObject.isAsset)
                    Call(b, "OnApplicationQuit", null);
            }
        }

        /// <summary>Destroys every object and forgets all engine state, as a fresh start would.</summary>
        public static void Reset()
        {
            foreach (var go in gameObjects.ToArray())
            {
                if (go.transform.parent == null)
                    DestroyNow(go);
            }
            gameObjects.Clear();
            behaviours.Clear();
            pendingDestroy.Clear();
            Assets.Clear();
            CreatingAssets = false;
            QuitRequested = false;
            Time.Reset();
            Input.EndFrame();
            PlayerPrefs.Unload();
        }

        internal static void Register(GameObject go)
        {
            gameObjects.Add(go);
        }

        internal static void Register(Component component)
        {
            var behaviour = component as Behaviour;
            if (behaviour == null)
                return;
            behaviours.Add(behaviour);
            RefreshBehaviour(behaviour);
        }

        internal static void MarkAsset(GameObject go)
        {
            go.isAsset = true;
            foreach (Transform child in go.transform)
                MarkAsset(child.gameObject);
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (var go in gameObjects.ToArray())
            {
                if (go.destroyed || go.isAsset || !go.activeInHierarchy)
                    continue;
                foreach (var c in go.components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                        yield return c;
                }
            }
        }

        internal static void RefreshActivation(GameObject go)
        {
            if (suppressLifecycle > 0 || go.isAsset || go.destroyed)
                return;
            foreach (var c in go.components.ToArray())
            {
                var b = c as Behaviour;
                if (b != null)
                    RefreshBehaviour(b);
            }
            foreach (Transform child in go.transform)
                RefreshActivation(child.gameObject);
        }

        internal static void RefreshBehaviour(Behaviour b)
        {
            if (suppressLifecycle > 0 || b.destroyed || b.gameObject.isAsset)
                return;
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
            bool shouldBeEnabled = active && b.enabled && !b.destroyed;
            if (shouldBeEnabled && !b.enabledCalled)
            {
                b.enabledCalled = true;
                Call(b, "OnEnable", null);
            }
            else if (!shouldBeEnabled && b.enabledCalled)
            {
                b.enabledCalled = false;
                Call(b, "OnDisable", null);
            }
            if (!active && b is MonoBehaviour)
                ((MonoBehaviour)b).StopAllCoroutines();
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            var go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform)
                    DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray())
                    DestroyComponent(c);
                if (go.transform.parent != null)
                    go.transform.parent.children.Remove(go.transform);
                go.destroyed = true;
                gameObjects.Remove(go);
                return;
            }
            var component = obj as Component;
            if (component != null)
            {
                // Nothing stops a Transform from being removed here, while Unity refuses to
                // destroy a Transform component and logs an error.
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
                return;
            }
            obj.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            var b = c as Behaviour;
            if (b != null)
            {
                if (b.enabledCalled)
                {
                    b.enabledCalled = false;
                    Call(b, "OnDisable", null);
                }
                if (b.awoken)
                    Call(b, "OnDestroy", null);
                var mb = b as MonoBehaviour;
                if (mb != null)
                    mb.StopAllCoroutines();
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }

        /// <summary>Calls a message method by name (private or inherited; the most-derived one).</summary>
        internal static bool Invoke(Behaviour target, string methodName, object argument)
        {
            var method = FindMethod(target.GetType(), methodName, argument != null);
            if (method == null)
                return false;
            Call(target, method, argument == null || method.GetParameters().Length == 0 ? null : new[] { argument });
            return true;
        }

        private static object Call(Behaviour target, string methodName, object[] args)
        {
            var method = FindMethod(target.GetType(), methodName, args != null);
            return method == null ? null : Call(target, method, args);
        }

        private static object Call(Behaviour target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        private static MethodInfo FindMethod(Type type, string name, bool withArgument)
        {
            var key = (type, name, withArgument);
            MethodInfo method = null;
            if (!typeof(MonoBehaviour).IsAssignableFrom(type))
                return null;
            if (methodCache.TryGetValue(key, out method))
                return method;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                method = t.GetMethods(flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == (withArgument ? 1 : 0))
                    ?? t.GetMethods(flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == 0);
            }
            methodCache[key] = method;
            return method;
        }

        internal static Object Clone(Object original, Transform parent)
        {
            var component = original as Component;
            var sourceObject = component != null ? component.gameObject : original as GameObject;
            if (sourceObject == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>();
            GameObject clone;
            suppressLifecycle++;
            try
            {
                clone = CloneHierarchy(sourceObject, map);
                foreach (var pair in map.ToArray())
                {
                    if (pair.Key is Component && !(pair.Key is Transform))
                        CopyFields(pair.Key, pair.Value, map);
                }
                clone.name = sourceObject.name + "(Clone)";
                if (parent != null)
                    clone.transform.SetParent(parent, false);
            }
            finally
            {
                suppressLifecycle--;
            }
            RefreshActivation(clone);
            return component != null ? (Object)map[component] : clone;
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
        {
            var clone = new GameObject(source.name, source.transform.GetType());
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.layer = source.layer;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;
            CopyFields(source.transform, clone.transform, map, typeof(Transform));
            if (!source.activeSelf)
                clone.SetActive(false);
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(clone);
                clone.components.Add(copy);
                Register(copy);
                var b = c as Behaviour;
                if (b != null)
                    ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
            }
            foreach (Transform child in source.transform)
            {
                var childClone = CloneHierarchy(child.gameObject, map);
                childClone.transform.SetParent(clone.transform, false);
            }
            return clone;
        }

        private static bool IsEngineType(Type type)
        {
            return type.Assembly == typeof(Engine).Assembly;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map, Type stopAt = null)
        {
            for (var t = source.GetType(); t != null && t != typeof(object) && t != stopAt; t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object))
                    break;
                bool engine = IsEngineType(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A field of any [Serializable] type passes here, so a Dictionary field, which
                    // .NET marks serializable, is copied into clones; Unity's serializer skips
                    // dictionaries, and they keep their default value after Instantiate.
                    if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttributes(typeof(SerializeField), true).Length == 0)
                        continue;
                    if (!engine && !IsSerializable(f.FieldType))
                        continue;
                    f.SetValue(target, CloneValue(f.GetValue(source), map));
                }
            }
        }

        private static bool IsSerializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
                return true;
            if (type.IsArray)
                return IsSerializable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializable(type.GetGenericArguments()[0]);
            return type.IsSerializable || IsEngineType(type);
        }

        private static object CloneValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
                return value;
            object mapped;
            if (value is Object)
                return map.TryGetValue(value, out mapped) ? mapped : value;
            var type = value.GetType();
            if (type.IsValueType)
                return value;
            if (map.TryGetValue(value, out mapped))
                return mapped;
            var array = value as Array;
            if (array != null)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CloneValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                    copy.Add(CloneValue(item, map));
                return copy;
            }
            if (value is IDictionary && type.IsGenericType)
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in (IDictionary)value)
                    copy[entry.Key] = CloneValue(entry.Value, map);
                return copy;
            }
            if (!type.IsSerializable || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return value;
            var instance = Activator.CreateInstance(type, true);
            // The map makes every field that pointed to the same plain object point to one shared
            // copy. Unity serializes plain [Serializable] classes by value, so after Instantiate
            // such fields hold separate copies.
            map[value] = instance;
            CopyFields(value, instance, map);
            return instance;
        }
    }
}
