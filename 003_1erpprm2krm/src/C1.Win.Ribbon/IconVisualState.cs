/*
 * Two icon states: Normal at zero and Pressed.
 */
using System.ComponentModel;

namespace C1.Win.Ribbon
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum IconVisualState
    {
        Normal = 0,
        Pressed = 1,
    }
}
