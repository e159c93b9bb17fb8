namespace BelmeZa {
    /// <summary>
    /// Extensions to <c>ConfigUpdateMode</c>.
    /// </summary>
    public static class ConfigUpdateModeExtension {
        /// <summary>
        /// Returns true if the value is not ConfigUpdateMode.Undefined.
        /// </summary>
        public static bool IsDefined(this ConfigUpdateMode vCfgUpdMode) {
            // Any value other than Undefined counts as defined, including integers cast to the
            // enum that match no named member.
            return vCfgUpdMode != ConfigUpdateMode.Undefined;
        }
    }
}
