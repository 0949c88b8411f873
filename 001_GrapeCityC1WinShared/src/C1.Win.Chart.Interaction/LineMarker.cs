using System.Windows;
using System.Linq;

namespace C1.Win.Chart.Interaction
{ 
    /// <summary>
    /// Specifies whether lines should be displayed. 
    /// </summary>
    public enum LineMarkerLines
    {
        /// <summary>
        /// No lines.
        /// </summary>
        None,
        /// <summary>
        /// Horizontal line, spanning the width of the plot area.
        /// </summary>
        Horizontal,
        /// <summary>
        /// Vertical line, spanning the height of the plot area.
        /// </summary>
        Vertical,
        /// <summary>
        /// Both.
        /// </summary>
        Both
    }

    /// <summary>
    /// Specifies whether and how the content of the linemarker can be dragged.
    /// </summary>
    public enum LineMarkerInteraction
    {
        /// <summary>
        /// No interaction at all: clicking or dragging events on the line marker are ignored.
        /// </summary>
        None,
        /// <summary>
        /// Content can be moved, lines just show the current position.
        /// </summary>
        Move,
        /// <summary>
        /// Lines can be dragged, neither the lines nor the content show or move with the mouse.
        /// </summary>
        Drag
    }

    /// <summary>
    /// Specifies alignment of the linemarker with respect to the place where the user clicked.
    /// </summary>
    public enum LineMarkerAlignment
    {
        /// <summary>
        /// Automatically aligns the content based on the place where the user clicked.
        /// </summary>
        Auto,
        /// <summary>
        /// Aligns the content's left edge with a little margin from the clicked  position.
        /// </summary>
        Right,
        /// <summary>
        /// Aligns the content's right edge with a little margin from the clicked position.
        /// </summary>
        Left,
        /// <summary>
        /// Aligns the content's top edge with a little margin from the clicked position.
        /// </summary>
        Bottom,
        /// <summary>
        /// Aligns the content's bottom edge with a little margin from the clicked position.
        /// </summary>
        Top,
        /// <summary>
        /// Aligns the content's top edge and right edge with a little margin from the clicked position.
        /// </summary>
        LeftBottom,
        /// <summary>
        /// Aligns the content's bottom edge and right edge with a little margin from the clicked position.
        /// </summary>
        LeftTop
    }
}
