/*
 * Picks which child list GetItems or GetElements on IRibbonItem returns.
 */
using System.ComponentModel;

namespace C1.Win.Ribbon
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum ItemListType
    {
        Items = 0,
        RightPaneItems = 1,
        ExtraItems = 2,
        LeftPaneItems = 3,
    }
}
