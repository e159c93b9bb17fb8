/*
 * Marked obsolete, this component only supplies text through the overridden Message property that
 * points users to the vertical or horizontal scroll behaviours.
 */
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Obsolete
    /// </summary>
    [System.Obsolete("Use VerticalScrollBehaviour or HorizontalScrollBehaviour instead")]
    public class DefaultScrollBehaviour : ObsoleteComponent
    {
        public override string Message
        {
            get
            {
                return "Use VerticalScrollBehaviour or HorizontalScrollBehaviour instead";
            }
        }
    }
}
