// Stand-in for UnityEngine.Events (UnityEvent, UnityEvent<T0>, UnityAction): the listener lists of the uGUI widgets.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		public abstract void RemoveAllListeners();
	}

	public class UnityEvent : UnityEventBase
	{
		private readonly List<UnityAction> m_Calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { m_Calls.Add(call); }
		/// <summary>
		/// Removes only the first copy of a listener that was added more than once, while Unity's
		/// RemoveListener removes every runtime copy.
		/// </summary>
		public void RemoveListener(UnityAction call) { m_Calls.Remove(call); }
		public override void RemoveAllListeners() { m_Calls.Clear(); }
		public void Invoke()
		{
			foreach (UnityAction call in m_Calls.ToArray()) call();
		}
	}

	public abstract class UnityEvent<T0> : UnityEventBase
	{
		private readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { m_Calls.Remove(call); }
		public override void RemoveAllListeners() { m_Calls.Clear(); }
		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in m_Calls.ToArray()) call(arg0);
		}
	}
}
