using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace C1.Framework
{
    public partial class Element
    {
        /// <summary>Occurs when the element gets the focus of its host.</summary>
        public event EventHandler GotFocus;

        /// <summary>Occurs when the element loses the focus of its host.</summary>
        public event EventHandler LostFocus;

        /// <summary>Occurs when <see cref="Visible"/> changes.</summary>
        public event EventHandler VisibleChanged;

        /// <summary>Occurs when <see cref="Enabled"/> changes.</summary>
        public event EventHandler EnabledChanged;

        private void RaiseStateEvents(ElementFlags changed)
        {
            if ((changed & ElementFlags.Hidden) != 0)
                VisibleChanged?.Invoke(this, EventArgs.Empty);
            if ((changed & ElementFlags.Disabled) != 0)
                EnabledChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Converts a point of the host control's client area to screen coordinates.</summary>
        public Point PointToScreen(Point p)
        {
            return HostControl != null ? HostControl.PointToScreen(p) : p;
        }
    }
}
