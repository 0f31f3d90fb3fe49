// Stand-in for the engine's Android bridge (AndroidJavaClass, AndroidJavaObject) and the ad SDK's
// activity behind it. Not the SDK: each call is printed as "[android] method(args)" and kept in
// calls; getGGtype answers Engine.AdStrategy. The SDK's answers come from the host sending
// ADManager's methods by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>Every call so far, as "method(args)".</summary>
        public static readonly List<string> calls = new List<string>();

        public AndroidJavaObject(string className) { }

        static void Record(string methodName, object[] args)
        {
            string call = methodName + "(" + string.Join(", ", args) + ")";
            calls.Add(call);
            Console.WriteLine("[android] " + call);
        }

        public void CallStatic(string methodName, params object[] args) => Record(methodName, args);

        public T Call<T>(string methodName, params object[] args)
        {
            Record(methodName, args);
            return methodName == "getGGtype" ? (T)(object)Engine.AdStrategy : default;
        }

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject => (T)new AndroidJavaObject(fieldName);

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
