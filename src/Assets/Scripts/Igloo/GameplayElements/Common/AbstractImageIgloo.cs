/*
 * Extends the UGUI Image to show one named sprite from an atlas, optionally mirrored horizontally
 * or vertically. OnEnable, ChangeAtlas and SetAtlas lead to OnAtlasChanged, which either blanks
 * the image when no atlas is set or calls LoadAtlas. LoadAtlas picks the entry for the current
 * resolution and hands it to an AtlasDataController that has Refresh as its callback. Refresh
 * finds the sprite data by name, copies padded sprites into their own texture, and assigns a new
 * Sprite while destroying the one it replaces. Mirroring happens in two places: Refresh swaps the
 * borders, and OnPopulateMesh reflects the UVs around the sprite's centre.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace BelmeZa {
	public abstract class AbstractImageIgloo<T> : Image, IImageOverride where T : class, IAtlasIgloo {

		#region Fields

		private readonly InternalLogWrapper m_Logger = Debug.GetInternalLogger(typeof(AbstractImageIgloo<T>));
		// Fields exposed in editor
		public bool m_FlipHorizontal = false;
		public bool m_FlipVertical = false;
		public string m_SpriteName;

		/// <summary>
		/// Caches the result of the name lookup; Refresh only overwrites it when a name matches, so
		/// callers that change the name or the atlas set it to null first.
		/// </summary>
		protected SpriteData m_SpriteData;
		private AtlasDataController m_AtlasController;
		/// <summary>
		/// Static in a generic class, so each closed type T has its own shared placeholder, created
		/// once and never destroyed here.
		/// </summary>
		private static Sprite m_InvisibleSprite;
		/// <summary>
		/// Holds the private padded copy behind the current sprite, or null when the sprite draws
		/// straight from the atlas texture, so the next Refresh can free it.
		/// </summary>
		private Texture2D m_PaddedTexture;
		#endregion //Fields
		#region Properties
		public abstract T Atlas { get; set; }
		protected AtlasData AtlasData { get { return m_AtlasController.IsNull() ? null : m_AtlasController.AtlasData; } }
		protected Texture2D Texture { get { return m_AtlasController.IsNull() ? null : m_AtlasController.Texture; } }
		#endregion

		#region Methods

		public void SetAtlas(IAtlasIgloo aAtlas) {
			if (aAtlas == Atlas) { return; }
			// An argument that isn't a T becomes null through as, which takes the blank-image path
			// in OnAtlasChanged.
			ChangeAtlas(aAtlas as T);
		}

		public IAtlasIgloo GetAtlas { get { return (IAtlasIgloo)Atlas; } }
		public void DisableAtlasSelection() {
		}

		protected static Sprite InvisibleSprite {
			get {
				if (m_InvisibleSprite.IsNull()) {
                    // A fully transparent 4x4 sprite stands in for no sprite; Awake explains why
                    // null isn't used.
                    m_InvisibleSprite = CreateInvisibleSprite(4, 4);
				}
				return m_InvisibleSprite;
			}
		}

		private static Sprite CreateInvisibleSprite(int aWidth, int aHeight) {
			Texture2D texture = new Texture2D(aWidth, aHeight);
			// HideAndDontSave keeps the placeholder out of the hierarchy and out of saved scenes,
			// and Unity does not unload it automatically.
			texture.hideFlags = HideFlags.HideAndDontSave;
			Color32[] pixels = texture.GetPixels32();
			Color32 color = new Color32(0, 0, 0, 0);
			for (int i = 0; i < pixels.Length; i++) {
				pixels[i] = color;
			}
			texture.SetPixels32(pixels);
			// The pixels are uploaded once and the CPU copy is dropped, because this texture is
			// never written again.
			texture.Apply(updateMipmaps: false, makeNoLongerReadable: true);
			Sprite sprite = Sprite.Create(texture, new Rect(0, 0, aWidth, aHeight), new Vector2(0.5f, 0.5f));
			sprite.hideFlags = HideFlags.HideAndDontSave;
			return sprite;
		}

		private void ClearSprite() {
			// The shared placeholder is never destroyed, since any image of this type may be
			// showing it.
			if (Sprite.IsNotNull() && Sprite != InvisibleSprite) {
				Sprite.Destroy();
				Sprite = InvisibleSprite;
			}
		}

		#endregion
		#region Graphic

		protected override void Awake() {
			base.Awake();
			// We use an invisible sprite instead of null here, because unity replaces null sprite with rect texture
			// which causes images to show the wrong sprite whilst loading a new atlas
			Sprite = InvisibleSprite;
		}

        protected override void OnEnable()
        {
			base.OnEnable();
			OnAtlasChanged();
        }

        private void OnAtlasChanged() {
			if(Atlas.IsNull()) {
				// With no atlas, the image is fully reset and redrawn blank, and the sprite name
				// is forgotten too.
				ClearSprite();
				m_SpriteName = null;
				m_SpriteData = null;
				SetAllDirty();
				return;
			}
			LoadAtlas();
		}

		protected void _OnFillVBO(List<UIVertex> aVbo) {
			// aVbo is left as it is until the atlas texture is loaded and a sprite has been
			// resolved, so the unflipped vertices are drawn in the meantime.
			if (AtlasData.IsNull()) {
				T atlas = Atlas;
				if (atlas.IsNull()) {
					// Data hasn't been loaded yet
					return;
				}

				if (Texture == null) {
					// Data hasn't been loaded yet
					return;
				}
			}

			if (m_SpriteData.IsNull()) {
				return;
			}

			// Converts the sprite's pixel rectangle into 0..1 UV space; for example, x 256 and
			// width 128 in a 1024-wide texture give x 0.25 and width 0.125, so center.x is 0.3125.
			Rect rect = m_SpriteData.UVRect;
			rect.x /= Texture.width;
			rect.y /= Texture.height;
			rect.width /= Texture.width;
			rect.height /= Texture.height;

			Vector2 center = new Vector2(rect.x + (rect.width / 2.0f), rect.y + (rect.height / 2.0f));

			List<UIVertex> vertices = new List<UIVertex>(aVbo);
			aVbo.Clear();

			for (int i = 0; i < vertices.Count; ++i) {
				// Create new vertex (don't reuse the existing vertex!)
				UIVertex vertex = UIVertex.simpleVert;

				vertex.position = vertices[i].position;
				vertex.color = vertices[i].color;
				vertex.normal = vertices[i].normal;
				vertex.tangent = vertices[i].tangent;

				Vector2 uv0 = vertices[i].uv0;
				Vector2 uv1 = vertices[i].uv1;
				if (m_FlipHorizontal) {
					// Reflects each UV about the centre, so it becomes 2*center-uv; with center.x
					// 0.3125, an x of 0.25 becomes 0.375 and the quad's edges trade places.
					uv0.x += 2f * (center.x - uv0.x);
					uv1.x += 2f * (center.x - uv1.x);        
				}
				if (m_FlipVertical) {
					uv0.y += 2f * (center.y - uv0.y);
					uv1.y += 2f * (center.y - uv1.y);
				}
				vertex.uv0 = uv0;
				vertex.uv1 = uv1;

				aVbo.Add(vertex);
			}
		}

        protected override void OnPopulateMesh(Mesh aToFill) {
            // Standard procedure
            base.OnPopulateMesh(aToFill);
			// Without flipping, the mesh built by the base Image is kept unchanged.
			if (!m_FlipVertical && !m_FlipHorizontal) { return; }

			// Expand the quad vertices to UIVertex structures
			List<UIVertex> vertices = new List<UIVertex>(aToFill.vertexCount);
            for (int i = 0; i < aToFill.vertexCount; ++i) {
				vertices.Add(new UIVertex() {
					position = aToFill.vertices[i],
	                color = aToFill.colors32[i],
	                normal = aToFill.normals[i],
	                tangent = aToFill.tangents[i],
	                uv0 = aToFill.uv[i],
	                uv1 = aToFill.uv2[i]
				});
            }

			// Adjust vertice
			_OnFillVBO(vertices);

			// Reassign data
			using (var helper = new VertexHelper()) {
				UIVertex[] quad = new UIVertex[4];
				// Vertices are regrouped four at a time as quads, so the vertex count must be a
				// multiple of four or CopyTo throws on the last group.
				for (int i = 0; i < vertices.Count; i += 4) {
					vertices.CopyTo(i, quad, 0, 4);
					helper.AddUIVertexQuad(quad);
				}
				// The mesh is cleared before refilling so no old vertices or indices remain beside
				// the flipped quads.
				aToFill.Clear();
				helper.FillMesh(aToFill);
			}

		}
		#endregion
        
		public virtual void Refresh() {
			// Nothing is built until both the atlas data and its texture are available.
			if(AtlasData.IsNull() || Texture.IsNull()) {
				// Don't have atlasdata yet
				return;
			}

			// A null or empty name blanks the image instead of searching the atlas.
			if (string.IsNullOrEmpty(SpriteName)) {
				ClearSprite();
				SetAllDirty();
				return;
			}

			// Get atlas sprite data
			foreach (SpriteData sprite_data in AtlasData.m_Sprites) {
				// The first entry with the name wins, and later duplicates are ignored.
				if (sprite_data.m_Name == m_SpriteName) {
					m_SpriteData = sprite_data;
					break;
				}
			}

			// No sprite data?
			if (m_SpriteData.IsNull()) {
				// When no entry matches, the image is blanked and a debug line is logged; unlike
				// the empty-name case, SetAllDirty is not called.
				m_Logger.Debug(string.Format("{0}::Refresh -- Couldn't load spritedata for sprite {1}", GetType(), SpriteName));
				ClearSprite();
				return;
			}

			Vector2 pivot = new Vector2((float)(m_SpriteData.m_PivotX), (float)(m_SpriteData.m_PivotY));
			Texture2D tex;
			Rect rect;

			// Don't create a new texture from pixels if there is no padding
			if (!m_SpriteData.HasPadding) {
				tex = Texture;
				rect = m_SpriteData.UVRect;
			} else {
				// A padded sprite gets its own texture with transparent margins, filled the same
				// way as the button's state sprites; a sprite without padding uses the atlas
				// texture directly.
				tex = new Texture2D(m_SpriteData.TotalWidth, m_SpriteData.TotalHeight, TextureFormat.ARGB32, false);
				Color32[] colors = new Color32[m_SpriteData.TotalWidth * m_SpriteData.TotalHeight];
				Rect texture_region = new Rect(m_SpriteData.m_PaddingLeft, m_SpriteData.m_PaddingTop, m_SpriteData.m_UVWidth, m_SpriteData.m_UVHeight);
				for (int x = 0; x < m_SpriteData.TotalWidth; ++x) {
					for (int y = 0; y < m_SpriteData.TotalHeight; ++y) {
						if (texture_region.Contains(new Vector2(x, y))) {
							// Inside sprite data region
							Color color = Texture.GetPixel((m_SpriteData.m_UVPosX + x - m_SpriteData.m_PaddingLeft), (m_SpriteData.m_UVPosY + y - m_SpriteData.m_PaddingTop));
							colors[y * m_SpriteData.TotalWidth + x] = color;
						} else {
							// Outside sprite data region (padding)
							Color32 color = new Color32(0, 0, 0, 0);
							colors[y * m_SpriteData.TotalWidth + x] = color;
						}
					}
				}
				tex.SetPixels32(colors);
				tex.Apply();
				rect = new Rect(0, 0, tex.width, tex.height);
			}

			int borderLeft = m_SpriteData.m_BorderLeft;
			int borderRight = m_SpriteData.m_BorderRight;
			int borderTop = m_SpriteData.m_BorderTop;
			int borderBottom = m_SpriteData.m_BorderBottom;
			// Mirrored UVs move the left slice to the right, so the borders are swapped to stay on
			// the matching edges.
			if (m_FlipHorizontal) { Swap(ref borderLeft, ref borderRight); }
			if (m_FlipVertical) { Swap(ref borderTop, ref borderBottom); }
			// The Vector4 order is left, bottom, right, top, as Sprite.Create expects.
			Vector4 border = new Vector4(borderLeft, borderBottom, borderRight, borderTop);

			// For example, 100 pixel units at a ratio of 0.5 give 50 pixels per unit, which
			// doubles the sprite's size in units.
			var pixelsPerUnit = AtlasData.m_PixelUnits * ResolutionManager.CurrentResolutionRefRatio;
			// The old sprite is held until the new one is assigned, then destroyed unless it is
			// the shared placeholder.
			Sprite oldSprite = Sprite;
			Sprite = Sprite.Create(tex, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.FullRect, border);
			if (oldSprite.IsNotNull() && oldSprite != InvisibleSprite) {
				oldSprite.Destroy();
			}
			// A previous padded texture is freed once it is no longer in use; the atlas texture is
			// never stored here, so it is never destroyed by this step.
			if (m_PaddedTexture.IsNotNull() && m_PaddedTexture != tex) {
				Destroy(m_PaddedTexture);
			}
			m_PaddedTexture = tex != Texture ? tex : null;
		}

		private void Swap<VarType>(ref VarType aA, ref VarType aB) {
			VarType t = aA;
			aA = aB;
			aB = t;
		}

        public void ChangeAtlasAndSprite(T aAtlas, string aSpriteName) {
			// The name is set before the atlas so that the refresh after loading already looks for
			// the new sprite.
			SpriteName = aSpriteName;
			ChangeAtlas(aAtlas);
		}

		public void ChangeAtlas(T aAtlas) {
			// Unlike SetAtlas, this reloads even when the same atlas is passed.
			Atlas = aAtlas;
			m_SpriteData = null;
            OnAtlasChanged();
		}

		public void ChangeSprite(string aSpriteName) {
            SpriteName = aSpriteName;
			m_SpriteData = null;
            Refresh();
		}

		/// <summary>
		/// Refresh rebuilds the sprite with swapped borders, and the UV flip follows from the new
		/// flags when the mesh is next populated.
		/// </summary>
		public void Flip(bool aHorizontal, bool aVertial) {
			if(m_FlipHorizontal == aHorizontal && m_FlipVertical == aVertial) {
				return;
			}
			m_FlipHorizontal = aHorizontal;
			m_FlipVertical = aVertial;
			Refresh();
		}

		protected override void OnDestroy() {
			StopAllCoroutines();
			ReleaseAtlasTexture();
			base.OnDestroy();
		}

        protected void ReleaseAtlasTexture() {
            if (!Application.isEditor && m_AtlasController.IsNotNull()) {
                m_AtlasController.Release();
            }
        }

        protected void LoadAtlas() {
			if (Atlas.IsNull()) {
				m_Logger.Error(string.Format("{0}::Load -- Atlas is null.", GetType(), ResolutionIglooConfig.CurrentResolution, Atlas.name));
				return;
			}
			// Validate data for this atlas
			RData data = Atlas.GetEntry(ResolutionIglooConfig.CurrentResolution);
			if (data.IsNull()) {
				m_Logger.Error(string.Format("{0}::Load -- Failed to find data for resolution {1} in atlas {2}.", GetType(), ResolutionIglooConfig.CurrentResolution, Atlas.name));
				return;
			}
			// Load atlas data for atlas
			AtlasData atlas_data = (AtlasData)data.target;
			// Only the entry for the current resolution is loaded, and its target must be an
			// AtlasData or the cast above throws.
			LoadAtlasTexture(atlas_data);
		}

		protected void LoadAtlasTexture(AtlasData aAtlasData) {
			if(m_AtlasController == null) {
				m_AtlasController = new AtlasDataController(Refresh);
			}
            m_AtlasController.LoadTexture(aAtlasData);
        }
		#region IImageOverride

		public Sprite Sprite {
			get { return base.sprite; }
			set {
				base.sprite = value;
				// Forces every canvas to update at once, so the new sprite appears without waiting
				// for the regular canvas update.
				Canvas.ForceUpdateCanvases();
			}
		}

		public string SpriteName { get { return m_SpriteName; } set { m_SpriteName = value; } }
		/// <summary>
		/// Setting these directly doesn't refresh the sprite; Flip both sets the flags and
		/// refreshes.
		/// </summary>
		public bool FlipVertical { get { return m_FlipVertical; } set { m_FlipVertical = value; } }
		public bool FlipHorizontal { get { return m_FlipHorizontal; } set { m_FlipHorizontal = value; } }
		#endregion
	}
}
