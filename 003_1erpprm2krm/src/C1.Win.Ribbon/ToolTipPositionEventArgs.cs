using System;
using C1.Win.Ribbon;
using System.Drawing;
using System.ComponentModel;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Event arguments for <see cref="C1ToolTip.PositionWindow"/> event.
    /// </summary>
    public class ToolTipPositionEventArgs : EventArgs
    {
        /// <summary>
        /// Creates new instance of the class.
        /// </summary>
        /// <param name="componentBounds">The component bounds.</param>
        /// <param name="location">The window location.</param>
        /// <param name="text">The text that will be displayed in the tool tip's body.</param>
        /// <param name="component">The component where the tool tip will be displayed.</param>
        public ToolTipPositionEventArgs(Rectangle componentBounds, Point location, string text, Component component)
        {
            // The assignment order differs from the parameter order (bounds, location, text,
            // component), which has no effect. Text and Location stay settable, so a handler can
            // reword the tooltip or move its window. ComponentBounds and Component are fixed.
            Text = text;
            Location = location;
            ComponentBounds = componentBounds;
            Component = component;
        }

        /// <summary>
        /// The component where the tool tip will be displayed.
        /// </summary>
        public Component Component { get; private set; }
        
        /// <summary>
        /// The window location. You can use this property to modify the tool tip window position.
        /// </summary>
        public Point Location { get; set; }

        /// <summary>
        /// The component bounds.
        /// </summary>
        public Rectangle ComponentBounds { get; private set; }

        /// <summary>
        /// The text that will be displayed in the tool tip's body.
        /// </summary>
        public string Text { get; set; }
    }

    /// <summary>
    /// Event arguments for <see cref="C1ToolTip"/> event.
    /// </summary>
    public class ElementToolTipEventArgs : EventArgs
    {
        /// <summary>
        /// Creates new instance of the class.
        /// </summary>
        /// <param name="text">The text that will be displayed in the tool tip's body.</param>
        public ElementToolTipEventArgs(string text)
        {
            // ElementName is not set here. It stays null until code inside this assembly assigns
            // it through the internal setter, so handlers should allow for null.
            this.Text = text;
        }

        /// <summary>
        /// The text that will be displayed in the tool tip's body.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Name of the element being painted.
        /// </summary>
        public string ElementName { get; internal set; }
    }
}
