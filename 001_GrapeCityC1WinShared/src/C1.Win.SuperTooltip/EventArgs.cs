using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.SuperTooltip
{
    /// <summary>
    /// Provides data for the <see cref="C1SuperTooltipBase.Popup"/> event: the tooltip can be moved, its text changed, or its display cancelled.
    /// </summary>
    public class PopupEventArgs : CancelEventArgs
    {
        /// <summary>Creates the event data for a tooltip about to show over a control.</summary>
        public PopupEventArgs(Control control, Point location, string text)
        {
            Control = control;
            Location = location;
            Text = text;
        }

        /// <summary>Gets the control the tooltip is shown for.</summary>
        public Control Control { get; }

        /// <summary>Gets or sets the screen location of the tooltip's top left corner.</summary>
        public Point Location { get; set; }

        /// <summary>Gets or sets the text the tooltip shows.</summary>
        public string Text { get; set; }
    }

    /// <summary>Represents the method that handles the <see cref="C1SuperTooltipBase.Popup"/> event.</summary>
    public delegate void PopupEventHandler(object sender, PopupEventArgs e);

    /// <summary>
    /// Provides data for the <see cref="C1SuperTooltipBase.LinkClicked"/> event: the link (an &lt;a href&gt; of the tooltip text) the user clicked.
    /// </summary>
    public class C1SuperLabelLinkClickedEventArgs : System.EventArgs
    {
        /// <summary>Creates the event data for a clicked link.</summary>
        public C1SuperLabelLinkClickedEventArgs(MouseButtons button, string hRef, string target)
        {
            Button = button;
            HRef = hRef;
            Target = target;
        }

        /// <summary>Gets the mouse button that clicked the link.</summary>
        public MouseButtons Button { get; }

        /// <summary>Gets the href attribute of the link.</summary>
        public string HRef { get; }

        /// <summary>Gets the target attribute of the link.</summary>
        public string Target { get; }
    }

    /// <summary>Represents the method that handles the <see cref="C1SuperTooltipBase.LinkClicked"/> event.</summary>
    public delegate void C1SuperLabelLinkClickedEventHandler(object sender, C1SuperLabelLinkClickedEventArgs e);

    /// <summary>
    /// Specifies the background gradient of a tooltip: from white at the top to a tint at the bottom
    /// (the values of the themes' tooltip gradient).
    /// </summary>
    public enum ToolTipGradient
    {
        /// <summary>No gradient: the tooltip is filled with its BackColor.</summary>
        None = 0,
        /// <summary>White to the tooltip's BackColor.</summary>
        Automatic = 1,
        /// <summary>White to silver.</summary>
        Silver = 2,
        /// <summary>White to blue.</summary>
        Blue = 3,
        /// <summary>White to gold.</summary>
        Gold = 4,
        /// <summary>White to olive.</summary>
        Olive = 5,
        /// <summary>White to pale blue-grey.</summary>
        Vista = 6,
    }

    /// <summary>
    /// Specifies how the background image of a tooltip is laid out.
    /// </summary>
    public enum BackgroundImageLayout
    {
        /// <summary>At the top left corner, actual size.</summary>
        None = 0,
        /// <summary>Tiled over the tooltip.</summary>
        Tile = 1,
        /// <summary>Centered, actual size.</summary>
        Center = 2,
        /// <summary>Stretched over the tooltip.</summary>
        Stretch = 3,
        /// <summary>Enlarged to fit, keeping its aspect ratio.</summary>
        Zoom = 4,
        /// <summary>Stretched horizontally, tiled vertically.</summary>
        TileStretch = 5,
    }
}
