using System;
using System.Drawing;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Event arguments for MeasureItem event.
    /// </summary>
    public class MeasureItemEventArgs : EventArgs
    {
        /// <summary>
        /// Height comes before width in this parameter list. Both start at the values the raiser
        /// passes and stay settable, so a handler can change one dimension and leave the other.
        /// </summary>
        internal MeasureItemEventArgs(Graphics graphics, RibbonItem item, int itemHeight, int itemWidth)
        {
            Graphics = graphics;
            Item = item;
            ItemHeight = itemHeight;
            ItemWidth = itemWidth;
        }

        /// <summary>
        /// Graphics for item in the ribbon being measured.
        /// </summary>
        public Graphics Graphics { get; private set; }

        /// <summary>
        /// Ribbon item being measured.
        /// </summary>
        public RibbonItem Item { get; private set; }

        /// <summary>
        /// Height of the item being measured.
        /// </summary>
        public int ItemHeight { get; set; }

        /// <summary>
        /// Width of the item being measured.
        /// </summary>
        public int ItemWidth { get; set; }
    }
}
