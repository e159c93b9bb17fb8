namespace BelmeZa
{
    /// <summary>
    /// How should we override the current config file with the new one from the server.
    /// </summary>
    public enum ConfigUpdateMode
    {
        Undefined = -1,//when running game first time

        /// <summary>
        /// Merge is zero, so a default-initialized field means Merge, not Undefined.
        /// </summary>
        Merge = 0,

        Overwrite = 1,
    }
}
