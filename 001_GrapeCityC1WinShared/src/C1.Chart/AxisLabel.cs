using System.ComponentModel;
namespace C1.Chart
{
    /// <summary>
    /// Hidden from IntelliSense lists; pairs an axis Value with its display Label and Rect.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class AxisLabel
    {
        /// <summary>
        /// Value to identify the position.
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// display label.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// The Rect of the label.
        /// </summary>
        public _Rect Rect { get; set; }
    }
}
