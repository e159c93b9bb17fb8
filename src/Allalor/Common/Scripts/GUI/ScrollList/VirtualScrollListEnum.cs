/*
 * Groups the scroll list's enumerations as nested types: the fill direction, which also decides
 * vertical or horizontal default scrolling, plus the scroll axis, the item display state and the
 * scroll targets.
 */
namespace BelmeZa
{
    public class VirtualScrollListEnum
    {
        public enum EFillDirection
        {
            TopToBottom,
            BottomToTop,
            LeftToRight,
            RightToLeft,
        }

        public enum EScrollDirection
        {
            Vertical,
            Horizontal,
        }

        public enum EScrollItemInfoState
        {
            Hidden,
            Displayed,
            Loading,
        }

        /// <summary>
        /// Where we wish to scroll to.
        /// </summary>
        public enum EScrollTo
        {
            Top,
            Bottom,
            Left,
            Right,
            Custom,
        }
    }
}
