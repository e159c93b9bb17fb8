// Stand-in for Unity's coroutines and yield instructions, stepped over the simulated time.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal bool m_Finished;
		internal object m_Wait;
		internal int m_WaitFrame;
		internal float m_WaitUntil;
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}
	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private readonly float m_Until;
		public WaitForSecondsRealtime(float time) { m_Until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_Until; } }
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		private readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return !m_Predicate(); } }
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		private readonly Func<bool> m_Predicate;
		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return m_Predicate(); } }
	}

	public partial class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		internal float m_Progress;
		public bool isDone { get { return m_IsDone; } }
		public float progress { get { return m_IsDone ? 1f : m_Progress; } }
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
		/// <summary>
		/// A handler added after completion never runs here; Unity calls it at once when the
		/// operation is already done.
		/// </summary>
		public event Action<AsyncOperation> completed;
		internal void Complete() { m_IsDone = true; m_Progress = 1f; completed?.Invoke(this); }
	}
}

namespace UnityStubs
{
	internal static class Coroutines
	{
		private static readonly List<Coroutine> s_Active = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
			s_Active.Add(c);
			Step(c);
			return c;
		}

		// Runs the routine to its next yield and records what it waits for.
		private static void Step(Coroutine c)
		{
			bool more;
			try { more = c.m_Routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more || c.m_Finished) { Finish(c); return; }
			object wait = c.m_Routine.Current;
			c.m_WaitFrame = Time.frameCount;
			if (wait is IEnumerator && !(wait is CustomYieldInstruction))
			{
				wait = Start(c.m_Owner, (IEnumerator)wait, null);
			}
			else if (wait is WaitForSeconds)
			{
				c.m_WaitUntil = Time.time + ((WaitForSeconds)wait).m_Seconds;
			}
			c.m_Wait = wait;
		}

		private static void Finish(Coroutine c)
		{
			c.m_Finished = true;
			s_Active.Remove(c);
		}

		private static bool Ready(Coroutine c, bool endOfFrame)
		{
			object w = c.m_Wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is Coroutine) return ((Coroutine)w).m_Finished;
			if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (Time.frameCount <= c.m_WaitFrame) return false;
			if (w is WaitForSeconds) return Time.time >= c.m_WaitUntil - 1e-5f;
			// WaitForFixedUpdate and any other yielded value resume on the next frame here; Unity
			// resumes WaitForFixedUpdate after the next physics step.
			return true;
		}

		internal static void Tick(bool endOfFrame)
		{
			foreach (Coroutine c in s_Active.ToArray())
			{
				if (c.m_Finished) continue;
				if (!c.m_Owner.IsAlive || !c.m_Owner.gameObject.activeInHierarchy) { Finish(c); continue; }
				if (Ready(c, endOfFrame)) Step(c);
			}
		}

		internal static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine c in s_Active.ToArray()) if (c.m_Owner == owner && c.m_Routine == routine) Finish(c);
		}
		internal static void Stop(MonoBehaviour owner, Coroutine routine)
		{
			if (routine != null && routine.m_Owner == owner) Finish(routine);
		}
		internal static void StopByName(MonoBehaviour owner, string name)
		{
			foreach (Coroutine c in s_Active.ToArray()) if (c.m_Owner == owner && c.m_MethodName == name) Finish(c);
		}
		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_Active.ToArray()) if (ReferenceEquals(c.m_Owner, owner)) Finish(c);
		}
		internal static void Clear() { s_Active.Clear(); }
	}
}
