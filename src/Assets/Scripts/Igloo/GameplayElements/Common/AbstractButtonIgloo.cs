/*
 * Extends the UGUI Button so that its highlighted, pressed and disabled sprites are cut by name
 * from an atlas, and reports every selection change to listeners through StateUpdated. OnEnable
 * and SetAtlas go through OnAtlasChanged to LoadAtlas, and LoadAtlasTexture creates an
 * AtlasDataController with Refresh as its callback. Refresh rebuilds the sprite state, destroys
 * objects from the previous pass unless the new state still uses them, and then tells listeners
 * the current state. m_CreatedObjects owns every texture and sprite made here until a later
 * Refresh or OnDestroy destroys it.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;

namespace BelmeZa {
	public abstract partial class AbstractButtonIgloo<T> : Button, ISpriteSelectableOverride, ISelectable, ISpriteSwapOverride where T : UnityEngine.Object, IAtlasIgloo {

		// Fields ------------------------------------------------------------------------
		#region Fields

		private readonly InternalLogWrapper m_Logger = Debug.GetInternalLogger(typeof(AbstractButtonIgloo<T>));
		// Fields exposed in editor
		public string m_HighlightSpriteName;
		public string m_PressedSpriteName;
		public string m_DisabledSpriteName;

		/// <summary>
		/// Listeners receive (state, instant): Refresh passes true, OnEnable and OnDisable pass
		/// false, and DoStateTransition passes on the base value.
		/// </summary>
		protected AllalorEvent<int, bool> m_StateUpdated = new AllalorEvent<int, bool>();

		private AtlasDataController m_AtlasController;
		/// <summary>
		/// Holds the textures and sprites this component created and must destroy; Refresh swaps in
		/// a new list each pass, and DestroyCreatedObjects adds back whatever is still in use.
		/// </summary>
		private List<UnityEngine.Object> m_CreatedObjects = new List<UnityEngine.Object>();
		#endregion

		#region Properties
		public abstract T Atlas { get; set; }
		/// <summary>
		/// Both properties give null until LoadAtlasTexture has created the controller, and that
		/// null is what makes Refresh skip the sprite rebuild.
		/// </summary>
		protected AtlasData AtlasData { get { return m_AtlasController.IsNull() ? null : m_AtlasController.AtlasData; } }
		protected Texture2D Texture { get { return m_AtlasController.IsNull() ? null : m_AtlasController.Texture; } }
		public abstract List<IImageOverride> ChildrenImages { get; }
		#endregion

		#region Methods

		public void ClearStateUpdate() {
			m_StateUpdated.Clear();
		}

		/// <summary>
		/// Maps the base Transition to UGUITransitionState by member name, so both enums must use
		/// the same names or Enum.Parse throws; the property hides the base one rather than
		/// overriding it.
		/// </summary>
		public new UGUITransitionState transition {
			get {
				object t = Enum.Parse(typeof(UGUITransitionState), base.transition.ToString());
				UGUITransitionState state = t.IsNull() ? UGUITransitionState.None : (UGUITransitionState)t;
				return state;
			}
		}
		public void SetAtlas(IAtlasIgloo aAtlas) {
			// The argument must be a T or null, because the cast through object throws otherwise;
			// passing the current atlas again skips the reload.
			if ((T)(object)aAtlas == Atlas) { return; }
			Atlas = (T)(object)aAtlas;
			OnAtlasChanged();
		}
		#endregion

		#region ISelectableIgloo
		public IAtlasIgloo GetAtlas { get { return Atlas; } }
		public string HighlightSpriteName { get { return m_HighlightSpriteName; } set { m_HighlightSpriteName = value; } }
		public string PressedSpriteName { get { return m_PressedSpriteName; } set { m_PressedSpriteName = value; } }
		public string DisabledSpriteName { get { return m_DisabledSpriteName; } set { m_DisabledSpriteName = value; } }
		#endregion
		#region ISelectableOverride

		public int CurrentSelectionState {
			get {
				// A button that isn't interactable always reports 3, whatever state the base
				// Selectable tracks; otherwise the base state's integer value is passed on.
				int state = !IsInteractable() ? 3 : (int)currentSelectionState;
				return state;
			}
		}
		public event Action<int, bool> StateUpdated {
			// Adding a listener calls Refresh at once, which ends by invoking every listener with
			// the current state and instant set, so a new subscriber starts in sync.
			add {
				m_StateUpdated += value;
				Refresh();
			}
			remove { m_StateUpdated -= value; }
		}

		#endregion

		#region MonoBehaviour

		protected override void OnEnable() {
			base.OnEnable();
			// The atlas is loaded again on each enable, and listeners then get the current state
			// without waiting for a transition.
			OnAtlasChanged();
			m_StateUpdated.Invoke(CurrentSelectionState, false);
		}
		protected override void OnDisable() {
			base.OnDisable();
			// Force hover off, when gameobject is deactivated
			m_StateUpdated.Invoke(CurrentSelectionState, false);
		}
        private void OnAtlasChanged() {
            if (Atlas.IsNull()) { return; }
            LoadAtlas();
        }
		public void Refresh() {
			// Upate sprites for button
			if (AtlasData.IsNotNull() && Texture.IsNotNull()) {
				SpriteState sprite_state = spriteState;
				// The old list is swapped out before the loop, so DestroyCreatedObjects can walk
				// it while adding kept objects to the fresh list.
				List<UnityEngine.Object> previous_objects = m_CreatedObjects;
				m_CreatedObjects = new List<UnityEngine.Object>();

				// Every atlas entry is visited, and a padded texture is built for each padded one
				// whether or not its name matches a state; unused textures are freed at the next
				// Refresh or in OnDestroy.
				foreach (SpriteData sprite_data in AtlasData.m_Sprites) {
					Vector2 pivot = new Vector2((float)(sprite_data.m_PivotX), (float)(sprite_data.m_PivotY));

					Texture2D tex;
					Rect rect;

					// Don't create a new texture from pixels if there is no padding
					if (!sprite_data.HasPadding) {
						tex = Texture;
						rect = sprite_data.UVRect;
					} else {
						tex = new Texture2D(sprite_data.TotalWidth, sprite_data.TotalHeight, TextureFormat.ARGB32, false);
						Color32[] colors = new Color32[sprite_data.TotalWidth * sprite_data.TotalHeight];
						// Example: with padding left 2 and top 1 and a UV size of 10x8, target
						// pixel (2,1) lies in the region and reads atlas pixel (UVPosX, UVPosY),
						// while (0,0) stays transparent; Rect.Contains includes the lower edges
						// and excludes the upper ones.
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
						m_CreatedObjects.Add(tex);
						rect = new Rect(0, 0, tex.width, tex.height);
					}

					if (sprite_data.m_Name == m_HighlightSpriteName) {
						// The sprite uses the atlas's pixel units and the entry's border with a
						// full-rect mesh.
						sprite_state.highlightedSprite = Sprite.Create(tex, rect, pivot, AtlasData.m_PixelUnits, 0, SpriteMeshType.FullRect, sprite_data.Border);
						m_CreatedObjects.Add(sprite_state.highlightedSprite);
					}
					if (sprite_data.m_Name == m_PressedSpriteName) {
						sprite_state.pressedSprite = Sprite.Create(tex, rect, pivot, AtlasData.m_PixelUnits, 0, SpriteMeshType.FullRect, sprite_data.Border);
						m_CreatedObjects.Add(sprite_state.pressedSprite);
					}
					if (sprite_data.m_Name == m_DisabledSpriteName) {
						sprite_state.disabledSprite = Sprite.Create(tex, rect, pivot, AtlasData.m_PixelUnits, 0, SpriteMeshType.FullRect, sprite_data.Border);
						m_CreatedObjects.Add(sprite_state.disabledSprite);
					}

				}

				// SpriteState is a struct, so the edited copy has to be written back for the
				// Button to use the new sprites.
				spriteState = sprite_state;
				// A state slot whose name matched no entry this pass still holds its old sprite,
				// so that sprite and its texture are kept rather than destroyed.
				DestroyCreatedObjects(previous_objects, sprite_state);
			}
			// Listeners are told the state even when the atlas isn't loaded yet.
			m_StateUpdated.Invoke(CurrentSelectionState, true);

		}
        protected override void OnDestroy() {
            StopAllCoroutines();
            ReleaseAtlasTexture();
            // An empty SpriteState keeps nothing, so every created texture and sprite is
            // destroyed.
            DestroyCreatedObjects(new List<UnityEngine.Object>(m_CreatedObjects), new SpriteState());
            base.OnDestroy();
        }

        private void DestroyCreatedObjects(List<UnityEngine.Object> aObjects, SpriteState aKeepState) {
            foreach (UnityEngine.Object obj in aObjects) {
                // An object is kept if it is one of the kept sprites or the texture one of them
                // draws from.
                if (IsSpriteUsing(aKeepState.highlightedSprite, obj) || IsSpriteUsing(aKeepState.pressedSprite, obj) || IsSpriteUsing(aKeepState.disabledSprite, obj)) {
                    m_CreatedObjects.Add(obj);
                } else {
                    obj.Destroy();
                }
            }
        }

        private static bool IsSpriteUsing(Sprite aSprite, UnityEngine.Object aObject) {
            return aSprite != null && (aSprite == aObject || aSprite.texture == aObject);
        }

        protected void ReleaseAtlasTexture() {
            // The controller is released only outside the editor.
            if (!Application.isEditor && m_AtlasController.IsNotNull()) {
                m_AtlasController.Release();
            }
        }

        protected void LoadAtlasTexture(AtlasData aAtlasData) {
			// The controller is created once and reused for later atlases, with Refresh passed in
			// as its callback.
			if(m_AtlasController == null) {
				m_AtlasController = new AtlasDataController(Refresh);
			}
            m_AtlasController.LoadTexture(aAtlasData);
        }

		protected override void DoStateTransition(SelectionState aState, bool aInstant) {
			base.DoStateTransition(aState, aInstant);
			// Listeners are notified after the base transition, so they see the state the button
			// has just applied.
			m_StateUpdated.Invoke(CurrentSelectionState, aInstant);
		}
		#endregion

		bool ISpriteSelectableOverride.interactable {
			get { return base.interactable; }
		}
		ColorBlock ISelectable.colors {
			get { return base.colors; }
		}

		GameObject ISelectable.gameObject {
			get { return base.gameObject; }
		}

		SpriteState ISpriteSwapOverride.spriteState {
			get { return base.spriteState; }
			set { base.spriteState = value; }
		}
	}
}
