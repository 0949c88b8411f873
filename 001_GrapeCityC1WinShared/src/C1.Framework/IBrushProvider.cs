using System.Drawing;

namespace C1.Framework
{
    /// <summary>
    /// Gives the brush that fills an element (a style's back brush), made for the element's bounds.
    /// </summary>
    public interface IBrushProvider
    {
        /// <summary>
        /// Gets whether the caller disposes of each brush it gets (the brush was made for those bounds only).
        /// </summary>
        bool DisposeBrushAfterUse { get; }

        /// <summary>
        /// Returns the brush that fills the specified bounds.
        /// </summary>
        Brush GetBrush(Rectangle bounds);

        /// <summary>
        /// Returns the color of the brush, or Color.Empty where it has no single color.
        /// </summary>
        Color GetBrushColor();
    }
}
