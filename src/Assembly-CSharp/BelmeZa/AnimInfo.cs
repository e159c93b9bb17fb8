using UnityEngine;
using ObreVik.IO;
using System;
using System.Collections.Generic;

namespace BelmeZa
{
	/// <summary>
	/// Main data of the animation information. Please call Load() before access any other member
	/// <para></para>
	/// <para></para>
	/// Structure and features of the AnimInfo data
	/// <para>- AnimInfo must maintain read-only </para>
	/// <para>- Different instances of MultiSprite may shared the same AnimInfo. </para>
	/// <para>- The layout of data must maximize the cache utilization. </para>
	/// <para>- The memory consumption and disc size must be as small as possible. </para>
	/// <para>- Parsing must be fast. Best case, a plain binary of the whole data structure so it doesn't require parsing. </para>
	/// <para>- Runtime GenString() shouldn't be *required*. GenString() may be used for debug only. </para>
	/// <para>- AnimInfo is for Flash only. </para>
	/// </summary>
	public class AnimInfo
	{	
		#region ENUM
		/// <summary>
		/// Indices into the four-float bounds arrays. MIN_MAX_INDEX_COUNT (4) is the array length,
		/// not a slot.
		/// </summary>
		public enum MinMaxIndex
		{
			MIN_X = 0,
			MIN_Y,
			MAX_X,
			MAX_Y,
			MIN_MAX_INDEX_COUNT
		}
		
		public enum Interpolation
		{
	        INTERPOLATION_NONE = 0     /* Tweening between time is disabled.  */,
	        INTERPOLATION_LINEAR,    /* base frame in a linear transition */
	        INTERPOLATION_QUADRATIC, /* base frame in a quadratic transition */
	        INTERPOLATION_CUBIC        /* base frame in a cubic transition */
		}
		
		public enum DataType
		{
	        DATATYPE_UI32 = 0,	/* unsigned 32Bits Integer */
	        DATATYPE_1FLOAT,    /* one float */
            DATATYPE_COLOR,
	        DATATYPE_MATRIX
		}
		
		public enum CurveUsage
		{
			GENERIC = 0,		/* Gen generic animation curve */
			CELL_ANIMATION,     /* it is an animation to change the texture coordinates. */
			TRANSLATION_X,      /* x position of translation. */
			TRANSLATION_Y,      /* y position of translation. */
			ROTATION,           /* angle of rotation. */
			ANCHOR_X,           /* x position of anchor. */
			ANCHOR_Y,           /* y position of anchor */	
			SCALE,              /* scale factor of scale */
			SCALE_X,            /* x scale factor */
			SCALE_Y,            /* y scale factor */
            COLOR,              /* color addition */
            SKEW_X,
            SKEW_Y
		}
		#endregion
		
		private static InternalLogWrapper m_Log;
		
		/// <summary>
		/// Marks an absent key frame link or an empty curve head; it is compared against ushort
		/// positions in m_FramePool.
		/// </summary>
		public const ushort NULL_KEY = 0xFFFF;
		/// <summary>
		/// Attach point name lengths of 256 or more are clamped to 255 characters read.
		/// </summary>
		private const ushort ATTACH_POINT_NAME_LIMIT = 256;
		// store all the indices of one cell animation, including the # of frames and frames
		// this data structure represent one cell frame array
		public class MatrixAnimationFrameArray
		{
			public uint m_InstanceCount;
			public List<MatrixAnimationFrame> m_Frames;
			public float[] m_MinMax = new float[(int)MinMaxIndex.MIN_MAX_INDEX_COUNT];
		}

		// contain list of cells entry releative to specific frame number
		public class MatrixAnimationFrame
		{	
			public CellIndex m_CellIdx = new CellIndex();
			/// <summary>
			/// Six affine values as read from the file. ApplyScale puts [4] and [5] in the row that
			/// holds the constant 1.
			/// </summary>
			public float[] m_Mat = new float[6];
			/// <summary>
			/// Filled by ApplyScale with the same six-slot layout as m_Mat; all zero until Load has
			/// run.
			/// </summary>
			public float[] m_ScaledMat = new float[6];
			public Color m_ColorAdd = new Color();
			public Color32 m_ColorModulate = new Color32();
		}

