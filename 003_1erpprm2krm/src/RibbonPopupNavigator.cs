/*
 * Gives keyboard and hover navigation to a ribbon drop-down whose content is a SimpleDropDownPane.
 * Each time the popup becomes visible, it collects the visible, enabled buttons, drop-downs and
 * collapsible-group children into navigableItems and subscribes to their StateChanged events;
 * OnHiding unsubscribes them and empties the list. Arrow, Home and End keys move ActiveElement
 * through that list, which sets hot states and scrolls the element into view.
 * OnElementStateChanged keeps the field in step with mouse hover. IsLocked is raised while the
 * navigator itself changes hot states, so its own handler ignores those changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;
using DropDownAlignment = C1.Win.Ribbon.DropDownAlignment;

internal class RibbonPopupNavigator : DropDownForm
{
    /// <summary>
    /// Taken from the owner with an "as" cast and later dereferenced without checks, so the owner's
    /// PopupContent has to be a SimpleDropDownPane.
    /// </summary>
    private SimpleDropDownPane contentPane;
    /// <summary>
    /// The keyboard-highlighted element, or null. Writing the field directly, as several methods
    /// do, skips the hot-state and scrolling work done by the ActiveElement setter.
    /// </summary>
    private XRibbonElement activeElement;
    /// <summary>
    /// Rebuilt in content order on each NotifyVisible; that order defines what Up, Down, Home and
    /// End move to.
    /// </summary>
    private List<XRibbonElement> navigableItems = new List<XRibbonElement>();

    public RibbonPopupNavigator(XRibbonDropDownBase owner)
        : base(owner)
    {
        contentPane = owner.PopupContent as SimpleDropDownPane;
        AcceptsFocus = true;
        RestoreOnClose = true;
        IsEnterBlocked = true;
        IsEscapeBlocked = true;
        UsesStyledBackground = true;
    }

    internal XRibbonElement ActiveElement
    {
        get
        {
            return activeElement;
        }
        // Clears the old highlight, then marks the hot part that fits the new element's type. The
        // combo box test has to come before the general XRibbonDropDownBase test, because a combo
        // box is also handled as a drop-down base.
        set
        {
            if (value == activeElement)
            {
                return;
            }
            // Locked so the StateChanged events raised while clearing hot states are ignored by
            // OnElementStateChanged.
            IsLocked = true;
            ClearActiveElement();
            IsLocked = false;
            activeElement = value;
            if (activeElement == null)
            {
                return;
            }
            IsLocked = true;
            if (activeElement is XRibbonButton)
            {
                XRibbonElement.SetHot(((XRibbonButton)activeElement).Button, true);
            }
            else if (activeElement is XRibbonSplitButton)
            {
                XRibbonElement.SetHot(((XRibbonSplitButton)activeElement).ButtonPanel, true);
            }
            else if (activeElement is RibbonComboBoxElement)
            {
                XRibbonElement.SetHot(((XRibbonDropDownBase)activeElement).DropDownPart, true);
                ((RibbonComboBoxElement)activeElement).ImageCellPanel.IsHot = true;
            }
            else if (activeElement is XRibbonDropDownBase)
            {
                XRibbonElement.SetHot(((XRibbonDropDownBase)activeElement).DropDownPart, true);
            }

            // Finds the nearest visible content item before the active element; if that item is a
            // RibbonItemElement, it is scrolled into view first so it stays visible above the
            // active element. For a toggle inside a collapsible group, this happens only when the
            // toggle is its group's first visible child, using the item before the group;
            // otherwise index becomes -1 and this step is skipped.
            int index;
            Element parent = activeElement.Parent;
            ElementList contentItems = contentPane.ContentItems;
            if (parent is CollapsibleGroupElement)
            {
                index = parent.Children.IndexOf(activeElement) - 1;
                while (index >= 0 && !parent.Children[index].Visible)
                {
                    index--;
                }
                if (index < 0)
                {
                    index = contentItems.IndexOf(parent) - 1;
                }
                else
                {
                    index = -1;
                }
            }
            else
            {
                index = contentItems.IndexOf(activeElement) - 1;
            }
            while (index >= 0 && !contentItems[index].Visible)
            {
                index--;
            }
            if (index >= 0 && contentItems[index] is RibbonItemElement)
            {
                contentPane.ScrollSurface.ScrollIntoView(contentItems[index]);
            }
            contentPane.ScrollSurface.ScrollIntoView(activeElement);
            contentPane.ScrollStack.EnsureVisible(activeElement);
            IsLocked = false;
        }
    }

    /// <summary>
    /// Nulls the field first, so the setter's equality check cannot short-circuit and highlighting
    /// and scrolling run again even for the current element.
    /// </summary>
    internal void ActivateElement(XRibbonElement element)
    {
        activeElement = null;
        ActiveElement = element;
    }

    protected override Image PopupBackgroundImage
    {
        get
        {
            _ = OwnerDropDown.RibbonItem.RibbonControl;
            return base.PopupBackgroundImage;
        }
    }

    /// <summary>
    /// Resets the scroll surface to position zero with width and height -1, lays it out, and uses
    /// the resulting size plus a 4-unit border as the popup size. MinimumHeight is the smaller of
    /// the content height and 72 units. The popup is then aligned to the owner and fitted into the
    /// screen's working area; the method always returns true.
    /// </summary>
    protected override bool TryPositionOverride(ref int x, ref int y, ref int width, ref int height, Rectangle excludeArea)
    {
        ScrollablePanel surface = contentPane.ScrollSurface;
        surface.ScrollPosition = Point.Empty;
        surface.Width = -1;
        surface.Height = -1;
        using (Graphics g = ContentView.CreateGraphics())
        {
            surface.Layout(g);
        }
        width = surface.Width;
        height = surface.Height;
        contentPane.ScrollStack.Size = new Size(width, height);
        contentPane.MinimumHeight = Math.Min(height, LogicalToDeviceUnits(72));
        contentPane.PreferredHeight = surface.Height;
        int border = LogicalToDeviceUnits(4);
        width += border;
        height += border;
        Rectangle screen = Screen.FromRectangle(excludeArea).WorkingArea;
        bool rightToLeft = OwnerDropDown.IsRightToLeft;
        switch (OwnerDropDown.DropDownAlignment)
        {
            case DropDownAlignment.Default:
                // With Default alignment, a popup narrower than the owner area lines up with the
                // owner's right edge, or its left edge in right-to-left layout. For an area at X
                // 100 with width 200 and a popup 150 wide, x is 300 - 150 = 150. A wider popup
                // lines up with the opposite edge.
                if (width < excludeArea.Width)
                {
                    x = !rightToLeft ? excludeArea.Right - width : excludeArea.X;
                }
                else
                {
                    x = !rightToLeft ? excludeArea.X : excludeArea.Right - width;
                }
                break;
            case DropDownAlignment.Left:
                x = !rightToLeft ? excludeArea.X : excludeArea.Right - width;
                break;
            case DropDownAlignment.Center:
                x = excludeArea.X + (excludeArea.Width - width) / 2;
                break;
            case DropDownAlignment.Right:
                x = !rightToLeft ? excludeArea.Right - width : excludeArea.X;
                break;
        }
        // The right edge is pulled onto the screen first and the left edge last, so a popup wider
        // than the screen starts at screen.Left.
        if (x + width > screen.Right)
        {
            x = screen.Right - width;
        }
        // Opens below the owner, flips above when it would pass the screen bottom, and falls back
        // to below when above also does not fit. In that case the height shrinks to the space
        // left, and the scroll stack gets that height minus the border so the content scrolls.
        y = excludeArea.Bottom;
        if (y + height > screen.Bottom)
        {
            y = excludeArea.Top - height;
            if (y < screen.Top)
            {
                y = excludeArea.Bottom;
                height = screen.Bottom - y;
                contentPane.ScrollStack.Height = height - border;
            }
        }
        if (x < screen.Left)
        {
            x = screen.Left;
        }
        return true;
    }

    /// <summary>
    /// Only top-level content items are checked for Visible and Enabled; every child of a visible,
    /// enabled collapsible group is added. The foreach casts each group child to
    /// XRibbonToggleButton, so such groups here must hold only toggle buttons.
    /// </summary>
    protected override void NotifyVisible()
    {
        navigableItems.Clear();
        foreach (Element element in contentPane.ContentItems)
        {
            if (element.Visible && element.Enabled)
            {
                if (element is XRibbonButton || element is XRibbonDropDownBase)
                {
                    XRibbonElement ribbonElement = (XRibbonElement)element;
                    navigableItems.Add(ribbonElement);
                    ribbonElement.StateChanged += OnElementStateChanged;
                }
                else
                {
                    CollapsibleGroupElement group = element as CollapsibleGroupElement;
                    if (group != null)
                    {
                        foreach (XRibbonToggleButton toggleButton in group.Children)
                        {
                            navigableItems.Add(toggleButton);
                            toggleButton.StateChanged += OnElementStateChanged;
                        }
                    }
                }
            }
        }
        // Clears any highlight left from a previous opening, so the popup shows with nothing
        // selected until a key or hover picks an element.
        ClearActiveElement();
        base.NotifyVisible();
    }

    /// <summary>
    /// Removes each handler added in NotifyVisible; this depends on navigableItems not changing
    /// while the popup is shown.
    /// </summary>
    protected override void OnHiding()
    {
        base.OnHiding();
        ClearActiveElement();
        for (int i = 0; i < navigableItems.Count; i++)
        {
            navigableItems[i].StateChanged -= OnElementStateChanged;
        }
        navigableItems.Clear();
    }

    /// <summary>
    /// Keys the base class handled, and all keys while key tips are shown, are ignored. Under
    /// right-to-left layout, Left and Right swap roles, so the key pointing away from the parent
    /// opens a submenu.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        bool rightToLeft = OwnerDropDown.IsRightToLeft;
        base.OnKeyDown(e);
        if (e.Handled || KeyTipsShown)
        {
            return;
        }
        switch (e.KeyCode)
        {
            case Keys.Enter:
                // While a combo box list is open or its edit box has focus, Enter is left to the
                // combo. Buttons, split buttons and combo boxes run their default action; other
                // drop-downs, such as menus and galleries, open as with the submenu arrow key.
                if (IsComboDroppedDown() || IsComboEditing())
                {
                    return;
                }
                if (activeElement is XRibbonButton || activeElement is XRibbonSplitButton || activeElement is RibbonComboBoxElement)
                {
                    activeElement.ExecuteDefaultAction();
                    e.Handled = true;
                }
                else
                {
                    HandleHorizontalKey(e, !rightToLeft);
                }
                return;
            case Keys.Escape:
                HandleEscape(e);
                return;
            case Keys.Left:
                HandleHorizontalKey(e, rightToLeft);
                return;
            case Keys.Right:
                HandleHorizontalKey(e, !rightToLeft);
                return;
            case Keys.Up:
                if (IsComboDroppedDown())
                {
                    return;
                }
                // Marked handled even with an empty list so the key goes no further; skipped while
                // a combo list is open so the list receives the arrow.
                if (navigableItems.Count > 0)
                {
                    SelectPrevious();
                }
                e.Handled = true;
                return;
            case Keys.Down:
                if (IsComboDroppedDown())
                {
                    return;
                }
                if (navigableItems.Count > 0)
                {
                    SelectNext();
                }
                e.Handled = true;
                return;
            case Keys.Home:
                // Also skipped while a combo's edit box has focus, so Home and End move the caret
                // instead of the highlight.
                if (IsComboDroppedDown() || IsComboEditing())
                {
                    return;
                }
                if (navigableItems.Count > 0)
                {
                    SelectFirst();
                }
                e.Handled = true;
                return;
            case Keys.End:
                if (IsComboDroppedDown() || IsComboEditing())
                {
                    return;
                }
                if (navigableItems.Count > 0)
                {
                    SelectLast();
                }
                e.Handled = true;
                return;
        }
    }

    private void HandleHorizontalKey(KeyEventArgs e, bool opensSubMenu)
    {
        if (IsComboEditing())
        {
            return;
        }
        if (opensSubMenu)
        {
            OpenSubMenu(e);
        }
        else
        {
            CloseSubMenu(e);
        }
    }

    /// <summary>
    /// Acts only on drop-down elements. After opening, if the child popup is also a visible
    /// RibbonPopupNavigator with items, its first item is highlighted, so keyboard focus moves into
    /// the submenu.
    /// </summary>
    private void OpenSubMenu(KeyEventArgs e)
    {
        XRibbonDropDownBase dropDown = activeElement as XRibbonDropDownBase;
        if (dropDown == null)
        {
            return;
        }
        dropDown.OpenDropDown();
        RibbonPopupNavigator navigator = dropDown.Popup as RibbonPopupNavigator;
        if (navigator != null && navigator.Visible && navigator.navigableItems.Count > 0)
        {
            navigator.ActiveElement = navigator.navigableItems[0];
        }
        e.Handled = true;
    }

    /// <summary>
    /// An open combo list is closed first. Otherwise the popup closes only when it is nested inside
    /// another DropDownForm, so the back arrow does nothing in a top-level popup.
    /// </summary>
    private void CloseSubMenu(KeyEventArgs e)
    {
        if (IsComboDroppedDown())
        {
            ((XRibbonDropDownBase)activeElement).Popup.RequestClose();
            e.Handled = true;
            return;
        }
        if (GetParentForm() is DropDownForm)
        {
            HandleEscape(e);
        }
    }

    /// <summary>
    /// An open combo list is closed while this popup stays open. An editable combo that keeps focus
    /// on Escape returns without marking the key handled. Otherwise this popup closes and the owner
    /// is re-highlighted in its parent popup, by whichever selection method that popup's type
    /// offers.
    /// </summary>
    private void HandleEscape(KeyEventArgs e)
    {
        if (IsComboDroppedDown())
        {
            ((XRibbonDropDownBase)activeElement).Popup.CloseDropDown(false);
        }
        else
        {
            if (IsComboEditing() && activeElement.KeepsFocusOnEscape)
            {
                return;
            }
            CloseDropDown(false);
            XRibbonDropDownBase owner = OwnerDropDown;
            if (owner.ParentPopup is RibbonDropDownPopup)
            {
                ((RibbonDropDownPopup)owner.ParentPopup).ActivateElement(owner);
            }
            else if (owner.ParentPopup is RibbonDropDownNavigator)
            {
                ((RibbonDropDownNavigator)owner.ParentPopup).SelectElement(owner);
            }
            else if (owner.ParentPopup is GalleryPopup)
            {
                ((GalleryPopup)owner.ParentPopup).SelectElement(owner);
            }
        }
        e.Handled = true;
    }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
        base.OnKeyPress(e);
        // Only characters above the space character are tried as mnemonics; the highlight is
        // cleared before the matched element handles its mnemonic.
        if (!e.Handled && !KeyTipsShown && e.KeyChar > ' ')
        {
            IMnemonicElement mnemonic = C1.Framework.Element.FindMnemonic(contentPane, e.KeyChar);
            if (mnemonic != null)
            {
                ClearActiveElement();
                e.Handled = mnemonic.HandleMnemonic();
            }
        }
    }

    /// <summary>
    /// Mirrors mouse hover. When the active element stops being hot, the highlight is cleared under
    /// the lock. When a different element becomes hot, it becomes activeElement through the field,
    /// so the setter's extra hot-state changes are skipped, and it is scrolled into view.
    /// </summary>
    private void OnElementStateChanged(object sender, EventArgs e)
    {
        if (IsLocked)
        {
            return;
        }
        XRibbonElement element = (XRibbonElement)sender;
        if (element == activeElement && !element.IsHot)
        {
            IsLocked = true;
            ClearActiveElement();
            IsLocked = false;
            return;
        }
        if (element.IsHot && element != activeElement)
        {
            activeElement = element;
            contentPane.ScrollSurface.ScrollIntoView(element);
            contentPane.ScrollStack.EnsureVisible(element);
        }
    }

    /// <summary>
    /// Appends the heights of visible elements in order, recursing into collapsible groups so their
    /// children's heights are added instead of the group's own height.
    /// </summary>
    protected void CollectHeights(List<int> heights, ElementList elements)
    {
        for (int i = 0; i < elements.Count; i++)
        {
            Element element = elements[i];
            if (element.Visible)
            {
                if (element is CollapsibleGroupElement)
                {
                    CollectHeights(heights, element.Children);
                }
                else
                {
                    heights.Add(element.Height);
                }
            }
        }
    }

    /// <summary>
    /// Turns off the hot state of the parts belonging to each element type, including image cells
    /// for elements that track image hot state. Elements of other types only have the field set to
    /// null.
    /// </summary>
    private void ClearActiveElement()
    {
        if (activeElement != null)
        {
            if (activeElement is XRibbonButton)
            {
                XRibbonButton button = (XRibbonButton)activeElement;
                XRibbonElement.SetHot(button.Button, false);
                if (button.TracksImageHot)
                {
                    button.ImageCell.IsHot = false;
                }
            }
            else if (activeElement is XRibbonSplitButton)
            {
                XRibbonSplitButton splitButton = (XRibbonSplitButton)activeElement;
                XRibbonElement.SetHot(splitButton.ButtonPanel, false);
                XRibbonElement.SetHot(splitButton.DropDownPart, false);
                if (splitButton.TracksImageHot)
                {
                    splitButton.ImageCell.IsHot = false;
                }
            }
            else if (activeElement is RibbonComboBoxElement)
            {
                RibbonComboBoxElement comboBox = (RibbonComboBoxElement)activeElement;
                XRibbonElement.SetHot(comboBox, false);
                XRibbonElement.SetHot(comboBox.DropDownPart, false);
                if (comboBox.TracksImageHot)
                {
                    comboBox.ImageCellPanel.IsHot = false;
                    comboBox.GetItemPanel().IsHot = false;
                }
            }
            else if (activeElement is XRibbonMenu)
            {
                XRibbonMenu menu = (XRibbonMenu)activeElement;
                XRibbonElement.SetHot(menu.DropDownPart, false);
                if (menu.TracksImageHot)
                {
                    menu.ImageCell.IsHot = false;
                }
            }
            else if (activeElement is XRibbonGallery)
            {
                XRibbonGallery gallery = (XRibbonGallery)activeElement;
                XRibbonElement.SetHot(gallery.DropDownPart, false);
                if (gallery.TracksImageHot)
                {
                    gallery.ImageCell.IsHot = false;
                }
            }
        }
        activeElement = null;
    }

    /// <summary>
    /// Each keyboard selection writes the current UTC tick count to the pane's StateBits.
    /// </summary>
    private void SelectFirst()
    {
        ActiveElement = navigableItems[0];
        contentPane.StateBits = DateTime.UtcNow.Ticks;
    }

    private void SelectLast()
    {
        ActiveElement = navigableItems[navigableItems.Count - 1];
        contentPane.StateBits = DateTime.UtcNow.Ticks;
    }

    /// <summary>
    /// Wraps around: with nothing active, or from the last item, it moves to the first. An active
    /// element missing from the list gives IndexOf -1, so next is 0 and the first item is chosen.
    /// </summary>
    private void SelectNext()
    {
        int index = 0;
        if (activeElement != null)
        {
            int next = navigableItems.IndexOf(activeElement) + 1;
            if (next < navigableItems.Count)
            {
                index = next;
            }
        }
        ActiveElement = navigableItems[index];
        contentPane.StateBits = DateTime.UtcNow.Ticks;
    }

    /// <summary>
    /// Mirror of SelectNext: with nothing active, or from the first item, it moves to the last. An
    /// active element missing from the list gives previous -2, so the last item is chosen.
    /// </summary>
    private void SelectPrevious()
    {
        int index = navigableItems.Count - 1;
        if (activeElement != null)
        {
            int previous = navigableItems.IndexOf(activeElement) - 1;
            if (previous >= 0)
            {
                index = previous;
            }
        }
        ActiveElement = navigableItems[index];
        contentPane.StateBits = DateTime.UtcNow.Ticks;
    }

    private bool IsComboDroppedDown()
    {
        RibbonComboBoxElement comboBox = activeElement as RibbonComboBoxElement;
        return comboBox != null && comboBox.IsDroppedDown;
    }

    /// <summary>
    /// True only when the active element is an editable combo box whose edit box has keyboard
    /// focus.
    /// </summary>
    private bool IsComboEditing()
    {
        RibbonComboBoxElement comboBox = activeElement as RibbonComboBoxElement;
        return comboBox != null && comboBox.IsEditable && comboBox.EditBox.Focused;
    }
}
