// Stand-in for UnityEngine.ParticleSystem: no particles are drawn, but a playing system emits over simulated time,
// stops emitting after its duration (unless it loops) and stays alive while its last particles live.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed partial class ParticleSystem : Component
	{
		// Unity's defaults for a new system.
		[SerializeField] private float m_Duration = 5f;
		[SerializeField] private bool m_Looping = true;
		[SerializeField] private float m_StartLifetime = 5f;
		[SerializeField] private float m_EmissionRate = 10f;
		[SerializeField] private bool m_EmissionEnabled = true;

		private bool m_Playing;
		private float m_PlayStart;
		private float m_EmitStopped = float.NegativeInfinity;
		private readonly List<float> m_BurstDeaths = new List<float>();

		public float duration { get { return m_Duration; } }
		public bool loop { get { return m_Looping; } set { m_Looping = value; } }
		public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }

		// Emission can be switched off while playing: particles already out live on.
		public bool enableEmission
		{
			get { return m_EmissionEnabled; }
			set
			{
				if (m_EmissionEnabled == value) return;
				if (!value) m_EmitStopped = Mathf.Max(m_EmitStopped, LastEmission());
				m_EmissionEnabled = value;
			}
		}

		// When the system last sent out a particle by its emission (now, while it emits).
		private float LastEmission()
		{
			if (!m_Playing || !m_EmissionEnabled || m_EmissionRate <= 0f) return float.NegativeInfinity;
			float now = Time.time;
			return m_Looping ? now : Mathf.Min(now, m_PlayStart + m_Duration);
		}

		private bool Emitting { get { return m_Playing && m_EmissionEnabled && m_EmissionRate > 0f && (m_Looping || Time.time < m_PlayStart + m_Duration); } }

		public bool isPlaying { get { return m_Playing && IsAliveSelf(); } }

		private bool IsAliveSelf()
		{
			if (Emitting) return true;
			float now = Time.time;
			if (m_BurstDeaths.Any(d => d > now)) return true;
			float last = Mathf.Max(LastEmission(), m_EmitStopped);
			return !float.IsNegativeInfinity(last) && last + m_StartLifetime > now;
		}

		private IEnumerable<ParticleSystem> Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}

		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren) { return Systems(withChildren).Any(s => s.IsAliveSelf()); }

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem s in Systems(withChildren))
			{
				if (s.m_Playing && (s.m_Looping || Time.time < s.m_PlayStart + s.m_Duration)) continue;
				s.m_Playing = true;
				s.m_PlayStart = Time.time;
			}
		}

		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem s in Systems(withChildren))
			{
				s.m_EmitStopped = Mathf.Max(s.m_EmitStopped, s.LastEmission());
				s.m_Playing = false;
			}
		}

		public void Clear() { Clear(true); }
		public void Clear(bool withChildren)
		{
			foreach (ParticleSystem s in Systems(withChildren))
			{
				s.m_BurstDeaths.Clear();
				s.m_EmitStopped = float.NegativeInfinity;
				if (s.m_Playing) s.m_PlayStart = Time.time;
			}
		}

		// Sends out count particles at once; each lives startLifetime seconds.
		public void Emit(int count)
		{
			float death = Time.time + m_StartLifetime;
			for (int i = 0; i < count; i++) m_BurstDeaths.Add(death);
			m_BurstDeaths.RemoveAll(d => d <= Time.time);
		}
	}
}
