using UnityEngine;

namespace BelmeZa {
    /// <summary>
    /// Log message to be used when any message in a log is to be evaluated against both a Message, and a Context
    /// </summary>
    public class LogMessageWithContext {

        public LogMessageWithContext() {
        }

        public LogMessageWithContext(object aMessage, Object aContext) {
            Message = aMessage;
            Context = aContext;
        }

        public object Message { get; set; }

        public Object Context { get; set; }

        /// <summary>
        /// The final log message
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            // A null Message renders as an empty string, never as null. Context never appears in
            // the text.
            return Message != null ? Message.ToString() : string.Empty;
        }
    }
}
