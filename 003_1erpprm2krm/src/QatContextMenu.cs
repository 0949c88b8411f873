/*
 * Shows the ribbon's context menus through two entry points, one for QAT-style menus and one for
 * ribbon menus. Each entry point first resets any earlier show and does nothing while key tips are
 * suppressed. It then raises ContextMenuPopup, whose handlers can cancel the menu or ask for the
 * custom menu. The built-in menu holds an add/remove-QAT button or a QAT-position button, then an
 * optional separator and minimize toggle. The custom menu lists the visible ContextMenuItems.
 * Showing sets _isShown and SuppressKeyTips; ResetState clears both and raises ContextMenuCollapse
 * for custom menus.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;

internal class QatContextMenu : XRibbonMenu
{
    private XRibbonButton _qatItemButton;
    private XRibbonButton _qatPositionButton;
    private XRibbonToggleButton _minimizeButton;
    private SeparatorItem _separator;
    private Point _popupLocation;
    private Control _popupControl;
    private bool _isRibbonSourced;
    private bool _isCustomMenu;
    private bool _isShown;
    private IRibbonItem _ownerItem;
    private RibbonItem _qatItem;
    private Control _ownerControl;

    internal QatContextMenu(IRibbonItem ribbonItem) : base(ribbonItem)
    {
        // These buttons are created once and added to the pane again on each show.
        _qatItemButton = new XRibbonButton(ribbonItem);
        _qatItemButton.Click += QatItemClick;
        _qatPositionButton = new XRibbonButton(ribbonItem);
        _qatPositionButton.Click += QatPositionClick;
        _separator = new SeparatorItem(ribbonItem);
        _minimizeButton = new XRibbonToggleButton(ribbonItem);
        _minimizeButton.Click += MinimizeClick;
        _minimizeButton.Text = Strings.RibbonCustomization.MinimizeRibbon;
    }

    public override bool CanBeAddedToQat
    {
        get
        {
            return false;
        }
    }

    public override bool IsDraggable
    {
        get
        {
            return false;
        }
    }

    public override bool SupportsImageProperty()
    {
        return false;
    }

    internal override bool IsQatEligible() => false;

    internal override bool IsMinimizable() => false;

    internal Point PopupLocation
    {
        get
        {
            return _popupLocation;
        }
    }

    internal Control PopupControl
    {
        get
        {
            return _popupControl;
        }
    }

    internal bool IsRibbonSourced
    {
        get
        {
            return _isRibbonSourced;
        }
    }

    internal Control GetPopupOwner()
    {
        // Prefers the explicit owner control, then the owner item's host control; it returns null
        // when neither is set.
        if (_ownerControl == null && _ownerItem != null)
        {
            return _ownerItem.ThisElement.HostControl;
        }
        else
        {
            return _ownerControl;
        }
    }

    internal void ShowQatContextMenu(IRibbonItem item, bool removeMode, bool qatContextMenu, Point point, Control owner)
    {
        // Dismisses any open drop-down and clears the previous show before building a new one.
        ResetState(true);

        // Returns without showing anything while key tips are suppressed.
        if (DropDownForm.SuppressKeyTips)
            return;

        _ownerItem = item;
        _ownerControl = owner;
        _qatItem = null;

        var c1Ribbon = (C1Ribbon)RibbonItem;
        bool visible = true;

        var menuArgs = new ContextMenuPopupEventArgs(item as Component, point, false);
        c1Ribbon.RaiseContextMenuPopup(menuArgs);
        // A cancelled menu still raises ContextMenuCollapse.
        if (menuArgs.Cancel)
        {
            c1Ribbon.RaiseContextMenuCollapse();
            return;
        }

        // Handlers can replace the built-in entries with the ribbon's ContextMenuItems.
        if (menuArgs.UseCustomMenu)
        {
            _popupLocation = point;
            _popupControl = null;
            _isRibbonSourced = c1Ribbon.IsRightToLeftLayout;
            ShowCustomMenu(c1Ribbon);
            return;
        }

        _pane.ContentItems.Clear();

        // With the QAT hidden, no QAT button is added; then only the minimize toggle can appear.
        if (!c1Ribbon.Qat.Visible)
        {
            visible = false;
        }
        else if (!qatContextMenu)
        {
            // The index stays -1 when the item is not already on the QAT.
            int index = -1;
            var qatItemCollection = c1Ribbon.Qat.Items;
            bool canBeAdded = true;

            if (item is RibbonItem)
            {
                // A QAT group button defers to its inner group's setting.
                if (item is RibbonQatGroupButton)
                    canBeAdded = ((RibbonQatGroupButton)item).InnerGroup.CanBeAddedToQat;
                else
                    canBeAdded = ((RibbonItem)item).CanBeAddedToQat;
                index = qatItemCollection.IndexOf((RibbonItem)item);
            }
            else if (item is RibbonGroup)
            {
                canBeAdded = ((RibbonGroup)item).CanBeAddedToQat;
                index = qatItemCollection.IndexOf((RibbonGroup)item);
            }

            if (index >= 0)
                _qatItem = qatItemCollection[index];

            _qatItemButton.Text = !removeMode ? Strings.RibbonCustomization.AddToQat : Strings.RibbonCustomization.RemoveFromQat;
            // Example: in add mode with the item already on the QAT, the button is disabled; in
            // remove mode it is enabled whenever the item can be added.
            _qatItemButton.Enabled = canBeAdded && (_qatItem == null || removeMode);
            _pane.ContentItems.Add(_qatItemButton);
        }
        else
        {
            // The text offers the position opposite to the current one.
            _qatPositionButton.Text = c1Ribbon.Qat.BelowRibbon ? Strings.RibbonCustomization.ShowQatAboveRibbon : Strings.RibbonCustomization.ShowQatBelowRibbon;
            _pane.ContentItems.Add(_qatPositionButton);
        }

        if (c1Ribbon.AllowMinimize)
        {
            // The separator is added only when a QAT button precedes it.
            if (visible)
                _pane.ContentItems.Add(_separator);
            _minimizeButton.IsToggleChecked = RootElement.IsHidden;
            _pane.ContentItems.Add(_minimizeButton);
        }
        else if (!visible)
        {
            // With the QAT hidden and minimizing disallowed, there is nothing to show.
            return;
        }

        this._popupLocation = point;
        this._popupControl = null;
        _isRibbonSourced = c1Ribbon.IsRightToLeftLayout;

        // The state flags are set before IsDroppedDown opens the menu.
        DropDownForm.SuppressKeyTips = true;
        _isCustomMenu = false;
        _isShown = true;
        IsDroppedDown = true;
    }

    internal void ShowRibbonContextMenu(Control control, IRibbonItem item, Point point, bool isRibbonSourced)
    {
        ResetState(true);

        if (DropDownForm.SuppressKeyTips)
            return;

        var c1Ribbon = (C1Ribbon)RibbonItem;
        _ownerControl = c1Ribbon;
        // A given item becomes the owner in place of the ribbon control.
        if (item != null)
        {
            _ownerItem = item;
            _ownerControl = null;
        }

        _popupLocation = point;
        _popupControl = control;
        _isRibbonSourced = isRibbonSourced;

        var menuArgs = new ContextMenuPopupEventArgs(item as Component, point, true);
        c1Ribbon.RaiseContextMenuPopup(menuArgs);
        if (menuArgs.Cancel)
        {
            c1Ribbon.RaiseContextMenuCollapse();
            return;
        }

        // Ribbon context menus always use the custom item list.
        ShowCustomMenu(c1Ribbon);
    }

    private void ShowCustomMenu(C1Ribbon c1Ribbon)
    {
        _pane.ContentItems.Clear();
        foreach (RibbonItem menuItem in c1Ribbon.ContextMenuItems)
        {
            if (menuItem.Visible)
                _pane.ContentItems.Add(menuItem.XRibbonElement);
        }

        // An empty custom list shows nothing and raises ContextMenuCollapse at once.
        if (_pane.ContentItems.Count == 0)
        {
            c1Ribbon.RaiseContextMenuCollapse();
            return;
        }

        _isCustomMenu = true;
        DropDownForm.SuppressKeyTips = true;
        _isShown = true;
        IsDroppedDown = true;
    }

    internal override DropDownForm CreatePopupState()
    {
        return new PopupPositioner(this);
    }

    internal override void OnClosed()
    {
        base.OnClosed();
        // Passes false because the menu is already closing, so no further dismissal is requested.
        ResetState(false);
    }

    private void ResetState(bool dismissActive)
    {
        // Does nothing unless a menu is shown, so repeated calls raise collapse only once.
        if (!_isShown)
            return;

        _isShown = false;
        if (dismissActive && DropDownForm.ActiveDropDown != null)
            DropDownForm.ActiveDropDown.DismissOnUiThread();

        DropDownForm.SuppressKeyTips = false;
        _pane.ContentItems.Clear();

        // Only custom menus raise ContextMenuCollapse on close.
        if (_isCustomMenu)
        {
            _isCustomMenu = false;
            ((C1Ribbon)RibbonItem).RaiseContextMenuCollapse();
        }
    }

    private void QatItemClick(object sender, EventArgs e)
    {
        var c1Ribbon = (C1Ribbon)RibbonItem;
        // An item already on the QAT has its QAT entry removed and disposed; otherwise the owner
        // item or group is added.
        if (_qatItem != null)
        {
            c1Ribbon.Qat.Items.RemoveRef(_qatItem);
            _qatItem.Dispose();
        }
        else if (_ownerItem is RibbonItem)
        {
            c1Ribbon.Qat.Items.Add((RibbonItem)_ownerItem);
        }
        else if (_ownerItem is RibbonGroup)
        {
            c1Ribbon.Qat.Items.Add((RibbonGroup)_ownerItem);
        }
        c1Ribbon.Root.RefreshRibbonState();
    }

    private void QatPositionClick(object sender, EventArgs e)
    {
        var c1Ribbon = (C1Ribbon)RibbonItem.RibbonControl;
        // Flips the QAT between above and below the ribbon.
        if (c1Ribbon != null)
            c1Ribbon.Qat.BelowRibbon = !c1Ribbon.Qat.BelowRibbon;
    }

    private void MinimizeClick(object sender, EventArgs e)
    {
        var c1Ribbon = (C1Ribbon)RibbonItem.RibbonControl;
        if (c1Ribbon != null && c1Ribbon.AllowMinimize)
        {
            // Any open drop-down is dismissed before the ribbon is minimized or restored.
            if (DropDownForm.ActiveDropDown != null)
                DropDownForm.ActiveDropDown.DismissOnUiThread();
            c1Ribbon.Root.ToggleMinimized();
        }
    }
}
