// Stand-in for the engine's Android Java bridge (UnityEngine.AndroidJavaObject, AndroidJavaClass): this platform is not Android.
namespace UnityEngine
{
    /// <summary>A Java object handle: calls are logged and return the default value.</summary>
    public class AndroidJavaObject
    {
        internal readonly string className;

        internal AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            Debug.Log("AndroidJavaObject " + className + "." + methodName + ": not Android, nothing called");
            return default(ReturnType);
        }
    }

    /// <summary>A Java class handle: calls are logged and return the default value.</summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
