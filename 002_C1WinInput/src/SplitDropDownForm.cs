/*
 * Popup form for a split button that lists its items and keeps one current item marked hot, moved
 * by arrow keys, mouse hover and mnemonics and reported to the drop-down manager. Opening rebuilds
 * Items from the owner's visible, enabled items and subscribes to each content element's
 * HotStateChanged; closing unsubscribes and clears the list. IsPendingSetup is raised while hot
 * flags are changed from code, so OnItemHotChanged ignores the events those changes cause.
 * PrepareDropDownLocation lays out the items to size the popup and then places it inside the
 * screen's working area.
 */
using C1.Framework;
using C1.Win.Input;
using C1.Win.Input.Base;
using C1.Win.Input.UIAutomation;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

internal class SplitDropDownForm : DropDownEditorForm, DropDownFormBase2, IDropDownForm
{
    private DropDownElementHost _elementHost;
    private readonly IItemOwner _owner;
    private IItemOwner _currentItem;
    private readonly List<IItemOwner> _items = new List<IItemOwner>();

    /// <summary>
    /// The form takes focus, always posts changes, and leaves Enter and Escape to its own OnKeyDown
    /// rather than to the base form's post and cancel handling.
    /// </summary>
    public SplitDropDownForm(IItemOwner owner)
        : base(owner)
    {
        _owner = owner;
        Focusable = true;
        AlwaysPostChanges = true;
        NoPostOnEnter = true;
        NoCancelOnEscape = true;
        Name = "SplitDropDownForm";
    }

    internal IItemOwner CurrentItem
    {
        get
        {
            return _currentItem;
        }

        set
        {
            // Only a change to a non-null item updates hot flags: the new item's element becomes
            // hot, all others lose hot, and it is scrolled into view. The manager is then given no
            // active item. Assigning null only stores null.
            if (value != _currentItem)
            {
                _currentItem = value;
                if (_currentItem != null)
                {
                    // The guard keeps the HotStateChanged events raised by SetHot from reaching
                    // OnItemHotChanged and overwriting _currentItem.
                    IsPendingSetup = true;
                    SetHot(((IDropDownOwnerExtended)_currentItem).ContentElement, true);
                    _elementHost.ScrollIntoView(((IDropDownOwnerExtended)_currentItem).ContentElement);
                    SetActiveItem(null);
                    IsPendingSetup = false;
                }
            }
        }
    }

    public List<IItemOwner> Items
    {
        get
        {
            return _items;
        }
    }

    /// <summary>
    /// Replaces the content elements shown in the host; the Items list itself is filled in
    /// OnOwnerDropDownOpened.
    /// </summary>
    public void SetItems(IEnumerable<IItemOwner> items)
    {
        _elementHost.ItemsHost.Clear();
        _elementHost.ItemsHost.AddRange(items.Select(x => ((IDropDownOwnerExtended)x).ContentElement).ToArray());
    }

    public override void ApplyStyle(C1.Win.Themes.BaseStyle style, int states)
    {
        base.ApplyStyle(style, states);
        _elementHost.ApplyStyle(style, states);
    }

    protected override bool PrepareDropDownLocation(ref int x, ref int y, ref int width, ref int height, Rectangle popupLocation)
    {
        // Width and height of -1 plus Layout give the panel its natural size, which the host's
        // style then inflates by its border and padding. MinVisibleHeight is capped at 72.
        ContentView.AutoSizeElement = AutoSizeElement.Both;
        _elementHost.IsRightToLeft = DropDownOwner.IsRightToLeft;
        var panel = _elementHost.ItemsHost;
        panel.ScrollPosition = Point.Empty;
        panel.Width = -1;
        panel.Height = -1;
        panel.Layout();
        Size size = _elementHost.Style.Inflate(panel.Bounds).Size;
        _elementHost.Size = size;
        width = size.Width;
        height = size.Height;
        _elementHost.MinVisibleHeight = Math.Min(height, 72);
        _elementHost.ListHeight = panel.Height;
        Rectangle rect = popupLocation;
        Rectangle screen = Screen.FromRectangle(rect).WorkingArea;

        bool rtl = DropDownOwner.IsRightToLeft;
        // In side mode the popup opens next to the owner and flips to the other side if it does
        // not fit. For example, with the owner's right edge at 1800, width 200 and screen right
        // 1920, 2000 > 1920, so x becomes the owner's left edge minus 200.
        if (DropDownOwner.StickDropDownToSideBorder)
        {
            if (!rtl)
            {
                x = rect.Right;
                if (x + width > screen.Right)
                {
                    x = rect.Left - width;
                }
            }
            else
            {
                x = rect.Left - width;
                if (x < screen.Left)
                {
                    x = rect.Right;
                }
            }

            // Vertically the popup aligns with the owner's top and moves up to fit; if it would
            // then start above the screen, it is pinned to the top and its height shrinks to the
            // remaining space.
            y = rect.Top;
            if (y + height > screen.Bottom)
            {
                y = screen.Bottom - height;
                if (y < screen.Top)
                {
                    y = screen.Top;
                    height = screen.Bottom - y;
                    _elementHost.Height = height;
                }
            }
        }
        else
        {
            // Below the owner, the popup lines up with the owner's right edge in left-to-right
            // layout and its left edge in right-to-left. If there is no room below it flips above,
            // and if it overflows the top too, it stays below with its height cut to the space
            // left.
            x = !rtl ? rect.Right - width : rect.X;
            if (x + width > screen.Right)
            {
                x = screen.Right - width;
            }

            y = rect.Bottom;
            if (y + height > screen.Bottom)
            {
                y = rect.Top - height;
                if (y < screen.Top)
                {
                    y = rect.Bottom;
                    height = screen.Bottom - y;
                    _elementHost.Height = height;
                }
            }
        }

        // A final clamp keeps the left edge on screen in every mode.
        if (x < screen.Left)
        {
            x = screen.Left;
        }

        return true;
    }

