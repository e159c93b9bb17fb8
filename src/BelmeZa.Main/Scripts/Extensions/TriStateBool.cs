namespace BelmeZa {

    /// <summary>
    /// A boolean that may be left undefined.
    /// </summary>
    public enum TriStateBool {
        /// <summary>
        /// First member, so a field of this type that is never assigned is Undefined.
        /// </summary>
        Undefined,
        True,
        False,
    }
}
