using System.Reflection;
using System.Runtime.CompilerServices;

namespace ObreVik.Reflection
{
	/// <summary>
	/// Assemblies of the running code.
	/// </summary>
	public static class AssemblyDomain
	{
		/// <summary>
		/// The assembly of the method that calls this one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Assembly GetCallingAssembly()
		{
			return Assembly.GetCallingAssembly();
		}
	}
}
