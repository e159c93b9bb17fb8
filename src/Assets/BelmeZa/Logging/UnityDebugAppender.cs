/*
 * Forwards log4net events to the Unity console, choosing Debug.Log, Debug.LogWarning or
 * Debug.LogError by level, and renders each event through the configured layout before handing it
 * to LogMessageUtils.CropAndLog. When the message object is a LogMessageWithContext, its Context
 * is passed along; otherwise null is passed.
 */
using log4net.Appender;
using log4net.Core;
using UnityEngine;

namespace BelmeZa
{
    public class UnityDebugAppender : AppenderSkeleton
    {
        /// <summary>
        /// Returning true makes log4net expect a layout to be configured, which RenderLoggingEvent
        /// uses to format the text.
        /// </summary>
        protected override bool RequiresLayout
        {
            get
            {
                return true;
            }
        }

        protected override void Append(LoggingEvent loggingEvent)
        {
            // Thresholds are checked from the lowest level up, so Debug and Info land here. Levels
            // above Log4Net_Debug match no branch and produce no output.
            if (loggingEvent.Level <= Level.Info)
            {
                if (!(loggingEvent.MessageObject is LogMessageWithContext))
                {
                    LogMessageUtils.CropAndLog (this.RenderLoggingEvent(loggingEvent), UnityEngine.Debug.Log, null);
                }
                else
                {
                    LogMessageUtils.CropAndLog (this.RenderLoggingEvent(loggingEvent), UnityEngine.Debug.Log, ((LogMessageWithContext)loggingEvent.MessageObject).Context);
                }
            }
            else if (loggingEvent.Level <= Level.Warn)
            {
                if (!(loggingEvent.MessageObject is LogMessageWithContext))
                {
                    LogMessageUtils.CropAndLog (this.RenderLoggingEvent(loggingEvent), UnityEngine.Debug.LogWarning, null);
                }
                else
                {
                    LogMessageUtils.CropAndLog (this.RenderLoggingEvent(loggingEvent), UnityEngine.Debug.LogWarning, ((LogMessageWithContext)loggingEvent.MessageObject).Context);
                }
            }
            else if (loggingEvent.Level <= Level.Log4Net_Debug)
            {
                // Error, Fatal and anything else up to Log4Net_Debug go to Debug.LogError.
                if (!(loggingEvent.MessageObject is LogMessageWithContext))
                {
                    LogMessageUtils.CropAndLog (this.RenderLoggingEvent(loggingEvent), UnityEngine.Debug.LogError, null);
                }
                else
                {
                    LogMessageUtils.CropAndLog (this.RenderLoggingEvent(loggingEvent), UnityEngine.Debug.LogError, ((LogMessageWithContext)loggingEvent.MessageObject).Context);
                }
            }
        }
    }
}
