using System;
using System.Drawing;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Event arguments for SelectedViewChanged event.
    /// </summary>
    public class SelectedViewChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets view bounds (in context of translated ribbon coords) being selected. Read and be set by client.
        /// </summary>
        public Rectangle SelectedView { get; set; }
    }
}
