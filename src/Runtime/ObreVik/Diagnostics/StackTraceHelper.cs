using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using UnityEngine;

#if !NET_2_0 && !NETCF_1_0 && !UNITY_FLASH
#endif

namespace ObreVik.Diagnostics
{
	/// <summary>
	/// Provides information about the execution stack of the program.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Provides access to stack frames  of the call stack for the current
	/// thread.
	/// </para>
	/// <para>
	///	The <see cref="StackTrace" /> only operates on the current thread. 
	///	</para>
	/// </remarks>
	public class StackTraceHelper
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="StackTraceHelper" /> class.
		/// </summary>
		public StackTraceHelper()
		{
		}

		/// <summary>
		/// Collect stack frames from the call stack. Those collected are the ones
		/// found past the frames that belong to the caller Type in question.
		/// </summary>
		/// <param name="aCallerType">The <see cref="Type" /> being called.</param>
		/// <param name="aDeclaringType">The declaring <see cref="Type" /> being called.</param>
		/// <param name="aClassName">Store location ClassName, if requested.</param>
		/// <param name="aFileName">Store location FileName, if requested.</param>
		/// <param name="aLineNumber">Store location LineNumber, if requested.</param>
		/// <param name="aMethodName">Store location MethodName, if requested.</param>
		/// <returns>The collected stack frames.</returns>
		public static StackFrameItem[] GetStackFrameItems(Type aCallerType, Type aDeclaringType,
		                                                  ref string aClassName, 
		                                                  ref string aFileName, ref string aLineNumber, ref string aMethodName) 
		{
			StackFrameItem[] stackFramesArray = new StackFrameItem[0];
			// Simple sanity check on the provided type.
			if (aCallerType != null)
			{
				try 
				{
					StackTrace st = new StackTrace(true);
					StackFrame frame;
					int i;
					for (i = 0; i < st.FrameCount; i++)
					{
						frame = st.GetFrame(i);
						if (frame != null && frame.GetMethod().DeclaringType == aCallerType)
                        {
							break;
                        }
					}

					// Skip frames from the caller Type.
					for (; i < st.FrameCount; i++)
					{
						frame = st.GetFrame(i);
						if (frame != null && frame.GetMethod().DeclaringType != aCallerType)
						{
							break;
                        }
					}
					
					// Found actual called type stack, do we have frames to collect?
					int lStackFrameAmount;
                    if(i < st.FrameCount && (lStackFrameAmount = st.FrameCount - i) > 0) 
                    {
                        List<StackFrameItem> array = new List<StackFrameItem>(lStackFrameAmount);
						stackFramesArray = new StackFrameItem[lStackFrameAmount];
                        for(int x = i; x < st.FrameCount; x++) {
                            array.Add(new StackFrameItem(st.GetFrame(x)));
                        }
                        array.CopyTo(stackFramesArray, 0);

                        // Temp for methods below.
                        frame = st.GetFrame(i);
						if (frame != null)
						{
							MethodBase frameMethod = frame.GetMethod();
							if (frameMethod != null) 
							{
								aMethodName = frameMethod.Name;
								if (frameMethod.DeclaringType != null) 
								{
									aClassName = frameMethod.DeclaringType.FullName;
								}
							}

							aFileName = frame.GetFileName();
							aLineNumber = frame.GetFileLineNumber().ToString(NumberFormatInfo.InvariantInfo);
						}
					}
				}
				catch(SecurityException)
				{
					UnityEngine.Debug.Log(string.Format("Security exception while trying to get caller stack frame. Error Ignored. Location Information Not Available."));
				}
			}
			return stackFramesArray;
		}
	}
}
