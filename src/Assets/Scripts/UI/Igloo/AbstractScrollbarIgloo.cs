using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BelmeZa
{

    /// <summary>
    /// Custom Igloo GUI Scrollbar implementation. Takes one of the Igloo atlas and applies textures to the different statuses
    /// </summary>
	public abstract partial class AbstractScrollbarIgloo<T> : Scrollbar, ISpriteSelectableOverride where T : UnityEngine.Object, IAtlasIgloo
    {
		// Private members
        /// <summary>
        /// The logger
        /// </summary>
		private readonly InternalLogWrapper m_Logger = Debug.GetInternalLogger(typeof(AbstractScrollbarIgloo<T>));

        // Protected members
        /// <summary>
        /// The state updated callback
        /// </summary>
        protected AllalorEvent<int, bool> m_StateUpdated;
        /// <summary>
        /// The atlas custom controller.
        /// </summary>
        private AtlasDataController m_AtlasController;
        /// <summary>
        /// Textures and sprites created by Refresh.
        /// </summary>
        private readonly List<UnityEngine.Object> m_CreatedObjects = new List<UnityEngine.Object>();

        #region Serialized Properties

        /// <summary>
        /// Set the atlas file to be used by the button.
        /// </summary>
        public abstract T Atlas
        {
            get;
            set;
        }

        /// <summary>
        /// Sprite name applied when in highlighted.
        /// </summary>
        public string m_HighlightSpriteName = "";

        /// <summary>
        /// Sprite name applied when pressed.
        /// </summary>
        public string m_PressedSpriteName = "";

        /// <summary>
        /// Sprite name applied when disabled.
        /// </summary>
        public string m_DisabledSpriteName = "";

        #endregion
        /// <summary>
        /// Gets the children images.
        /// </summary>
        /// <value>The children images.</value>
        public abstract List<IImageOverride> ChildrenImages
        {
            get;
        }

        #region Getters/Setters
        /// <summary>
        /// This function replicates the functionality of base.Sate (which is an internal enumerator inside UGUI.
        /// This exists because we need to identify which state we're sending when the target is disabled.
        /// 
        /// It will reflect the visual state of the object that is visible to the users
        /// </summary>
        public int CurrentSelectionState
        {
            // Reports 3 (Disabled) whenever IsInteractable is false, which also covers a parent
            // CanvasGroup blocking interaction, whatever UGUI's own state is.
            get { return !IsInteractable() ? 3 /*Disabled*/ : (int)currentSelectionState; }
        }

        /// <summary>
        /// Gets the atlas data.
        /// </summary>
        /// <value>The atlas data.</value>
        protected AtlasData AtlasData
        {
            // Null until LoadAtlasTexture first creates the controller; Refresh relies on this to
            // skip rebuilding sprites.
            get { return m_AtlasController.IsNull() ? null : m_AtlasController.AtlasData; }
        }

        /// <summary>
        /// Gets the texture.
        /// </summary>
        /// <value>The texture.</value>
        protected Texture2D Texture
        {
            get { return m_AtlasController.IsNull() ? null : m_AtlasController.Texture; }
        }

        /// <summary>
        /// Event added to Target on material state change
        /// 
        /// Called with:
        /// int	 	aIsHighlighted (UGUISelectionState enum)
        /// bool 	aInstant
        /// 
        /// aInstant is used to know if the state update was
        /// just a setup and no fades or instant changes
        /// should be taking place.
        /// </summary>
        public event Action<int, bool> StateUpdated
        {
            add
            {
                m_StateUpdated += value;
                // Each subscription runs a full Refresh, which rebuilds the state sprites and
                // notifies every subscriber, not only the new one, with aInstant true.
                Refresh();
            }
            remove { m_StateUpdated -= value; }
        }
        /// <summary>
        /// Clears the state update.
        /// </summary>
        public void ClearStateUpdate()
        {
            m_StateUpdated.Clear();
        }
        /// <summary>
        /// Sets the atlas.
        /// </summary>
        /// <param name="aAtlas">The atlas.</param>
        public void SetAtlas(IAtlasIgloo aAtlas)
        {
            // A non-null atlas that is not a T makes this cast throw. The comparison uses
            // UnityEngine.Object equality, so setting the same atlas again skips the reload.
            if ((T)aAtlas == Atlas)
            {
                return;
            }

            Atlas = (T)aAtlas;
            OnAtlasChanged();
        }
        /// <summary>
        /// Converts UGUI Button Transition Type into IGLOO UGUI Transition Type
        /// </summary>
        /// <returns>The transition type.</returns>
        public new UGUITransitionState transition
        {
            // Parsed by name, so every Selectable.Transition name must also exist in
            // UGUITransitionState or Enum.Parse throws.
            get
            {
                // We do this because UGUI only give us access to the internal types Button and SelectableState, for the external world we use the enum UGUITransitionState and UGUISelectionState
                // the function still returns internally so we cast the result back to the UGUI type Selectable.Transition
                return (UGUITransitionState)(System.Enum.Parse(typeof(UGUITransitionState), base.transition.ToString()) ?? UGUITransitionState.None);
            }
        }

        /// <summary>
        /// Gets the atlas.
        /// </summary>
        /// <value>The atlas.</value>
        public IAtlasIgloo GetAtlas
        {
            get
            {
                return Atlas;
            }
        }

        /// <summary>
        /// Gets or sets the name of the highlight sprite.
        /// </summary>
        /// <value>The name of the highlight sprite.</value>
        public string HighlightSpriteName
        {
            get { return m_HighlightSpriteName; }
            set { m_HighlightSpriteName = value; }
        }

        /// <summary>
        /// Gets or sets the name of the pressed sprite.
        /// </summary>
        /// <value>The name of the pressed sprite.</value>
        public string PressedSpriteName
        {
            get { return m_PressedSpriteName; }
            set { m_PressedSpriteName = value; }
        }

        /// <summary>
        /// Gets or sets the name of the disabled sprite.
        /// </summary>
        /// <value>The name of the disabled sprite.</value>
        public string DisabledSpriteName
        {
            get { return m_DisabledSpriteName; }
            set { m_DisabledSpriteName = value; }
        }
        #endregion

        #region Unity Callback Methods

        /// <summary>
        /// Callback for when the object is enabled
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            // The atlas is reloaded on every enable, before listeners are told the current state.
            OnAtlasChanged();

            m_StateUpdated.Invoke(CurrentSelectionState, false);
        }

        /// <summary>
        /// Callback for when the object is disabled
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();

            // Listeners are also notified on disable, with the state the object is left in.
            m_StateUpdated.Invoke(CurrentSelectionState, false);
        }

        /// <summary>
        /// Callback for when the object is started
        /// </summary>
        protected override void Start()
        {
            base.Start();

            // Only in edit mode inside the editor; the update is flagged instant so no fade runs.
            if (Application.isEditor && Application.isPlaying == false)
            {
                // Invoke once so we can get it to work in editor
                m_StateUpdated.Invoke(CurrentSelectionState, true);
            }
        }

        /// <summary>
        /// Called when [atlas changed].
        /// </summary>
        private void OnAtlasChanged()
        {
            // Unity's == also treats a destroyed atlas as null; either way the loaded texture is
            // left as it is.
            if (Atlas == null)
            {
                return;
            }

            LoadAtlas();
        }

        /// <summary>
        /// Refreshes this instance.
        /// </summary>
        public void Refresh()
        {
            // Change the sprite swap
            if (AtlasData.IsNotNull() && Texture.IsNotNull())
            {
                // Starts from the current sprite state, so only states whose name matches a sprite
                // in the atlas are replaced.
                SpriteState currentSpriteStates = spriteState;
                // Sprites and padded textures from the previous Refresh are destroyed before new
                // ones are built.
                DestroyCreatedObjects();
                foreach (SpriteData spriteData in AtlasData.m_Sprites)
                {
                    Vector2 pivot = new Vector2(spriteData.m_PivotX, spriteData.m_PivotY);
                    Texture2D spriteTexture;
                    Rect spriteUVRect;

                    // Unpadded sprites are cut straight from the shared atlas texture, so nothing
                    // is created or owned here.
                    if (spriteData.HasPadding == false)
                    {
                        spriteTexture = Texture;
                        spriteUVRect = spriteData.UVRect;
                    }
                    else
                    {
                        // Padded sprites get their own TotalWidth x TotalHeight texture, owned by
                        // this component and destroyed on the next Refresh or OnDestroy.
                        spriteTexture = new Texture2D(spriteData.TotalWidth, spriteData.TotalHeight, TextureFormat.ARGB32, false);
                        m_CreatedObjects.Add(spriteTexture);

                        Color32[] colours = new Color32[spriteData.TotalWidth * spriteData.TotalHeight];

                        // Content area in local pixels. E.g. padding left 2, top 1, UV size 4x3:
                        // Rect.Contains takes x in [2,6) and y in [1,4), so i 2..5 and j 1..3 copy
                        // atlas pixels.
                        Rect uvRect = new Rect(spriteData.m_PaddingLeft, spriteData.m_PaddingTop, spriteData.m_UVWidth, spriteData.m_UVHeight);

                        for (int i = 0; i < spriteData.TotalWidth; i++)
                        {
                            for (int j = 0; j < spriteData.TotalHeight; j++)
                            {
                                if (uvRect.Contains(new Vector2(i, j)) == true)
                                {
                                    // A local pixel maps back into the atlas by removing the
                                    // padding offset: with padding left 2, i = 2 reads column
                                    // m_UVPosX.
                                    Color c = Texture.GetPixel(spriteData.m_UVPosX + (i - spriteData.m_PaddingLeft), spriteData.m_UVPosY + (j - spriteData.m_PaddingTop));
                                    // Row-major index, the layout SetPixels32 expects: with
                                    // TotalWidth 8, pixel (3,1) goes to index 11.
                                    colours[(j * spriteData.TotalWidth) + i] = c;
                                }
                                else
                                {
                                    // Padding pixels are fully transparent.
                                    Color32 black = new Color32(0, 0, 0, 0);
                                    colours[(j * spriteData.TotalWidth) + i] = black;
                                }
                            }
                        }

                        spriteTexture.SetPixels32(colours);
                        // Apply uploads the pixels; the sprite is built from the applied texture.
                        spriteTexture.Apply();

                        // The sprite spans the whole padded texture.
                        spriteUVRect = new Rect(0.0f, 0.0f, spriteTexture.width, spriteTexture.height);
                    }

                    // The three name checks are independent, so one atlas sprite can back several
                    // states, each with its own Sprite.
                    if (spriteData.m_Name == m_HighlightSpriteName)
                    {
                        // Pixels per unit come from the atlas; the sprite border feeds sliced
                        // drawing.
                        currentSpriteStates.highlightedSprite = Sprite.Create(spriteTexture, spriteUVRect, pivot, AtlasData.m_PixelUnits, 0, SpriteMeshType.Tight, spriteData.Border);
                        m_CreatedObjects.Add(currentSpriteStates.highlightedSprite);
                    }
                    if (spriteData.m_Name == m_PressedSpriteName)
                    {
                        currentSpriteStates.pressedSprite = Sprite.Create(spriteTexture, spriteUVRect, pivot, AtlasData.m_PixelUnits, 0, SpriteMeshType.Tight, spriteData.Border);
                        m_CreatedObjects.Add(currentSpriteStates.pressedSprite);
                    }
                    if (spriteData.m_Name == m_DisabledSpriteName)
                    {
                        currentSpriteStates.disabledSprite = Sprite.Create(spriteTexture, spriteUVRect, pivot, AtlasData.m_PixelUnits, 0, SpriteMeshType.Tight, spriteData.Border);
                        m_CreatedObjects.Add(currentSpriteStates.disabledSprite);
                    }
                }

                // SpriteState is a struct, so the edited copy has to be assigned back to take
                // effect.
                spriteState = currentSpriteStates;
            }

            // Notify observersUpdate observers
            m_StateUpdated.Invoke(CurrentSelectionState, true);
        }

        /// <summary>
        /// Dispose of the Button class
        /// </summary>
        protected override void OnDestroy()
        {
            StopAllCoroutines();
            // The atlas texture is released only outside the editor; created sprites and textures
            // are destroyed either way.
            ReleaseAtlasTexture();
            DestroyCreatedObjects();
            base.OnDestroy();
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Destroy the current texture being used by the button. If we're using a static texture, unload it via Resources
        /// </summary>
        protected void ReleaseAtlasTexture()
        {
            // Release only runs outside the editor, where the texture comes from the atlas cache.
            if (!Application.isEditor && m_AtlasController.IsNotNull())
            {
                m_AtlasController.Release();
            }
        }

        /// <summary>
        /// Destroys the textures and sprites created by Refresh.
        /// </summary>
        private void DestroyCreatedObjects()
        {
            foreach (UnityEngine.Object createdObject in m_CreatedObjects)
            {
                // Unity's null check skips objects already destroyed elsewhere.
                if (createdObject != null)
                {
                    createdObject.Destroy();
                }
            }
            // Emptied so the same objects are never destroyed twice.
            m_CreatedObjects.Clear();
        }

        /// <summary>
        /// Loads the texture.
        /// </summary>
        /// <param name="aAtlasData">The atlas data.</param>
        protected void LoadAtlasTexture(AtlasData aAtlasData)
        {
            // Created once and reused; its callback is Refresh, so every finished texture load
            // rebuilds the sprites and notifies listeners.
            if (m_AtlasController == null)
            {
                m_AtlasController = new AtlasDataController(Refresh);
            }
            m_AtlasController.LoadTexture(aAtlasData);
        }

        /// <summary>
        /// Called when [state update].
        /// </summary>
        protected override void DoStateTransition(SelectionState aState, bool aInstant)
        {
            // The base transition runs first; listeners then get CurrentSelectionState rather than
            // aState, so a non-interactable object is reported as Disabled.
            base.DoStateTransition(aState, aInstant);

            // Notify observers
            m_StateUpdated.Invoke(CurrentSelectionState, aInstant);
        }

        #endregion

        #region Interface Properties
        bool ISpriteSelectableOverride.interactable { get { return interactable; } }
        ColorBlock ISelectable.colors { get { return colors; } }
        GameObject ISelectable.gameObject { get { return gameObject; } }
        /// <summary>
        /// Writing through the interface sets the Selectable's spriteState directly.
        /// </summary>
        SpriteState ISpriteSwapOverride.spriteState { get { return spriteState; } set { this.spriteState = value; } }
        #endregion Interface Properties
    }
}
