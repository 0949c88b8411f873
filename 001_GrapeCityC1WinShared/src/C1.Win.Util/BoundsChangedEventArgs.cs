using System;
using System.Drawing;

namespace C1.Win.Util
{
    /// <summary>
    /// Provides data for an event raised when the bounds of a control, form or element change.
    /// </summary>
    public class BoundsChangedEventArgs : EventArgs
    {
        /// <summary>Creates the event data from the bounds before and after the change.</summary>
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
