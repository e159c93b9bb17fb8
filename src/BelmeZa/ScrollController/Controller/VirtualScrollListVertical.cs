/*
 * Marked obsolete, this component only supplies text through Message that points users to
 * DefaultVirtualScrollListController combined with a DefaultPositioningBehaviour.
 */
using System;

namespace BelmeZa
{
    /// <summary>
    /// Obsolete
    /// </summary>
    [Obsolete("Use DefaultVirtualScrollListController instead with a DefaultPositioningBehaviour script")]
    public class VirtualScrollListVertical : ObsoleteComponent
    {
        public override string Message
        {
            get
            {
                return "Use DefaultVirtualScrollListController instead with a DefaultPositioningBehaviour script";
            }
        }
    }
}
