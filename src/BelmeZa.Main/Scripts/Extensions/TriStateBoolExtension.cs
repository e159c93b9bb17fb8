namespace BelmeZa {

    /// <summary>
    /// Provides extension methods for the TriStateBool type, such as IsDefined() and ToBool().
    /// </summary>
    public static class TriStateBoolExtension {
        /// <summary>
        /// Indicates whether the value returned is either TriStateBool.True or TriStateBool.False.
        /// If Undefined, IsDefined would return false.
        /// 
        /// Returns: True if the value is defined; otherwise, false.
        /// </summary>
        /// <param name="vTsb">The source enum value.</param>
        /// <returns></returns>
        public static bool IsDefined(this TriStateBool vTsb) {
            // Every value except Undefined counts as defined, including integer casts outside the
            // named members.
            return vTsb != TriStateBool.Undefined;
        }

        /// <summary>
        /// Converts a TriStateBool to System.Boolean.
        /// </summary>
        /// <param name="vTsb">The source enum value.</param>
        /// <returns>A Boolean value.</returns>
        /// <exception cref="System.InvalidCastException">Undefined TriStateBool value cannot be converted to/inferred as a Boolean.</exception>
        public static bool ToBool(this TriStateBool vTsb) {
            if (IsDefined(vTsb)) {
                // Only True maps to true. Any other defined value, including an out-of-range cast,
                // maps to false.
                return vTsb == TriStateBool.True ? true : false;
            }
            // Undefined throws instead of defaulting to false. Callers that may hold Undefined
            // should check IsDefined first.
            throw new System.InvalidCastException("TriStateBool.Undefined cannot be converted to a bool value.");
        }
    }
}
