// Stand-in for the Unity 4 engine: the Android Java bridge. Nothing runs; every construction and call is
// recorded as one line in Host.AndroidCalls, and no purchase ever reports success.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal string m_ClassName;
		internal string m_StringValue;

		public AndroidJavaObject(string className, params object[] args)
		{
			m_ClassName = className;
			if (className == "java.lang.String" && args != null && args.Length == 1) m_StringValue = args[0] as string;
			Record("new " + className, args);
		}

		internal AndroidJavaObject(string className, bool record)
		{
			m_ClassName = className;
		}

		internal static void Record(string what, object[] args)
		{
			List<string> parts = new List<string>();
			parts.Add(what);
			if (args != null)
			{
				foreach (object a in args)
				{
					string s = Format(a);
					if (s != null) parts.Add(s);
				}
			}
			Host.AndroidCalls.Add(string.Join(" ", parts.ToArray()));
		}

		// Strings and primitives are shown; Java objects only when they are java.lang.String values.
		static string Format(object a)
		{
			if (a == null) return "null";
			if (a is string) return (string)a;
			if (a is bool) return (bool)a ? "true" : "false";
			AndroidJavaObject o = a as AndroidJavaObject;
			if (o != null) return o.m_StringValue;
			IFormattable f = a as IFormattable;
			return f != null ? f.ToString(null, CultureInfo.InvariantCulture) : a.ToString();
		}

		static T Result<T>(string className)
		{
			if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) return (T)(object)new AndroidJavaObject(className, false);
			if (typeof(T) == typeof(string)) return (T)(object)"";
			return default(T);
		}

		public void Call(string methodName, params object[] args) { Record(methodName, args); }
		/// <summary>
		/// Unlike Unity, which runs the Java method and converts its result, this only records the
		/// call and returns a new AndroidJavaObject named after this one's class, an empty string
		/// for string, or the type's default.
		/// </summary>
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { Record(methodName, args); return Result<ReturnType>(m_ClassName); }
		public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			Record("getStatic " + fieldName, null);
			return Result<FieldType>(m_ClassName + "." + fieldName);
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, false)
		{
			Record("class " + className, null);
		}
	}

	public class AndroidJNI
	{
		/// <summary>
		/// This always returns zero here, as if no Java exception were ever pending.
		/// </summary>
		public static IntPtr ExceptionOccurred() { return IntPtr.Zero; }
		public static void ExceptionClear() { }
		public static void ExceptionDescribe() { }
	}
}
