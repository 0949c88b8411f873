using System.Collections.Generic;
using System.Windows.Forms;

namespace C1.Framework.Accessibility
{
    /// <summary>
    /// An element that accessibility clients see as an object of its own.
    /// </summary>
    public interface IAccessibleElement
    {
        /// <summary>Gets the element.</summary>
        Element Element { get; }
        /// <summary>Gets the role of the object.</summary>
        AccessibleRole Role { get; }
        /// <summary>Gets the name of the object.</summary>
        string Name { get; }
        /// <summary>Gets or sets the value of the object.</summary>
        string Value { get; set; }
        /// <summary>Gets the state of the object.</summary>
        AccessibleStates State { get; }
        /// <summary>Gets the accessible children.</summary>
        List<IAccessibleElement> Children { get; }
        /// <summary>Gets the description of the default action.</summary>
        string DefaultAction { get; }
        /// <summary>Performs the default action.</summary>
        void DoDefaultAction();
        /// <summary>Gives the object the focus.</summary>
        void Focus();
    }
}
