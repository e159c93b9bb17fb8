/*
 * Plays screen intros and outros with an Animator. It plays a named state and then waits for the
 * length of the controller clip that has the same name. The wait is timed with the clock that
 * matches the Animator's update mode.
 */
using System.Collections;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Integrate IUIScreenAnimation to an UIScreen with the Animator component.
	/// </summary>
	public class UIScreenAnimator : UnityBehaviour, IUIScreenAnimation
	{
		public string m_AnimationsIn;
		public string m_AnimationsOut;
		public Animator m_Animator;

		/// <summary>
		/// The name passed to Play must match a clip name for the wait to fit the animation. If
		/// nothing matches, the method returns 0 and the wait ends immediately.
		/// </summary>
		private float GetCurrentClipDuration(string a_AnimName)
		{
			AnimationClip[] clips = m_Animator.runtimeAnimatorController.animationClips;
			if (clips != null)
			{
				foreach (var clip in clips)
				{
					if (clip.name == a_AnimName)
					{
						return clip.length;
					}
				}
			}
			return 0;
		}

		public IEnumerator PlayIntro()
		{
			if (m_Animator == null || string.IsNullOrEmpty(m_AnimationsIn))
				yield break;

			m_Animator.Play(m_AnimationsIn);
			// The wait runs as a coroutine on this component, so the caller resumes only after
			// AnimationEndCheck finishes.
			yield return StartCoroutine(AnimationEndCheck(m_AnimationsIn));
		}

		public IEnumerator PlayOutro()
		{
			if (m_Animator == null || string.IsNullOrEmpty(m_AnimationsOut))
				yield break;

			m_Animator.Play(m_AnimationsOut);
			yield return StartCoroutine(AnimationEndCheck(m_AnimationsOut));
		}

		private IEnumerator AnimationEndCheck(string aAnim)
		{
			if (m_Animator.updateMode == AnimatorUpdateMode.Normal)
			{
				yield return new WaitForSeconds(GetCurrentClipDuration(aAnim));
			}
			else
			{
				float timer = GetCurrentClipDuration(aAnim);
				if (m_Animator.updateMode == AnimatorUpdateMode.AnimatePhysics)
				{
					// In AnimatePhysics mode the timer counts down once per physics step. For
					// example, a 1 s clip with a 0.02 s step waits 50 steps.
					while (timer > 0)
					{
						yield return new WaitForFixedUpdate();
						timer -= Time.fixedDeltaTime;
					}
				}
				else
				{
					// For the remaining update mode (unscaled time) the wait uses real time, so it
					// still ends while timeScale is 0.
					float endTime = Time.realtimeSinceStartup + timer;
					while (Time.realtimeSinceStartup < endTime)
					{
						yield return null;
					}
				}
			}
		}
	}
}
