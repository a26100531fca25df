// Stand-in for the Unity engine's Android bridge: AndroidJNI, AndroidJavaObject, AndroidJavaClass,
// AndroidJavaRunnable, and the player's Java class com.unity3d.player.UnityPlayer (its
// currentActivity runs runOnUiThread at once; UnitySendMessage calls a method on the active
// GameObject of that name). There is no Java VM: a Java class is a C# class registered under its
// Java name (AndroidJavaClass.Register), and calls reach its public members by name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public static class AndroidJNI
    {
        public static int AttachCurrentThread()
        {
            return 0;
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        private readonly object target;
        internal readonly Type type;

        internal AndroidJavaObject(object target, Type type)
        {
            this.target = target;
            this.type = type;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(target, methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Return<T>(Invoke(target, methodName, args));
        }

        internal object Invoke(object instance, string methodName, object[] args)
        {
            args = args ?? new object[0];
            var flags = BindingFlags.Public | (instance == null ? BindingFlags.Static : BindingFlags.Instance);
            var method = type.GetMethods(flags).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null)
                throw new MissingMethodException(type.Name, methodName);
            try
            {
                return method.Invoke(instance, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        internal static T Return<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return value == null ? default(T) : (T)(object)new AndroidJavaObject(value, value.GetType());
            return (T)Convert.ChangeType(value, typeof(T));
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        private static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>
        {
            { "com.unity3d.player.UnityPlayer", typeof(UnityPlayer) },
        };

        /// <summary>Puts a stand-in class on the "Java" class path under its Java name.</summary>
        public static void Register(string className, Type type)
        {
            classes[className] = type;
        }

        private static Type Find(string className)
        {
            Type type;
            if (!classes.TryGetValue(className, out type))
                throw new TypeLoadException("java.lang.ClassNotFoundException: " + className);
            return type;
        }

        public AndroidJavaClass(string className) : base(null, Find(className))
        {
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Return<T>(Invoke(null, methodName, args));
        }

        public T GetStatic<T>(string fieldName)
        {
            var field = type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (field == null)
                throw new MissingFieldException(type.Name, fieldName);
            return Return<T>(field.GetValue(null));
        }
    }

    /// <summary>The player's Java class: its activity and the way Java code messages the game.</summary>
    public static class UnityPlayer
    {
        public static readonly Activity currentActivity = new Activity();

        /// <summary>Calls methodName(message) on the active GameObject named gameObjectName.</summary>
        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            var target = Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.gameObject.name == gameObjectName);
            if (target == null)
            {
                Debug.LogWarning(string.Format("UnitySendMessage: object {0} not found", gameObjectName));
                return;
            }
            target.gameObject.SendMessage(methodName, message);
        }

        public class Activity
        {
            public void runOnUiThread(AndroidJavaRunnable runnable)
            {
                runnable();
            }
        }
    }
}
