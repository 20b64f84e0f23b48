// Stand-in for Unity's Android JNI bridge: no Java is loaded; it answers as a plain device that is not rooted and has no other app installed.
namespace UnityEngine
{
    public class AndroidJavaObject : System.IDisposable
    {
        private readonly string className;

        internal AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Answer<T>(methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            return Answer<T>(fieldName);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Answer<T>(methodName);
        }

        // No Java reference is held, so there is nothing to release.
        public void Dispose()
        {
        }

        // Boolean checks (root detection) answer false; the activity and package manager are plain
        // objects; any other object (such as a launch intent for another app) is null.
        private T Answer<T>(string member)
        {
            if (typeof(T) == typeof(AndroidJavaObject) && (member == "currentActivity" || member == "getPackageManager"))
            {
                return (T)(object)new AndroidJavaObject(className + "." + member);
            }
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
