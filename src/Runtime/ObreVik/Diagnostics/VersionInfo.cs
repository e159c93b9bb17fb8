using System;
using System.Reflection;
using System.Resources;
using ObreVik.Reflection;
using System.Text;

namespace ObreVik.Diagnostics
{
	/// <summary>
	/// Utility class for extracting version information from an Assembly.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Utility class for producing log4net version information.
	/// </para>
	/// </remarks>
	public class VersionInfo
	{
		/// <summary>
		/// Returns detailed version information.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Assemblies built using the Microsoft .NET or Mono compilers have
		/// embedded version information.
		/// </para>
		/// </remarks>
		/// <returns>detailed version information for the calling assembly</returns>
		public static string GetVersionInfo()
		{
			StringBuilder sb = new StringBuilder();

			// Despite the variable name, this holds whatever GetCallingAssembly returns.
			Assembly executingAssembly = AssemblyDomain.GetCallingAssembly();
			// We include assembly name and version number.
			sb.Append("log4net assembly [").Append(executingAssembly.FullName).Append("]. ");
			// Reading the location can throw when access is denied. The exception text is appended
			// instead, so a string is still returned.
			try
			{
				sb.Append("Loaded from [").Append(executingAssembly.GetLocationInfo()).Append("]. ");
			}
			catch(Exception ex)
			{
				sb.Append("Loaded from [Location Permission Denied]. Exception: ");
				sb.Append(ex);
			}

			sb.Append("(.NET Runtime [").Append(Environment.Version).Append("]");
			sb.Append(" on ").Append(Environment.OSVersion);
			sb.Append(")");

			return sb.ToString();
		}
	}
}