		public class CellIndex
		{
			public bool m_IsAttachPoint;
			/// <summary>
			/// For attach points this holds the decoded index (see LoadIwa), not the raw value from
			/// the file.
			/// </summary>
			public short m_CellIndex;
		}

		// The akanim movie frame
		public class KeyFrame
		{
			public float m_Time;

			/// <summary>
			/// A node of a doubly linked list stored in m_FramePool. The links are positions in
			/// that list.
			/// </summary>
			public ushort m_CurveIndex = 0;

			public ushort m_KeyLeft = NULL_KEY;
			public ushort m_KeyRight = NULL_KEY;

			public bool m_Active = true;
			
			public FrameData m_Data = new FrameData();
		}

		/// <summary>
		/// The frames in a curve
		/// </summary>
		public class AnimCurve
		{
			public DataType m_Type;
			public Interpolation m_Interpolation;
			public CurveUsage m_Usage;
			public ushort m_KeyFrameHorizontalHead;
			public bool m_Active;
			
			public AnimCurve()
			{
				m_Type = DataType.DATATYPE_UI32;
				m_Interpolation = Interpolation.INTERPOLATION_NONE;
				m_Active = true;
				m_Usage = CurveUsage.GENERIC;
				m_KeyFrameHorizontalHead = NULL_KEY;
			}
		}

		public class FrameData
		{
			public uint m_Index;
			public float[] m_ControlPoint = new float[4];
			
			public FrameData() : this(0)
			{
			}
			
			public FrameData(uint aIndex)
			{
				m_Index = aIndex;
			}
		}
		
		/// <summary>
		/// Starts all zero and is only widened by Min/Max, so the global bounds always contain the
		/// origin.
		/// </summary>
		public float[] m_AnimationGlobalMinMax = new float[(int)AnimInfo.MinMaxIndex.MIN_MAX_INDEX_COUNT];
		public float m_AnimLen;
		public uint m_FrameCount;

		public Dictionary<string, short> m_AttachPointIndex = new Dictionary<string, short>();
		public Dictionary<short, string> m_AttachPointIndex_Inverse = new Dictionary<short, string>();

        public List<Vector2> m_AttachPointOffset = new List<Vector2>();
		
		public List<MatrixAnimationFrameArray> m_MatrixAnimationFrameVec = null;
		
		public List<KeyFrame> m_FramePool = null;

        public byte m_IsIdentityColor;

        // this seems to be the header
        public List<AnimCurve> m_AnimCurves = null;

        private byte m_UseShortMatrixByte;
        private uint m_RealFrameCount;
        private byte m_FPS;

		public AnimInfo()
		{
			if (m_Log == null)
			{
				m_Log = Debug.GetInternalLogger(typeof(AnimInfo));
			}
		}
		
		
		/// <summary>
		/// The target must be a TextAsset. The null check only covers a missing target.
		/// </summary>
		public void Load(RData aAnimRData)
    	{
			TextAsset lTextAsset = (TextAsset)aAnimRData.target;
			if (lTextAsset == null)
				throw new Exception("AnimInfo not found: " + aAnimRData);
			
			Load(lTextAsset.bytes);
    	}

		/// <summary>
		/// Null or zero-length input throws before any state changes. ApplyScale must run after
		/// LoadIwa because it walks m_MatrixAnimationFrameVec.
		/// </summary>
		public void Load(byte[] aAnimation)
		{
			if (aAnimation == null || aAnimation.Length <= 0)
			{
				throw new Exception("Animations data is empty");
			}
			
			LoadIwa(aAnimation);
			
			ApplyScale();
		}
		
