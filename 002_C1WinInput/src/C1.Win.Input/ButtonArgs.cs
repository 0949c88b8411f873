using System.Drawing;

namespace C1.Win.Input
{
    /// <summary>
    /// Provides data for the <see cref="ItemClicked" /> event.
    /// </summary>
    public class ItemClickedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ItemClickedEventArgs"/> class.
        /// </summary>
        public ItemClickedEventArgs(SplitButtonItem clickedItem)
        {
            // The item is stored as given without a null check, so handlers receive whatever the
            // raiser passed.
            ClickedItem = clickedItem;
        }

        /// <summary>
        /// Gets the clicked item.
        /// </summary>
        public SplitButtonItem ClickedItem { get; }
    }

    /// <summary>
    /// Provides data for the <see cref="ItemTooltipShowing" /> event.
    /// </summary>
    public class ItemTooltipShowingEventArgs : System.ComponentModel.HandledEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ItemTooltipShowingEventArgs"/> class.
        /// </summary>
        public ItemTooltipShowingEventArgs(int index, string text, Rectangle bounds, int x, int y, C1.Win.SuperTooltip.C1SuperTooltipBase tooltip)
        {
            // Text, X and Y are settable so a handler can change the tooltip text and where it
            // appears; Index, Bounds and Tooltip are fixed here. Handled from HandledEventArgs
            // starts as false.
            Index = index;
            Text = text;
            Bounds = bounds;
            X = x;
            Y = y;
            Tooltip = tooltip;
        }

        /// <summary>
        /// Gets the index of item in the item's collection.
        /// </summary>
        public int Index { get; }

        /// <summary>
        /// Gets or sets the text of item's <see cref="SplitButtonItem.ToolTipText"/>.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Gets bounds of the item's button portion.
        /// </summary>
        public Rectangle Bounds { get; }

        /// <summary>
        /// Gets the x coordinate of the mouse position relative to the scroll area.
        /// </summary>
        public int X { get; set; }

        /// <summary>
        /// Gets the y coordinate of the mouse position relative to the scroll area.
        /// </summary>
        public int Y { get; set; }

        /// <summary>
        ///  Gets tooltip sender.
        /// </summary>
        public C1.Win.SuperTooltip.C1SuperTooltipBase Tooltip { get; }

    }
}
