using System;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Event arguments for <see cref="C1ToolTip.LinkClicked"/> event.
    /// </summary>
    public class ToolTipLinkClickedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates new instance of the class.
        /// </summary>
        public ToolTipLinkClickedEventArgs(MouseButtons button, string hRef, string target)
        {
            // All three values are fixed for handlers. Button can be any MouseButtons value, so a
            // handler meant only for left clicks has to test it.
            Button = button;
            HRef = hRef;
            Target = target;
        }

        /// <summary>
        /// The mouse button that was clicked.
        /// </summary>
        public MouseButtons Button { get; private set; }
        /// <summary>
        /// Address of the link clicked.
        /// </summary>
        public string HRef { get; private set; }
        /// <summary>
        /// Target specified for the link clicked.
        /// </summary>
        public string Target { get; private set; }
    }
}
