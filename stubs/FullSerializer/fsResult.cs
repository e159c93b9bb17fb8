// Replacement for the FullSerializer library: fsResult, the outcome of a (de)serialization with its error messages.
using System;
using System.Collections.Generic;

namespace FullSerializer
{
	/// <summary>
	/// Only failure messages are held here; FullSerializer's fsResult also carries warnings
	/// (fsResult.Warn, HasWarnings).
	/// </summary>
	public struct fsResult
	{
		public static readonly fsResult Success = new fsResult();

		private bool mFailed;
		private List<string> mMessages;

		internal static fsResult Fail(string message)
		{
			fsResult result = new fsResult();
			result.mFailed = true;
			result.mMessages = new List<string>();
			result.mMessages.Add(message);
			return result;
		}

		internal bool Failed
		{
			get { return mFailed; }
		}

		public static fsResult operator +(fsResult a, fsResult b)
		{
			if (b.mMessages == null && !b.mFailed)
			{
				return a;
			}
			fsResult merged = new fsResult();
			merged.mFailed = a.mFailed || b.mFailed;
			merged.mMessages = new List<string>();
			if (a.mMessages != null)
			{
				merged.mMessages.AddRange(a.mMessages);
			}
			if (b.mMessages != null)
			{
				merged.mMessages.AddRange(b.mMessages);
			}
			return merged;
		}

		public fsResult AssertSuccess()
		{
			if (mFailed)
			{
				throw new Exception(mMessages == null ? "fsResult failed" : string.Join("\n", mMessages));
			}
			return this;
		}
	}
}
