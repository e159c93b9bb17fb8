/*
 * Extends the atlas image so it follows the state of a linked selectable, either the one set in
 * m_Link or the one on its parent. Awake, and OnValidate outside play mode in the editor,
 * subscribe UpdateStateSprite to that selectable's StateUpdated. Each reported state is then
 * applied through this class's own colour block and transition mode as a tint, a sprite swap or
 * both. Refresh extends the base version: it builds highlighted, pressed and disabled sprites from
 * their atlas names, reusing padded textures cached per sprite name, and then refreshes every
 * child image.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace BelmeZa {
	public abstract class AbstractLinkImageIgloo<T> : AbstractImageIgloo<T>, ISpriteSwapOverride where T : class, IAtlasIgloo {

		#region Fields
		[SerializeField]
		protected ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		[SerializeField]
		protected UGUITransitionState m_Transition = UGUITransitionState.ColorTint;

		private readonly InternalLogWrapper m_Logger = Debug.GetInternalLogger(typeof(AbstractLinkImageIgloo<T>));
		// Fields exposed in editor
		public string m_HighlightSpriteName;
		public string m_PressedSpriteName;
		public string m_DisabledSpriteName;
		public GameObject m_Link;

		[SerializeField]
		protected SpriteState m_SpriteState;

		protected ISpriteSelectableOverride m_Selectable;

		/// <summary>
		/// Holds padded copies keyed by sprite name, valid only for the atlas texture stored in
		/// m_PaddedTextureSource.
		/// </summary>
		private readonly Dictionary<string, Texture2D> m_PaddedTextures = new Dictionary<string, Texture2D>();
		private UnityEngine.Object m_PaddedTextureSource;
		#endregion
		#region Properties
		public abstract List<IImageOverride> ChildrenImages { get; }
		#endregion

		#region ISelectableIgloo

		public string HighlightSpriteName { get { return m_HighlightSpriteName; } set { m_HighlightSpriteName = value; } }
		public string PressedSpriteName { get { return m_PressedSpriteName; } set { m_PressedSpriteName = value; } }
		public string DisabledSpriteName { get { return m_DisabledSpriteName; } set { m_DisabledSpriteName = value; } }
		#endregion
		#region ISelectableOverride

		public UGUITransitionState transition {
			get { return m_Transition; }
		}

		public SpriteState spriteState {
			get { return m_SpriteState; }
			set { m_SpriteState = value; }
		}

		public ColorBlock colors {
			get { return m_Colors; }
			set { m_Colors = value; }
		}
		#endregion

		#region MonoBehaviour

		protected void OnValidate() {
			if(Application.isEditor && !Application.isPlaying) {
				// Take care of prefab edit mode changes
				InitLinkObject();
			}
		}
		protected override void Awake() {
			base.Awake();
			InitLinkObject();
		}

		private void InitLinkObject() {
			// If editor linked select
			if(m_Link != null) {
				// If the linked object lacks the interface, the as cast yields null and the parent
				// lookup below runs.
				m_Selectable = m_Link.GetComponent(typeof(ISpriteSelectableOverride)) as ISpriteSelectableOverride;
			}
			// Else found selectable in parents
			if (m_Selectable.IsNull()) {
				// This reads transform.parent, so the image needs a parent whenever no usable link
				// is set.
				m_Selectable = transform.parent.GetComponent(typeof(ISpriteSelectableOverride)) as ISpriteSelectableOverride;
			}
			// If we found link object, register to events
			if (m_Selectable.IsNotNull()) {
				// When the link is an AbstractButtonIgloo, subscribing also makes it refresh and
				// report its current state at once.
				m_Selectable.StateUpdated += UpdateStateSprite;
			}
		}
		#endregion
		#region Methods 

		public override void Refresh() {
			base.Refresh();
			RefreshImages();
		}

		private void RefreshImages() {
			// Upate sprites for button
			if (AtlasData.IsNotNull()) {
				SpriteState sprite_state = m_SpriteState;

				// A different atlas texture makes every cached padded copy invalid, so they are
				// destroyed and the cache starts again for the new source.
				if (m_PaddedTextureSource != Texture) {
					foreach (Texture2D padded in m_PaddedTextures.Values) {
						if (padded != null) {
							padded.Destroy();
						}
					}
					m_PaddedTextures.Clear();
					m_PaddedTextureSource = Texture;
				}

				foreach (SpriteData sprite_data in AtlasData.m_Sprites) {
					Vector2 pivot = new Vector2((float)(sprite_data.m_PivotX), (float)(sprite_data.m_PivotY));

					Texture2D tex;
					Rect rect;

					// Don't create a new texture from pixels if there is no padding
					if (!sprite_data.HasPadding) {
						tex = Texture;
						rect = sprite_data.UVRect;
					} else if (m_PaddedTextures.TryGetValue(sprite_data.m_Name, out tex) && tex != null) {
						// Reuses a padded copy from an earlier pass; a destroyed entry compares as
						// null and is rebuilt.
						rect = new Rect(0, 0, tex.width, tex.height);
					} else {
						tex = new Texture2D(sprite_data.TotalWidth, sprite_data.TotalHeight, TextureFormat.ARGB32, false);
						Color32[] colors = new Color32[sprite_data.TotalWidth * sprite_data.TotalHeight];
						Rect texture_region = new Rect(sprite_data.m_PaddingLeft, sprite_data.m_PaddingTop, sprite_data.m_UVWidth, sprite_data.m_UVHeight);
						for (int x = 0; x < sprite_data.TotalWidth; ++x) {
							for (int y = 0; y < sprite_data.TotalHeight; ++y) {
								if (texture_region.Contains(new Vector2(x, y))) {
									// Inside sprite data region
									Color color = Texture.GetPixel((sprite_data.m_UVPosX + x - sprite_data.m_PaddingLeft), (sprite_data.m_UVPosY + y - sprite_data.m_PaddingTop));
									colors[y * sprite_data.TotalWidth + x] = color;
								} else {
									// Outside sprite data region (padding)
									Color32 color = new Color32(0, 0, 0, 0);
									colors[y * sprite_data.TotalWidth + x] = color;
								}
							}
						}
						tex.SetPixels32(colors);
						tex.Apply();
						// The cache entry keeps this texture alive across refreshes until the
						// atlas texture changes.
						m_PaddedTextures[sprite_data.m_Name] = tex;
						rect = new Rect(0, 0, tex.width, tex.height);
					}

					if (sprite_data.m_Name == m_HighlightSpriteName) {
						// A state name that matches no entry leaves that slot's previous sprite in
						// place.
						sprite_state.highlightedSprite = Sprite.Create(tex, rect, pivot, AtlasData.m_PixelUnits, 0, SpriteMeshType.FullRect, sprite_data.Border);
					}
					if (sprite_data.m_Name == m_PressedSpriteName) {
						sprite_state.pressedSprite = Sprite.Create(tex, rect, pivot, AtlasData.m_PixelUnits, 0, SpriteMeshType.FullRect, sprite_data.Border);
					}
					if (sprite_data.m_Name == m_DisabledSpriteName) {
						sprite_state.disabledSprite = Sprite.Create(tex, rect, pivot, AtlasData.m_PixelUnits, 0, SpriteMeshType.FullRect, sprite_data.Border);
					}

				}

				m_SpriteState = sprite_state;
			}

			// Child images are refreshed even when the atlas data isn't loaded yet.
			foreach(IImageOverride image in ChildrenImages) {
				image.Refresh();
			}

		}

		private void UpdateStateSprite(int aState, bool aInstant) {
			// The integer comes from the selectable's CurrentSelectionState and is cast directly,
			// so both sides must number their states the same way.
			DoStateTransition((UGUISelectionState)aState, aInstant);
		}

		protected virtual void DoStateTransition(UGUISelectionState state, bool instant) {
			Color tintColor;
			Sprite transitionSprite;

			switch (state) {
				case UGUISelectionState.Normal:
					tintColor = m_Colors.normalColor;
					// Normal uses the image's own sprite, so swapping to it undoes an earlier
					// override.
					transitionSprite = base.sprite;
					break;
				case UGUISelectionState.Highlighted:
					tintColor = m_Colors.highlightedColor;
					transitionSprite = m_SpriteState.highlightedSprite;
					break;
				case UGUISelectionState.Pressed:
					tintColor = m_Colors.pressedColor;
					transitionSprite = m_SpriteState.pressedSprite;
					break;
				case UGUISelectionState.Disabled:
					tintColor = m_Colors.disabledColor;
					transitionSprite = m_SpriteState.disabledSprite;
					break;
				default:
					// Any other state tints black and keeps the image's own sprite.
					tintColor = Color.black;
					transitionSprite = base.sprite;
					break;
			}

			// An inactive image ignores state changes, and the None transition also does nothing.
			if (this.IsActive()) {
				switch (m_Transition) {
					case UGUITransitionState.ColorTint:
						// The tint is scaled by colorMultiplier, alpha included; for example, a
						// 0.5 grey with a multiplier of 2 becomes white.
						StartColorTween(tintColor * m_Colors.colorMultiplier, instant);
						break;
					case UGUITransitionState.SpriteSwap:
						DoSpriteSwap(transitionSprite);
						break;
					case UGUITransitionState.SpriteSwapAndColor:
						DoSpriteSwap(transitionSprite);
						StartColorTween(tintColor * m_Colors.colorMultiplier, instant);
						break;
				}
			}
		}

		private void DoSpriteSwap(Sprite newSprite) {
			// Nothing is swapped or tinted while the image has no sprite of its own.
			if (base.sprite.IsNull())
				return;
			// Manual override of sprite so IImageOverride.Sprite setter isn't triggered.
			base.overrideSprite = newSprite;
			// Image draws overrideSprite in place of sprite while it is non-null; Refresh then
			// rebuilds this image, its state sprites and its children.
			Refresh();
		}

		private void StartColorTween(Color targetColor, bool instant) {
			if (base.sprite.IsNull())
				return;

			// An instant transition snaps to the colour; otherwise it fades over fadeDuration,
			// ignoring time scale and including alpha.
			this.CrossFadeColor(targetColor, instant ? 0f : colors.fadeDuration, true, true);
		}
		#endregion
		#region ISpriteSwapOverride

		/// <summary>
		/// These interface members forward to the inherited GetAtlas and SetAtlas.
		/// </summary>
		IAtlasIgloo ISpriteSwapOverride.GetAtlas {
			get { return GetAtlas; }
		}

		void ISpriteSwapOverride.SetAtlas(IAtlasIgloo aAtlas) {
			SetAtlas(aAtlas);
		}
		#endregion
	}
}
