/*
 * Adds a check on log4net logging events that reports whether every property value implements
 * IFixingRequired.
 */
using System.Collections.Generic;

using log4net;
using log4net.Core;
using log4net.Repository;

namespace BelmeZa {
    public static class LoggingEventExtensions {
        public static bool CanFixProperties(
                this LoggingEvent aLogEvt
                ) {
            // Null or empty properties yield false; a single non-matching value makes the result
            // false, though the loop still visits the rest.
            bool theResult = false;
            if (aLogEvt.Properties != null && aLogEvt.Properties.Count > 0) {
                theResult = true;
                foreach (KeyValuePair<string, object> theProp in (IEnumerable<KeyValuePair<string, object>>)aLogEvt.Properties) {
                    theResult = theResult &&
                            theProp.Value is IFixingRequired;
                }
            }
            return theResult;
        }
    }
}
