using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Event arguments for DrawItem event.
    /// </summary>
    public class DrawItemEventArgs : EventArgs
    {
        /// <summary>
        /// Only code inside this assembly can create these arguments. Every property is fixed at
        /// construction, so a handler can read where and how to draw but cannot change it.
        /// </summary>
        internal DrawItemEventArgs(Graphics graphics, Rectangle bounds, Font font, Color foreColor, RibbonItem item, DrawItemState state)
        {
            Graphics = graphics;
            Bounds = bounds;
            Font = font;
            ForeColor = foreColor;
            Item = item;
            State = state;
        }

        /// <summary>
        /// Rectangle within current graphics for item to draw.
        /// </summary>
        public Rectangle Bounds { get; private set; }

        /// <summary>
        /// Font for the item to draw (gotten from item's owner).
        /// </summary>
        public Font Font { get; private set; }

        /// <summary>
        /// Forecolor for the item to draw (gotten from item's owner).
        /// </summary>
        public Color ForeColor { get; private set; }

        /// <summary>
        /// Graphics for item in ribbon to be draw.
        /// </summary>
        public Graphics Graphics { get; private set; }

        /// <summary>
        /// Ribbon item to be draw.
        /// </summary>
        public RibbonItem Item { get; private set; }

        /// <summary>
        /// State of the item to draw.
        /// Note that since hot and selected states are handled automatically by internal logic, 
        /// the client may process only states of pressed and disabled.
        /// </summary>
        public DrawItemState State { get; private set; }

        /// <summary>
        /// Usefully when custom rendering for items.
        /// This will draw items' background properly using internal logic just like item was not custom rendering.
        /// </summary>
        public virtual void DrawBackground()
        {
            // Paints with the render style of the element's first child rather than its own, so
            // the element must have at least one child when this is called. The event's Graphics
            // and Bounds are the target.
            Item.XRibbonElement.RenderContent(Item.XRibbonElement.Children[0].RenderStyle, Graphics, null, Bounds);
        }
    }
}
