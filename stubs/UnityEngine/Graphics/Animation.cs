// Stand-in for UnityEngine.Animation and AnimationState (legacy animation): named clip states whose time advances
// over simulated time and which stop at the clip's end (no curves are evaluated).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed partial class AnimationState
	{
		internal AnimationClip m_Clip;
		internal float m_Time;

		internal AnimationState(AnimationClip clip, string name)
		{
			m_Clip = clip;
			this.name = name;
		}

		public string name { get; set; }
		public AnimationClip clip { get { return m_Clip; } }
		public bool enabled { get; set; }
		public float weight { get; set; }
		public float speed { get; set; } = 1f;
		public float time { get { return m_Time; } set { m_Time = value; } }
		public float length { get { return m_Clip == null ? 0f : m_Clip.length; } }
		public float normalizedTime { get { return length > 0f ? m_Time / length : 0f; } set { m_Time = value * length; } }
		public WrapMode wrapMode { get; set; }
	}

	public sealed partial class Animation : Behaviour
	{
		// Unity's serialized fields: the default clip and the clips of the component.
		[SerializeField] private AnimationClip m_Animation;
		[SerializeField] private AnimationClip[] m_Animations = new AnimationClip[0];
		[SerializeField] private bool m_PlayAutomatically = true;
		private List<AnimationState> m_States;

		public AnimationClip clip { get { return m_Animation; } set { m_Animation = value; } }
		public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }
		public WrapMode wrapMode { get; set; }

		private List<AnimationState> States
		{
			get
			{
				if (m_States != null) return m_States;
				m_States = new List<AnimationState>();
				foreach (AnimationClip c in m_Animations.Concat(new[] { m_Animation }))
					if (c != null && !m_States.Any(s => s.name == c.name)) m_States.Add(new AnimationState(c, c.name));
				return m_States;
			}
		}

		public AnimationState this[string name] { get { return States.FirstOrDefault(s => s.name == name); } }

		public bool isPlaying { get { return States.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		public bool Play() { return m_Animation != null && Play(m_Animation.name); }
		// The named state plays from its current time, the others stop.
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			foreach (AnimationState s in States) if (s != state) Stop(s);
			state.enabled = true;
			state.weight = 1f;
			return true;
		}

		public void Stop() { foreach (AnimationState s in States) Stop(s); }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) Stop(s); }
		private static void Stop(AnimationState s) { s.enabled = false; s.m_Time = 0f; }

		private void Start()
		{
			if (m_PlayAutomatically && m_Animation != null && !isPlaying) Play(m_Animation.name);
		}

		private void Update()
		{
			foreach (AnimationState s in States.ToArray())
			{
				if (!s.enabled) continue;
				s.m_Time += Time.deltaTime * s.speed;
				WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : (wrapMode != WrapMode.Default ? wrapMode : (s.clip == null ? WrapMode.Default : s.clip.wrapMode));
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) continue;
				if ((s.speed >= 0f && s.m_Time >= s.length) || (s.speed < 0f && s.m_Time <= 0f)) Stop(s);
			}
		}
	}
}