    protected override void OnOwnerDropDownOpened()
    {
        // Only items that are both visible and enabled take part in navigation; each gets a
        // hot-change handler that OnOwnerDropDownClosed removes.
        Items.Clear();
        foreach (SplitButtonItem item in _owner.Items)
        {
            if (item.Visible && item.Enabled)
            {
                Items.Add(item);
                (((IDropDownOwnerExtended)item).ContentElement as IItemElement).HotStateChanged += OnItemHotChanged;
            }
        }

        ClearCurrent();
        base.OnOwnerDropDownOpened();
    }

    protected override void OnOwnerDropDownClosed()
    {
        // The base close runs first; then the current item's hot flag is cleared and the handlers
        // are detached before the list is emptied.
        base.OnOwnerDropDownClosed();
        ClearCurrent();
        foreach (var item in Items)
        {
            (((IDropDownOwnerExtended)item).ContentElement as IItemElement).HotStateChanged -= OnItemHotChanged;
        }

        Items.Clear();
    }

    internal void ShowItem(IItemOwner item)
    {
        // The previous item's hot flag is cleared before the new one is set.
        ClearCurrent();
        CurrentItem = item;
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        var rtl = DropDownOwner.IsRightToLeft;
        // The base handler runs first; only keys it leaves unhandled are processed here.
        base.OnKeyDown(e);
        if (!e.Handled)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    _currentItem?.PerformClick();
                    e.Handled = true;
                    break;
                case Keys.Escape:
                case Keys.F4:
                    CloseAllForms();
                    e.Handled = true;
                    break;
                // Left and Right swap roles in right-to-left layout. The forward key clicks the
                // current item and, if that opens a visible nested SplitDropDownForm with items,
                // makes its first item current. The back key closes all forms only when this form
                // has a parent DropDownEditorForm, so in a top-level popup it stays unhandled.
                case Keys.Left:
                    if (!rtl)
                    {
                        if (GetParentForm() is DropDownEditorForm)
                        {
                            CloseAllForms();
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        _currentItem?.PerformClick();
                        if (_currentItem?.DropDownForm is SplitDropDownForm owner && owner.Visible && owner.Items.Count > 0)
                        {
                            owner.CurrentItem = owner.Items[0];
                        }

                        e.Handled = true;
                    }

                    break;
                case Keys.Right:
                    if (!rtl)
                    {
                        _currentItem?.PerformClick();
                        if (_currentItem?.DropDownForm is SplitDropDownForm owner && owner.Visible && owner.Items.Count > 0)
                        {
                            owner.CurrentItem = owner.Items[0];
                        }

                        e.Handled = true;
                    }
                    else
                    {
                        if (GetParentForm() is DropDownEditorForm)
                        {
                            CloseAllForms();
                            e.Handled = true;
                        }
                    }

                    break;
                // Up, Down, Home and End are marked handled even when there are no items. Alt+Down
                // closes the forms and still moves to the next item.
                case Keys.Up:
                    if (Items.Count > 0)
                    {
                        SelectPrevious();
                    }

                    e.Handled = true;
                    break;
                case Keys.Down:
                    if (e.Modifiers == Keys.Alt)
                    {
                        CloseAllForms();
                    }

                    if (Items.Count > 0)
                    {
                        SelectNext();
                    }

                    e.Handled = true;
                    break;
                case Keys.Home:
                    if (Items.Count > 0)
                    {
                        SelectFirst();
                    }

                    e.Handled = true;
                    break;
                case Keys.End:
                    if (Items.Count > 0)
                    {
                        SelectLast();
                    }

                    e.Handled = true;
                    break;
            }
        }
    }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
        base.OnKeyPress(e);
        // Printable characters, those above the space character, are looked up as mnemonics in the
        // host's element tree; on a match the current item is cleared and the mnemonic's own
        // result decides whether the key counts as handled.
        if (!e.Handled && e.KeyChar > ' ')
        {
            IMnemonicElement m = Element.FindMnemonic(_elementHost.GetElement(), e.KeyChar);
            if (m != null)
            {
                ClearCurrent();
                e.Handled = m.HandleMnemonic();
            }
        }
    }

    protected override Element CreateContentElement()
    {
        // The element host is created on the first call and reused afterwards.
        if (_elementHost == null)
        {
            _elementHost = new SplitDropDownElement(DropDownOwner);
        }

        return _elementHost.GetElement();
    }

    protected override Rectangle GetOwnerBounds()
    {
        // The bounds are those of the owner's content element when the owner exposes one,
        // otherwise of the host view's root element. A dirty element triggers a layout of the root
        // with a temporary Graphics first, so the bounds are current.
        Control c = DropDownOwner.HostControl;
        XViewLight v = c as XViewLight;
        Element e = v.Element;
        IDropDownOwnerExtended o = DropDownOwner as IDropDownOwnerExtended;
        if (o != null)
        {
            e = o.ContentElement;
        }

        if (e.IsDirty)
        {
            using (Graphics g = c.CreateGraphics())
            {
                v.Element?.Layout(g);
            }
        }

        return v.GetBounds(e);
    }

    internal override XView CreateContentView()
    {
        return new SplitDropDownView(this);
    }

    private void SetHot(Element element, bool isHot, IEnumerable<IItemOwner> owners = null)
    {
        // Turning hot on walks the given owners, by default Items, and all their nested Items
        // depth-first, setting the matching content element hot and every other one not hot.
        // Turning hot off touches only the given element.
        if (isHot)
        {
            if (owners == null)
            {
                owners = this.Items;
            }

            foreach (var item in owners)
            {
                SetHot(element, true, item.Items);
                Element ce = ((IDropDownOwnerExtended)item).ContentElement;
                if (ce == element)
                {
                    element.IsHot = true;
                }
                else
                {
                    ce.IsHot = false;
                }
            }
        }
        else
        {
            element.IsHot = false;
        }
    }

    private void OnItemHotChanged(Object sender, EventArgs e)
    {
        // Ignored during setup. If the current item loses hot, it is cleared under the guard; if
        // another item becomes hot, it becomes current, is scrolled into view and reported as
        // active. The second path sets _currentItem directly, so other items' hot flags are left
        // as they are.
        if (!IsPendingSetup)
        {
            IItemElement se = (IItemElement)sender;
            if (se.GetItem() == _currentItem && !se.IsHot)
            {
                IsPendingSetup = true;
                ClearCurrent();
                IsPendingSetup = false;
            }
            else if (se.IsHot && se.GetItem() != _currentItem)
            {
                _currentItem = se.GetItem();
                _elementHost.ScrollIntoView(se.GetElement());
                SetActiveItem(_currentItem);
            }
        }
    }

    private void ClearCurrent()
    {
        if (_currentItem != null)
        {
            SetHot(((IDropDownOwnerExtended)_currentItem).ContentElement, false);
        }

        _currentItem = null;
    }

    private void SelectFirst()
    {
        // Each selection also stamps the host with the current UTC tick count to mark when
        // keyboard navigation happened.
        CurrentItem = Items[0];
        _elementHost.KeyNavigationTicks = DateTime.UtcNow.Ticks;
    }

    private void SelectLast()
    {
        CurrentItem = Items[Items.Count - 1];
        _elementHost.KeyNavigationTicks = DateTime.UtcNow.Ticks;
    }

    private void SelectNext()
    {
        // Moves forward with wrap-around. With three items and the current one at index 2, o = 3
        // is not below 3, so index 0 is chosen. With no current item, the first item is chosen,
        // and a current item missing from Items gives IndexOf -1, so o = 0, also the first.
        int i = 0;
        if (_currentItem != null)
        {
            int o = Items.IndexOf(_currentItem) + 1;
            if (o < Items.Count)
            {
                i = o;
            }
        }

        CurrentItem = Items[i];
        _elementHost.KeyNavigationTicks = DateTime.UtcNow.Ticks;
    }

    private void SelectPrevious()
    {
        // Moves back with wrap-around. With the current item at index 0, o = -1, so the last item
        // is chosen; with no current item, the last item is chosen as well.
        int i = Items.Count - 1;
        if (_currentItem != null)
        {
            int o = Items.IndexOf(_currentItem) - 1;
            if (o >= 0)
            {
                i = o;
            }
        }

        CurrentItem = Items[i];
        _elementHost.KeyNavigationTicks = DateTime.UtcNow.Ticks;
    }

    private DropDownManager Manager
    {
        get
        {
            // The manager is reached through the owner's split button.
            return _owner.SplitButton.Manager;
        }
    }

    private void SetActiveItem(IItemOwner value)
    {
        if (value == null)
        {
            Manager.SetActiveItem(value);
        }
        else
        {
            Manager.SetActiveItem(value);
        }
    }

    internal SplitDropDownElement SplitElement
    {
        get
        {
            // Null when the host is not a SplitDropDownElement.
            return _elementHost as SplitDropDownElement;
        }
    }

    protected override C1.Win.Input.UIAutomation.UiaControl CreateUiaControl()
    {
        // The owner is passed as a C1SplitButton, or null when it is some other type.
        return new SplitButtonUiaControl(this, DropDownOwner as C1SplitButton);
    }
}
