using System;
using System.Drawing;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Event arguments for UpdatingItemStyle event.
    /// </summary>
    /// <remarks>
    /// This event occurs when item's style's about to change.
    /// Client can process the event by setting properties, and finally by traversing them to internal 
    /// logic to force visual update.
    /// </remarks>
    public class UpdatingItemStyleEventArgs : EventArgs
    {
        /// <summary>
        /// Creates new instance of the class.
        /// </summary>
        /// <param name="item">Ribbon item being updated.</param>
        public UpdatingItemStyleEventArgs(RibbonItem item)
        {
            // Only the item is supplied. ForeColor and ForeColorEditor start as Color.Empty. The
            // four state flags start false and have internal setters, so only this assembly fills
            // them in and handlers only read them.
            this.RibbonItem = item;
        }

        /// <summary>
        /// Ribbon item being updated currently.
        /// </summary>
        public RibbonItem RibbonItem { get; }

        /// <summary>
        /// Forecolor for editor mostly used in combo box's inplace editor.
        /// </summary>
        public Color ForeColorEditor { get; set; }

        /// <summary>
        /// Forecolor for the item: used for menu items and group header.
        /// </summary>
        public Color ForeColor { get; set; }

        /// <summary>
        /// State of the item: hot.
        /// </summary>
        public bool IsHot { get; internal set; }

        /// <summary>
        /// State of the item: pressed.
        /// </summary>
        public bool IsPressed { get; internal set; }

        /// <summary>
        /// State of the item: enabled.
        /// </summary>
        public bool IsEnabled { get; internal set; }

        /// <summary>
        /// State of the item: dropped down, i.e. selected.
        /// </summary>
        public bool IsDroppedDown { get; internal set; }
    }
}
