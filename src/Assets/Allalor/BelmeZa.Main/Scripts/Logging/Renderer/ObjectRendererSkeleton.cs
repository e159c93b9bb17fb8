using log4net.ObjectRenderer;
using log4net.Util;
using System;
using System.IO;

namespace BelmeZa {
    /// <summary>
    /// Skeleton of custom object renderer.
    /// </summary>
    public abstract class ObjectRendererSkeleton : IObjectRenderer {
        // Used for internal log4net logging of rendering errors.
        private static readonly Type mDeclaringType = typeof(ObjectRendererSkeleton);

        /// <summary>
        /// Validate if the rendered type(s) is the correct type
        /// </summary>
        /// <param name="aObj">the object to determine if can this be rendered</param>
        /// <returns></returns>
        protected abstract bool ValidateRenderedType(object aObj);

        /// <summary>
        /// Actual rendering is here
        /// </summary>
        /// <param name="aRendererMap">the rendered map</param>
        /// <param name="aObj">the object to evaluate in this renderer</param>
        /// <param name="aWriter">the writer of the object</param>
        protected abstract void DoRenderObject(RendererMap aRendererMap, object aObj, TextWriter aWriter);

        /// <summary>
        /// Pre render, perform null checks and calls DoRenderObject
        /// </summary>
        /// <param name="aRendererMap"></param>
        /// <param name="aObj"></param>
        /// <param name="aWriter"></param>
        void IObjectRenderer.RenderObject(RendererMap aRendererMap, object aObj, TextWriter aWriter) {
            // A missing map or writer is a caller error. It is thrown before anything is written.
            if (aRendererMap == null) {
                throw new ArgumentNullException("aRendererMap");
            }
            if (aWriter == null) {
                throw new ArgumentNullException("aWriter");
            }

            if (aObj == null) {
                // Subclasses never receive null. A null object is written as log4net's configured
                // null text.
                aWriter.Write(SystemInfo.NullText);
                return;
            }

            if (!ValidateRenderedType(aObj)) {
                // On a type mismatch, a notice line is written first and the default renderer then
                // renders the object. The output still contains the object, but it is preceded by
                // that line.
                aWriter.WriteLine("{0} can't render an object of type {1}. Using default renderer instead:",
                                this.GetType(), aObj.GetType());
                RendererMap.DefaultRenderer.RenderObject(aRendererMap, aObj, aWriter);
                return;
            }

            try {
                // A failure while rendering is reported to log4net's internal log and not
                // rethrown. Anything DoRenderObject already wrote to the writer stays there.
                DoRenderObject(aRendererMap, aObj, aWriter);
            }
            catch (Exception e) {
                LogLog.Error(mDeclaringType, "ObjectRendererSkeleton: Rendering error on object [" + aObj + "].", e);
            }
        }
    }
}
