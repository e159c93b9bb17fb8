using log4net.ObjectRenderer;
using System.IO;

namespace BelmeZa {
    /// <summary>
    /// A renderer for <see cref="LogMessageWithContext"/> messages.
    /// 
    /// This relies on log4net's IObjectRenderer renderer system
    /// using this renderer means the MESSAGE item in any log statement can contain a Message, and Context, and it will still be rendered properly
    /// </summary>
    public sealed class LogMessageWithContextRenderer : ObjectRendererSkeleton {
        /// <summary>
        /// Only LogMessageWithContext objects can be rendered by this renderer.
        /// </summary>
        /// <param name="aObj"></param>
        protected override bool ValidateRenderedType(object aObj) {
            // Any other type, including subclasses' unrelated objects, is sent by the base class
            // to the default renderer with a notice line.
            return aObj is LogMessageWithContext;
        }

        /// <summary>
        /// Renders the message part of the LogMessageWithContext
        /// </summary>
        /// <param name="aRendererMap"></param>
        /// <param name="aObj"></param>
        /// <param name="aWriter"></param>
        protected override void DoRenderObject(RendererMap aRendererMap, object aObj, TextWriter aWriter) {
            LogMessageWithContext lMessage = (LogMessageWithContext)aObj;
            // Only Message is written, and it goes back through the renderer map, so any renderer
            // registered for the Message's own type still applies. Context is dropped from the
            // output. The cast cannot fail here because the base class checks the type first.
            aRendererMap.FindAndRender(lMessage.Message, aWriter);
        }
    }
}
