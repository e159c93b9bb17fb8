// Stand-in internals: calls the game's message methods (Awake, Update, SendMessage targets) by name, as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityStubs
{
	internal static class Messages
	{
		private const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private static readonly Dictionary<(Type, string), MethodInfo[]> s_Cache = new Dictionary<(Type, string), MethodInfo[]>();

		// The most derived methods of that name, with no parameter and with one.
		internal static MethodInfo[] Find(Type type, string name)
		{
			MethodInfo[] found;
			if (s_Cache.TryGetValue((type, name), out found)) return found;
			MethodInfo none = null, one = null;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(All))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == 0 && none == null) none = m;
					if (n == 1 && one == null) one = m;
				}
			}
			found = new[] { none, one };
			s_Cache[(type, name)] = found;
			return found;
		}

		internal static bool Has(object target, string name) { MethodInfo[] m = Find(target.GetType(), name); return m[0] != null || m[1] != null; }

		internal static bool Invoke(object target, string name, object arg, bool withArg)
		{
			return InvokeCore(target, name, arg, withArg, out object unused);
		}

		internal static object InvokeReturning(object target, string name, object arg)
		{
			InvokeCore(target, name, arg, arg != null, out object result);
			return result;
		}

		private static bool InvokeCore(object target, string name, object arg, bool withArg, out object result)
		{
			result = null;
			MethodInfo[] m = Find(target.GetType(), name);
			MethodInfo chosen = withArg && m[1] != null ? m[1] : (m[0] ?? m[1]);
			if (chosen == null) return false;
			object[] args = chosen.GetParameters().Length == 0 ? null : new[] { arg ?? DefaultOf(chosen.GetParameters()[0].ParameterType) };
			try { result = chosen.Invoke(target, args); }
			catch (TargetInvocationException e) { UnityEngine.Debug.LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { UnityEngine.Debug.LogException(e); }
			return true;
		}

		private static object DefaultOf(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : null; }
	}

	// Finds a type by its simple or full name among the loaded assemblies.
	public static class TypeFinder
	{
		private static readonly Dictionary<string, Type> s_Cache = new Dictionary<string, Type>();

		public static Type Find(string name, Type baseType)
		{
			Type found;
			string key = name + "|" + baseType;
			if (s_Cache.TryGetValue(key, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (Type t in types)
				{
					if ((t.Name == name || t.FullName == name) && (baseType == null || baseType.IsAssignableFrom(t)))
					{
						if (found == null || t.Assembly.GetName().Name == "Assembly-CSharp") found = t;
					}
				}
			}
			s_Cache[key] = found;
			return found;
		}
	}
}
