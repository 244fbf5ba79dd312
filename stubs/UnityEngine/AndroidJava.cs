// Stand-in for Unity's bridge to Java (not Unity itself): instead of Java classes it calls, by
// reflection, the C# stand-ins in stubs/Android that bear the Java classes' names.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly object instance;
        readonly Type type;

        internal AndroidJavaObject(object instance, Type type)
        {
            this.instance = instance;
            this.type = type;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, instance, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Wrap<T>(Invoke(methodName, instance, args));
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Wrap<T>(Invoke(methodName, null, args));
        }

        public T GetStatic<T>(string fieldName)
        {
            return Wrap<T>(type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static).GetValue(null));
        }

        object Invoke(string methodName, object target, object[] args)
        {
            object[] values = args.Select(a => a is AndroidJavaObject j ? j.instance : a).ToArray();
            // Takes the first method with the right name and argument count, without checking
            // types. Unity's bridge uses a Java signature built from the argument types.
            MethodInfo method = type.GetMethods().FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == values.Length);
            if (method == null)
            {
                throw new MissingMethodException(type.FullName, methodName);
            }
            return method.Invoke(target, values);
        }

        static T Wrap<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return value == null ? default(T) : (T)(object)new AndroidJavaObject(value, value.GetType());
            }
            return (T)value;
        }

        /// <summary>
        /// Does nothing here, while Unity's Dispose frees the Java reference.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(null, FindClass(className))
        {
        }

        // A nested Java class (Build$VERSION) is a nested C# type (Build+VERSION).
        static Type FindClass(string className)
        {
            Type type = typeof(AndroidJavaClass).Assembly.GetType(className.Replace('$', '+'));
            if (type == null)
            {
                throw new TypeLoadException("java.lang.ClassNotFoundException: " + className);
            }
            return type;
        }
    }
}
