/*
 * Plays screen intros and outros with legacy Animation components. Each list entry names an
 * Animation, a clip and a direction. PlayIntro and PlayOutro start every usable entry together and
 * then wait as long as the longest clip. A null list ends at once, and entries with no Animation,
 * an empty name or an unknown clip are skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Integrate IUIScreenAnimation to an UIScreen with the built-in Animation component.
	/// </summary>
	public class UIScreenAnimation : UnityBehaviour, IUIScreenAnimation
	{
		public IEnumerator PlayIntro()
		{
			if (m_AnimationsIn == null)
				yield break;

			float animationTime = 0;
			for (int i = 0; i < m_AnimationsIn.Count; ++i)
			{
				UIScreenAnimationInfos anim = m_AnimationsIn[i];
				if (anim.m_Animation == null || string.IsNullOrEmpty(anim.m_AnimationName))
					continue;

				AnimationState animState = anim.m_Animation[anim.m_AnimationName];
				if (animState == null)
					continue;

				// Reverse plays at speed -1 from the clip's end, so one clip can be used
				// backwards.
				animState.speed = anim.m_AnimationMode == AnimationMode.Forward ? 1 : -1;
				animState.time = anim.m_AnimationMode == AnimationMode.Forward ? 0 : animState.length;
				anim.m_Animation.Play(anim.m_AnimationName);

				// The wait uses the raw clip length. For example, clips of 0.5 s and 1.2 s give a
				// 1.2 s wait.
				if (animationTime < animState.length)
					animationTime = animState.length;
			}

			// WaitForSeconds counts scaled time, so this wait does not end while Time.timeScale is
			// 0.
			yield return new WaitForSeconds(animationTime);

			yield break;
		}

		/// <summary>
		/// This mirrors PlayIntro over m_AnimationsOut, so any change to one loop must be copied to
		/// the other.
		/// </summary>
		public IEnumerator PlayOutro()
		{
			if (m_AnimationsOut == null)
				yield break;

			float animationTime = 0;
			for (int i = 0; i < m_AnimationsOut.Count; ++i)
			{
				UIScreenAnimationInfos anim = m_AnimationsOut[i];
				if (anim.m_Animation == null || string.IsNullOrEmpty(anim.m_AnimationName))
					continue;

				AnimationState animState = anim.m_Animation[anim.m_AnimationName];
				if (animState == null)
					continue;

				animState.speed = anim.m_AnimationMode == AnimationMode.Forward ? 1 : -1;
				animState.time = anim.m_AnimationMode == AnimationMode.Forward ? 0 : animState.length;
				anim.m_Animation.Play(anim.m_AnimationName);

				if (animationTime < animState.length)
					animationTime = animState.length;
			}

			yield return new WaitForSeconds(animationTime);

			yield break;
		}

		#region Enums

		public enum AnimationMode
		{
			Forward,
			Reverse
		}

		#endregion

		/// <summary>
		/// Marked Serializable so the entry lists can be edited in the Inspector.
		/// </summary>
		[Serializable]
		public class UIScreenAnimationInfos
		{
			#region MemberVariables

			public Animation m_Animation;
			public string m_AnimationName;
			public AnimationMode m_AnimationMode;

			#endregion
		}

		public List<UIScreenAnimationInfos> m_AnimationsIn;
		public List<UIScreenAnimationInfos> m_AnimationsOut;
	}
}
