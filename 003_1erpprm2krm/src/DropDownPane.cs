/*
 * Two drop-down parts of the ribbon. A horizontal scroll panel adjusts its scroll position once
 * for a given target after layout, and keeps its scroll buttons hot and pressed while the mouse is
 * over them in the popup's content view. A tab popup pane places a row of groups in a dock panel,
 * with a TabArrowPanel docked right, and applies styles to the group buttons, groups and arrow
 * panel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using C1.Framework;
using C1.Win.Ribbon;

using Enum = System.Enum;

internal class HorizontalDropDownScrollPanel : ScrollableStackPanel
{
    XRibbonDropDownBase _owner;
    /// <summary>
    /// One-shot target set by SetScrollTarget; it is cleared by the first layout that finds a popup
    /// content view.
    /// </summary>
    Element _scrollTarget;

    internal HorizontalDropDownScrollPanel(XRibbonDropDownBase owner)
    {
        _owner = owner;
        Orientation = Orientation.Horizontal;
    }

    internal void SetScrollTarget(Element target)
    {
        this._scrollTarget = target;
    }
    public override void Layout(Graphics g)
    {
        XView rightView = null;
        if (_owner.PopupForm != null)
        {
            rightView = _owner.PopupForm.ContentView;
        }
        // Taken before the base layout: whether the previous button was hidden, and whether either
        // scroll button was hot.
        var da = ButtonPrevious.Visible == false;
        var hot = (ButtonPrevious.IsHot || ButtonNext.IsHot);
        base.Layout(g);

        if (_scrollTarget != null && rightView != null)
        {
            // Only when this layout just made both buttons appear, and the target fits beside
            // them, the scroll position moves left by one button. With Width=300 and
            // ButtonSize=20, available is 260, so a 250-wide target shifts X by -20.
            if (da && ButtonPrevious.Visible && ButtonNext.Visible)
            {
                var targetWidth = _scrollTarget.Width;
                var availableWidth = this.Width - (ButtonSize * 2);
                if (targetWidth <= availableWidth)
                {
                    var pos = this.ScrollablePanel.ScrollPosition;
                    pos.X -= ButtonSize;
                    this.ScrollablePanel.ScrollPosition = pos;
                }
            }
            _scrollTarget = null;
        }
        if (hot && (rightView != null))
        {
            // The screen mouse position is converted to content-view coordinates before
            // hit-testing the buttons.
            Point pt = rightView.PointToClient(Control.MousePosition);
            ChangeScrollButtonHot(rightView, ButtonPrevious, pt); // for caption hovering in right pane when list scrolling
            ChangeScrollButtonHot(rightView, ButtonNext, pt);
        }
    }

    static void ChangeScrollButtonHot(XView XView, RepeatButtonElement scrollButton, Point point)
    {
        // This only ever sets hot and pressed; a button outside the point keeps its current flags.
        if (scrollButton.Visible)
        {
            if (XView.GetBounds(scrollButton).Contains(point))
            {
                scrollButton.IsHot = true;
                scrollButton.IsPressed = true;
            }
        }
    }
}
internal class DropDownPane : XRibbonDropDownPane
{
    TabArrowPanel _scrollable;
    public RowPanel GroupPanel { get; private set; }

    internal DropDownPane(TabDropDown owner)
        : base(owner)
    {
        GroupPanel = new RowPanel();

        // DockPanel encloses the 2 panels.
        DockPanel panel = new DockPanel();
        panel.AddChild(GroupPanel, DockStyle.Fill);

        Children.Add(panel);
        C1Ribbon ribbon = owner.RibbonItem.RibbonControl as C1Ribbon;
        // The scroll arrow panel is built from the root element of the owner's C1Ribbon.
        _scrollable = new TabArrowPanel(ribbon.Root);
        panel.AddChild(_scrollable, DockStyle.Right);
    }

    internal override ElementList GetItemList(ItemListType type)
    {
        // Only the Items list exists for this pane; every other type returns null.
        switch (type)
        {
            case ItemListType.Items:
                return GroupPanel.Children;
        }
        return null;
    }

    internal override void ApplyStyleSet(XStyleSet styles)
    {
        base.Style = styles[XRibbonStyles.TabPopup];

        ElementList list = GroupPanel.Children;

        if (list != null)
        {
            // Each child is styled by its type, with group buttons tested before groups; children
            // of any other type are skipped.
            for (int i = 0; i < list.Count; i++)
            {
                XRibbonGroupButton button = list[i] as XRibbonGroupButton;
                if (button != null)
                {
                    button.ApplyStyle(styles);
                    continue;
                }

                XRibbonGroup group = list[i] as XRibbonGroup;
                if (group != null)
                {
                    group.ApplyStyles(styles);
                    continue;
                }
            }
        }
        // The arrow panel is styled only when it is visible.
        if (_scrollable.Visible)
        {
            _scrollable.ApplyStyle(styles);
        }
    }
}
