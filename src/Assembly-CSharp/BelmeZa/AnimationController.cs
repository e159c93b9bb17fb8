using UnityEngine;
using System;

namespace BelmeZa
{
	/// <summary>
	/// Controller that change the frame of MultiSprite.
	/// It's responsibility is to calculate the next frame and call SetFrame(). MultiSprite will 
	/// update renderer accordingly in Update.
	/// </summary>
	public class AnimationController
	{
		public enum PlayMode
		{
			// in this mode, animation will play once in the correct direction. After that, the owner's Update won't change frame.
			PLAYMODE_ONCE,
			// in this mode, animation continuously keep playing in the same direction
			PLAYMODE_LOOP,
			// in this mode, animation will go forward and backward over and over. At the end, it will stop.
			PLAYMODE_PING_PONG,
			// in this mode, animation go forward and backward infinitly.
			PLAYMODE_PING_PONG_LOOP
		}

		/// <summary>
		/// Cursor for one curve. m_CurrentFrame is a pool position, and m_Trigger becomes true only
		/// for curves that have keys.
		/// </summary>
		private class AnimRuntime
		{
			public bool m_Trigger = false;
			public ushort m_CurrentFrame = AnimInfo.NULL_KEY;
		}

		///////////////////// Members
		private static InternalLogWrapper m_Log;

		public Action OnFirstFrameTriggered;
		public Action OnLastFrameTriggered;

		private MultiSprite m_MultiSprite;

		// now animInfo is detach from the MultiSprite
		private AnimInfo m_AnimInfo;

		/// <summary>
		/// Time in seconds, between 0 and m_AnimInfo.m_AnimLen.
		/// </summary>
		private float m_AnimPosition = 0.0f;

		/// <summary>
		/// The sign sets the direction of play. Ping-pong modes negate it at each edge.
		/// </summary>
		private float m_AnimTimeScale = 1.0f;

		private PlayMode m_PlayMode = PlayMode.PLAYMODE_LOOP;

		private AnimRuntime[] m_AnimRun;

		// anim status
		private bool m_IsPaused = false;
		private bool m_IsStopped = true;

		private bool IsPlaying
		{
			get { return !(m_IsPaused || m_IsStopped); }
		}

		public float AnimTimeScale
		{
			get { return m_AnimTimeScale; }
			set { m_AnimTimeScale = value; }
		}
		///////////////////// Functions
		/// <summary>
		/// Init the animation controller
		/// </summary>
		/// <param name="aMultiSprite">Bind to this MultiSprite</param>
		/// <param name="aAnimInfo">The animation info</param>
		public AnimationController(MultiSprite aMultiSprite, AnimInfo aAnimInfo, float aAnimTimeScale)
		{
			// aAnimInfo must already be loaded, since RecalcPositions reads its curves and pool.
			// The controller starts stopped.
			if (m_Log == null)
			{
				m_Log = Debug.GetInternalLogger(Debug.GenerateLoggerName(typeof(AnimationController), string.Empty));
			}

			if (aAnimInfo == null)
			{
				throw new ArgumentNullException("aAnimInfo");
			}

			m_MultiSprite = aMultiSprite;
			m_AnimInfo = aAnimInfo;
			m_AnimTimeScale = aAnimTimeScale;

			RecalcPositions();
		}
		
		/// <summary>
		/// Any call after this throws NullReferenceException.
		/// </summary>
		public void Destroy()
		{
			m_MultiSprite = null;
			m_AnimInfo = null;

			OnFirstFrameTriggered = null;
			OnLastFrameTriggered = null;
		}

		/// <summary>
		/// Play the animation
		/// </summary>
		/// <param name="aPlayMode">
		/// In the play once mode, animation will stop automatically.
		/// In the ping-pong mode, it will stop on play-once
		/// </param>
		public void Play(PlayMode aPlayMode)
		{
			// Every Play restarts from the start edge for the current direction and fires no
			// events.
			m_PlayMode = aPlayMode;
			m_IsPaused = false;
			m_IsStopped = false;

			//Reload INFO
			Reset();
		}

		/// <summary>
		/// Pause the animation. Call Resume() to resume from here.
		/// </summary>
		public void Pause()
		{
			m_IsPaused = true;
			// Stopped is cleared so Resume continues from the current position.
			m_IsStopped = false;
			}

		/// <summary>
		/// Resume the animation from pause or stopped
		/// </summary>
		public void Resume()
		{
			m_IsPaused = false;
			m_IsStopped = false;
		}
		
