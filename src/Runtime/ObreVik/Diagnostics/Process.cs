using System.Security.Principal;
using System.Threading;

namespace ObreVik.Diagnostics
{
	/// <summary>
	/// Process related util methods.
	/// </summary>
	public static class Process
	{
		/// <summary>
		/// Gets the thread current identity, used for logging (note: slow).
		/// </summary>
		/// <returns>The thread current identity.</returns>
		public static string GetCurrentThreadIdentity() 
		{
			// Any link in this chain can be null, and an empty string is returned instead of null.
			if ((null != Thread.CurrentPrincipal) && 
				(null != Thread.CurrentPrincipal.Identity) &&
				(null != Thread.CurrentPrincipal.Identity.Name))
			{
				return Thread.CurrentPrincipal.Identity.Name;
			}
			return string.Empty;
		}

		/// <summary>
		/// Gets the current thread ID, used for logging.
		/// </summary>
		/// <returns>Current thread ID of the current executing code.</returns>
		public static int GetCurrentThreadId() 
		{
			// The managed thread id, not the operating system thread id.
			return Thread.CurrentThread.ManagedThreadId;
		}
	}
}
