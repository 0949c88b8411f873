/*
 * Stacks combo box item elements in a vertical list, one row per child, and supplies the per-state
 * styles for those items. ApplyStyle fills the panel style from ComboBoxStyles.DropDown and
 * creates five named item styles. For an element styled "Item", GetActualStyle picks among them by
 * disabled, pressed and hot state, and UpdateStyle copies the chosen brush, border and fore color
 * into that element's dynamic style. Layout runs only while the panel is dirty, sizes the children
 * to a shared width and sets the panel's height to the sum of their heights.
 */
using C1.Framework;
using C1.Framework.Accessibility;
using C1.Win.Input.Base.Views;
using System;
using System.Collections.Generic;
using System.Drawing;

internal class DropDownPanel : InputPanel, IDropDownPanel, IDisposable, IAccessibleElementsHolder
{
    public DropDownPanel()
    {
    }

    /// <summary>
    /// Disposes each child's style and empties the child list before the base disposal. It returns
    /// at once if the panel is already disposed.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (this.IsDisposed)
        {
            return;
        }
        if (disposing && this.HasChildren)
        {
            foreach (Element child in this.Children)
            {
                if (child.Style != null)
                    child.Style.Dispose();
            }
            this.Children.Clear();
        }

        base.Dispose(disposing);
    }


    /// <summary>
    /// Returns all of the children
    /// </summary>
    public ElementList Items
    {
        get { return this.Children; }
    }

    /// <summary>
    /// Returns the Element
    /// </summary>
    /// <returns>the Element</returns>
    public Element GetElement()
    {
        return this;
    }

    /// <summary>
    /// Updates the height of all the elements.
    /// </summary>
    /// <param name="fixedHeight">the new height</param>
    public void SetItemHeight(int fixedHeight)
    {
        // scale to the current DPI from default
        fixedHeight = fixedHeight > -1 ? ScaleToDeviceDPI(fixedHeight) : fixedHeight;

        foreach (Element e in Children)
        {
            if (fixedHeight > -1 || fixedHeight == -1 && !e.AutoHeight)
                e.Height = fixedHeight;
        }
    }

    /// <summary>
    /// Gets the brush for the element depending on its hot state.
    /// </summary>
    /// <param name="e"></param>
    /// <returns></returns>
    public Brush GetPressedBrush(Element e)
    {
        // Returns the border brush of ItemHotPressed for a hot element and of ItemPressed
        // otherwise. The item's DrawSelected uses it for the selection highlight.
        string name = e.IsHot ? "ItemHotPressed" : "ItemPressed";
        var selStyle = GetStyle(name);
        return selStyle.BorderBrush;
    }

    /// <summary>
    /// Returns the height of the first child, if any
    /// </summary>
    /// <returns></returns>
    public int GetFirstItemHeight()
    {
        // Returns 0 for an empty panel.
        if (Children.Count == 0)
            return 0;

        return Children[0].Height;
    }

    /// <summary>
    /// The state checks run in priority order: disabled, then pressed (hot or not), then hot, then
    /// default. Names other than "Item" yield null.
    /// </summary>
    protected override Style GetActualStyle(string name, Element element)
    {
        if (name == "Item")
        {
            Style style;
            if (!element.IsEnabled)
                style = GetStyle("ItemDisabled");
            else if (element.IsPressed)
                style = GetStyle(element.IsHot ? "ItemHotPressed" : "ItemPressed");
            else if (element.IsHot)
                style = GetStyle("ItemHot");
            else style = GetStyle("ItemDefault");
            return style;
        }
        return null;
    }

    /// <summary>
    /// Expects baseStyle to be ComboBoxStyles. The panel's own style loses its border and corners,
    /// takes the font and is scaled to deviceDpi. The five item styles are created by name and
    /// filled from style.Item, ready for GetActualStyle.
    /// </summary>
    public void ApplyStyle(C1.Win.Themes.BaseStyle baseStyle, int deviceDpi)
    {
        C1.Win.Input.Styles.ComboBoxStyles style = baseStyle as C1.Win.Input.Styles.ComboBoxStyles;

        // CoreStyle
        if (this.Style == null)
        {
            this.Style = new Style();
        }
        style.DropDown.ApplyToStyle(this.Style);
        this.Style.Border = Thickness.Empty;
        this.Style.Font = style.Font;
        this.Style.Corners = Corners.Empty;
        C1.Win.Util.DpiHelper.ScaleToDPI(this.Style, deviceDpi);

        style.Item.Default.ApplyToStyle(this.CreateStyle("ItemDefault"));
        style.Item.Hot.ApplyToStyle(this.CreateStyle("ItemHot"));
        style.Item.Pressed.ApplyToStyle(this.CreateStyle("ItemPressed"));
        style.Item.HotPressed.ApplyToStyle(this.CreateStyle("ItemHotPressed"));
        style.Item.Disabled.ApplyToStyle(this.CreateStyle("ItemDisabled"));
    }

    /// <summary>
    /// For "Item", the style is chosen from the state of the element passed as parent, and only
    /// back brush, border, border brush and fore color are copied. Returning true marks the style
    /// as handled here.
    /// </summary>
    protected override bool UpdateStyle(DynamicStyle style, Element parent)
    {
        if (style.Name == "Item")
        {
            // make sure the dynamic style has the properties
            // required
            Style source = GetActualStyle(style.Name, parent);
            style.BackBrushProvider = source.BackBrushProvider;
            style.Border = source.Border;
            style.BorderBrush = source.BorderBrush;
            style.ForeColor = source.ForeColor;
            return true;
        }
        else
        {
            return base.UpdateStyle(style, parent);
        }
    }

    // placed by its view: its own layout (a row per item), not the dock panel's
    public override void SetBounds(Graphics g, Rectangle bounds)
    {
        Location = bounds.Location;
        Layout(g);
    }

    public override void Layout(Graphics g)
    {
        if (IsDirty)
        {
            // Simple layout for the children using full available width
            Rectangle r = this.ContentBounds;
            Point pt = r.Location;

            // Without AutoWidth, every child is given the content width (panel width minus the
            // style's horizontal spacing) before layout. With AutoWidth, each child gets -1 and is
            // laid out first.
            int contentWidth = -1;

            if (!AutoWidth)
            {
                contentWidth = Style.DeflateWidth(this.Width);
            }

            // ... this could cause a bit of a problem if the child element
            // requires a layout pass to resize itself appropriately

            foreach (Element e in Children)
            {
                e.Width = contentWidth;
            }


            int totalHeight = 0;
            int maxWidth = -1;

            // Visible children are stacked from the content top. For example, heights 20, 20 and
            // 24 give Y offsets 0, 20 and 40 and a total of 64. Hidden children take no space.
            foreach (Element e in Children)
            {
                if (e.Visible == false)
                    continue;

                if (e.IsDirty)
                    e.Layout(g);

                maxWidth = Math.Max(maxWidth, e.Width);

                int height = e.Height;
                totalHeight += height;
                e.Location = pt;

                pt.Y += height;
            }


            // The second pass gives each visible child the widest child's width and lays it out
            // again. In right-to-left, it right-aligns the child to the content's right edge. The
            // panel width is then that width plus the style's horizontal spacing.
            if (AutoWidth)
            {
                if (RightToLeft)
                {
                    pt.X += r.Width;
                }

                // layout the children
                foreach (Element e in Children)
                {
                    if (e.Visible == false)
                        continue;

                    e.Width = maxWidth;
                    if (RightToLeft)
                    {
                        e.Location = new Point(pt.X - maxWidth, e.Location.Y);
                    }
                    e.Layout(g);
                }

                this.SetWidth(Style.InflateWidth(maxWidth));
            }
            this.SetHeight(totalHeight);
            this.SetDirty(false);
        }
    }

    List<IAccessibleElement> IAccessibleElementsHolder.GetAccessibleElements()
    {
        return null;
    }

    #region IDropDownPanel members

    bool IDropDownPanel.RightToLeft
    {
        get { return this.RightToLeft; }
        set { this.RightToLeft = value; }
    }

    Style IDropDownPanel.Style2
    {
        get { return this.Style; }
    }

    /// <summary>
    /// Marks the panel itself dirty, which is what lets the next Layout call run its pass.
    /// </summary>
    void IDropDownPanel.SetChildrenDirty(bool dirty)
    {
        this.SetDirty(dirty);
    }

    #endregion
}
