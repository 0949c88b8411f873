/*
 * Holds a group's toggle buttons and can move them out of Children into a private hidden list when
 * space runs short, then put them back. HideLastChild and HideAllChildren move children into the
 * hidden list, GetOverflowItems reads the visible ones from it, and RestoreHiddenChildren moves
 * them back. Hit testing looks through the children itself. The orientation and style come from
 * where the group is placed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;
using System.Collections;

internal class CollapsibleGroupElement : XRibbonElement
{
    /// <summary>
    /// Kept in the original order because each hide inserts at index 0. Example: children A,B,C;
    /// HideLastChild twice leaves child A and hidden B,C.
    /// </summary>
    readonly List<XRibbonElement> _hiddenItems;
    bool keepOpen;

    internal CollapsibleGroupElement(IRibbonItem item)
        : base(item)
    {
        KeepOpen = true;
        ForceFullView = true;
        SetFlags(true, false);
        _hiddenItems = new List<XRibbonElement>();
    }

    internal bool KeepOpen
    {
        get { return keepOpen; }
        set { keepOpen = value; }
    }

    internal IEnumerable<XRibbonElement> GetOverflowItems()
    {
        return _hiddenItems.Where(x => x.IsVisibleElement);
    }

    internal void HideAllChildren()
    {
        // Inserting at the front places items hidden earlier after these, so the order stays the
        // same.
        _hiddenItems.InsertRange(0, Children.Cast<XRibbonElement>());
        Children.Clear();
    }

    internal void HideLastChild()
    {
        XRibbonElement item = Children.Last as XRibbonElement;
        if (item != null)
        {
            Children.Remove(item);
            _hiddenItems.Insert(0, item);
        }
    }

    internal void RestoreHiddenChildren()
    {
        if (_hiddenItems.Count > 0)
        {
            // The hidden items were always taken from the end, so appending them rebuilds the
            // original order.
            Children.AddRange(_hiddenItems);
            _hiddenItems.Clear();
        }
    }

    internal override bool ShowsIcon
    {
        get { return true; }
    }

    public override bool CanAcceptDrop(XRibbonElement dragElement)
    {
        // Only toggle buttons may be dropped into the group.
        return dragElement is XRibbonToggleButton;
    }

    public override Element HitTest(System.Drawing.Point pt)
    {
        if (!this.DoesDrawChildren())
        {
            return base.HitTest(pt);
        }
        if (!Visible) return null;
        // Child hit tests get the point relative to this element's origin.
        pt.Offset(-this.Bounds.X, -this.Bounds.Y);
        // Last child first, so later children take precedence where bounds overlap.
        for (int i = Children.Count - 1; i >= 0; i--)
        {
            var c = Children[i];
            if (c is XRibbonElement)
            {
                var elem = c.HitTest(pt);
                if (elem != null) return elem;
            }
        }
        return null;
    }

    override internal void ApplyStyleSet(XStyleSet styleSet)
    {
        base.ApplyStyleSet(styleSet);
        foreach (XRibbonElement item in Children) // the toggle buttons (XRibbonElement applies no style to its children)
            item.ApplyStyleSet(styleSet);
        
        // Other placements keep the style and orientation that the base class set.
        if (IsInQuickAccessToolBar || IsContentSupplyPane || IsInGroupPopup)
        {
            base.Orientation = Orientation.Vertical;
            base.Style = styleSet[XCommonStyles.DropDownToggleGroup];
        }
        else if (IsInHeaderToolBar || IsInToolValueItem || IsToolBarSubitem)
        {
            base.Orientation = Orientation.Horizontal;
            base.Style = styleSet[XCommonStyles.SpreadContents];
        }
    }

    protected override void OnStateChanged(ElementFlags oldState)
    {
        base.OnStateChanged(oldState);
        // XOR is true only when hot differs from the old Hovered flag, so this fires on entering
        // or leaving hover and on no other state change.
        if (IsHot ^ (0 != (oldState & ElementFlags.Hovered)))
        {
            OnHotStateChanged();
        }
    }
}
