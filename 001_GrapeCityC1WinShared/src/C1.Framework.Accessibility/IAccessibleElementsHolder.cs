using System.Collections.Generic;

namespace C1.Framework.Accessibility
{
    /// <summary>
    /// An element whose accessible children are elements of its own tree.
    /// </summary>
    public interface IAccessibleElementsHolder
    {
        /// <summary>Gets the visible accessible elements, in the order clients see them.</summary>
        List<IAccessibleElement> GetAccessibleElements();
    }
}
