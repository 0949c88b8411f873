/*
 * Sizes and places the popup that shows a ribbon tab page opened from the tab strip. Its width is
 * the ribbon width, reduced to TabPopupWidth when that is positive and smaller. Its height is the
 * content-area constant for the current view mode plus the tab-pages-area margins. The popup sits
 * under the tab strip, aligned with the ribbon's left edge, or right edge in right-to-left layout.
 * Tooltips are moved to just below the popup at the hovered element's edge.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using C1.Framework;
using C1.Win.Ribbon;
using C1.Win.SuperTooltip;

internal class TabPagePopupLayout : DropDownForm
{
    public TabPagePopupLayout(TabDropDown owner)
        : base(owner)
    {
        AcceptsFocus = true;
        IsEnterBlocked = true;
    }

    protected override void PositionPopup(ref int x, ref int y, ref int width, ref int height, Rectangle excludeArea)
    {
        ContentView.AutoSizeElement = AutoSizeElement.Both;
        C1Ribbon ribbon = (C1Ribbon)OwnerDropDown.RibbonItem.RibbonControl;

        // compute width
        width = ribbon.Width;

        // compute height
        if (ribbon.ViewMode == ViewMode.Simplified)
        {
            height = LogicalToDeviceUnits(ribbon.RibbonStyle.ConstSet[StyleConst.SimplifiedContentAreaHeight]);
        }
        else
        {
            height = LogicalToDeviceUnits(ribbon.RibbonStyle.ConstSet[StyleConst.ContentAreaHeight]);
        }
        height += ribbon.Root.RibbonStyleSet[XRibbonStyles.TabPagesArea].Margins.Height;

        // compute postion

        Rectangle screen = Screen.FromControl(ribbon).WorkingArea;

        // The tab strip's screen rectangle gives the vertical position. When the ribbon has a
        // parent, its horizontal extent is replaced by the ribbon's own screen bounds.
        Rectangle rectangleTabstrip = ribbon.GetBounds(ribbon.Root.TabStrip) ;
        rectangleTabstrip = ribbon.RectangleToScreen(rectangleTabstrip);

        if (ribbon.Parent != null)
        {
            Rectangle innerRect = ribbon.Parent.RectangleToScreen(ribbon.Bounds);
            rectangleTabstrip.X = innerRect.X;
            rectangleTabstrip.Width = innerRect.Width;
        }

        if (!OwnerDropDown.IsRightToLeft)
        {
            x = rectangleTabstrip.X;
            if (ribbon.TabPopupWidth > 0 && ribbon.TabPopupWidth < width)
            {
                width = ribbon.TabPopupWidth;
            }
        }
        else
        {
            x = rectangleTabstrip.Right - width;
            // In right-to-left layout the right edge stays fixed while narrowing: width 800 and
            // TabPopupWidth 600 move x right by 200 and set width to 600.
            if (ribbon.TabPopupWidth > 0 &&
                ribbon.TabPopupWidth < width)
            {
                x += (width - ribbon.TabPopupWidth);
                width = ribbon.TabPopupWidth;
            }
        }

        y = rectangleTabstrip.Bottom;
        // When there is no room below, the popup is placed above, with the caption area's height
        // also subtracted; there is no further check against the screen top.
        if (y + height > screen.Bottom)
        {
            y = rectangleTabstrip.Bottom - ribbon.Root.TitleBar.CaptionArea.Height - height;
        }
    }

    protected override System.Drawing.Color GetBackColor(C1.Win.Ribbon.RibbonStyle style)
    {
        return style.ColorSet[StyleColor.TabBackground];
    }

    internal override AccessibleRole AccessibilityRole
    {
        get { return AccessibleRole.Pane; }
    }

    protected override void OnTooltipPopup(C1.Win.SuperTooltip.PopupEventArgs e)
    {
        // Balloon tooltips keep their own location.
        if (ContentView.EffectiveTooltip.IsBalloon)
        {
            return;
        }
        Point pt = ContentView.PointToClient(e.Location);
        Element elem = ContentView.HitTest(pt);
        // Walks up from the hit element to the nearest IRibbonElement; with none, the location is
        // left unchanged.
        while (elem != null && !(elem is IRibbonElement))
        {
            elem = elem.Parent;
        }
        if (elem == null)
        {
            return;
        }
        bool rightToLeft = OwnerDropDown.IsRightToLeft;
        Rectangle r;

        // Chooses the tooltip's X from the element kind. A group uses its label's edge. A group
        // button uses its own edge inset by 1 pixel. An item uses its ribbon element's edge. A
        // group with a launcher uses the launcher part's edge moved 2 pixels outward. Anything
        // else keeps the default location.
        if (elem is XRibbonGroup)
        {
            r = ContentView.GetBounds(((XRibbonGroup)elem).LabelElement);
            pt.X = rightToLeft ? r.Right : r.X;
        }
        else if (elem is XRibbonGroupButton)
        {
            r = ContentView.GetBounds(elem);
            pt.X = rightToLeft ? r.Right - 1 : r.X + 1;
        }
        else
        {
            IRibbonItem ownerItem = ((IRibbonElement)elem).RibbonItem;
            RibbonItem itemButton = ownerItem as RibbonItem;
            if (itemButton != null)
            {
                r = ContentView.GetBounds(itemButton.XRibbonElement);
                pt.X = rightToLeft ? r.Right : r.X;
            }
            else
            {
                RibbonGroup group = ownerItem as RibbonGroup;
                if (group != null && group.HasLauncherButton)
                {
                    r = ContentView.GetBounds(group.XRibbonGroup.GroupButtonPart);
                    pt.X = rightToLeft ? r.Right + 2 : r.X - 2;
                }
                else
                {
                    return;
                }
            }
        }

        // Places the tooltip one pixel below the content view's bottom edge before converting to
        // screen coordinates.
        pt.Y = this.ContentView.Bottom;
        pt.Y += 1;
        e.Location = this.ContentView.PointToScreen(pt);
    }
}
