// Stand-in internals: the service stand-ins (Facebook, ads, Unibill) answer on a later frame, as their native SDKs answer asynchronously.
using System;
using System.Collections.Generic;

namespace UnityStubs
{
	internal static class ServiceCallbacks
	{
		private static readonly List<Action> s_Pending = new List<Action>();
		private static bool s_Hooked;

		// Runs the action at the start of the next frame.
		public static void NextFrame(Action action)
		{
			if (!s_Hooked)
			{
				s_Hooked = true;
				EngineLoop.FrameStarted += RunPending;
			}
			s_Pending.Add(action);
		}

		private static void RunPending()
		{
			if (s_Pending.Count == 0) return;
			Action[] due = s_Pending.ToArray();
			s_Pending.Clear();
			foreach (Action a in due) a();
		}
	}
}
