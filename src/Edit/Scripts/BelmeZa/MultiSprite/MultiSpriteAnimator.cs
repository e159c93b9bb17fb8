/*
 * Plays one animation from a list on the required MultiSpriteBehavior each time the selected index
 * changes. The index is a float that is truncated to int when it is compared and used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	[RequireComponent(typeof(MultiSpriteBehavior))]
	public class MultiSpriteAnimator : MonoBehaviour 
	{
		private MultiSpriteBehavior m_MultiSpriteBehavior;
		public List<MultiSpriteAnimation> m_Animations = new List<MultiSpriteAnimation>();
		/// <summary>
		/// Starts at -1, which matches m_PlayingAnimationIndex, so nothing plays until an index is
		/// chosen.
		/// </summary>
		public float m_CurrentAnimationIndex = -1;

		private int m_PlayingAnimationIndex = -1;

		private void Start()
		{
			m_MultiSpriteBehavior = GetComponent<MultiSpriteBehavior>();
		}

		private void Update()
		{
			if (HasChanged())
			{
				PlayAnimation((int)m_CurrentAnimationIndex);
			}
		}

		private bool HasChanged()
		{
			return (m_PlayingAnimationIndex != (int)m_CurrentAnimationIndex);
		}

		private void PlayAnimation(int aIndex)
		{
			// An out-of-range index leaves the playing index unchanged, so Update tries again
			// every frame without playing anything.
			if (aIndex > -1 && aIndex < m_Animations.Count)
			{
				m_PlayingAnimationIndex = aIndex;
				MultiSpriteAnimation lAnimation = m_Animations[aIndex];
				m_MultiSpriteBehavior.Play(lAnimation.m_AnimationRData, lAnimation.m_PlayMode);	
			}
		}
	}

	[Serializable]
	public class MultiSpriteAnimation
	{
		public RData m_AnimationRData;
		public AnimationController.PlayMode m_PlayMode;
	}
}
