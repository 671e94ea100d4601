// Stand-in for the Unity engine (UnityEngine.AndroidJavaObject, AndroidJavaClass): answers as a device with every permission granted;
// the FreeWheel plugin's class is answered by stubs/FreeWheelPlugin.cs.
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args) { Call<object>(methodName, args); }

        public T Call<T>(string methodName, params object[] args)
        {
            switch (methodName)
            {
                case "CheckPermission": return (T)(object)0;
                case "GetPackageCodePath": return (T)(object)GamePath();
                case "GetNativeLibraryDir": return (T)(object)Path.GetDirectoryName(GamePath());
            }
            return Answer<T>(methodName);
        }

        public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName); }

        public void CallStatic(string methodName, params object[] args) { CallStatic<object>(methodName, args); }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return className == FreeWheelPlugin.ClassName ? (T)FreeWheelPlugin.CallStatic(methodName, args) : Answer<T>(methodName);
        }

        public void Dispose() { }

        /// <summary>
        /// No Java is reached here and any class name is accepted: other calls only log and return
        /// a new AndroidJavaObject or default(T), where Unity calls through JNI.
        /// </summary>
        T Answer<T>(string member)
        {
            Debug.Log("AndroidJava: " + className + "." + member);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + member) : default(T);
        }

        static string GamePath()
        {
            Assembly game = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Game") ?? Assembly.GetEntryAssembly();
            return game.Location;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
