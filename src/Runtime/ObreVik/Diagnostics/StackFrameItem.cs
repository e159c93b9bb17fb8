using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Security.Permissions;
using UnityEngine;

#if !NET_2_0 && !NETCF_1_0 && !UNITY_FLASH
#endif

namespace ObreVik.Diagnostics
{
	/// <summary>
	/// Stack frame information passed to the <c>log4net</c> system.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Provides abstract access to the location information for a particular
	/// stack frame. The exposed data only includes readily accessible data,
	/// and is populated by the constructors.
	/// </para>
	/// <para>
	/// This class does not necessarily contain ALL of the information about 
	/// the StackFrame it represents.  The only information stored within a 
	/// StackFrame instance are those data points readily available via the 
	/// StackFrame class.  (This is due to code access security restrictions).
	/// </para>
	/// <para>
	/// There is no means available within the <see cref="StackFrame" /> to 
	/// get information about the types, parameter info, or return types of 
	/// the method stated in the StackFrame.
	/// </para>
	/// </remarks>
	[Serializable]
	public class StackFrameItem
	{
		/// <summary>
		/// The line number of the caller.
		/// </summary>
		private readonly string m_LineNumber;
		
		/// <summary>
		/// The file name of the caller.
		/// </summary>
		private readonly string m_FileName;
		
		/// <summary>
		/// The method name of the caller.
		/// </summary>
		private readonly MethodItem m_Method;
		
		/// <summary>
		/// The fully qualified class name of the caller making the logging 
		/// request.
		/// </summary>
		private readonly string m_ClassName;
		
		/// <summary>
		/// The full stack frame info.
		/// </summary>
		private readonly string m_FullInfo;
		
		/// <summary>
		/// Not available text.
		/// </summary>
		private const string NA = "?";
		
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="frame">The <see cref="StackFrame"/> to build this location information from.</param>
		/// <remarks>
		/// <para>
		/// Constructs a new instance from the given stack frame.
		/// </para>
		/// </remarks>
		public StackFrameItem(StackFrame frame)
		{
			m_LineNumber = NA;
			m_FileName = NA;
			m_Method = new MethodItem();
			m_ClassName = NA;

			try 
			{
				// Fill line and file info.
				m_LineNumber = frame.GetFileLineNumber().ToString(NumberFormatInfo.InvariantInfo);
				m_FileName = frame.GetFileName();

				// Fill method info.
				MethodBase frameMethod = frame.GetMethod();
				if (frameMethod != null) 
				{
					if (frameMethod.DeclaringType != null) 
					{
						m_ClassName = frameMethod.DeclaringType.FullName;
					}

					m_Method = new MethodItem(frameMethod);
				}
			}
			catch(Exception ex)
			{
				UnityEngine.Debug.LogError(string.Format("An exception ocurred while retreiving stack frame information.\n{0}", ex.ToString()));
			}
			// Combine all the information together to form the full stack frame info.
			m_FullInfo = m_ClassName + '.' + m_Method.Name + '(' + m_FileName + ':' + m_LineNumber + ')';
		}

		#region Public Instance Properties
		/// <summary>
		/// Gets the class name of the caller making the logging call.
		/// </summary>
		/// <value>
		/// The fully qualified class name of the caller making the logging request.
		/// </value>
		/// <remarks>
		/// <para>
		/// Gets the fully qualified class name of the caller making the logging
		/// request.
		/// </para>
		/// </remarks>
		public string ClassName 
		{
			get { return m_ClassName; }
		}
		
		/// <summary>
		/// Gets the file name of the caller.
		/// </summary>
		/// <value>
		/// The file name of the caller.
		/// </value>
		/// <remarks>
		/// <para>
		/// Gets the file name of the caller making the logging request.
		/// </para>
		/// </remarks>
		public string FileName 
		{
			get { return m_FileName; }
		}
		
		/// <summary>
		/// Gets the line number of the caller.
		/// </summary>
		/// <value>
		/// The line number of the caller.
		/// </value>
		/// <remarks>
		/// <para>
		/// Gets the line number of the caller making the logging request.
		/// </para>
		/// </remarks>
		public string LineNumber 
		{
			get { return m_LineNumber; }
		}
		
		/// <summary>
		/// Gets the method name of the caller making the logging call.
		/// </summary>
		/// <value>
		/// The method name of the caller.
		/// </value>
		/// <remarks>
		/// <para>
		/// Gets the method name of the caller making the logging request.
		/// </para>
		/// </remarks>
		public MethodItem Method 
		{
			get { return m_Method; }
		}

		/// <summary>
		/// Gets the method name information of the caller making the logging call.
		/// </summary>
		/// <value>
		/// The method name information of the caller.
		/// </value>
		/// <remarks>
		/// <para>
		/// Gets the method name information of the caller making the logging request.
		/// </para>
		/// </remarks>
		public string MethodName 
		{
			get { return string.Format("{0}({1})", this.Method.Name, string.Join(", ", this.Method.Parameters)); }
		}

		/// <summary>
		/// Gets all available caller information.
		/// </summary>
		/// <value>
		/// All available caller information, in the format
		/// <c>fully.qualified.classname.of.caller.methodName(Filename.cs:nnn)</c>.
		/// </value>
		/// <remarks>
		/// <para>
		/// Gets all available caller information, in the format
		/// <c>fully.qualified.classname.of.caller.methodName(Filename.cs:nnn)</c>.
		/// </para>
		/// </remarks>
		public string FullInfo 
		{
			get { return m_FullInfo; }
		}

		#endregion
		private static readonly Type declaringType = typeof(ObreVik.Diagnostics.StackFrameItem);
	}
}
