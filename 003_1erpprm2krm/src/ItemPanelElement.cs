/*
 * Lays out a panel of ribbon elements with its own top and bottom margins. It uses the same hide
 * and restore scheme as the collapsible group: hidden children sit in a list in their original
 * order, and GetOverflowItems reads the visible ones from it. TopMargin and BottomMargin store
 * logical values, and ApplyStyleSet or the setters turn them into device units on a copy of the
 * toolbar style. The panel accepts most draggable elements, but not another panel.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;
using System.Collections;


internal class ItemPanelElement : XRibbonElement
{
    List<XRibbonElement> _hiddenItems;
    /// <summary>
    /// Logical units. ApplyStyleSet and the margin setters use this for the top margin and the next
    /// field for the bottom margin.
    /// </summary>
    int _captionMargin = 5;
    int _itemMargin = 3;

    internal ItemPanelElement(IRibbonItem item)
        : base(item)
    {
        ForceFullView = true;
        SetFlags(true, false);
        _hiddenItems = new List<XRibbonElement>();
    }

    internal IEnumerable<XRibbonElement> GetOverflowItems()
    {
        return _hiddenItems.Where(x => x.IsVisibleElement);
    }

    internal void HideAllChildren()
    {
        // Inserting at the front keeps items hidden earlier after these, so the original order is
        // kept.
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
            // The hidden items came from the end, so appending them restores the original order.
            Children.AddRange(_hiddenItems);
            _hiddenItems.Clear();
        }
    }

    internal int TopMargin
    {
        get { return _captionMargin; }
        set
        {
            _captionMargin = value;
            // Before ApplyStyleSet runs, Style may be null. The value is only stored, and
            // ApplyStyleSet applies it later.
            if (Style != null)
            {
                var t = Style.Margins;
                // Rebuilds the top and bottom margins from both stored values, keeps left and
                // right, then updates so the new margins take effect.
                Style.Margins = new Thickness(t.Left, RibbonItem.LogicalToDeviceUnits(_captionMargin), t.Right, RibbonItem.LogicalToDeviceUnits(_itemMargin));
                PerformUpdate();
            }
        }
    }

    internal int BottomMargin
    {
        get { return _itemMargin; }
        set
        {
            _itemMargin = value;
            if (Style != null)
            {
                var t = Style.Margins;
                // Same rebuild as TopMargin, so changing one margin never drops the other.
                Style.Margins = new Thickness(t.Left, RibbonItem.LogicalToDeviceUnits(_captionMargin), t.Right, RibbonItem.LogicalToDeviceUnits(_itemMargin));
                PerformUpdate();
            }
        }
    }

    internal override bool ShowsIcon
    {
        get { return true; }
    }

    public override bool CanAcceptDrop(XRibbonElement dragElement)
    {
        // Blocks dropping a panel into a panel.
        return dragElement.IsDraggable && !(dragElement is ItemPanelElement);
    }

    public override Element HitTest(System.Drawing.Point pt)
    {
        if (!this.DoesDrawChildren())
        {
            return base.HitTest(pt);
        }
        if (!Visible) return null;
        pt.Offset(-this.Bounds.X, -this.Bounds.Y);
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

    internal override void ApplyStyleSet(XStyleSet styleSet)
    {
        // Margins are then set on this cloned style, not on the entry in the style set.
        Style = styleSet[XCommonStyles.ToolBar].Clone();
        // As a toolbar subitem the panel keeps the toolbar style's margins. Otherwise left and
        // right become 0.
        if (!this.IsToolBarSubitem)
        {
            Style.Margins = new Thickness(0, RibbonItem.LogicalToDeviceUnits(_captionMargin), 0, RibbonItem.LogicalToDeviceUnits(_itemMargin));
        }
        // Runs after Style is assigned, so the base class sees the panel's own style.
        base.ApplyStyleSet(styleSet);
    }

    protected override void OnStateChanged(ElementFlags oldState)
    {
        base.OnStateChanged(oldState);
        if (IsHot ^ (0 != (oldState & ElementFlags.Hovered)))
        {
            OnHotStateChanged();
        }
    }
}