		/// <summary>
		/// Stop the animation.
		/// </summary>
		public void Stop()
		{
			m_IsPaused = false;
			m_IsStopped = true;
			// Reset still moves the sprite to the edge frame while stopped.
			Reset();
		}
		

		/// <summary>
		/// change the frame of the animation to a specific frame,we can forward,backward,jump or stand still
		/// </summary>
		/// <param name="aFrameIndex">The frame id to set the status</param>
		public void SetAnimPosition(ushort aFrameIndex)
        {
            // Matches m_Data.m_Index, not the pool position. An unknown index leaves the state
            // unchanged, and the play state is not touched.
            for (int y = 0; y < m_AnimRun.Length; y++)
            {
                AnimRuntime lRT = m_AnimRun[y];

                for (int v = 0; v < m_AnimInfo.m_FramePool.Count; v++)
                {
                    AnimInfo.KeyFrame lFrame = m_AnimInfo.m_FramePool[v];
                    if (lFrame.m_Data.m_Index == aFrameIndex)
                    {
                        lRT.m_CurrentFrame = (ushort)v;
                        m_AnimPosition = lFrame.m_Time;
                        m_MultiSprite.SetFrame((ushort)lFrame.m_Data.m_Index);
                    	break;
                    }
                }
            }
        }

		/// <summary>
		/// Reset the animation
		/// </summary>
		private void Reset()
		{
			// Set before RecalcPositions because that search works from this position. A time
			// scale of exactly 0 starts at the end.
			m_AnimPosition = (m_AnimTimeScale > 0.0f) ? 0.0f : m_AnimInfo.m_AnimLen;
			// Recalculates the anim(s) positions
			this.RecalcPositions();

			if (m_AnimTimeScale > 0.0f)
			{
				m_AnimPosition = 0.0f;
				TriggerFirstFrame(false);
			}
			else
			{
				//Jump to the other extreme of the animation
				m_AnimPosition = m_AnimInfo.m_AnimLen;
				TriggerLastFrame(false);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns>return true if the animInfo is set</returns>
		private bool RecalcPositions()
		{
			// Reallocated on every call, which drops the previous cursors and their triggers.
			m_AnimRun = new AnimRuntime[m_AnimInfo.m_AnimCurves.Count];
			
			int lCurIdx = 0;
			foreach (AnimInfo.AnimCurve lCurve in m_AnimInfo.m_AnimCurves)
			{
				m_AnimRun[lCurIdx] = new AnimRuntime();
				
				ushort lFittedKey = AnimInfo.NULL_KEY;
				ushort lPosKey = lCurve.m_KeyFrameHorizontalHead;
				
				//No Frame !?
				if (lPosKey == AnimInfo.NULL_KEY)
				{
					if (lCurIdx < m_AnimRun.Length)
					{
						m_AnimRun[lCurIdx].m_CurrentFrame = AnimInfo.NULL_KEY;
					}
					lCurIdx++;
					continue;
				}
				
				// Lands on the last key whose time is below the position, or on the head. With
				// keys 0, 0.1, 0.2: position 0.15 gives key 0.1, and position 0 gives the head.
				if (m_AnimTimeScale >= 0.0f)
				{
					while (lPosKey != AnimInfo.NULL_KEY)
					{
						if (m_AnimInfo.m_FramePool[lPosKey].m_Time >= m_AnimPosition)
							break;
						
						lFittedKey = lPosKey;
						lPosKey = m_AnimInfo.m_FramePool[lPosKey].m_KeyRight;
					}
					
					if (lFittedKey != AnimInfo.NULL_KEY)
					{
						lPosKey = lFittedKey;
					}
					
					if (lPosKey == AnimInfo.NULL_KEY)
					{
						lPosKey = lFittedKey;
						if (lPosKey == AnimInfo.NULL_KEY) throw new Exception("Internal error, seem a curve have no key frames");
					}
				}
				else
				{
					// Starts at the tail and lands on the leftmost key whose time is above the
					// position. With the same keys, 0.15 gives key 0.2, and m_AnimLen gives the
					// tail.
					while (m_AnimInfo.m_FramePool[lPosKey].m_KeyRight != AnimInfo.NULL_KEY)
					{
						lPosKey = m_AnimInfo.m_FramePool[lPosKey].m_KeyRight;
					}
					
					while (lPosKey != AnimInfo.NULL_KEY)
					{
						if (m_AnimInfo.m_FramePool[lPosKey].m_Time <= m_AnimPosition)
							break;
						
						lFittedKey = lPosKey;
						lPosKey = m_AnimInfo.m_FramePool[lPosKey].m_KeyLeft;
					}
					
                    if (lFittedKey != AnimInfo.NULL_KEY)
					{
					    lPosKey = lFittedKey;
					}
					
                    if (lPosKey == AnimInfo.NULL_KEY)
					{
					    lPosKey = lFittedKey;
					    if (lPosKey == AnimInfo.NULL_KEY) throw new Exception("Internal error, seem a curve have no key frames");
                    }
                }
				
				if (lCurIdx < m_AnimRun.Length)
				{
					m_AnimRun[lCurIdx].m_CurrentFrame = lPosKey;
					m_AnimRun[lCurIdx].m_Trigger = true;
				}
				
				lCurIdx++;
			}
			return true;
		}

		/// <summary>
		/// Update the animation every frame and return the current anim position
		/// </summary>
		public void Update()
		{
			if (!IsPlaying)

			{
				return;
			}

			bool lMovedFrame = false;

			if (m_AnimTimeScale > 0.0f)
			{
				// At or past the end, AnimEdge wraps or flips instead of advancing the cursors.
				if (m_AnimPosition >= m_AnimInfo.m_AnimLen)
				{
					AnimEdge();
				}
				else
				{
					// for each keyframe
                    for (int x = 0; x < m_AnimRun.Length; x++)
					{
					    AnimRuntime lRT = m_AnimRun[x];        
                        ushort lLastFrame = lRT.m_CurrentFrame;
                        // Overshoots by one key and then steps back, so the cursor ends on the
                        // last key whose time is at or below the position.
                        while (lRT.m_CurrentFrame != AnimInfo.NULL_KEY
                        && m_AnimPosition >= m_AnimInfo.m_FramePool[lRT.m_CurrentFrame].m_Time
                        )
						{
                            lLastFrame = lRT.m_CurrentFrame;
							lRT.m_CurrentFrame = m_AnimInfo.m_FramePool[lRT.m_CurrentFrame].m_KeyRight;

							lMovedFrame = true;
						}
                        lRT.m_CurrentFrame = lLastFrame;                        
                    }
				}
			}
			else
            {
				if (m_AnimPosition <= 0.0f)
                {
					AnimEdge();

                    //return here if controller stops
                    if (!IsPlaying)
					{
                        return;
                    }
				}
				else
				{	
                    for (int x = 0; x < m_AnimRun.Length; x++)
                    {
                        AnimRuntime lRT = m_AnimRun[x];
                        ushort lLastFrame = lRT.m_CurrentFrame;
                        // Mirror of the forward walk: the cursor ends on the leftmost key whose
                        // time is still above the position.
                        while (lRT.m_CurrentFrame != AnimInfo.NULL_KEY
                         && m_AnimPosition < m_AnimInfo.m_FramePool[lRT.m_CurrentFrame].m_Time
                        )
                        {
                            lLastFrame = lRT.m_CurrentFrame;
                            lRT.m_CurrentFrame = m_AnimInfo.m_FramePool[lRT.m_CurrentFrame].m_KeyLeft;

                            lMovedFrame = true;
						}  
                        lRT.m_CurrentFrame = lLastFrame;
					}
				}	
            }
            
            // Take matrix
            foreach (AnimRuntime lRT in m_AnimRun)
            {
                ushort lKeyFrame = lRT.m_CurrentFrame;
                
				//no frame to play for this curve
				if (lRT.m_CurrentFrame == AnimInfo.NULL_KEY) continue;
                
                
				AnimInfo.KeyFrame lKeyFrameData = m_AnimInfo.m_FramePool[lKeyFrame];
                AnimInfo.AnimCurve lCurve = m_AnimInfo.m_AnimCurves[lKeyFrameData.m_CurveIndex];
				
				switch (lCurve.m_Interpolation)
				{
					case AnimInfo.Interpolation.INTERPOLATION_NONE:
						// No need act for matrix animation
						if (lMovedFrame) 
							m_MultiSprite.SetFrame((ushort)(lKeyFrameData.m_Data.m_Index));
						break;
					default:
						{
							// This warning repeats on every update while playing.
							m_Log.Warn("Interpolation not handled + " + lCurve.m_Interpolation);
							break;
						}
				}
            }
            
			// Advanced after sampling, so this update shows the frame for the previous position.
			m_AnimPosition += Time.deltaTime * m_AnimTimeScale;
		}
		
		private void TriggerFirstFrame(bool aDispatchEvent)
		{
			uint lCurve = 0;
			foreach (AnimInfo.AnimCurve lcurve in m_AnimInfo.m_AnimCurves)
			{
				if (lCurve >= m_AnimRun.Length)
				{
					m_Log.Warn("Missing trigger for curve " + lCurve + ", maybe you should call UpdateAnimTrigger?");
					break;
				}
				
				// Only curves with keys set a frame. The event fires only when aDispatchEvent is
				// true, and never from Reset.
				if (m_AnimRun[lCurve].m_Trigger)
				{
					// Though we need to read keyframe data to get the index into traverse,
					// we still a target for /no/ interpolation.
					m_MultiSprite.SetFrame((ushort)(m_AnimInfo.m_FramePool[lcurve.m_KeyFrameHorizontalHead].m_Data.m_Index));
				}

				lCurve++;
			}

			if ( aDispatchEvent == true && OnFirstFrameTriggered != null )
				OnFirstFrameTriggered();
		}
		
		private void TriggerLastFrame(bool aDispatchEvent)
		{
			uint lCurve = 0;
			foreach (AnimInfo.AnimCurve lcurve in m_AnimInfo.m_AnimCurves)
			{
				ushort lKeyFrameRef = lcurve.m_KeyFrameHorizontalHead;
				ushort lLastKeyFrameRef = AnimInfo.NULL_KEY;
				while (lKeyFrameRef != AnimInfo.NULL_KEY)
				{
					lLastKeyFrameRef = lKeyFrameRef;
					lKeyFrameRef = m_AnimInfo.m_FramePool [lKeyFrameRef].m_KeyRight;
				}
				
				if (lCurve >= m_AnimRun.Length)
				{
                    m_Log.Warn("Missing trigger for curve " + lCurve + " , maybe you should call UpdateAnimTrigger?");
					break;
				}
				
				// The bound also rejects NULL_KEY when a curve has no keys, as long as the pool
				// holds fewer than 65535 keys.
				if (m_AnimRun [lCurve].m_Trigger && lLastKeyFrameRef < m_AnimInfo.m_FramePool.Count)
				{
					// Though we need to read keyframe data to get the index into traverse,
					// we still a target for /no/ interpolation.
					m_MultiSprite.SetFrame((ushort)(m_AnimInfo.m_FramePool[lLastKeyFrameRef].m_Data.m_Index));
				}

				lCurve++;
			}

			if ( aDispatchEvent == true && OnLastFrameTriggered != null )
				OnLastFrameTriggered();
		}
		
		
		private void AnimEdge()
		{
			switch (m_PlayMode)
			{
				// ONCE pauses after the position has wrapped, so Resume replays from the start
				// edge.
				case PlayMode.PLAYMODE_ONCE:
				case PlayMode.PLAYMODE_LOOP:
					if (m_AnimTimeScale > 0.0f)
					{
                        TriggerLastFrame(true);
                        m_AnimPosition = 0.0f;
					}
					else
					{
                        TriggerFirstFrame(true);
                        m_AnimPosition = m_AnimInfo.m_AnimLen;
					}
                
					if (m_PlayMode == PlayMode.PLAYMODE_ONCE)
					{
						Pause();
					}
					else
					{
						// The cursors must be rebuilt to match the wrapped position.
						RecalcPositions();
					}
					break;
				case PlayMode.PLAYMODE_PING_PONG:
				case PlayMode.PLAYMODE_PING_PONG_LOOP:
					if (m_AnimTimeScale > 0.0f)
					{
                        TriggerLastFrame(true);
						m_AnimTimeScale = -m_AnimTimeScale;
						m_AnimPosition = m_AnimInfo.m_AnimLen;
						RecalcPositions();
					}
					else
					{
                        TriggerFirstFrame(true);
						m_AnimTimeScale = -m_AnimTimeScale;
						m_AnimPosition = 0.0f;
                        // Plain ping-pong pauses only at the start edge, after the scale is
                        // flipped back to positive. That makes one forward-and-back pass.
                        if (m_PlayMode == PlayMode.PLAYMODE_PING_PONG)
						{
                            Pause();
						}
						else
						{
							RecalcPositions();
						}
					}
					break;
				default:
					throw new Exception("Invalid play mode");
			}
		}

	}
}
