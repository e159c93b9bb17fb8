/*
 * Builds one Unity mesh from the current frame of a cell-based animation. Each instance in a frame
 * either becomes a textured quad cut from a texture atlas or hands drawing to a child object hung
 * on an attach point. Init gets the atlas and the animation through their managers, then
 * precomputes UV bounds for each cell and an identity swap table. Update advances the animation,
 * children first, and then calls Draw, which rebuilds only when this object or any attached child
 * is dirty. The recursive Draw appends vertices into one shared MeshInfo and flushes pending quads
 * as a submesh whenever a child's geometry comes in between. Attach-point paths are
 * slash-separated names resolved one level at a time, so the path overloads forward their work to
 * the child at the end of the path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// MultiSprite engine.
	/// </summary>
	public class MultiSprite : AbstractMultiSpriteAttachable, IAnimationPlayable
	{
		/// <summary>
		/// One logger shared by every instance, created by the first constructor call; GetConfig
		/// logs through it when no config is found.
		/// </summary>
		private static InternalLogWrapper m_Log = null;

		public MultiSprite()
		{
			if (m_Log == null) {
				m_Log = Debug.GetInternalLogger(typeof(MultiSprite));
			}
		}

		/// <summary>
		/// Set by every change that affects the mesh and cleared by Draw once the mesh has been
		/// rebuilt; ClearDraw sets it again.
		/// </summary>
		internal bool IsDirty {
			get { return m_Dirty; }
			set { m_Dirty = value; }
		}

		/// <summary>
		/// True only between Init and Destroy, since Destroy sets both the atlas and the animation
		/// info back to null.
		/// </summary>
		public bool IsInit {
			get { return m_TextureAtlas != null && m_AnimInfo != null; }
		}

		public RData CurrentAnimRData {
			get { return m_PlayingAnimRData; }
		}

		/// <summary>
		/// Swap-table value that hides a cell; it equals short.MaxValue, the largest value the
		/// short table can hold.
		/// </summary>
		private const short INVISIBLE_CELL = 32767;

		private TextureAtlas m_TextureAtlas;
		private AnimInfo m_AnimInfo;
		private string m_AnimPath = string.Empty;
		private float m_AnimTimeScale = 1.0f;
		private AnimationController m_AnimController;
		private MeshRenderer m_MeshRenderer;
		private Mesh m_Mesh;
		/// <summary>
		/// Index into m_AnimInfo.m_MatrixAnimationFrameVec of the frame Draw renders; SetFrame
		/// changes it and marks the mesh dirty.
		/// </summary>
		private ushort m_FrameIndex;
		/// <summary>
		/// Maps the cell index a frame refers to onto the atlas cell actually drawn, or onto
		/// INVISIBLE_CELL to hide it; InitSwapSymbols fills it with the identity.
		/// </summary>
		private List<short> m_SwapTable;
		/// <summary>
		/// Four floats per atlas cell: U and V of the top-left corner, then the UV width and
		/// height, all built by PrepareUVs.
		/// </summary>
		private float[] m_PreCalcBoundary;
		/// <summary>
		/// Scratch quads reused across Draw calls and resized to the frame's instance count;
		/// entries are indexed by instance index.
		/// </summary>
		private OptiList<Quad> m_Quads = new OptiList<Quad>();
		private MeshInfo m_MeshVertexInfo = new MeshInfo();
		/// <summary>
		/// Index buffer for the current batch of quads, six indices per quad, flushed into a
		/// submesh whenever a batch ends.
		/// </summary>
		private OptiList<int> m_Triangles = new OptiList<int>();
		/// <summary>
		/// A 3x3 affine matrix in row-vector layout: [0],[1],[3],[4] hold the linear part, [6],[7]
		/// the translation, and [2],[5],[8] stay 0, 0, 1. Draw overwrites it for each instance and
		/// passes it to attached children as their parent matrix.
		/// </summary>
		private float[] m_SymbolMatrix = new float[9];
		private bool m_Dirty = true;
		/// <summary>
		/// One slot per attach point of the current AnimInfo, sized from m_AttachPointIndex; a null
		/// slot is an empty attach point.
		/// </summary>
		private AbstractMultiSpriteAttachable[] m_AttachDisplayObject;
		private RData m_PlayingAnimRData;
		private int _renderQueueMod;
		/// <summary>
		/// Colour pushed down by the parent's frame; opaque white means unset (see IsColorUserSet).
		/// </summary>
		private Color32 m_ParentFrameColorEffect = Color.white;
		/// <summary>
		/// Colour set through SetOverrideColorEffect; when it is not white it takes precedence over
		/// both the parent-frame colour and the frame's own colour.
		/// </summary>
		private Color32 m_OverrideColorEffect = Color.white;
		/// <summary>
		/// Reused temporaries for the per-vertex work in Draw.
		/// </summary>
		private Vector3 _tempVector3 = Vector3.zero;
		private Vector2 _tempVector2 = Vector2.zero;
		private Vector4 _tempVector4 = Vector4.zero;
		private float _tempFloat;
		private static MultiSpriteConfig s_Config;
		/// <summary>
		/// Loads the config once and caches it. If the load fails, it logs an error and returns
		/// null, and s_Config stays null, so the next call tries to load again.
		/// </summary>
		public static MultiSpriteConfig GetConfig()
		{
			if (s_Config == null)
			{
				s_Config = IglooPath.LoadResource<MultiSpriteConfig>(IglooPath.MULTISPRITE_CONFIG);

				if (s_Config == null)
				{
					m_Log.ErrorFormat("MultiSprite config not found. The config should be at '{0}'.", IglooPath.MULTISPRITE_CONFIG.ProjectRelative());
				}
			}
			return s_Config;
		}

		internal static Shader GetDefaultShader()
		{
			MultiSpriteConfig config = GetConfig();

			return config.m_DefaultShader;
		}

		/// <summary>
		/// True only when the config enables screen resolution and a ResolutionIglooConfig instance
		/// exists.
		/// </summary>
		public static bool UseMultiSpriteResolution()
		{
			return (GetConfig().m_UseScreenResolution && ResolutionIglooConfig.Instance != null);
		}

		/// <summary>
		/// Init test function with RData
		/// </summary>
		/// <param name="aMeshRenderer"></param>
		/// <param name="aMesh"></param>
		/// <param name="aAtlasRData"></param>
		/// <param name="aTextureRData"></param>
		/// <param name="aAnimRData"></param>
		public void Init(MeshRenderer aMeshRenderer, Mesh aMesh, RData aAtlasRData, RData aTextureRData, RData aAnimRData, int renderMod)
		{
			// Both resources come from the managers, and the animation manager also returns the
			// resolved RData. Its path becomes m_AnimPath, which lets the Play(name) overloads
			// build sibling asset paths.
			TextureAtlas lTextureAtlas = TextureAtlasManager.Instance.GetTextureAtlas(aAtlasRData, aTextureRData);
			AnimInfo lAnimInfo = AnimInfoManager.Instance.GetAnimInfo(aAnimRData, out m_PlayingAnimRData);

			InitInternal(aMeshRenderer, aMesh, lTextureAtlas, m_PlayingAnimRData.path, lAnimInfo, renderMod);
		}

		/// <summary>
		/// Init test function with RData, but give the TextureAtlas directly
		/// </summary>
		/// <param name="aMeshRenderer"></param>
		/// <param name="aMesh"></param>
		/// <param name="aTextureAtlas"></param>
		/// <param name="aAnimRData"></param>
		public void Init(MeshRenderer aMeshRenderer, Mesh aMesh, TextureAtlas aTextureAtlas, RData aAnimRData, int renderMod)
		{
			// The atlas goes through the manager rather than being stored as given; Destroy later
			// hands whatever the manager returns to ReleaseTextureAtlas.
			TextureAtlas lTextureAtlas = TextureAtlasManager.Instance.GetTextureAtlas(aTextureAtlas);
			AnimInfo lAnimInfo = AnimInfoManager.Instance.GetAnimInfo(aAnimRData, out m_PlayingAnimRData);

			InitInternal(aMeshRenderer, aMesh, lTextureAtlas, m_PlayingAnimRData.path, lAnimInfo, renderMod);
		}

		/// <summary>
		/// Init test function with TextureAtlas and AnimInfo
		/// </summary>
		/// <param name="aMeshRenderer"></param>
		/// <param name="aMesh"></param>
		/// <param name="aTextureAtlas"></param>
		/// <param name="aAnimInfo"></param>
		public void Init(MeshRenderer aMeshRenderer, Mesh aMesh, TextureAtlas aTextureAtlas, AnimInfo aAnimInfo, int renderMod)
		{
			TextureAtlas lTextureAtlas = TextureAtlasManager.Instance.GetTextureAtlas(aTextureAtlas);

			// No animation path is kept here, so Play overloads that take an animation name will
			// log an error and get a null RData.
			InitInternal(aMeshRenderer, aMesh, lTextureAtlas, string.Empty, aAnimInfo, renderMod);
		}

		/// <summary>
		/// Init test function with file paths
		/// </summary>
		/// <param name="aMeshRenderer"></param>
		/// <param name="aMesh"></param>
		/// <param name="aTextureAtlas"></param>
		/// <param name="aAnimPath"></param>
		/// <param name="aAnimInfo"></param>
		public void Init(MeshRenderer aMeshRenderer, Mesh aMesh, TextureAtlas aTextureAtlas, string aAnimPath, AnimInfo aAnimInfo, int renderMod)
		{
			TextureAtlas lTextureAtlas = TextureAtlasManager.Instance.GetTextureAtlas(aTextureAtlas);

			InitInternal(aMeshRenderer, aMesh, lTextureAtlas, aAnimPath, aAnimInfo, renderMod);
		}

		/// <summary>
		/// Order matters here. InitSwapSymbols and PrepareUVs read m_TextureAtlas, so LoadTexture
		/// must run before them. LoadAnim reads the previous m_AnimInfo to carry attachments over,
		/// so this method also works when Init is called a second time.
		/// </summary>
		private void InitInternal(MeshRenderer aMeshRenderer, Mesh aMesh, TextureAtlas aTextureAtlas, string aAnimPath, AnimInfo aAnimInfo, int renderMod)
		{
			_renderQueueMod = renderMod;
			m_MeshRenderer = aMeshRenderer;
			m_Mesh = aMesh;

			m_AnimPath = aAnimPath;

			LoadTexture(aTextureAtlas);

			LoadAnim(aAnimInfo);

			InitSwapSymbols();

			PrepareUVs();
		}

		/// <summary>
		/// Destroy explicitely this object if you don't want to use GC
		/// </summary>
		public override void Destroy()
		{
			if (m_AttachDisplayObject != null)
			{
				int lNbAttach = m_AttachDisplayObject.Length;

				for (int lAttachInd = 0; lAttachInd < lNbAttach; ++lAttachInd)
				{
					if (m_AttachDisplayObject[lAttachInd] != null)
					{
						m_AttachDisplayObject[lAttachInd].Destroy();
					}
				}
				m_AttachDisplayObject = null;
			}

			UnloadAnim();

			UnloadTexture();
		}
		
		private void LoadTexture(TextureAtlas aTextureAtlas)
		{
			m_TextureAtlas = aTextureAtlas;
		}

		private void UnloadTexture()
		{
			TextureAtlasManager.Instance.ReleaseTextureAtlas(m_TextureAtlas);
			m_TextureAtlas = null;
		}

		/// <summary>
		/// TransferMultiSpriteAttachables must run before m_AnimInfo is replaced, because it reads
		/// the old attach-point names from the previous AnimInfo. A new AnimationController is
		/// created every time, using the stored time scale, so callbacks registered on the old
		/// controller are not carried over.
		/// </summary>
		private void LoadAnim(AnimInfo aAnimInfo)
		{
			AbstractMultiSpriteAttachable[] lAttachDisplayObjectTmp = TransferMultiSpriteAttachables(aAnimInfo);

			m_AnimInfo = aAnimInfo;
			m_AnimController = new AnimationController(this, m_AnimInfo, m_AnimTimeScale);

			m_AttachDisplayObject = lAttachDisplayObjectTmp;
		}

		private void UnloadAnim()
		{
			AnimInfoManager.Instance.ReleaseAnimInfo(m_AnimInfo);
			m_AnimInfo = null;
		}

		/// <summary>
		/// Builds the attach array for the new animation, keeping a previous child whenever an old
		/// attach point has exactly the same name. For example, old names [hat, hand] and new names
		/// [hand, weapon] give new[0] = the old hand child and new[1] = null, and the old hat child
		/// is destroyed. When there is no previous AnimInfo, every old child is destroyed.
		/// </summary>
		private AbstractMultiSpriteAttachable[] TransferMultiSpriteAttachables(AnimInfo aAnimInfo)
		{
			AbstractMultiSpriteAttachable[] lAttach = new AbstractMultiSpriteAttachable[aAnimInfo.m_AttachPointIndex.Count];

			// Try to reuse previous AbstractMultiSpriteAttachable (if the name are the same)
			if (m_AttachDisplayObject != null)
			{
				// Loop on new attaches names and find out if the old attach already existed. If yes, we keep the old.
				if (m_AnimInfo != null)
				{
					for (short i = 0; i < lAttach.Length; ++i)
					{
						string lNewAttachName = aAnimInfo.GetAttachPointName(i);

						for (short j = 0; j < m_AttachDisplayObject.Length; ++j)
						{
							string lOldAttachName = m_AnimInfo.GetAttachPointName(j);

							if (lNewAttachName == lOldAttachName)
							{
								lAttach[i] = m_AttachDisplayObject[j];
								// Nulling the old slot keeps the reused child out of the destroy
								// loop below and stops a second new name from taking it too.
								m_AttachDisplayObject[j] = null;
								break;
							}
						}
					}
				}

				// and destroy all the other non reused AbstractMultiSpriteAttachable
				foreach (AbstractMultiSpriteAttachable lAbstractMultiSpriteAttachable in m_AttachDisplayObject)
				{
					if (lAbstractMultiSpriteAttachable != null)
						lAbstractMultiSpriteAttachable.Destroy();
				}
			}

			return lAttach;
		}

		/// <summary>
		/// Fills the table with the identity, entry i = i, one entry for each atlas cell.
		/// </summary>
		private void InitSwapSymbols()
		{
			ushort lSymbolsCount = m_TextureAtlas.m_CellCount;
			m_SwapTable = new List<short>(lSymbolsCount);
			for (short lSymbolInd = 0; lSymbolInd < lSymbolsCount; ++lSymbolInd)
			{
				m_SwapTable.Add(lSymbolInd);
			}
		}

		/// <summary>
		/// Converts each cell's pixel rectangle into normalized UVs. V is measured from the bottom,
		/// since the cell's Y is subtracted from the texture height. For example, on a 512x256
		/// texture a cell at X=64, Y=32 with W=100, H=50 gives U=0.125, V=0.875, width≈0.195 and
		/// height≈0.195.
		/// </summary>
		private void PrepareUVs()
		{
			int lCellCount = m_TextureAtlas.m_CellCount;

			// Alloc 4 floats per cell
			m_PreCalcBoundary = new float[lCellCount * 4];

			int lIndex = 0;
			for (ushort lCellIndex = 0; lCellIndex < lCellCount; ++lCellIndex)
			{
				TextureAtlas.Cell lCell = m_TextureAtlas.m_Cells[lCellIndex];
				Texture2D lTexture = m_TextureAtlas.m_Texture;

				float lWidthRatio = 1.0f / (float)lTexture.width;
				float lHeightRatio = 1.0f / (float)lTexture.height;

				// Top-Left
				m_PreCalcBoundary[lIndex ++] = ((float)lCell.m_X) * lWidthRatio;
				m_PreCalcBoundary[lIndex ++] = ((float)(lTexture.height - lCell.m_Y)) * lHeightRatio;

				// A rotated cell lies sideways in the texture, so its width is scaled by the
				// texture height and its height by the texture width.
				if (lCell.m_Rotated == 1)
				{
					m_PreCalcBoundary[lIndex ++] = ((float)lCell.m_Width) * lHeightRatio;
					m_PreCalcBoundary[lIndex ++] = ((float)lCell.m_Height) * lWidthRatio;
				}
				else
				{
					m_PreCalcBoundary[lIndex ++] = ((float)lCell.m_Width) * lWidthRatio;
					m_PreCalcBoundary[lIndex ++] = ((float)lCell.m_Height) * lHeightRatio;
				}
			}
		}

		/// <summary>
		/// Looks up only the first path segment, lowercased; callers treat a negative index as "not
		/// found".
		/// </summary>
		private short GetAttachPointIndex(string[] aAttachPointPath)
		{
			string lAttachName = aAttachPointPath[0].ToLower();
			short lIndex = m_AnimInfo.GetAttachPointIndex(lAttachName);

			return lIndex;
		}

		private string[] SplitAttachPointPath(string aAttachPointPath)
		{
			return aAttachPointPath.Split('/');
		}

		private string GetNextLevelAttachPointPath(string[] aAttachPointPath)
		{
			// Drops the first segment, so "arm/hand/ring" becomes "hand/ring"; callers use it only
			// when there is more than one segment.
			return string.Join("/", aAttachPointPath, 1, aAttachPointPath.Length - 1);
		}

		/// <summary>
		/// Resolves the first segment here and then asks that child for the rest. For example,
		/// "arm/hand" finds the arm slot and calls its GetChildren("hand"). Returns null as soon as
		/// any level is missing.
		/// </summary>
		internal override AbstractMultiSpriteAttachable GetChildren(string aAttachPointPath)
		{
			string[] lAttachPointPathArray = SplitAttachPointPath(aAttachPointPath);

			short lIndex = GetAttachPointIndex(lAttachPointPathArray);
			if (lIndex < 0)
			{
				return null;
			}

			if (lAttachPointPathArray.Length == 1)
			{
				return m_AttachDisplayObject[lIndex];
			}

			// Several levels, call the children to continue recursivity
			string lNextLevelAttachPointPath = GetNextLevelAttachPointPath(lAttachPointPathArray);

			if (m_AttachDisplayObject[lIndex] == null)
			{
				return null;
			}

			return m_AttachDisplayObject[lIndex].GetChildren(lNextLevelAttachPointPath);
		}

		/// <summary>
		/// Appends the name to the stored path, so a path "anims/hero" with the name "run" gives
		/// the TextAsset RData "anims/hero/run"; returns null and logs when no path was stored.
		/// </summary>
		private RData GetAnimRData(string aAnimName)
		{
			if (string.IsNullOrEmpty(m_AnimPath))
			{
				m_Log.Error("You cannot use AnimName if you didn't set the AnimPath. Call the good Init overload or use the inspector.");
				return null;
			}

			return RData.FromPath(m_AnimPath + "/" + aAnimName, typeof(TextAsset));
		}

		internal void ClearDraw()
		{
			m_Mesh.Clear();
			m_MeshVertexInfo.Reset();
			m_Dirty = true;
		}

		/// <summary>
		/// Rebuilds only when this object or any descendant is dirty. All geometry from the whole
		/// tree goes into one MeshInfo and is assigned to the mesh once.
		/// </summary>
		public void Draw()
		{
			if (ValidateIsDirty())
			{
				// Reset the draw
				ClearDraw();

				// Start the recursive draw, round 0
				Draw(0, ref m_MeshVertexInfo);

				// After drawing, assign everything
				m_Mesh.subMeshCount = m_MeshVertexInfo.m_SubmeshCount;
				m_Mesh.vertices = m_MeshVertexInfo.m_Vertices.ToArray();
				m_Mesh.uv = m_MeshVertexInfo.m_UVs.ToArray();
				m_Mesh.colors32 = m_MeshVertexInfo.m_ColorModulate.ToArray();
				// Tangents carry each vertex's additive colour (m_ColorAdd) alongside the modulate
				// colour in colors32.
				m_Mesh.tangents = m_MeshVertexInfo.m_ColorAdd.ToArray();
				if (m_MeshRenderer != null)
				{
					m_MeshRenderer.sharedMaterials = m_MeshVertexInfo.m_Materials.ToArray();
				}

				// One triangle list per submesh, assigned at submesh index i.
				for (int lIndex = m_MeshVertexInfo.m_Triangles.Length, i = 0; i < lIndex; ++i)
				{
					m_Mesh.SetTriangles(m_MeshVertexInfo.m_Triangles[i].ToArray(), i);
				}

				m_Dirty = false;
			}
		}

		/// <summary>
		/// For each instance in the current frame, combines its matrix with the parent's. An
		/// attach-point instance flushes the pending quad batch and then recurses into the child. A
		/// cell instance appends four vertices and six indices to the current batch. aSubMeshId is
		/// only passed on to children, increased by one.
		/// </summary>
		internal override void Draw(int aSubMeshId, ref MeshInfo aMeshVertexInfo)
		{
			List<AnimInfo.MatrixAnimationFrame> lFrames = m_AnimInfo.m_MatrixAnimationFrameVec[m_FrameIndex].m_Frames;
			int lInstanceCount = (int)m_AnimInfo.m_MatrixAnimationFrameVec[m_FrameIndex].m_InstanceCount;

			int lTriangleCount = 0;

			// Buffers are sized for the case where every instance is a quad: four vertices and six
			// indices each.
			m_Quads.Resize(lInstanceCount);

			m_Triangles.Resize(lInstanceCount * 6); // up to 2 triangle per instance
			aMeshVertexInfo.Extend(lInstanceCount * 4); // always 4 vertex per instance
			
			for (int lInstanceIndex = 0; lInstanceIndex < lInstanceCount; ++lInstanceIndex)
			{
				AnimInfo.MatrixAnimationFrame lMatrixAnimationFrame = lFrames[lInstanceIndex];

				m_SymbolMatrix[2] = 0.0f;
				m_SymbolMatrix[5] = 0.0f;
				m_SymbolMatrix[8] = 1.0f;

				// A root object, which has no parent matrix, uses the frame's m_ScaledMat. An
				// attached child uses the unscaled m_Mat and combines it with the parent.
				if (m_ParentMatrix == null)
				{
					m_SymbolMatrix[0] = lMatrixAnimationFrame.m_ScaledMat[0];
					m_SymbolMatrix[1] = lMatrixAnimationFrame.m_ScaledMat[1];
					m_SymbolMatrix[3] = lMatrixAnimationFrame.m_ScaledMat[2];
					m_SymbolMatrix[4] = lMatrixAnimationFrame.m_ScaledMat[3];
					m_SymbolMatrix[6] = lMatrixAnimationFrame.m_ScaledMat[4];
					m_SymbolMatrix[7] = lMatrixAnimationFrame.m_ScaledMat[5];
				}
				else
				{
					m_SymbolMatrix[0] = lMatrixAnimationFrame.m_Mat[0];
					m_SymbolMatrix[1] = lMatrixAnimationFrame.m_Mat[1];
					m_SymbolMatrix[3] = lMatrixAnimationFrame.m_Mat[2];
					m_SymbolMatrix[4] = lMatrixAnimationFrame.m_Mat[3];
					m_SymbolMatrix[6] = lMatrixAnimationFrame.m_Mat[4];
					m_SymbolMatrix[7] = lMatrixAnimationFrame.m_Mat[5];

					// Row times the parent's linear part; the temp is needed because [0] is still
					// read after [1] is computed. The translation row also adds the parent's
					// translation, so with a parent that only translates by (10,5), a child
					// translation of (2,3) becomes (12,8).
					_tempFloat = m_ParentMatrix[0] * m_SymbolMatrix[0] + m_ParentMatrix[3] * m_SymbolMatrix[1];
					m_SymbolMatrix[1] = m_ParentMatrix[1] * m_SymbolMatrix[0] + m_ParentMatrix[4] * m_SymbolMatrix[1];
					m_SymbolMatrix[0] = _tempFloat; 

					_tempFloat = m_ParentMatrix[0] * m_SymbolMatrix[3] + m_ParentMatrix[3] * m_SymbolMatrix[4];
					m_SymbolMatrix[4] = m_ParentMatrix[1] * m_SymbolMatrix[3] + m_ParentMatrix[4] * m_SymbolMatrix[4];
					m_SymbolMatrix[3] = _tempFloat;

					_tempFloat = m_ParentMatrix[0] * m_SymbolMatrix[6] + m_ParentMatrix[3] * m_SymbolMatrix[7] + m_ParentMatrix[6];
					m_SymbolMatrix[7] = m_ParentMatrix[1] * m_SymbolMatrix[6] + m_ParentMatrix[4] * m_SymbolMatrix[7] + m_ParentMatrix[7];
					m_SymbolMatrix[6] = _tempFloat; 
				}

				// AnimSymbol
				if (lMatrixAnimationFrame.m_CellIdx.m_IsAttachPoint)
				{
					// For an attach point, m_CellIndex indexes attach slots and
					// m_AttachPointOffset, not atlas cells.
					AbstractMultiSpriteAttachable lMs = m_AttachDisplayObject[lMatrixAnimationFrame.m_CellIdx.m_CellIndex];
					if (lMs != null)
					{
						// recursive update position to display object
						lMs.m_ParentMatrix = m_SymbolMatrix;
						lMs.m_PositionOffset = m_AnimInfo.m_AttachPointOffset[lMatrixAnimationFrame.m_CellIdx.m_CellIndex];

						// Here the swap table is read with an attach-slot index, and the bounds
						// check guards it because the table is sized by the atlas cell count.
						if (lMatrixAnimationFrame.m_CellIdx.m_CellIndex < m_SwapTable.Count && m_SwapTable[lMatrixAnimationFrame.m_CellIdx.m_CellIndex] == INVISIBLE_CELL)
						{
							// cell is made transparant during SWAP process
							continue;
						}

						// render previous batch
						if (lTriangleCount > 0)
						{
							aMeshVertexInfo.AddSubMesh(m_TextureAtlas.m_Material, m_Triangles.ToArray(), lTriangleCount, _renderQueueMod);

							lTriangleCount = 0;
						}

						// A non-white frame colour becomes the child's parent-frame colour; a
						// white one leaves the child's previous value in place.
						if (IsColorUserSet(lMatrixAnimationFrame.m_ColorModulate))
						{
							lMs.SetFrameColorEffect(lMatrixAnimationFrame.m_ColorModulate);
						}

						lMs.Draw(aSubMeshId + 1, ref aMeshVertexInfo);
					}
				}
				// quad symbol
				else
				{
					// The quad is reused from the scratch list by instance index; hidden cells
					// skip both the UV update and the geometry.
					Quad lQuad = m_Quads[lInstanceIndex];

					if (m_SwapTable[lMatrixAnimationFrame.m_CellIdx.m_CellIndex] == INVISIBLE_CELL)
					{
						continue;
					}

					// The cast to ushort is safe to do here because INVISIBLE_CELL was already
					// excluded above.
					ushort lCellIndex = (ushort)m_SwapTable[lMatrixAnimationFrame.m_CellIdx.m_CellIndex];

					// set uv if changed
					TextureAtlas.Cell lCell = m_TextureAtlas.m_Cells[lCellIndex];

					lQuad.SetUV(m_PreCalcBoundary[lCellIndex * 4 + 0],
						m_PreCalcBoundary[lCellIndex * 4 + 1],
						m_PreCalcBoundary[lCellIndex * 4 + 2],
						m_PreCalcBoundary[lCellIndex * 4 + 3],
						lCell.m_Rotated);

					float lOffsetX = lCell.m_OffsetX;
					float lOffsetY = lCell.m_OffsetY;

					// The quad is placed by the combined matrix, sized from the cell, and offset
					// by the cell offset plus this object's attach offset: added on x and
					// subtracted on y.
					lQuad.FastUpdateValue(m_SymbolMatrix, lCell.m_Width, lCell.m_Height, lOffsetX + m_PositionOffset.x, lOffsetY - m_PositionOffset.y);

					// Cell is invisible, ignore it.
					if (m_SwapTable[lMatrixAnimationFrame.m_CellIdx.m_CellIndex] == INVISIBLE_CELL)
					{
						continue;
					}

					// The next free slot in the shared vertex buffer; children drawn earlier in
					// this pass may already have advanced it.
					int lVertexCount = aMeshVertexInfo.m_VertexCount;

					_tempVector4.x = lMatrixAnimationFrame.m_ColorAdd.r;
					_tempVector4.y = lMatrixAnimationFrame.m_ColorAdd.g;
					_tempVector4.z = lMatrixAnimationFrame.m_ColorAdd.b;
					_tempVector4.w = lMatrixAnimationFrame.m_ColorAdd.a;

					// Vertices + UVs
					for (int i = 0; i < 4; ++i)
					{
						_tempVector3.x = lQuad.m_Vertices[i].x;
						_tempVector3.y = lQuad.m_Vertices[i].y;
						_tempVector3.z = lQuad.m_Vertices[i].z;
						aMeshVertexInfo.m_Vertices[lVertexCount + i] = _tempVector3;

						_tempVector2.x = lQuad.m_UV[i].x;
						_tempVector2.y = lQuad.m_UV[i].y;
						aMeshVertexInfo.m_UVs[lVertexCount + i] = _tempVector2;

						// Colour precedence: the override colour, then the parent-frame colour,
						// then the frame's own colour, where white counts as unset at each level.
						Color32 lColor = IsColorUserSet(m_OverrideColorEffect) ? m_OverrideColorEffect
							: IsColorUserSet(m_ParentFrameColorEffect) ? m_ParentFrameColorEffect : lMatrixAnimationFrame.m_ColorModulate;
						aMeshVertexInfo.m_ColorModulate[lVertexCount + i] = lColor;
						aMeshVertexInfo.m_ColorAdd[lVertexCount + i] = _tempVector4;
					}

					// 2 Triangles
					m_Triangles[lTriangleCount] = lVertexCount;
					m_Triangles[lTriangleCount + 1] = lVertexCount + 1;
					m_Triangles[lTriangleCount + 2] = lVertexCount + 2;
					m_Triangles[lTriangleCount + 3] = lVertexCount + 2;
					m_Triangles[lTriangleCount + 4] = lVertexCount + 1;
					m_Triangles[lTriangleCount + 5] = lVertexCount + 3;

					aMeshVertexInfo.m_VertexCount += 4;

					lTriangleCount += 6;
				}
			}

			// render final batch
			if (lTriangleCount > 0)
			{
				aMeshVertexInfo.AddSubMesh(m_TextureAtlas.m_Material, m_Triangles.ToArray(), lTriangleCount, _renderQueueMod);
			}
		}

		/// <summary>
		/// Opaque white (255,255,255,255) is the marker for "no colour", so a deliberate opaque
		/// white cannot be told apart from unset.
		/// </summary>
		private bool IsColorUserSet(Color32 aColor) {
			return aColor.r != 255 || aColor.g != 255 || aColor.b != 255 || aColor.a != 255;
		}

		/// <summary>
		/// Check recursively if a dirty flag has been set.
		/// </summary>
		/// <returns></returns>
		internal override bool ValidateIsDirty()
		{
			if (m_Dirty)
			{
				return true;
			}

			int lNbAttach = m_AttachDisplayObject.Length;

			for (int lAttachInd = 0; lAttachInd < lNbAttach; ++lAttachInd)
			{
				if (m_AttachDisplayObject[lAttachInd] != null && m_AttachDisplayObject[lAttachInd].ValidateIsDirty())
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// aIndex must be below GetFrameCount, because Draw indexes the frame list with it
		/// directly.
		/// </summary>
		public void SetFrame(ushort aIndex)
		{
			m_FrameIndex = aIndex;
			m_Dirty = true;
		}

		/// <summary>
		/// Advances the animation first, so the Draw that follows renders the new frame.
		/// </summary>
		public void Update()
		{
			UpdateAnim();

			Draw();
		}

		public void UpdateAnim()
		{
			if (m_AnimController == null)
			{
				return;
			}

			// Call first Children to avoid conflict between different callbacks
			int lNbAttach = m_AttachDisplayObject.Length;
			for (int lAttachInd = 0; lAttachInd < lNbAttach; ++lAttachInd)
			{
				IAnimationPlayable lIAnimationPlayable = m_AttachDisplayObject[lAttachInd] as IAnimationPlayable;
				if (lIAnimationPlayable != null)
				{
					lIAnimationPlayable.UpdateAnim();
				}
			}

			m_AnimController.Update();
		}

		/// <summary>
		/// Does nothing before Init, while there is no controller.
		/// </summary>
		public void Play(AnimationController.PlayMode aPlayMode)
		{
			if (m_AnimController == null)
			{
				return;
			}

			m_AnimController.Play(aPlayMode);
			m_Dirty = true;
		}

		public void Play(string aAnimName, AnimationController.PlayMode aPlayMode)
		{
			Play(GetAnimRData(aAnimName), aPlayMode);
		}

		/// <summary>
		/// Updates m_PlayingAnimRData, swaps in the new animation (keeping attachments whose names
		/// match), and then plays it.
		/// </summary>
		public void Play(RData aAnimRData, AnimationController.PlayMode aPlayMode)
		{
			AnimInfo lAnimInfo = AnimInfoManager.Instance.GetAnimInfo(aAnimRData, out m_PlayingAnimRData);
			LoadAnim(lAnimInfo);
			Play(aPlayMode);
		}

		public void Play(AnimInfo aAnimInfo, AnimationController.PlayMode aPlayMode)
		{
			LoadAnim(aAnimInfo);
			Play(aPlayMode);
		}

		public void Play(string aAttachPointPath, string aAnimName, AnimationController.PlayMode aPlayMode)
		{
			Play(aAttachPointPath, GetAnimRData(aAnimName), aPlayMode);
		}
		/// <summary>
		/// The path overloads resolve the child through GetChildren and do nothing when the path
		/// does not resolve or the child does not implement IAnimationPlayable.
		/// </summary>
		public void Play(string aAttachPointPath, RData aAnimRData, AnimationController.PlayMode aPlayMode)
		{
			IAnimationPlayable lIAnimationPlayable = GetChildren(aAttachPointPath) as IAnimationPlayable;
			if (lIAnimationPlayable != null)
			{
				lIAnimationPlayable.Play(aAnimRData, aPlayMode);
			}
		}
		public void Play(string aAttachPointPath, AnimInfo aAnimInfo, AnimationController.PlayMode aPlayMode)
		{
			IAnimationPlayable lIAnimationPlayable = GetChildren(aAttachPointPath) as IAnimationPlayable;
			if (lIAnimationPlayable != null)
			{
				lIAnimationPlayable.Play(aAnimInfo, aPlayMode);
			}
		}

		public void Pause()
		{
			if (m_AnimController == null)
			{
				return;
			}

			m_AnimController.Pause();
		}
		public void Pause(string aAttachPointPath)
		{
			IAnimationPlayable lIAnimationPlayable = GetChildren(aAttachPointPath) as IAnimationPlayable;
			if (lIAnimationPlayable != null)
			{
				lIAnimationPlayable.Pause();
			}
		}

		public void Resume()
		{
			if (m_AnimController == null)
			{
				return;
			}

			m_AnimController.Resume();
		}
		public void Resume(string aAttachPointPath)
		{
			IAnimationPlayable lIAnimationPlayable = GetChildren(aAttachPointPath) as IAnimationPlayable;
			if (lIAnimationPlayable != null)
			{
				lIAnimationPlayable.Resume();
			}
		}

		public void Stop()
		{
			if (m_AnimController == null)
			{
				return;
			}

			m_AnimController.Stop();
			m_Dirty = true;
		}
		public void Stop(string aAttachPointPath)
		{
			IAnimationPlayable lIAnimationPlayable = GetChildren(aAttachPointPath) as IAnimationPlayable;
			if (lIAnimationPlayable != null)
			{
				lIAnimationPlayable.Stop();
			}
		}

		public void AddFirstFrameTriggeredEvent(Action aCallback)
		{
			if (m_AnimController == null)
			{
				return;
			}

			m_AnimController.OnFirstFrameTriggered += aCallback;
		}
		public void AddFirstFrameTriggeredEvent(string aAttachPointPath, Action aCallback)
		{
			IAnimationPlayable lIAnimationPlayable = GetChildren(aAttachPointPath) as IAnimationPlayable;
			if (lIAnimationPlayable != null)
			{
				lIAnimationPlayable.AddFirstFrameTriggeredEvent(aCallback);
			}
		}

		public void RemoveFirstFrameTriggeredEvent(Action aCallback)
		{
			if (m_AnimController == null)
			{
				return;
			}

			m_AnimController.OnFirstFrameTriggered -= aCallback;
		}
		public void RemoveFirstFrameTriggeredEvent(string aAttachPointPath, Action aCallback)
		{
			IAnimationPlayable lIAnimationPlayable = GetChildren(aAttachPointPath) as IAnimationPlayable;
			if (lIAnimationPlayable != null)
			{
				lIAnimationPlayable.RemoveFirstFrameTriggeredEvent(aCallback);
			}
		}

		public void AddLastFrameTriggeredEvent(Action aCallback)
		{
			if (m_AnimController == null)
			{
				return;
			}

			m_AnimController.OnLastFrameTriggered += aCallback;
		}
		public void AddLastFrameTriggeredEvent(string aAttachPointPath, Action aCallback)
		{
			IAnimationPlayable lIAnimationPlayable = GetChildren(aAttachPointPath) as IAnimationPlayable;
			if (lIAnimationPlayable != null)
			{
				lIAnimationPlayable.AddLastFrameTriggeredEvent(aCallback);
			}
		}

		public void RemoveLastFrameTriggeredEvent(Action aCallback)
		{
			if (m_AnimController == null)
			{
				return;
			}

			m_AnimController.OnLastFrameTriggered -= aCallback;
		}
		public void RemoveLastFrameTriggeredEvent(string aAttachPointPath, Action aCallback)
		{
			IAnimationPlayable lIAnimationPlayable = GetChildren(aAttachPointPath) as IAnimationPlayable;
			if (lIAnimationPlayable != null)
			{
				lIAnimationPlayable.RemoveLastFrameTriggeredEvent(aCallback);
			}
		}

		/// <summary>
		/// The value is stored even when there is no controller yet, so LoadAnim passes it to the
		/// next controller it creates.
		/// </summary>
		public void SetAnimTimeScale(float aTimeScale)
		{
			m_AnimTimeScale = aTimeScale;

			if (m_AnimController == null)
			{
				return;
			}

			m_AnimController.AnimTimeScale = m_AnimTimeScale;
		}
		public void SetAnimTimeScale(string aAttachPointPath, float aTimeScale)
		{
			IAnimationPlayable lIAnimationPlayable = GetChildren(aAttachPointPath) as IAnimationPlayable;
			if (lIAnimationPlayable != null)
			{
				lIAnimationPlayable.SetAnimTimeScale(aTimeScale);
			}
		}

		public void SetAnimPosition(ushort aIndex)
		{
			if (m_AnimController == null)
			{
				return;
			}

			m_AnimController.SetAnimPosition(aIndex);
			m_Dirty = true;
		}
		public void SetAnimPosition(string aAttachPointPath, ushort aIndex)
		{
			IAnimationPlayable lIAnimationPlayable = GetChildren(aAttachPointPath) as IAnimationPlayable;
			if (lIAnimationPlayable != null)
			{
				lIAnimationPlayable.SetAnimPosition(aIndex);
			}
		}

		public int GetCurrentFrame()
		{
			return m_FrameIndex;
		}
		/// <summary>
		/// Logs and returns 0 when the child is not found, so a return of 0 is also a valid frame
		/// index.
		/// </summary>
		public int GetCurrentFrame(string aAttachPointPath)
		{
			IAnimationPlayable lIAnimationPlayable = GetChildren(aAttachPointPath) as IAnimationPlayable;
			if (lIAnimationPlayable == null)
			{
				m_Log.ErrorFormat("Children not found: {0}.", aAttachPointPath);
				return 0;
			}

			return lIAnimationPlayable.GetCurrentFrame();
		}

		public int GetFrameCount()
		{
			return m_AnimInfo.m_MatrixAnimationFrameVec.Count;
		}
		public int GetFrameCount(string aAttachPointPath)
		{
			IAnimationPlayable lIAnimationPlayable = GetChildren(aAttachPointPath) as IAnimationPlayable;
			if (lIAnimationPlayable == null)
			{
				m_Log.ErrorFormat("Children not found: {0}.", aAttachPointPath);
				return 0;
			}

			return lIAnimationPlayable.GetFrameCount();
		}
				
		/// <summary>
		/// At the last path segment, an existing occupant is destroyed and replaced. At earlier
		/// segments the intermediate child must already exist, or the method returns false.
		/// </summary>
		public override bool AttachMultiSprite(string aAttachPointPath, AbstractMultiSpriteAttachable aMultiSprite)
		{
			string[] lAttachPointPathArray = SplitAttachPointPath(aAttachPointPath);

			short lIndex = GetAttachPointIndex(lAttachPointPathArray);
			if (lIndex < 0)
			{
				return false;
			}

			if (lAttachPointPathArray.Length == 1)
			{
				if (m_AttachDisplayObject[lIndex] != null)
				{
					string lWarnMessage = string.Format("The AttachPoint '{0}' already contains a MultiSprite. The old MultiSprite will be destroyed.", lAttachPointPathArray[0]);
					m_Log.Warn(lWarnMessage);

					// Passing the full path here destroys the current occupant and nulls its slot
					// before the new one is stored.
					DetachMultiSprite(aAttachPointPath);
				}

				m_AttachDisplayObject[lIndex] = aMultiSprite;
				m_Dirty = true;

				return true;
			}

			if (m_AttachDisplayObject[lIndex] != null)
			{
				string lNextLevelAttachPointPath = GetNextLevelAttachPointPath(lAttachPointPathArray);
				return m_AttachDisplayObject[lIndex].AttachMultiSprite(lNextLevelAttachPointPath, aMultiSprite);
			}

			return false;
		}

		/// <summary>
		/// At the last path segment, destroys the occupant and clears its slot. Returns false when
		/// the attach point is unknown or empty at any level.
		/// </summary>
		public override bool DetachMultiSprite(string aAttachPointPath)
		{
			string[] lAttachPointPathArray = SplitAttachPointPath(aAttachPointPath);

			short lIndex = GetAttachPointIndex(lAttachPointPathArray);
			if (lIndex < 0)
			{
				return false;
			}

			if (m_AttachDisplayObject[lIndex] != null)
			{
				if (lAttachPointPathArray.Length == 1)
				{
					m_AttachDisplayObject[lIndex].Destroy();
					m_AttachDisplayObject[lIndex] = null;
					m_Dirty = true;
					return true;
				}

				string lNextLevelAttachPointPath = GetNextLevelAttachPointPath(lAttachPointPathArray);
				return m_AttachDisplayObject[lIndex].DetachMultiSprite(lNextLevelAttachPointPath);
			}

			return false;
		}

		/// <summary>
		/// Sets the override colour on the child at the end of the path only, not on that child's
		/// own attachments.
		/// </summary>
		public override bool SetAttachPointColor(string aAttachPointPath, Color aColor)
		{
			string[] lAttachPointPathArray = SplitAttachPointPath(aAttachPointPath);

			short lIndex = GetAttachPointIndex(lAttachPointPathArray);
			if (lIndex < 0)
			{
				return false;
			}

			if (lAttachPointPathArray.Length == 1)
			{
				if (m_AttachDisplayObject[lIndex] == null)
				{
					return false;
				}

				m_AttachDisplayObject[lIndex].SetOverrideColorEffect(aColor);
				m_Dirty = true;
				return true;
			}

			if (m_AttachDisplayObject[lIndex] != null)
			{
				string lNextLevelAttachPointPath = GetNextLevelAttachPointPath(lAttachPointPathArray);
				return m_AttachDisplayObject[lIndex].SetAttachPointColor(lNextLevelAttachPointPath, aColor);
			}

			return false;
		}

		public void SetMultiSpriteColor(Color aColor, bool aRecursiveInAttachPoints)
		{
			SetOverrideColorEffect(aColor, aRecursiveInAttachPoints);
		}

		internal override void SetFrameColorEffect(UnityEngine.Color aColor)
		{
			m_ParentFrameColorEffect = aColor;
		}

		/// <summary>
		/// With the recursive flag set, the same colour goes to every descendant, and each of them
		/// recurses in turn.
		/// </summary>
		internal override void SetOverrideColorEffect(Color aColor, bool aRecursiveInAttachPoints = false)
		{
			m_OverrideColorEffect = aColor;

			if (aRecursiveInAttachPoints)
			{
				foreach (AbstractMultiSpriteAttachable lMultiSpriteAttachable in m_AttachDisplayObject)
				{
					if (lMultiSpriteAttachable != null)
					{
						lMultiSpriteAttachable.SetOverrideColorEffect(aColor, true);
					}
				}
			}
		}

		public Material GetMaterial()
		{
			return m_TextureAtlas.m_Material;
		}
	}
}
