// Stand-in for the engine (not the engine itself): the Java bridge. There is no Android runtime
// here, so making one throws NotSupportedException, as the engine does off Android.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw new NotSupportedException("No Android runtime: " + className);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            throw new NotSupportedException(methodName);
        }

        public void Call(string methodName, params object[] args)
        {
            throw new NotSupportedException(methodName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            throw new NotSupportedException(methodName);
        }

        public T Get<T>(string fieldName)
        {
            throw new NotSupportedException(fieldName);
        }

        public T GetStatic<T>(string fieldName)
        {
            throw new NotSupportedException(fieldName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
