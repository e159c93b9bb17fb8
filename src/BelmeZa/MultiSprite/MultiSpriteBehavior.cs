/*
 * Drives a MultiSprite on this GameObject's own mesh. It owns one Mesh bound to the MeshFilter and
 * builds the MultiSprite from serialized atlas, texture and animation RData, or from atlas and
 * animation objects passed in. It then forwards playback, frame, event, color and attachment calls
 * to that MultiSprite. Awake builds it from the serialized fields, Start auto-plays in play mode,
 * and Update advances it each frame only while playing. Most public calls first go through
 * ValidateInit, which rebuilds a missing MultiSprite from the stored RData.
 */
using UnityEngine;
using System;

namespace BelmeZa
{
	[RequireComponent (typeof(MeshRenderer))]
	[RequireComponent (typeof(MeshFilter))]
	[ExecuteInEditMode]
	public class MultiSpriteBehavior : MonoBehaviour
	{
		/// <summary>
		/// Shared by every instance and created by the first Awake that finds it null.
		/// </summary>
		static InternalLogWrapper m_Log;
		
		/// <summary>
		/// Besides triggering Play in Start, this flag also decides in each Init whether a still
		/// frame is drawn instead.
		/// </summary>
		[SerializeField] bool m_PlayOnStart = true;
		[SerializeField] AnimationController.PlayMode m_PlayMode = AnimationController.PlayMode.PLAYMODE_LOOP;
		/// <summary>
		/// Applied before playing by Play(PlayMode) and updated by SetAnimTimeScale(float), so a
		/// new play keeps the last speed set.
		/// </summary>
		[SerializeField] float m_AnimTimeScale = 1f;
		
		[SerializeField] RData m_AtlasRData = null;
		[SerializeField] RData m_AtlasTextureRData = null;
		[SerializeField] RData m_AnimRData = null;
		/// <summary>
		/// Passed to every MultiSprite created here, attached ones included; a change takes effect
		/// only on the next Init or attach.
		/// </summary>
		[SerializeField] int _renderQueueAdjustment = 0; 

		public int RenderQueueAdjustment
		{
			get { return _renderQueueAdjustment; }
			set { _renderQueueAdjustment = value; }
		}

		public bool PlayOnStart
		{
			get { return m_PlayOnStart; }
			set { m_PlayOnStart = value; }
		}
		
		public RData AtlasRData
		{
			get { return m_AtlasRData; }
			set { m_AtlasRData = value; }
		}
		public RData AtlasTextureRData
		{
			get { return m_AtlasTextureRData; }
			set { m_AtlasTextureRData = value; }
		}
		public RData AnimRData
		{
			get { return m_AnimRData; }
			set { m_AnimRData = value; }
		}
			
		/// <summary>
		/// Created on the first successful Init and assigned to the MeshFilter, then reused by
		/// every later Init and by attached MultiSprites; Clear destroys it.
		/// </summary>
		Mesh m_Mesh = null;
		
		MultiSprite m_MultiSprite = null;
		
		/// <summary>
		/// Resolution scale already multiplied into localScale, so Init applies only the difference
		/// instead of compounding it.
		/// </summary>
		float m_AppliedResolutionScale = 1f;
		
		/// <summary>
		/// Runs in edit mode too, so serialized RData is built and drawn in the editor.
		/// </summary>
		void Awake()
		{
			if (m_Log == null)
			{
				m_Log = Debug.GetInternalLogger( Debug.GenerateLoggerName(typeof(MultiSpriteBehavior), string.Empty) );
			}
			Init ();
		}
		
		void Start()
		{
			if (m_PlayOnStart && Application.isPlaying)
			{
				Play(m_PlayMode);
			}
		}

