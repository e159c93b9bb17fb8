using System;
using System.Collections.Generic;
using System.Reflection;

namespace ObreVik.Reflection
{
	/// <summary>
	/// Walks the types of the loaded assemblies, reporting the types that fail to load instead of stopping.
	/// </summary>
	public static class ReflectionUtil
	{
		#region Static Methods
		/// <summary>
		/// Every type of every assembly of the application domain.
		/// </summary>
		public static IEnumerable<TypeItem> AvailableTypes()
		{
			foreach (Assembly lAssembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				foreach (TypeItem lItem in AvailableTypes(lAssembly))
				{
					yield return lItem;
				}
			}
		}

		/// <summary>
		/// Every type of the assembly; a type that cannot be loaded gives an item with its loader exception.
		/// </summary>
		public static IEnumerable<TypeItem> AvailableTypes(Assembly aAssembly)
		{
			Type[] lTypes;
			Exception[] lExceptions = null;
			try
			{
				lTypes = aAssembly.GetTypes();
			}
			catch (ReflectionTypeLoadException lEx)
			{
				lTypes = lEx.Types;
				lExceptions = lEx.LoaderExceptions;
			}

			for (int i = 0; i < lTypes.Length; i++)
			{
				if (lTypes[i] != null)
				{
					yield return new TypeItem(lTypes[i], null);
				}
			}

			if (lExceptions != null)
			{
				for (int i = 0; i < lExceptions.Length; i++)
				{
					yield return new TypeItem(null, lExceptions[i]);
				}
			}
		}

		/// <summary>
		/// Calls aAction(assembly, type, null) for every type of the application domain,
		/// and aAction(assembly, null, exception) for each type that could not be loaded.
		/// </summary>
		public static void IterateTypes(Action<Assembly, Type, Exception> aAction)
		{
			foreach (Assembly lAssembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				IterateTypes(lAssembly, aAction);
			}
		}

		/// <summary>
		/// Same as <see cref="IterateTypes(Action{Assembly,Type,Exception})"/> for one assembly.
		/// </summary>
		public static void IterateTypes(Assembly aAssembly, Action<Assembly, Type, Exception> aAction)
		{
			foreach (TypeItem lItem in AvailableTypes(aAssembly))
			{
				aAction(aAssembly, lItem.type, lItem.loaderException);
			}
		}
		#endregion
	}
}
