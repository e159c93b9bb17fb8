/*
 * Tracks the state of a coroutine started on a MonoBehaviour and shares one lazily created owner
 * object that survives scene loads. The State getter reads Finished once the declaring behaviour
 * is destroyed or cleared, and Paused while its GameObject is inactive. Stop, Pause and Resume
 * only change the stored state. CleanUp deregisters from the persistent owner, if one exists, and
 * drops both references.
 */
using UnityEngine;

namespace BelmeZa
{
	public abstract class CoroutineExBase
	{
		private static CoroutineOwner m_PersistentCoroutineOwner;
		internal Coroutine m_Coroutine;
		internal MonoBehaviour m_DeclaringMonoBehaviour;
		internal System.Exception m_Exception;
		private CoroutineExState m_State = CoroutineExState.Running;

		public CoroutineExState State
		{
			get
			{
				// Unity's overloaded == treats a destroyed MonoBehaviour as null, so State reads
				// Finished after destruction or CleanUp whatever m_State holds.
				if(m_DeclaringMonoBehaviour == null)
				{
					return CoroutineExState.Finished;
				}
				// Inactivity only masks Running; a stored Paused or Finished passes through
				// unchanged.
				if(!m_DeclaringMonoBehaviour.gameObject.activeInHierarchy && m_State == CoroutineExState.Running)
				{
					return CoroutineExState.Paused;
				}
				return m_State;
			}
			protected set { m_State = value; }
		}

		public Coroutine Coroutine { get { return m_Coroutine; } }

		public System.Exception Exception { get { return m_Exception; } }

		protected static CoroutineOwner PersistentCoroutineOwner
		{
			get
			{
				// Created on first access; DontDestroyOnLoad keeps it alive across scene loads.
				if(m_PersistentCoroutineOwner == null)
				{
					var newOwnerObject = new GameObject("PersistentCoroutineOwner");
					m_PersistentCoroutineOwner = newOwnerObject.AddComponent<CoroutineOwner>();
					UnityEngine.Object.DontDestroyOnLoad(newOwnerObject);
				}
				return m_PersistentCoroutineOwner;
			}
		}

		protected virtual void CleanUp()
		{
			// Reads the field, not the property, so CleanUp never creates an owner just to remove
			// from it.
			var owner = m_PersistentCoroutineOwner;
			if(owner != null)
			{
				owner.RemoveCoroutine(m_DeclaringMonoBehaviour, this);
			}
			m_Coroutine = null;
			m_DeclaringMonoBehaviour = null;
		}

		public void Stop()
		{
			State = CoroutineExState.Finished;
		}

		public void Pause()
		{
			// Pause acts only from Running and Resume only from Paused, so Finished cannot be left
			// by either.
			if(m_State == CoroutineExState.Running)
			{
				State = CoroutineExState.Paused;
			}
		}

		public void Resume()
		{
			if(m_State == CoroutineExState.Paused)
			{
				State = CoroutineExState.Running;
			}
		}
	}
}
