using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

#if !NET_2_0 && !NETCF_1_0 && !UNITY_FLASH
#endif

namespace ObreVik.Diagnostics
{
	/// <summary>
	/// Contains information on a method declaration used within a <c>log4net</c> <see cref="StackFrame"/> or <see cref="StackTrace"/>.
	/// </summary>
	/// <remarks>
	/// <para>
	/// This class does not necessarily contain ALL of the method information about 
	/// the StackFrame it represents.  The only information stored within a 
	/// StackFrame instance is that information readily obtainable by the 
	/// framework, via the StackFrame class.  (This is done for reasons of CLS 
	/// compliance).
	///	</para>
	/// <para>
	/// Contains the name, parameter names, parameter types of the method.
	/// </para>
	/// <para>
	/// This class is a wrapped, serializable version of the .NET framework
	/// <c>System.Reflection.MethodBase</c> object.
	/// </para>
	/// </remarks>
	[Serializable]
	public class MethodItem {
		/// <summary>
		/// The method name of the caller making the logging call.
		/// </summary>
		private readonly string m_Name;
		/// <summary>
		/// The parameters for the method making the logging call.
		/// </summary>

		private readonly string[] m_Parameters;
		/// <summary>
		/// Not available text.
		/// </summary>
		private const string NA = "?";

		/// <summary>
		/// Default constructor.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Initializes a new instance of the <see cref="MethodItem" /> class.
		/// </para>
		/// </remarks>
		public MethodItem() {
			m_Name = NA;
			m_Parameters = new string[0];
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="aName">The name of the method.</param>
		/// <remarks>
		/// <para>
		/// Initializes a new instance of the <see cref="MethodItem" /> class
		/// with the specified data.
		/// </para>
		/// </remarks>
		public MethodItem (string aName) : this() 
		{ 
			m_Name = aName;
		}
	
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="aName">The name of the method.</param>
		/// <param name="aParameters">The names of the parameters to the method.</param>
		/// <remarks>
		/// <para>
		/// Initializes a new instance of the <see cref="MethodItem" /> class
		/// with the specified data.
		/// </para>
		/// </remarks>
		public MethodItem (string aName, string[] aParameters) : this(aName) 
		{ 		
			m_Parameters = aParameters;
		}
		
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="aMethodBase">The method that the stack frame relates to.</param>
		/// <remarks>
		/// <para>
		/// Initializes a new instance of the <see cref="MethodItem" /> class.
		/// </para>
		/// </remarks>
		public MethodItem(MethodBase aMethodBase) 
			: this(aMethodBase.Name, GetMethodParameterNames(aMethodBase))
		{
		}

		/// <summary>
		/// Gets the method parameters as an array.
		/// </summary>
		/// <returns>The parameter names for the specified method.</returns>
		/// <remarks>
		/// <para>
		/// Gets the method parameters. Returns the type and name of each of the
		/// method's parameters.
		/// </para>
		/// </remarks>
		private static string[] GetMethodParameterNames(MethodBase aMethodBase) 
		{
			List<string> methodParameters = new List<string>();
			try
			{
				// AppendParameterNames
				ParameterInfo[] parameters = aMethodBase.GetParameters();
				int paramsLength = parameters.GetUpperBound(0);
				for (int i = 0; i <= paramsLength; i++) 
				{
					methodParameters.Add(parameters[i].ParameterType + " " + parameters[i].Name);
				}
			}
			catch(Exception ex)
			{
				UnityEngine.Debug.LogError(string.Format("An exception ocurred while retreiving method parameters.\n{0}", ex.ToString()));
			}
			return methodParameters.ToArray();
		}
		#region Public Instance Properties

		/// <summary>
		/// Gets the method name.
		/// </summary>
		/// <value>
		/// The method name.
		/// </value>
		/// <remarks>
		/// <para>
		/// Gets the method name.
		/// </para>
		/// </remarks>
		public string Name 
		{
			get { return m_Name; }
		}
		
		/// <summary>
		/// Gets the method parameters.
		/// </summary>
		/// <value>
		/// The method parameters.
		/// </value>
		/// <remarks>
		/// <para>
		/// Gets the method parameters, each as "type name".
		/// </para>
		/// </remarks>
		public string[] Parameters 
		{
			get { return m_Parameters; }
		}

		#endregion
		private static readonly Type declaringType = typeof(MethodItem);
	}
}
