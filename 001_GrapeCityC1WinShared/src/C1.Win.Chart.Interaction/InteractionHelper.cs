using System.Windows;

namespace C1.Win.Chart.Interaction
{
    /// <summary>
    /// Represents flags that determines which limit are affected during zooming or panning.
    /// </summary>
    public enum GestureMode
    {
        /// <summary>
        /// Neither axis should be zoomed or panned.
        /// </summary>
        None = 0x00,
        /// <summary>
        /// Only X axis.
        /// </summary>
        X = 0x01,
        /// <summary>
        /// Only Y axis.
        /// </summary>
        Y = 0x02,
        /// <summary>
        /// Both X and Y axes should be affected.
        /// </summary>
        XY = 0x03
    }
}
