/*
 * Exposes the IRibbonItem tied to an element.
 */
using System.ComponentModel;

namespace C1.Win.Ribbon
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IRibbonElement
    {
        IRibbonItem RibbonItem { get; }
    }
}
