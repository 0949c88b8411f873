using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;

/// <summary>
/// The element of an entry of a list in the application menu (a recent document): a row of the entry's own
/// elements (its button, label, pin) that is hot as a whole, is clicked as a whole and has one key tip.
/// </summary>
internal class RibbonListEntryElement : XRibbonElement, IPopupLocator
{
    /// <summary>
    /// The row itself answers hit tests, so the pointer and clicks land on the entry as a whole.
    /// </summary>
    internal RibbonListEntryElement(IRibbonItem ribbonItem)
        : base(ribbonItem)
    {
        HitTestable = true;
    }

    internal override void ApplyStyle(XStyleSet styleSet)
    {
        // The entry's style is set and its children take their styles from the same set before the
        // base pass runs.
        Style = styleSet[XAppMenuStyles.ListItem];
        foreach (Element e in Children)
            if (e is XRibbonElement x)
                x.SetStyle(styleSet);
        base.ApplyStyle(styleSet);
    }

    /// <summary>Adds the key tips of the entry's elements.</summary>
    internal void CollectChildItems(List<IPopupLocator> list)
    {
        foreach (Element e in Children)
            if (e.Visible && e is IPopupLocator l)
                list.Add(l);
    }

    /// <summary>The entry was clicked (or one of its elements that does not select itself).</summary>
    public override void OnClick(EventArgs e)
    {
        // A disabled entry raises no Click, whether it is reached by mouse or by key tip.
        if (!IsEnabled)
            return;
        PrepareAction();
        RibbonControl?.RaiseRibbonEvent(RibbonItem, RibbonEventType.Click);
    }

    internal override void ExecuteDefaultAction() => OnClick(EventArgs.Empty);

    public override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        // A left release clicks only while the row is hot. A disabled entry never becomes hot, so
        // it never clicks.
        if (e.Button == MouseButtons.Left && IsHot)
            OnClick(EventArgs.Empty);
        else if (e.Button == MouseButtons.Right)
            ProcessRightButtonUp(e);
    }

    public override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        if (e.Button == MouseButtons.Right)
            OnMouseDownRClick(e);
    }

    public override void OnMouseEnter(EventArgs e)
    {
        base.OnMouseEnter(e);
        IsHot = IsEnabled;
    }

    public override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        IsHot = false;
    }

    protected override AccessibleRole AccRole => AccessibleRole.ListItem;

    string IPopupLocator.GetDisplayName() => TextOfQATButton();

    Point IPopupLocator.ComputePopupLocation(Size size, Rectangle bounds) => GetGlyphLocation(size, bounds);

    /// <summary>The key tip of the entry was typed: the entry is clicked.</summary>
    IPopupManager IPopupLocator.GetOwner()
    {
        // The click happens as a side effect of asking for the owner. Null is returned after it.
        ExecuteDefaultAction();
        return null;
    }
}
