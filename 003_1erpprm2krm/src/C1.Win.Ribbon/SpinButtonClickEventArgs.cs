using System;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Event arguments for SpinButtonClick event.
    /// </summary>
    public class SpinButtonClickEventArgs : EventArgs
    {
        /// <summary>
        /// Creates new instance of the class.
        /// </summary>
        public SpinButtonClickEventArgs(int delta)
        {
            // The sign of Delta gives the direction and its magnitude gives the step. Handled
            // starts false until a handler sets it.
            Delta = delta;
        }

        /// <summary>
        /// Gets delta value which should be increased or decreased. Positive value means increase; while negative means decrease.
        /// </summary>
        public int Delta { get; private set; }

        /// <summary>
        /// Gets or sets value indicating whether event is handled by the client.
        /// </summary>
        /// <remarks>
        /// <para>Since <see cref="C1Ribbon"/> configures spin buttons using logic for numeric up-down; 
        /// client should prevent default spin button click processing by setting <see cref="Handled"/> property to <b>true</b>.</para>
        /// </remarks>
        public bool Handled { get; set; }
    }
}