    	/// <summary>
    	/// Reads, in order: magic (u32), version (u16), short-matrix flag (u8), real frame count
    	/// (u32), FPS (u8), frame count (u32), the frame arrays, attach point count (u8), the
    	/// attach points, anim names (version 8 only), and the end magic (u32).
    	/// </summary>
    	private void LoadIwa(byte[] aBytes)
		{
			using (var lMemoryStream  = new System.IO.MemoryStream(aBytes))
        	{
        		using (EndianBinaryReader lOut = new EndianBinaryReader(lMemoryStream))
        		{
		            // The mod's main curve
		            m_AnimCurves = new List<AnimCurve>(1);
        			// This single curve owns every key frame, which is why each KeyFrame keeps
        			// m_CurveIndex 0.
        			m_AnimCurves.Add(new AnimCurve());
		            m_AnimCurves[0].m_Interpolation = Interpolation.INTERPOLATION_NONE;
		            m_AnimCurves[0].m_Type = DataType.DATATYPE_MATRIX;
		            m_AnimCurves[0].m_Usage = CurveUsage.CELL_ANIMATION;
		            
		            //read magic characters
		            uint lMagicChars = lOut.ReadUInt32();

		            // Read through the endian-aware reader, so a file with the other byte order
		            // fails here.
		            if (lMagicChars != 0x41574946)
		            {
		                throw new Exception("Wrong file format or wrong endian.");
		            }
		            
		            // read version number
		            
		            ushort lVersion = lOut.ReadUInt16();
		            const ushort CURRENT_VERSION = 0x07;
		            const ushort FORSEEN_VERSION = 0x08;
		            
		            // Only versions 7 and 8 are accepted.
		            if (lVersion < CURRENT_VERSION || lVersion > FORSEEN_VERSION)
		            {
		                throw new Exception(string.Format(
		                    "This implementation can only read iwa version between {0} and {1}, but file is: {2}.", CURRENT_VERSION, FORSEEN_VERSION, lVersion));
		            }

					bool lUseShortMatrix = false;
		            // if flags is set to 1, use short matrix instead of float matrix
					m_UseShortMatrixByte = lOut.ReadByte();
					lUseShortMatrix = m_UseShortMatrixByte == 1;
		            
		            // Read the animation length
		            m_RealFrameCount = lOut.ReadUInt32();
		            // Read the animation FPS
		            m_FPS = lOut.ReadByte();
		            // At 30 FPS a frame lasts 1/30 s, so 60 real frames give an m_AnimLen of 2 s.
		            float lFrameLen = 1.0f / System.Convert.ToSingle(m_FPS);
		            
		            m_AnimLen = m_RealFrameCount * lFrameLen;
		            
		            // read frame count
		            m_FrameCount = lOut.ReadUInt32();
		            
		            //NO frame to read
		            if (m_FrameCount == 0)
		            {
		                // A zero count throws, so a loaded instance always has at least one key
		                // frame and curve 0 always has a head.
		                throw new Exception("No Frame !");
		            }
		            
		            m_MatrixAnimationFrameVec = new List<MatrixAnimationFrameArray>(Convert.ToInt32(m_FrameCount));
		            
		            ushort lcurrentKeyFrameRef = NULL_KEY;

                    m_FramePool = new List<KeyFrame>(m_MatrixAnimationFrameVec.Count);

		            //read frames array
		            for (int frameArrayIdx = 0; frameArrayIdx < m_FrameCount; frameArrayIdx++)
		            {
		                uint lFrameTimeDouble = lOut.ReadUInt16();

		                m_MatrixAnimationFrameVec.Add(new MatrixAnimationFrameArray());
		                var lMatrixAnimatioFrameArray = m_MatrixAnimationFrameVec[frameArrayIdx];

		                // read the sub-elements count in this frame
		                ushort lInstanceCount = (ushort)lOut.ReadUInt16();
                        lMatrixAnimatioFrameArray.m_InstanceCount = Convert.ToUInt32(lInstanceCount);

		                // Read the deform cache (or whatever that is)
		                for (int i = 0; i < (int)MinMaxIndex.MIN_MAX_INDEX_COUNT; i++)
		                {
		                    lMatrixAnimatioFrameArray.m_MinMax[i] = lOut.ReadSingle();
		                }

		                // Update the general min max.
		                m_AnimationGlobalMinMax[(int)MinMaxIndex.MIN_X] = Math.Min(lMatrixAnimatioFrameArray.m_MinMax[(int)MinMaxIndex.MIN_X], m_AnimationGlobalMinMax[(int)MinMaxIndex.MIN_X]);
		                m_AnimationGlobalMinMax[(int)MinMaxIndex.MIN_Y] = Math.Min(lMatrixAnimatioFrameArray.m_MinMax[(int)MinMaxIndex.MIN_Y], m_AnimationGlobalMinMax[(int)MinMaxIndex.MIN_Y]);
		                m_AnimationGlobalMinMax[(int)MinMaxIndex.MAX_X] = Math.Max(lMatrixAnimatioFrameArray.m_MinMax[(int)MinMaxIndex.MAX_X], m_AnimationGlobalMinMax[(int)MinMaxIndex.MAX_X]);
		                m_AnimationGlobalMinMax[(int)MinMaxIndex.MAX_Y] = Math.Max(lMatrixAnimatioFrameArray.m_MinMax[(int)MinMaxIndex.MAX_Y], m_AnimationGlobalMinMax[(int)MinMaxIndex.MAX_Y]);

		                var lFrameDataLists = lMatrixAnimatioFrameArray.m_Frames = new List<MatrixAnimationFrame>(Convert.ToInt32(lMatrixAnimatioFrameArray.m_InstanceCount));
		            
		                // Convert.ToUInt16 throws OverflowException once the frame index passes
		                // 65535.
		                var lFrameDataPos = Convert.ToUInt16(frameArrayIdx);

                        // One key frame is added per frame array, so a pool position equals its
                        // frame array index.
                        m_FramePool.Add(new KeyFrame());
		                var lFrameData = m_FramePool[lFrameDataPos];
		            
		                lFrameData.m_Time = lFrameTimeDouble * lFrameLen;
		                lFrameData.m_CurveIndex = 0;
		                
		                //Read Sub-elements list
		                for (int lFrameIdx = 0; lFrameIdx < lMatrixAnimatioFrameArray.m_InstanceCount; lFrameIdx++)
		                {
		                    lFrameDataLists.Add(new MatrixAnimationFrame());

		                    var addedFrame = lFrameDataLists[lFrameIdx];
		                    
		                    short lCellIdx = lOut.ReadInt16();
                            addedFrame.m_CellIdx.m_IsAttachPoint = lCellIdx < 0;
                            if (addedFrame.m_CellIdx.m_IsAttachPoint)
                            {
                                // Negative values encode attach points: -1 becomes index 0, -2
                                // becomes index 1.
                                addedFrame.m_CellIdx.m_CellIndex = (short)(-lCellIdx - 1);

                            }
                            else
                            {
                                addedFrame.m_CellIdx.m_CellIndex = lCellIdx;
                            }

		                    if (lUseShortMatrix)
		                    {
								short[] lMatrix = new short[6];
						
								for (int i = 0; i < 6; i ++)
					            {
					            	lMatrix[i] = lOut.ReadInt16();
					            }
			
								for (int i = 0; i < 4; i ++)
					            {
					            	// 16-bit fixed point scaled by 1/2048: a stored 1024 becomes
					            	// 0.5, and 2048 becomes 1.0.
					            	addedFrame.m_Mat[i] = lMatrix[i] * 0.00048828125f;
					            }
			
			            		// The last two values are converted to float without the 1/2048
			            		// scaling.
			            		addedFrame.m_Mat[4] = lMatrix[4];
			            		addedFrame.m_Mat[5] = lMatrix[5];
		                    }
		                    else
		                    {
		                    	for (int i = 0; i < 6; i ++)
					            {
					            	addedFrame.m_Mat[i] = lOut.ReadSingle();
					            }
		                    }
		                    
		                    // These defaults are kept when the identity flag is 1. Any other flag
		                    // value reads seven more color bytes.
		                    addedFrame.m_ColorModulate = (Color32)Color.white;
		                    addedFrame.m_ColorAdd = Color.clear;
		                    
		                    m_IsIdentityColor = lOut.ReadByte();
		                    if (m_IsIdentityColor != 1)
		                    {
		                        addedFrame.m_ColorModulate.r = lOut.ReadByte();
		                        addedFrame.m_ColorModulate.g = lOut.ReadByte();
		                        addedFrame.m_ColorModulate.b = lOut.ReadByte();
		                        addedFrame.m_ColorModulate.a = lOut.ReadByte();
		                        // Additive bytes are normalized: 255 becomes 1.0 and 128 about
		                        // 0.502. Additive alpha is always 0.
		                        addedFrame.m_ColorAdd.r = lOut.ReadByte()/255.0f;
		                        addedFrame.m_ColorAdd.g = lOut.ReadByte()/255.0f;
		                        addedFrame.m_ColorAdd.b = lOut.ReadByte()/255.0f;
		                        addedFrame.m_ColorAdd.a = 0;
		                    }
		                }

                        // The controller passes this index to SetFrame, and SetAnimPosition
                        // matches on it.
                        lFrameData.m_Data.m_Index = Convert.ToUInt32(frameArrayIdx);

		                // The first frame becomes the curve head. Each later key links left to the
		                // previous one, which links right back to it. The last key keeps NULL_KEY
		                // on its right.
		                if (frameArrayIdx == 0)
		                {
		                    m_AnimCurves[0].m_KeyFrameHorizontalHead = lFrameDataPos;
                        }
		                    lFrameData.m_KeyLeft = lcurrentKeyFrameRef;
                        

                        if (lcurrentKeyFrameRef != NULL_KEY)
                            m_FramePool[lcurrentKeyFrameRef].m_KeyRight = lFrameDataPos;

		                lcurrentKeyFrameRef = lFrameDataPos;
                    }

		            // The count is a byte, so at most 255 attach points are read.
		            byte AttachPointCount = lOut.ReadByte();

		            //read attach point array
		            m_AttachPointIndex.Clear();
		            m_AttachPointIndex_Inverse.Clear();

		            for (byte i = 0; i < AttachPointCount; i++)
		            {
		                ushort AttachPointNameLen = lOut.ReadUInt16();
		                AttachPointNameLen = AttachPointNameLen >= ATTACH_POINT_NAME_LIMIT ? Convert.ToUInt16(ATTACH_POINT_NAME_LIMIT - 1) : AttachPointNameLen;

		                char[] lNameTable = lOut.ReadChars(AttachPointNameLen);
		                short lIndex = lOut.ReadInt16();
                        var lCurentPoint = new string(lNameTable);
		                // Dictionary.Add throws ArgumentException on a duplicate name or index,
		                // which aborts the load.
		                m_AttachPointIndex.Add(lCurentPoint, lIndex);
		                m_AttachPointIndex_Inverse.Add(lIndex, lCurentPoint);

		                short lOffsetX = lOut.ReadInt16();
		                short lOffsetY = lOut.ReadInt16();
		                // Offsets are appended in read order, not indexed by lIndex.
		                m_AttachPointOffset.Add(new Vector2(Convert.ToSingle(lOffsetX), Convert.ToSingle(lOffsetY)));
		            }

		            // handle animation name in future version
		            if (lVersion >= FORSEEN_VERSION)
		            {
		                // Version 8 names are read only to advance the stream, and their values
		                // are discarded.
		                ushort lAnimNameCount = lOut.ReadUInt16();
		                for (int idx = 0; idx < lAnimNameCount; idx++)
		                {
		                    lOut.ReadString();
		                    lOut.ReadUInt16();
		                }
		            }
		            
		            // read end magic
		            uint Endmagic = lOut.ReadUInt32();
		            // A mismatch here only logs a warning; the data already read is kept.
		            if (Endmagic != 0x41574946)
		            {
		                m_Log.Warn("Using old iwa format file, could result in animation error !");
		            }
		        }
            }
		}
    	
