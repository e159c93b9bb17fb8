public enum ETemplateErrorCode : byte
{
    /// <summary>
    /// Backed by byte. The entries after Success cover both failures and update progress states.
    /// </summary>
    Success = 0,

    /// <summary>
    /// Census information not fetch from server.
    /// </summary>
    CensusInformationNotFetched,

    CensusFileNotLoaded,

    TemplateFilesLoadedWithError,

    TemplateFilesLoadingFailed,

    TemplateFilesLoadedFaked,

    NoUpdateRequire, // scenario where ETemplateUpdateType is not needed; already have an up to date tpl file

    UpdateStarted,

    UpdateComplete,

    UpdateFailed,
}
