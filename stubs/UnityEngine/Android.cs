// Stand-in for UnityEngine's Java bridge (headless .NET build): there is no Java runtime, so a
// call through it reaches nothing.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public void Call(string methodName, params object[] args)
        {
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            return default(T);
        }
    }
}