		/// <summary>
		/// Builds from an atlas and animation RData that are already loaded. It returns false and
		/// leaves the current sprite untouched when the atlas is null or the RData holds no data.
		/// </summary>
		public bool Init(TextureAtlas aAtlas, RData aAnimRData)
		{
			if (aAtlas != null && RData.ContainsData(aAnimRData))
			{
				if(m_Mesh == null)
				{
					m_Mesh = new Mesh();
					GetComponent<MeshFilter>().mesh = m_Mesh;
				}
				// The previous MultiSprite is destroyed before it is replaced, so re-initializing
				// does not leave the old one alive.
				if (m_MultiSprite != null)
				{
					m_MultiSprite.Destroy();
				}
				m_MultiSprite = new MultiSprite();
				m_MultiSprite.Init((MeshRenderer)GetComponent<Renderer>(), m_Mesh, aAtlas, aAnimRData, _renderQueueAdjustment);
				
				// Draws a still frame when no auto-play will follow, as in the editor, so the
				// object is visible at once.
				if (!m_PlayOnStart || !Application.isPlaying)
				{
					m_MultiSprite.Draw();
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same as above but takes an AnimInfo object. Neither this nor the overload above rescales
		/// for resolution the way Init() does.
		/// </summary>
		public bool Init(TextureAtlas aAtlas, AnimInfo aAnim)
		{
			if (aAtlas != null && aAnim != null)
			{
				if(m_Mesh == null)
				{
					m_Mesh = new Mesh();
					GetComponent<MeshFilter>().mesh = m_Mesh;
				}
				if (m_MultiSprite != null)
				{
					m_MultiSprite.Destroy();
				}
				m_MultiSprite = new MultiSprite();
				m_MultiSprite.Init((MeshRenderer)GetComponent<Renderer>(), m_Mesh, aAtlas, aAnim, _renderQueueAdjustment);
				
				if (!m_PlayOnStart || !Application.isPlaying)
				{
					m_MultiSprite.Draw();
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Stores the three RData so that a later rebuild through ValidateInit uses them as well,
		/// then builds.
		/// </summary>
		public bool Init(RData aAtlasRData, RData aAtlasTextureRData, RData aAnimRData)
		{
			m_AtlasRData = aAtlasRData;
			m_AtlasTextureRData = aAtlasTextureRData;
			m_AnimRData = aAnimRData;
			return Init ();
		}
		
		public bool Init()
		{
			// All three RData must hold data; otherwise nothing changes and false is returned.
			if (RData.ContainsData (m_AtlasRData) && 
			    RData.ContainsData (m_AtlasTextureRData) &&
			    RData.ContainsData (m_AnimRData)
				)
			{
				if(m_Mesh == null)
				{
					m_Mesh = new Mesh();
					GetComponent<MeshFilter>().mesh = m_Mesh;
				}
				if (m_MultiSprite != null)
				{
					m_MultiSprite.Destroy();
				}
				m_MultiSprite = new MultiSprite();
				m_MultiSprite.Init((MeshRenderer)GetComponent<Renderer>(), m_Mesh, m_AtlasRData, m_AtlasTextureRData, m_AnimRData, _renderQueueAdjustment);
				
				if (!m_PlayOnStart || !Application.isPlaying)
				{
					m_MultiSprite.Draw();
				}
				
				if ( MultiSprite.UseMultiSpriteResolution() )
				{
					float ReferenceSprite = ResolutionIglooConfig.ResolutionData[0].m_ReferenceHeight;
					float ReferenceUsed   = ResolutionIglooConfig.CurrentResolutionData.m_ReferenceHeight;

					// Zero heights are skipped so the division below never divides by zero.
					if (ReferenceSprite != ReferenceUsed && ReferenceSprite != 0 && ReferenceUsed != 0)
					{
						// Example: reference heights 1536 and 768 give a scaler of 2. On the first
						// Init the step is 2/1, so localScale doubles and 2 is recorded. On a
						// second Init the step is 2/2 = 1, so the scale stays the same.
						float iHDScaler = ReferenceSprite / ReferenceUsed;
						float iScaleStep = iHDScaler / m_AppliedResolutionScale;
						gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x * iScaleStep,
						                                              gameObject.transform.localScale.y * iScaleStep,
						                                              gameObject.transform.localScale.z * iScaleStep);
						m_AppliedResolutionScale = iHDScaler;
					}
				}
				
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Also drops the serialized RData, so a later ValidateInit has nothing to build from and
		/// fails until new data is given. DestroyImmediate is used because it also works in edit
		/// mode, where this component runs.
		/// </summary>
		public void Clear()
		{
			if (m_MultiSprite != null)
			{
				m_MultiSprite.ClearDraw();
				m_MultiSprite.Destroy();
				m_MultiSprite = null;
			}
			m_AtlasRData = null;
			m_AtlasTextureRData = null;
			m_AnimRData = null;
			if (m_Mesh != null)
			{
				// The mesh is unbound from the filter before it is destroyed, so the filter holds
				// no reference to it.
				GetComponent<MeshFilter>().mesh = null;
				GameObject.DestroyImmediate(m_Mesh);
				m_Mesh = null;
			}
		}
		
		/// <summary>
		/// Unlike Clear, this leaves the serialized RData in place.
		/// </summary>
		void OnDestroy()
		{
			GetComponent<MeshFilter>().mesh = null;
			m_Mesh = null;
			if (m_MultiSprite != null)
			{
				m_MultiSprite.Destroy();
				m_MultiSprite = null;
			}				
		}
		
		void Update()
		{
			// Animation advances only in play mode; in the editor the frame drawn by Init stays.
			if (Application.isPlaying && m_MultiSprite != null)
			{
				m_MultiSprite.Update();
			}
		}

		/// <summary>
		/// Builds lazily when no MultiSprite exists. If Init fails it only logs, so m_MultiSprite
		/// stays null and the caller's next use of it throws.
		/// </summary>
		void ValidateInit()
		{
			if (m_MultiSprite == null)
			{
				bool isInited = Init();
				if (!isInited)
				{
					m_Log.Error(string.Format("Multisprite initialization failed. AtlasRData: '{0}', AnimRData: '{1}'.", m_AtlasRData, m_AnimRData));
				}
			}
		}

		public void Play(AnimationController.PlayMode aPlayMode)
		{
			ValidateInit();
			m_PlayMode = aPlayMode;
			// Reapplies the stored time scale so that a fresh play keeps the speed set earlier.
			m_MultiSprite.SetAnimTimeScale(m_AnimTimeScale);
			m_MultiSprite.Play(aPlayMode);
		}
		
		public void Play(string aAnimName, AnimationController.PlayMode aPlayMode)
		{
			ValidateInit();
			m_PlayMode = aPlayMode;
			m_MultiSprite.Play(aAnimName, aPlayMode);
			// Keeps m_AnimRData matching the animation now playing, so a later rebuild through
			// Init() starts with it.
			m_AnimRData = m_MultiSprite.CurrentAnimRData;
		}
		
		public void Play(RData aAnimRData, AnimationController.PlayMode aPlayMode)
		{
			ValidateInit();
			m_PlayMode = aPlayMode;
			m_MultiSprite.Play(aAnimRData, aPlayMode);
			m_AnimRData = m_MultiSprite.CurrentAnimRData;
		}
		
		public void Play(AnimInfo aAnimInfo, AnimationController.PlayMode aPlayMode)
		{
			ValidateInit();
			m_PlayMode = aPlayMode;
			m_MultiSprite.Play(aAnimInfo, aPlayMode);
		}
		
		public void Play(string aAttachPointPath, string aAnimName, AnimationController.PlayMode aPlayMode)
		{
			ValidateInit();
			m_PlayMode = aPlayMode;
			m_MultiSprite.Play(aAttachPointPath, aAnimName, aPlayMode);
		}
		
		public void Play(string aAttachPointPath, RData aAnimRData, AnimationController.PlayMode aPlayMode)
		{
			ValidateInit();
			m_PlayMode = aPlayMode;
			m_MultiSprite.Play(aAttachPointPath, aAnimRData, aPlayMode);
		}

		public void Play(string aAttachPointPath, AnimInfo aAnimInfo, AnimationController.PlayMode aPlayMode)
		{
			ValidateInit();
			m_PlayMode = aPlayMode;
			m_MultiSprite.Play(aAttachPointPath, aAnimInfo, aPlayMode);
		}

		public void Pause()
		{
			ValidateInit();
			m_MultiSprite.Pause();
		}
		
		public void Pause(string aAttachPointPath)
		{
			ValidateInit();
			m_MultiSprite.Pause(aAttachPointPath);
		}
		
		public void Resume()
		{
			ValidateInit();
			m_MultiSprite.Resume();
		}
		
		public void Resume(string aAttachPointPath)
		{
			ValidateInit();
			m_MultiSprite.Resume(aAttachPointPath);
		}
		
		public void Stop()
		{
			ValidateInit();
			m_MultiSprite.Stop();
		}
		
		public void Stop(string aAttachPointPath)
		{
			ValidateInit();
			m_MultiSprite.Stop(aAttachPointPath);
		}
		
		public void AddFirstFrameTriggeredEvent(Action aCallback)
		{
			ValidateInit();
			m_MultiSprite.AddFirstFrameTriggeredEvent(aCallback);
		}
		
		public void AddFirstFrameTriggeredEvent(string aAttachPointPath, Action aCallback)
		{
			ValidateInit();
			m_MultiSprite.AddFirstFrameTriggeredEvent(aAttachPointPath, aCallback);
		}
		
		public void RemoveFirstFrameTriggeredEvent(Action aCallback)
		{
			ValidateInit();
			m_MultiSprite.RemoveFirstFrameTriggeredEvent(aCallback);
		}
		
		public void RemoveFirstFrameTriggeredEvent(string aAttachPointPath, Action aCallback)
		{
			ValidateInit();
			m_MultiSprite.RemoveFirstFrameTriggeredEvent(aAttachPointPath, aCallback);
		}
		
		public void AddLastFrameTriggeredEvent(Action aCallback)
		{
			ValidateInit();
			m_MultiSprite.AddLastFrameTriggeredEvent(aCallback);
		}
		
		public void AddLastFrameTriggeredEvent(string aAttachPointPath, Action aCallback)
		{
			ValidateInit();
			m_MultiSprite.AddLastFrameTriggeredEvent(aAttachPointPath, aCallback);
		}
		
		public void RemoveLastFrameTriggeredEvent(Action aCallback)
		{
			ValidateInit();
			m_MultiSprite.RemoveLastFrameTriggeredEvent(aCallback);
		}
		
		public void RemoveLastFrameTriggeredEvent(string aAttachPointPath, Action aCallback)
		{
			ValidateInit();
			m_MultiSprite.RemoveLastFrameTriggeredEvent(aAttachPointPath, aCallback);
		}
		
		public void SetAnimTimeScale(float aTimeScale)
		{
			ValidateInit();
			m_AnimTimeScale = aTimeScale;
			m_MultiSprite.SetAnimTimeScale(m_AnimTimeScale);
		}
		
		/// <summary>
		/// This per-attach-point scale is not stored, so Play(PlayMode) does not reapply it.
		/// </summary>
		public void SetAnimTimeScale(string aAttachPointPath, float aTimeScale)
		{
			ValidateInit();
			m_MultiSprite.SetAnimTimeScale(aAttachPointPath, aTimeScale);
		}
		
		public void SetFrame(int aFrame)
		{
			ValidateInit();
			// The cast to ushort wraps values outside 0 to 65535: for example, -1 becomes 65535
			// and 70000 becomes 4464.
			m_MultiSprite.SetAnimPosition((ushort)aFrame);
		}
		
		public void SetFrame(string aAttachPointPath, int aFrame)
		{
			ValidateInit();
			m_MultiSprite.SetAnimPosition(aAttachPointPath, (ushort)aFrame);
		}
		
		public int GetCurrentFrame()
		{
			ValidateInit();
			return m_MultiSprite.GetCurrentFrame();
		}
		
		public int GetCurrentFrame(string aAttachPointPath)
		{
			ValidateInit();
			return m_MultiSprite.GetCurrentFrame(aAttachPointPath);
		}
		
		public int GetFrameCount()
		{
			ValidateInit();
			return m_MultiSprite.GetFrameCount();
		}
		
		public int GetFrameCount(string aAttachPointPath)
		{
			ValidateInit();
			return m_MultiSprite.GetFrameCount(aAttachPointPath);
		}
		
		/// <summary>
		/// Each attach overload builds a separate MultiSprite on this object's renderer and shared
		/// mesh, with the same render-queue adjustment. It then hands that sprite to the root
		/// MultiSprite under the attach point path, and the result is the root's success flag.
		/// </summary>
		public bool AttachMultiSprite(string aAttachPointPath, RData aAtlasRData, RData aTextureRData, RData aAnimRData)
		{
			ValidateInit();
			MultiSprite attachMultiSprite = new MultiSprite();
			attachMultiSprite.Init((MeshRenderer)GetComponent<Renderer>(), m_Mesh, aAtlasRData, aTextureRData, aAnimRData, _renderQueueAdjustment);
			return m_MultiSprite.AttachMultiSprite(aAttachPointPath, attachMultiSprite);
		}

		public bool AttachMultiSprite(string aAttachPointPath, TextureAtlas aTextureAtlas, RData aAnimRData)
		{
			ValidateInit();
			MultiSprite attachMultiSprite = new MultiSprite();
			attachMultiSprite.Init((MeshRenderer)GetComponent<Renderer>(), m_Mesh, aTextureAtlas, aAnimRData, _renderQueueAdjustment);
			return m_MultiSprite.AttachMultiSprite(aAttachPointPath, attachMultiSprite);
		}
		
		public bool AttachMultiSprite(string aAttachPointPath, TextureAtlas aTextureAtlas, AnimInfo aAnimInfo)
		{
			ValidateInit();
			MultiSprite attachMultiSprite = new MultiSprite();
			attachMultiSprite.Init((MeshRenderer)GetComponent<Renderer>(), m_Mesh, aTextureAtlas, aAnimInfo, _renderQueueAdjustment);
			return m_MultiSprite.AttachMultiSprite(aAttachPointPath, attachMultiSprite);
		}
		
		public bool AttachMultiSprite(string aAttachPointPath, Sprite aSprite, Material aMaterial)
		{
			ValidateInit();
			return m_MultiSprite.AttachMultiSprite(aAttachPointPath, new AttachSprite(aSprite, aMaterial));
		}
		
		public bool AttachMultiSprite(string aAttachPointPath, GameObject aGameObject, float aZOffset)
		{
			ValidateInit();
			Transform t = aGameObject.transform;
			// The object is re-parented under this transform before it is registered as an
			// attachment.
			t.ChangeParent(this.transform, false);
			return m_MultiSprite.AttachMultiSprite(aAttachPointPath, new AttachGameObject(t, aZOffset));
		}
		
		public bool DetachMultiSprite(string aAttachPointPath)
		{
			ValidateInit();
			return m_MultiSprite.DetachMultiSprite(aAttachPointPath);
		}

		public bool SetAttachPointColor(string aAttachPointPath, Color aColor)
		{
			ValidateInit();
			return m_MultiSprite.SetAttachPointColor(aAttachPointPath, aColor);
		}		
		
		public void SetMultiSpriteColor(Color aColor, bool aRecursiveInAttachPoints)
		{
			// Called directly without ValidateInit, so an earlier Init must have succeeded.
			m_MultiSprite.SetMultiSpriteColor(aColor, aRecursiveInAttachPoints);
		}
	}
}
