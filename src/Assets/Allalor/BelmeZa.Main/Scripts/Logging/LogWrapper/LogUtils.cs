using UnityEngine;

namespace BelmeZa {
    /// <summary>
    /// A static helper class for logs that provides the source location inserted in log messages
    /// </summary>
    public static class LogUtils {
        /// <summary>
        /// Returns the source location to insert in a log message; currently always empty
        /// </summary>
        /// <returns></returns>
        public static string GetStackFrameLocation(string aLoggerDeclaringTypeName) {
            // Source file path and line number were left out as too much detail for the log messages
            return string.Empty;
        }
    }
}
