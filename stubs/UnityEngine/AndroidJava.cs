// Stand-in for the engine's Android Java bridge (UnityEngine): there is no Java side here; each
// call is logged and answers a blank value. As on the engine, the bridge is refused off Android.
using System;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        protected readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            if (Application.platform != RuntimePlatform.Android)
            {
                throw new Exception("AndroidJavaObject is not supported on " + Application.platform);
            }
            m_ClassName = className;
        }

        static void Trace(string what, string className, string name, object[] args)
        {
            Debug.Log("AndroidJava " + what + ": " + className + "." + name + "(" + (args == null ? "" : string.Join(", ", args)) + ")");
        }

        /// <summary>
        /// Static calls and fields answer default(T) here, or a new object named after the member
        /// when T is AndroidJavaObject, where Unity returns the Java value.
        /// </summary>
        static T Blank<T>(string className, string name)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(className + "." + name);
            }
            return default(T);
        }

        /// <summary>
        /// The call is only logged here and nothing reaches Java, where Unity invokes the Java
        /// method.
        /// </summary>
        public void Call(string methodName, params object[] args)
        {
            Trace("Call", m_ClassName, methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Trace("CallStatic", m_ClassName, methodName, args);
            return Blank<T>(m_ClassName, methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            Trace("GetStatic", m_ClassName, fieldName, null);
            return Blank<T>(m_ClassName, fieldName);
        }

        public override string ToString()
        {
            return m_ClassName;
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterface;

        public AndroidJavaProxy(string javaInterface)
        {
            this.javaInterface = javaInterface;
        }
    }
}