    	/// <summary>
    	/// One instance may be shared by several MultiSprites, so this must run only when no user
    	/// remains. After it, the attach point lookups throw NullReferenceException.
    	/// </summary>
    	public void Unload()
    	{
    		m_MatrixAnimationFrameVec = null;
    		m_FramePool = null;
    		m_AnimationGlobalMinMax = null;
    		m_AnimCurves = null;
    		m_AttachPointIndex = null;
    		m_AttachPointIndex_Inverse = null;
    		m_AttachPointOffset = null;
    	}
		
		/// <summary>
		/// Get the specified attach point index
		/// </summary>
		/// <param name="aAttachName"></param>
		/// <returns>-1 if not found</returns>
		public short GetAttachPointIndex(string aAttachName)
        {
            short lResult; 
            if (m_AttachPointIndex.TryGetValue(aAttachName, out lResult))
            {
                return lResult;
            }

			return -1; //not found
        }
		
		/// <summary>
		/// Returns null when no attach point has this index.
		/// </summary>
		public string GetAttachPointName(short aIndex)
		{
			string lResult;
			if (m_AttachPointIndex_Inverse.TryGetValue(aIndex, out lResult))
			{
				return lResult;
			}
			
			return null; // not found
		}
		
		// Called per load of new animation
    	private void ApplyScale()
    	{
    		// A PixelPerUnit of zero or less falls back to 0.001, which gives a factor of 1000. A
    		// value of 100 gives 0.01.
    		float lPixelPerUnit = (MultiSprite.GetConfig().m_PixelPerUnit > 0) ? MultiSprite.GetConfig().m_PixelPerUnit : ((float)0.001);
    		float lScaleFactor = 1/lPixelPerUnit;
    		
    		MultiSpriteMat3x3 lMatCand1 = new MultiSpriteMat3x3();
    		MultiSpriteMat3x3 lMatScale = MultiSpriteMat3x3.Identity;
    		MultiSpriteMat3x3 lMatResult = new MultiSpriteMat3x3();
    		
    		lMatScale[0] = lScaleFactor;
    		lMatScale[4] = lScaleFactor;
			foreach (MatrixAnimationFrameArray lFrameArray in m_MatrixAnimationFrameVec)
		    {
		    	foreach(MatrixAnimationFrame lFrame in lFrameArray.m_Frames)
			    {
		    		// Expands the six values into 3x3 slots 0,1,3,4,6,7, and sets slots 2 and 5 to
		    		// 0 and slot 8 to 1.
		    		lMatCand1[0] = lFrame.m_Mat[0];
		    		lMatCand1[1] = lFrame.m_Mat[1];
		    		lMatCand1[2] = 0;
		    		lMatCand1[3] = lFrame.m_Mat[2];
		    		lMatCand1[4] = lFrame.m_Mat[3];
		    		lMatCand1[5] = 0;
		    		lMatCand1[6] = lFrame.m_Mat[4];
		    		lMatCand1[7] = lFrame.m_Mat[5];
		    		lMatCand1[8] = 1;

		    		lMatResult = MultiSpriteMat3x3.Multiply(lMatScale, lMatCand1);
		    		
		    		// Copies back from the same six slots, so m_ScaledMat keeps the layout of
		    		// m_Mat.
		    		lFrame.m_ScaledMat[0] = lMatResult[0];
		    		lFrame.m_ScaledMat[1] = lMatResult[1];
		    		lFrame.m_ScaledMat[2] = lMatResult[3];
		    		lFrame.m_ScaledMat[3] = lMatResult[4];
		    		lFrame.m_ScaledMat[4] = lMatResult[6];
		    		lFrame.m_ScaledMat[5] = lMatResult[7];
				}
		    }
    	}
	}
}
