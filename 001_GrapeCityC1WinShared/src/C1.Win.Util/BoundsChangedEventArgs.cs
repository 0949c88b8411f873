using System;
using System.Drawing;

namespace C1.Win.Util
{
    /// <summary>
    /// The bounds of a control or window before and after they changed.
    /// </summary>
    public class BoundsChangedEventArgs : EventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public BoundsChangedEventArgs(Rectangle oldBounds, Rectangle newBounds)
        {
            OldBounds = oldBounds;
            NewBounds = newBounds;
        }

        /// <summary>Gets the bounds before the change.</summary>
        public Rectangle OldBounds { get; }

        /// <summary>Gets the bounds after the change.</summary>
        public Rectangle NewBounds { get; }
    }
}
