namespace BelmeZa
{
    public abstract partial class AbstractToggleIgloo<T>
    {
        #region Protected Methods
        /// <summary>
        /// Loads the atlas data of the current resolution, then its texture.
        /// </summary>
        protected void LoadAtlas()
        {
            if (Atlas.IsNull())
            {
                m_Logger.Error(string.Format("{0}::Load -- Atlas is null.", GetType()));
                return;
            }
            // Validate data for this atlas
            RData data = Atlas.GetEntry(ResolutionIglooConfig.CurrentResolution);
            if (data.IsNull())
            {
                m_Logger.Error(string.Format("{0}::Load -- Failed to find data for resolution {1} in atlas {2}.", GetType(), ResolutionIglooConfig.CurrentResolution, Atlas.name));
                return;
            }
            // Load atlas data for atlas
            AtlasData atlasData = (AtlasData)data.target;
            LoadAtlasTexture(atlasData);
        }
        #endregion
    }
}
