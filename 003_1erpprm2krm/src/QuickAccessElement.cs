/*
 * Quick-access toolbar container: it cannot be dragged itself but accepts other draggable
 * elements, except item panels. Its style and height come from the current ribbon style. Hit
 * testing checks children last to first in local coordinates.
 */
using C1.Framework;
using C1.Win.Ribbon;

internal class QuickAccessElement : XRibbonElement
{
    internal QuickAccessElement(IRibbonItem item) : base(item) { }

    public override bool IsDraggable
    {
        get { return false; }
    }

    public override bool CanAcceptDrop(XRibbonElement dragElement)
    {
        return dragElement.IsDraggable && !(dragElement is ItemPanelElement);
    }

    public override Element HitTest(System.Drawing.Point pt)
    {
        if (!this.DoesDrawChildren())
        {
            return base.HitTest(pt);
        }
        if (!Visible) return null;
        // Children receive the point relative to this element's origin.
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
        Style = styleSet[XRibbonStyles.TopToolBar];
        // The height is the style's QAT item height constant, scaled from logical to device units.
        Height = RibbonItem.LogicalToDeviceUnits(styleSet.CurrentRibbonStyle.ConstSet[StyleConst.QatItemHeight]);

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

    internal bool HasVisibleChildren
    {
        // True when the bar is visible and has at least one child. The children's own visibility
        // is not checked.
        get { return Visible && Children.Count > 0; }
    }
}
