/*
 * Positions a drop-down whose content is a QatShevronPane. It resets the pane's shevron scroll to
 * the start, hides its scroll buttons, and lays everything out at natural size with width and
 * height -1. That size plus 4 pixels becomes the popup size, capped at the screen width. The popup
 * aligns with the owner's left edge, or its right edge in right-to-left layout, and opens below
 * the owner or flips above when the bottom would overflow.
 */
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms.VisualStyles;



internal class ScrollablePopupLayout : DropDownForm
{
    private QatShevronPane contentView;

    public ScrollablePopupLayout(XRibbonDropDownBase owner)
        : base(owner)
    {
        contentView = owner.PopupContent as QatShevronPane;
        AcceptsFocus = true;
        IsEnterBlocked = true;
        UsesStyledBackground = true;
    }
    protected override void PositionPopup(ref int x, ref int y, ref int width, ref int height, Rectangle excludeArea)
    {
        bool rightToLeft = ((C1Ribbon)OwnerDropDown.RibbonItem.RibbonControl).IsRightToLeftLayout;
        contentView.ShevronScroll.ScrollPosition = Point.Empty;
        contentView.ShevronScroll.ButtonPrevious.Visible = false;
        contentView.ShevronScroll.ButtonNext.Visible = false;
        contentView.ShevronScroll.Width = -1;
        contentView.ScrollSurface.Width = -1;
        contentView.Width = -1;
        contentView.Height = -1;
        using (Graphics g = this.ContentView.CreateGraphics())
        {
            contentView.Layout(g);
        }
        width = contentView.Width;
        height = contentView.Height;
        // Excess width is taken from the shevron scroll area. Content measuring 1300 wide on a
        // 1280-wide screen gives decWidth 20 and width 1280, and the shevron scroll becomes 20
        // pixels narrower than the scroll surface.
        width += 4;
        height += 4;
        Rectangle screen = Screen.FromRectangle(excludeArea).WorkingArea;
        int decWidth = 0;
        if (width > screen.Width)
        {
            decWidth = width - screen.Width;
            width = screen.Width;
        }
        if (decWidth > 0)
        {
            contentView.ShevronScroll.Width = contentView.ScrollSurface.Width - decWidth;
        }
        if (!rightToLeft)
        {
            x = excludeArea.X;
            if (x + width > screen.Right)
            {
                x = screen.Right - width;
            }
        }
        else
        {
            // Right-to-left placement has no separate right-edge check; the left-edge clamp below
            // applies to both directions.
            x = excludeArea.Right - width;
        }
        if (x < screen.Left)
        {
            x = screen.Left;
        }
        y = excludeArea.Bottom;
        // Flips above the owner without a further check against the screen top.
        if (y + height > screen.Bottom)
        {
            y = excludeArea.Top - height;
        }
    }

    internal override AccessibleRole AccessibilityRole
    {
        get
        {
            return AccessibleRole.Pane;
        }
    }
}
