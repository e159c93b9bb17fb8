using System;
using System.Reflection;

namespace ObreVik.Reflection
{
	/// <summary>
	/// Reflection helpers on types, members and assemblies, under one name on every platform.
	/// The names differ from System.Reflection's extensions so that both namespaces can be imported together.
	/// </summary>
	public static class ReflectionExtensions
	{
		private const BindingFlags INSTANCE = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		private const BindingFlags STATIC = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		#region Type
		public static Assembly GetAssembly(this Type aType)
		{
			return aType.Assembly;
		}

		public static bool GetIsClass(this Type aType)
		{
			return aType.IsClass;
		}

		public static bool GetIsAbstract(this Type aType)
		{
			return aType.IsAbstract;
		}

		/// <summary>
		/// The public instance property of that name, found ignoring case if aIgnoreCase.
		/// </summary>
		public static PropertyInfo GetInstanceProperty(this Type aType, string aName, bool aIgnoreCase)
		{
			BindingFlags lFlags = BindingFlags.Instance | BindingFlags.Public;
			if (aIgnoreCase)
			{
				lFlags |= BindingFlags.IgnoreCase;
			}
			return aType.GetProperty(aName, lFlags);
		}

		/// <summary>
		/// The instance methods of the type, public or not, its bases' included.
		/// </summary>
		public static MethodInfo[] GetInstanceMethods(this Type aType)
		{
			return aType.GetMethods(INSTANCE);
		}

		/// <summary>
		/// The static properties declared by the type, public or not.
		/// </summary>
		public static PropertyInfo[] GetStaticProperties(this Type aType)
		{
			return aType.GetProperties(STATIC | BindingFlags.DeclaredOnly);
		}

		/// <summary>
		/// The static methods declared by the type, public or not.
		/// </summary>
		public static MethodInfo[] GetStaticMethods(this Type aType)
		{
			return aType.GetMethods(STATIC | BindingFlags.DeclaredOnly);
		}
		#endregion

		#region Member
		/// <summary>
		/// The attribute of type T on the member, or null.
		/// </summary>
		public static T GetCustomAttribute<T>(this MemberInfo aMember, bool aInherit) where T : Attribute
		{
			return (T)Attribute.GetCustomAttribute(aMember, typeof(T), aInherit);
		}
		#endregion

		#region Assembly
		/// <summary>
		/// Where the assembly was loaded from (its file, or its name if it has none).
		/// </summary>
		public static string GetLocationInfo(this Assembly aAssembly)
		{
			return string.IsNullOrEmpty(aAssembly.Location) ? aAssembly.FullName : aAssembly.Location;
		}
		#endregion
	}

	/// <summary>
	/// Attribute lookups on methods and properties.
	/// </summary>
	public static class MethodInfoExtensions
	{
		/// <summary>
		/// The attributes of type T on the member.
		/// </summary>
		public static T[] GetCustomAttributes<T>(MemberInfo aMember, bool aInherit) where T : Attribute
		{
			return (T[])Attribute.GetCustomAttributes(aMember, typeof(T), aInherit);
		}
	}
}
