// Stand-in for UnityEngine.AndroidJavaObject, AndroidJavaClass, AndroidJavaException, AndroidJNI, AndroidJNIHelper and
// jvalue: there is no device and no Java VM, so calls do nothing and answer defaults (an object answer is an empty
// Java object, on which calls again do nothing).
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		private readonly string m_ClassName;
		private bool m_Disposed;

		public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }

		public void Call(string methodName, params object[] args) { CheckAlive(); }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { CheckAlive(); return Answer<ReturnType>(methodName); }
		public void CallStatic(string methodName, params object[] args) { CheckAlive(); }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { CheckAlive(); return Answer<ReturnType>(methodName); }
		public FieldType Get<FieldType>(string fieldName) { CheckAlive(); return Answer<FieldType>(fieldName); }
		public FieldType GetStatic<FieldType>(string fieldName) { CheckAlive(); return Answer<FieldType>(fieldName); }

		// No Java class is behind it.
		public IntPtr GetRawClass() { CheckAlive(); return IntPtr.Zero; }

		public void Dispose() { m_Disposed = true; }

		private void CheckAlive()
		{
			if (m_Disposed) throw new ObjectDisposedException(m_ClassName);
		}

		private T Answer<T>(string member)
		{
			if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) return (T)(object)new AndroidJavaObject(m_ClassName + "." + member);
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public sealed class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

#pragma warning disable CS8981 // Unity's name
	public struct jvalue
	{
		public object l;
	}
#pragma warning restore CS8981

	public static class AndroidJNI
	{
		public static IntPtr GetStaticMethodID(IntPtr clazz, string name, string sig) { return IntPtr.Zero; }
		public static bool CallStaticBooleanMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { return false; }
	}

	public static class AndroidJNIHelper
	{
		public static jvalue[] CreateJNIArgArray(object[] args)
		{
			jvalue[] result = new jvalue[args.Length];
			// Each argument is stored in l as the managed object itself, whatever its type. Unity
			// instead puts primitives into jvalue's typed fields and objects in as JNI references.
			for (int i = 0; i < args.Length; i++) result[i].l = args[i];
			return result;
		}
	}
}
