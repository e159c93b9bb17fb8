// Stand-in for UnityEngine.Animator, AnimatorStateInfo, RuntimeAnimatorController and AnimationClip: the state that
// plays and its time advance over simulated time (no curves are evaluated); parameters are kept.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

	public partial class AnimationClip : Object
	{
		// A blank placeholder (Resources.Load of a clip that is not there) lasts one second.
		public AnimationClip() { length = 1f; }

		public float length { get; set; }
		public float frameRate { get; set; } = 60f;
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; }
	}

	public partial class RuntimeAnimatorController : Object
	{
		// A blank placeholder (Resources.Load of a controller that is not there): no clips.
		protected RuntimeAnimatorController() { }

		internal AnimationClip[] m_AnimationClips = new AnimationClip[0];
		public AnimationClip[] animationClips { get { return (AnimationClip[])m_AnimationClips.Clone(); } }
	}

	public struct AnimatorStateInfo
	{
		internal int m_Name;
		internal int m_Path;
		internal float m_NormalizedTime;
		internal float m_Length;
		internal float m_Speed;
		internal bool m_Loop;

		public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_Name || h == m_Path; }
		public int shortNameHash { get { return m_Name; } }
		public int fullPathHash { get { return m_Path; } }
		[Obsolete] public int nameHash { get { return m_Path; } }
		public float normalizedTime { get { return m_NormalizedTime; } }
		public float length { get { return m_Length; } }
		public float speed { get { return m_Speed; } }
		public bool loop { get { return m_Loop; } }
	}

	public partial class Animator : Behaviour
	{
		private readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
		private readonly Dictionary<int, int> m_Ints = new Dictionary<int, int>();
		private readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
		private readonly HashSet<int> m_Triggers = new HashSet<int>();
		private static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();

		private int m_State;
		private bool m_HasState;
		private float m_StateTime;

		// Unity's serialized fields, carried by Instantiate.
		[SerializeField] private RuntimeAnimatorController m_Controller;
		[SerializeField] private AnimatorUpdateMode m_UpdateMode;
		[SerializeField] private bool m_ApplyRootMotion;

		public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }
		public float speed { get; set; } = 1f;
		public AnimatorUpdateMode updateMode { get { return m_UpdateMode; } set { m_UpdateMode = value; } }
		public bool applyRootMotion { get { return m_ApplyRootMotion; } set { m_ApplyRootMotion = value; } }

		// Unity's hash of a state or parameter name (CRC-32).
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			int hash = (int)~crc;
			if (name != null) s_Names[hash] = name;
			return hash;
		}

		// State names may carry their layer ("Base Layer.Idle"); clips are found by the short name.
		private static string ShortName(string name)
		{
			int dot = name.LastIndexOf('.');
			return dot < 0 ? name : name.Substring(dot + 1);
		}

		public void Play(string stateName) { Play(StringToHash(ShortName(stateName)), -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(StringToHash(ShortName(stateName)), layer, float.NegativeInfinity); }
		public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(ShortName(stateName)), layer, normalizedTime); }
		public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
		public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }
		// A hash of 0 restarts the current state; playing the current state again without a time keeps its time.
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			if (stateNameHash == 0)
			{
				m_StateTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * StateLength();
				return;
			}
			// Any nonzero hash becomes the current state at once here, even one the controller has
			// no state for. In Unity, an unknown state logs a warning, and even a known one only
			// takes over at the animator's next update, so GetCurrentAnimatorStateInfo in the same
			// frame still reports the old state.
			bool same = m_HasState && m_State == stateNameHash;
			m_State = stateNameHash;
			m_HasState = true;
			if (!float.IsNegativeInfinity(normalizedTime)) m_StateTime = normalizedTime * StateLength();
			else if (!same) m_StateTime = 0f;
		}

		public void SetFloat(string name, float value) { m_Floats[StringToHash(name)] = value; }
		public void SetFloat(int id, float value) { m_Floats[id] = value; }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id) { float v; return m_Floats.TryGetValue(id, out v) ? v : 0f; }
		public void SetInteger(string name, int value) { m_Ints[StringToHash(name)] = value; }
		public void SetInteger(int id, int value) { m_Ints[id] = value; }
		public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
		public int GetInteger(int id) { int v; return m_Ints.TryGetValue(id, out v) ? v : 0; }
		public void SetBool(string name, bool value) { m_Bools[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { m_Bools[id] = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { bool v; return m_Bools.TryGetValue(id, out v) && v; }
		/// <summary>
		/// There are no transitions here, so a trigger stays set until ResetTrigger and no
		/// parameter ever changes the state; in Unity a transition consumes its trigger.
		/// </summary>
		public void SetTrigger(string name) { m_Triggers.Add(StringToHash(name)); }
		public void SetTrigger(int id) { m_Triggers.Add(id); }
		public void ResetTrigger(string name) { m_Triggers.Remove(StringToHash(name)); }
		public void ResetTrigger(int id) { m_Triggers.Remove(id); }

		// The default state is the controller's first clip.
		private void EnsureState()
		{
			if (m_HasState) return;
			AnimationClip first = runtimeAnimatorController == null ? null : runtimeAnimatorController.m_AnimationClips.FirstOrDefault(c => c != null);
			if (first == null) return;
			m_State = StringToHash(first.name);
			m_HasState = true;
			m_StateTime = 0f;
		}

		private AnimationClip StateClip()
		{
			string name;
			if (!m_HasState || runtimeAnimatorController == null || !s_Names.TryGetValue(m_State, out name)) return null;
			return runtimeAnimatorController.m_AnimationClips.FirstOrDefault(c => c != null && c.name == name);
		}

		// A state without a clip lasts one second, as Unity's empty states do.
		private float StateLength()
		{
			AnimationClip clip = StateClip();
			return clip == null ? 1f : clip.length;
		}

		/// <summary>
		/// layerIndex is ignored here: every state is reported as on the base layer, with a full
		/// path of "Base Layer." plus its name.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			EnsureState();
			AnimationClip clip = StateClip();
			float length = clip == null ? 1f : clip.length;
			string name;
			s_Names.TryGetValue(m_State, out name);
			return new AnimatorStateInfo
			{
				m_Name = m_State,
				m_Path = StringToHash("Base Layer." + (name ?? "")),
				m_Length = length,
				m_Speed = speed,
				m_Loop = clip != null && (clip.wrapMode == WrapMode.Loop || clip.wrapMode == WrapMode.PingPong),
				m_NormalizedTime = length > 0f ? m_StateTime / length : 0f,
			};
		}

		private void Update()
		{
			EnsureState();
			// AnimatePhysics is advanced here by Time.deltaTime in Update, while Unity steps such
			// an animator with the physics loop.
			m_StateTime += (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
		}
	}
}
