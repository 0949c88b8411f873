using System;
using System.Collections.Generic;
using System.Drawing;
using C1.Win.Util;

namespace C1.Win.Accessibility
{
    /// <summary>
    /// An object (control, form, item) that a <see cref="UiaItem"/> reports state, bounds and focus of.
    /// </summary>
    public interface ISupportUia
    {
        /// <summary>Gets whether the object is visible.</summary>
        bool Visible { get; }
        /// <summary>Gets whether the object is enabled.</summary>
        bool Enabled { get; }
        /// <summary>Gets whether the object is scrolled or hidden out of view.</summary>
        bool IsOffscreen { get; }
        /// <summary>Gets the object this one is part of, or null.</summary>
        ISupportUia Parent { get; }
        /// <summary>Gets the location of the object.</summary>
        Point Location { get; }
        /// <summary>Gets the size of the object.</summary>
        Size Size { get; }
        /// <summary>Gets the name UI Automation gives the object.</summary>
        string UiaName { get; }

        /// <summary>Occurs when <see cref="Visible"/> changes.</summary>
        event EventHandler VisibleChanged;
        /// <summary>Occurs when <see cref="Enabled"/> changes.</summary>
        event EventHandler EnabledChanged;
        /// <summary>Occurs when the bounds change.</summary>
        event EventHandler<BoundsChangedEventArgs> BoundsChanged;
        /// <summary>Occurs when the object gets the focus.</summary>
        event EventHandler GotFocus;
        /// <summary>Occurs when the object loses the focus.</summary>
        event EventHandler LostFocus;

        /// <summary>Gives the focus to the object.</summary>
        void SetFocus();
    }

    /// <summary>
    /// An object whose parts UI Automation shows as the children of its <see cref="UiaItemContainer"/>.
    /// </summary>
    public interface ISupportUiaContainer
    {
        /// <summary>Gets new UI Automation items for the parts, in order.</summary>
        IEnumerable<UiaItem> InnerItems { get; }
    }
}
