/*
 * Drives a ribbon combo box: an optional icon and label, then a panel that holds a text box (or,
 * when not editable, a plain text element) and a drop-down arrow button whose list is a scrollable
 * pane of buttons. Item state is rebuilt lazily: every reader of the selection calls RefreshItems,
 * which rebuilds the enabled-button list and the autocomplete strings once ItemsValid has been
 * cleared. Key and mouse events from the hosted TextBox go through HandleKeyDown and
 * HandleKeyPress into SelectButton, which updates the shared ListState, raises the RibbonComboBox
 * events and copies the item's text into the box through SyncText. The text recorded on focus or
 * drop-down open is what Escape restores, and CloseEdit makes the current text the new baseline
 * when it commits. ApplyStyles sizes the parts for the place the item is hosted in, and
 * UpdateStyle picks colors for each state.
 */
using C1.Framework;
using C1.Win.Ribbon;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

// RibbonComboBoxElement represents the ribbon combo box.
internal class RibbonComboBoxElement : RibbonElementBase, IFocusableItem
{
    /// <summary>
    /// Wraps the icon when the item uses menu layout; CreateImageCell creates it and
    /// RemoveImageCell drops it, so it is null in every other layout.
    /// </summary>
    private RowPanel _imageCellPanel;
    private HoverRowPanel _comboPanel;
    private ClickRowPanel _textPanel;
    /// <summary>
    /// Label before the combo panel; it is hidden whenever the label text is empty.
    /// </summary>
    private AccessibleWrapperElement _labelElement;
    private EditBoxElement _editBoxElement;
    /// <summary>
    /// Shown instead of the edit box when the combo is not editable; SetText copies the current
    /// text into it, and its width sets the panel's minimum width.
    /// </summary>
    private AccessibleWrapperElement _minWidthElement;
    private Element _dropDownArrow;
    /// <summary>
    /// The view the edit box tooltip is registered with, kept so the registration can be cleared
    /// when the host changes or the tooltip text changes.
    /// </summary>
    private XView _lastToolTipView;
    private HorizontalAlignment _textAlign;
    private int _panelIndent;
    /// <summary>
    /// Baseline text: set when the edit box gets focus, when a non-editable list opens, and after
    /// each commit. CommitEdit (Escape) puts it back.
    /// </summary>
    private string _textOnFocus;
    private XRibbonButton _selectedButton;
    private XRibbonButton _highlightedButton;
    private Element _firstVisibleItem;
    private Element _lastVisibleItem;
    /// <summary>
    /// Set while a typed prefix drives the selection. SelectButton then keeps the type-ahead
    /// buffer, and OnEditBoxTextChanged runs completion on the next text change.
    /// </summary>
    private bool _amPrefix;
    /// <summary>
    /// True only while ToggleDroppedDown opens the list, so OnDeactivate does not select all text
    /// during that opening.
    /// </summary>
    private bool _openingDropDown;
    /// <summary>
    /// Keeps RefreshItems from starting a second rebuild while one is running.
    /// </summary>
    private bool _rebuildingItems;
    /// <summary>
    /// Cleared when the selection changes; SyncText copies the selected item's text only while it
    /// is false, then sets it, so repeated SyncText calls write the text once.
    /// </summary>
    private bool _textSynced;
    private bool _autoCompleteAttached;
    private bool _suggestEnabled;
    private bool _autoCompleteSuspended;
    /// <summary>
    /// False means the item list is stale; RebuildItems sets it only when a ribbon control exists,
    /// so without one each refresh rebuilds again.
    /// </summary>
    private bool _itemsValid;
    private bool _hasItemIcons;
    private bool _isEditable;
    private DropDownScrollPane _dropDownPane;
    private int _labelWidth = -1;
    /// <summary>
    /// Type-ahead buffer for a non-editable combo. It grows with each key that still matches an
    /// item and shrinks on backspace.
    /// </summary>
    private string _lastPrefix = string.Empty;
    /// <summary>
    /// Number of enabled items moved by PageUp and PageDown. It also sets the first-page height and
    /// multiplies the Ctrl+wheel scroll step.
    /// </summary>
    private int _pageStep = 8;
    private ComboBoxAutoCompleteMode _autoCompleteMode = ComboBoxAutoCompleteMode.Append;
    /// <summary>
    /// Texts of the enabled items, filled by RebuildItems and attached to the TextBox as its
    /// suggest source.
    /// </summary>
    private readonly AutoCompleteStringCollection _autoCompleteItems = new AutoCompleteStringCollection();
    /// <summary>
    /// Visible, enabled buttons in list order; all navigation and matching use this list, not the
    /// raw list items.
    /// </summary>
    private readonly List<XRibbonButton> _enabledButtons = new List<XRibbonButton>();

    internal RibbonComboBoxElement(IRibbonItem ribbonItem) : base(ribbonItem)
    {
    }

    /// <summary>
    /// Builds the element tree: icon, label and combo panel at the top; the panel holds the text
    /// panel (edit box and min-width element) and the drop-down button, which holds the arrow.
    /// RemoveImageCell rebuilds the same top-level order.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
        // Set before the elements exist, so only the field changes here; SetEditable would do
        // nothing because the value is already true, and the visibility set below is the editable
        // starting state.
        IsEditable = true;
        _labelElement = new AccessibleWrapperElement(null);
        _editBoxElement = new EditBoxElement(this);
        _minWidthElement = new AccessibleWrapperElement(this);
        _dropDownArrow = new Element();
        _comboPanel = new HoverRowPanel(this);
        _textPanel = new ClickRowPanel(this);
        Children.Add(IconElement);
        Children.Add(_labelElement);
        Children.Add(_comboPanel);
        _comboPanel.Children.Add(_textPanel);
        _comboPanel.Children.Add(DropDownButton);
        _textPanel.Children.Add(_editBoxElement);
        _textPanel.Children.Add(_minWidthElement);
        DropDownButton.Children.Add(_dropDownArrow);
        _labelElement.Visible = false;
        _minWidthElement.Text = string.Empty;
        _minWidthElement.Width = 80;
        _minWidthElement.Visible = false;

        // The hosted TextBox's own events drive typing, focus and mouse handling; Leave and
        // LostFocus both go to the same handler.
        Control textBox = _editBoxElement.TextBox;
        textBox.KeyDown += OnEditBoxKeyDown;
        textBox.KeyPress += OnEditBoxKeyPress;
        textBox.KeyUp += OnEditBoxKeyUp;
        textBox.GotFocus += OnEditBoxGotFocus;
        textBox.LostFocus += OnEditBoxLostFocus;
        textBox.Leave += OnEditBoxLostFocus;
        textBox.TextChanged += OnEditBoxTextChanged;
        textBox.MouseWheel += OnEditBoxMouseWheel;
        textBox.MouseDown += OnEditBoxMouseDown;
        textBox.MouseUp += OnEditBoxMouseUp;
        textBox.ParentChanged += OnEditBoxParentChanged;
    }

    public override bool CanBeAddedToQat
    {
        get { return true; }
    }

    internal override bool IsInPopup
    {
        // Counts as a popup item exactly when the item uses menu layout, which CreateImageCell
        // turns on and RemoveImageCell turns off.
        get { return IsInMenuLayout; }
    }

    bool IFocusableItem.Focused
    {
        get { return base.Focused; }
    }

    RibbonItem IFocusableItem.RibbonItem
    {
        get { return (RibbonItem)RibbonItem; }
    }

    internal override void AddExtraItems(List<IPopupLocator> items)
    {
        // Adds the visible entries of the pane's extra-items list to the caller's list of popup
        // items.
        RibbonUtil.CollectVisibleItems(items, DropDownPane.GetItemList(ItemListType.ExtraItems));
    }

    #region Internal Properties

    internal bool ItemsValid
    {
        get { return _itemsValid; }
        set { _itemsValid = value; }
    }

    internal bool HasItemIcons
    {
        get { return _hasItemIcons; }
        set { _hasItemIcons = value; }
    }

    internal bool IsEditable
    {
        get { return _isEditable; }
        set { _isEditable = value; }
    }

    internal DropDownScrollPane DropDownPane
    {
        get { return _dropDownPane; }
        private set { _dropDownPane = value; }
    }

    internal ElementList DropDownItems
    {
        get { return DropDownPane.ListItems; }
    }

    internal ElementList DropDownPanelItems
    {
        get { return DropDownPane.ExtraItems; }
    }

    internal List<XRibbonButton> EnabledButtons
    {
        get { return _enabledButtons; }
    }

    internal RibbonComboBoxStyle ComboStyle
    {
        get
        {
            if (!IsEditable)
                return RibbonComboBoxStyle.DropDownList;
            return RibbonComboBoxStyle.DropDown;
        }
        // Any style other than DropDownList makes the combo editable; DropDownList makes it a
        // read-only list with type-ahead.
        set { SetEditable(value != RibbonComboBoxStyle.DropDownList); }
    }

    internal ComboBoxAutoCompleteMode AutoCompleteMode
    {
        get { return _autoCompleteMode; }
        // Suggest is detached under the old mode and reattached under the new one, so the
        // TextBox's autocomplete always matches the current mode.
        set
        {
            if (_autoCompleteMode != value)
            {
                DisableSuggest();
                _autoCompleteMode = value;
                EnableSuggest();
            }
        }
    }

    #endregion

    #region List element properties

    // Get the index of the selected item.
    internal int SelectedIndex
    {
        // Rebuilds a stale list and resyncs the selection from the text first, then returns the
        // selected button's position in the full list items, which can include non-button
        // elements; -1 when nothing is selected.
        get
        {
            RefreshItems(true);
            if (_selectedButton != null)
                return DropDownPane.ListItems.IndexOf(_selectedButton);
            return -1;
        }
    }

    /// <summary>
    /// Sets the selection field directly: no events, no ListState update and no text change. The
    /// list is refreshed without resyncing, so the rebuild cannot overwrite the index set here.
    /// </summary>
    internal void SetSelectedIndex(int index)
    {
        RefreshItems(false);
        if (index < 0)
        {
            _selectedButton = null;
            return;
        }
        _selectedButton = DropDownPane.ListItems[index] as XRibbonButton;
    }

    internal XRibbonButton SelectedButton
    {
        get
        {
            RefreshItems(true);
            return _selectedButton;
        }
    }

    internal int HighlightedIndex
    {
        get
        {
            RefreshItems(true);
            if (_highlightedButton != null)
                return DropDownPane.ListItems.IndexOf(_highlightedButton);
            return -1;
        }
    }

    /// <summary>
    /// Same as SetSelectedIndex but for the highlight; the button's pressed state is not changed.
    /// </summary>
    internal void SetHighlightedIndex(int index)
    {
        RefreshItems(false);
        if (index < 0)
        {
            _highlightedButton = null;
            return;
        }
        _highlightedButton = DropDownPane.ListItems[index] as XRibbonButton;
    }

    internal XRibbonButton HighlightedButton
    {
        get
        {
            RefreshItems(true);
            return _highlightedButton;
        }

        // Unpresses the old highlighted button, highlights the new one (scrolling it into view
        // when the list is open) and raises HighlightedIndexChanged, only when the value differs.
        set
        {
            if (_highlightedButton != value)
            {
                if (_highlightedButton != null)
                    _highlightedButton.SetPressedState(false);
                HighlightButton(value, false);
                RibbonComboBox.RaiseHighlightedIndexChanged();
            }
        }
    }

    #endregion

    internal TextBox EditBox
    {
        get { return _editBoxElement.TextBox; }
    }

    /// <summary>
    /// Locked means read-only; navigation and typed keys then leave the selection alone.
    /// </summary>
    internal bool TextBoxLocked
    {
        get { return _editBoxElement.ReadOnly; }
        set { _editBoxElement.ReadOnly = value; }
    }

    internal override string ToolTip
    {
        get
        {
            return base.ToolTip;
        }
        // The tooltip is set on the TextBox through the host view, so moving between views has to
        // clear the old registration first.
        set
        {
            if (base.ToolTip != value)
            {
                base.ToolTip = value;

                var view = HostControl as XView;
                // The old view is cleared only when the host view has changed; the same view
                // simply gets the new text below.
                if (!ReferenceEquals(view, _lastToolTipView) && _lastToolTipView != null)
                {
                    if (_lastToolTipView.ShowToolTips)
                    {
                        _lastToolTipView.EffectiveTooltip.SetToolTipInt(EditBox, null);
                    }
                    _lastToolTipView = null;
                }
                if (view != null && view.ShowToolTips)
                {
                    view.EffectiveTooltip.SetToolTipInt(EditBox, value);
                    // An empty tooltip is still set on the view (which clears it) but is not
                    // remembered, so nothing is left to clear later.
                    if (!String.IsNullOrEmpty(value))
                    {
                        _lastToolTipView = view;
                        return;
                    }
                    _lastToolTipView = null;
                }
            }
        }
    }

    internal RowPanel ImageCellPanel
    {
        get { return _imageCellPanel; }
    }

    // The label for the combo box.
    internal string Label
    {
        get { return _labelElement.Text; }
        set
        {
            // The label is shown only for non-empty text; outside menu layout the sub-element
            // sizes are recomputed because the label takes room in the row.
            if (_labelElement.Text != value)
            {
                _labelElement.Text = value;
                _labelElement.Visible = value.Length > 0;
                if (!IsInMenuLayout)
                    AdjustSubElementSizes();
            }
        }
    }

    internal RowPanel GetItemPanel()
    {
        return _comboPanel;
    }

    internal string Text
    {
        get { return EditBox.Text; }
    }

    internal HorizontalAlignment TextAlignment
    {
        get
        {
            return _textAlign;
        }
        set
        {
            if (_textAlign != value)
            {
                _textAlign = value;
                AdjustSubElementSizes();
            }
        }
    }

    // The width of the label.
    internal int LabelWidth
    {
        // Returns -1 while the label sizes itself; otherwise the stored value in logical units.
        get
        {
            if (!_labelElement.AutoWidth)
                return _labelWidth;
            return -1;
        }
        set
        {
            // Compares against the getter, so while the label is auto-width any value other than
            // -1 is treated as a change.
            if (LabelWidth != value)
            {
                _labelWidth = value;
                // Stored in logical units, applied in device units; RescaleConstantsForDpi
                // converts it again when the DPI changes.
                _labelElement.Width = RibbonItem.LogicalToDeviceUnits(value);
                AdjustElementWidths();
            }
        }
    }

    internal int PanelIndent
    {
        get { return _panelIndent; }
        set
        {
            if (_panelIndent != value)
            {
                _panelIndent = value;
                AdjustElementWidths();
            }
        }
    }

    // The text box element width.
    internal int EditWidth
    {
        get { return _editBoxElement.MaxWidth; }
        set
        {
            // The edit box gets the value as its maximum width, and the min-width element gets it
            // in device units, so the non-editable layout matches the editable one.
            if (_editBoxElement.MaxWidth != value)
            {
                _editBoxElement.MaxWidth = value;
                _minWidthElement.Width = RibbonItem.LogicalToDeviceUnits(value);
                AdjustElementWidths();
            }
        }
    }

    internal string EditHint
    {
        get { return _editBoxElement.CueText; }
        set { _editBoxElement.CueText = value; }
    }

    internal int PageStep
    {
        get { return _pageStep; }
        set { _pageStep = value; }
    }

    /// <summary>
    /// Writes text without OnEditBoxTextChanged reacting, and mirrors it into the min-width element
    /// shown in non-editable mode.
    /// </summary>
    internal void SetText(string text)
    {
        SuppressTextEvents = true;
        EditBox.Text = text;
        _minWidthElement.Text = text;
        SuppressTextEvents = false;
    }

    // Selected Button-related Methods
    internal void SelectButton(XRibbonButton button, bool select)
    {
        RefreshItems(false);
        // Type-ahead calls this with _amPrefix set so the buffer it just built survives; every
        // other selection clears it.
        if (!_amPrefix)
            ClearTypeBuffer();
        if (_selectedButton != button)
        {
            if (_highlightedButton != button && IsDroppedDown)
            {
                if (_highlightedButton != null)
                    _highlightedButton.SetPressedState(false);
                HighlightButton(button, true);
                RibbonComboBox.RaiseHighlightedIndexChanged();
            }
            _selectedButton = button;
            int index = -1;
            if (button != null)
                index = DropDownPane.ListItems.IndexOf(button);
            RibbonComboBox.ListState.SetSelectedIndex(index, this);
            _textSynced = false;

            // The first SyncText writes the text and sets _textSynced, so the second call only
            // commits (closing the list) or selects all text.
            if (ItemsValid)
            {
                SyncText(false, false);
                RibbonComboBox.RaiseSelectedIndexChanged();
                SyncText(select, true);
                return;
            }
            SyncText(select, true);
            RibbonComboBox.RaiseSelectedIndexChanged();
            return;
        }

        // Same button selected again: for example the box reads "app" while the selected item is
        // "Apple"; the texts differ, so the item's text is written back.
        string text = button != null ? button.Text : string.Empty;
        if (EditBox.Text != text)
        {
            _textSynced = false;
            SyncText(select, true);
            return;
        }
        // Text already matches; a commit request still closes a dirty edit and leaves the box.
        if (select && IsTextDirty)
        {
            CloseEdit(false);
            LeaveEditBox(EditBox);
        }
    }

    /// <summary>
    /// Rebuilds only when the list is stale. syncSelection re-finds the selected item from the
    /// current text, which also clears the highlight; the type-ahead buffer is always cleared after
    /// a rebuild.
    /// </summary>
    internal void RefreshItems(bool syncSelection)
    {
        if (!ItemsValid && !_rebuildingItems)
        {
            _rebuildingItems = true;
            RebuildItems();
            if (syncSelection)
                SyncSelection(false);
            _rebuildingItems = false;
            ClearTypeBuffer();
        }
    }

    // the list is built from the items as the drop-down opens
    internal override void RebuildMenu()
    {
        RefreshItems(true);
        base.RebuildMenu();
    }

    /// <summary>
    /// Scans the pane's list items once, recording the first and last visible element, refreshing
    /// button images for the drop-down palette, noting custom icons and collecting enabled buttons
    /// with their texts. Suggest is detached while the string collection is refilled and reattached
    /// afterward.
    /// </summary>
    internal void RebuildItems()
    {
        _firstVisibleItem = null;
        _lastVisibleItem = null;
        HasItemIcons = false;
        EnabledButtons.Clear();
        DisableSuggest();
        _autoCompleteItems.Clear();
        RibbonStyle ribbonStyle = null;
        IRibbonControl ribbon = RibbonItem.RibbonControl;
        if (ribbon != null)
            ribbonStyle = ribbon.XStyleSet.CurrentRibbonStyle;
        foreach (Element element in DropDownPane.ListItems)
        {
            if (element.Visible)
            {
                if (_firstVisibleItem == null)
                    _firstVisibleItem = element;
                _lastVisibleItem = element;
                var button = element as XRibbonButton;
                if (button != null)
                {
                    if (ribbon != null)
                        button.UpdateImages(ribbonStyle, StyleImagePalette.DropDown);
                    button.ApplySmallIconSize();
                    if (button.HasCustomIcon)
                        HasItemIcons = true;
                    if (button.Enabled)
                    {
                        EnabledButtons.Add(button);
                        _autoCompleteItems.Add(button.Text);
                    }
                }
            }
        }
        EnableSuggest();
        // Without a ribbon control images cannot be styled, so the list stays invalid and is
        // rebuilt on the next access.
        ItemsValid = ribbon != null;
    }

    // Height of the first page of items in the drop-down list.
    internal int GetVisibleHeight()
    {
        XView view = DropDownHost.ContentView;
        if (_firstVisibleItem != null && _lastVisibleItem != null)
        {
            int top = view.GetBounds(_firstVisibleItem).Top;
            int bottom;
            if (_pageStep > 0 && _pageStep < EnabledButtons.Count)
                bottom = view.GetBounds(EnabledButtons[_pageStep - 1]).Bottom;
            else
                bottom = view.GetBounds(_lastVisibleItem).Bottom;
            return bottom - top;
        }
        return 0;
    }

    /// <summary>
    /// Height from the top of the first visible item to the bottom of the last; 0 for an empty
    /// list. The views' bounds must be laid out, so this is meaningful only with the drop-down host
    /// content in place.
    /// </summary>
    internal int GetTotalHeight()
    {
        XView view = DropDownHost.ContentView;
        if (_firstVisibleItem != null && _lastVisibleItem != null)
        {
            int top = view.GetBounds(_firstVisibleItem).Top;
            return view.GetBounds(_lastVisibleItem).Bottom - top;
        }
        return 0;
    }

    // Select the button whose text matches the edit box text.
    internal void SyncSelection(bool raiseEvents)
    {
        XRibbonButton oldSelected = _selectedButton;
        XRibbonButton oldHighlighted = _highlightedButton;
        if (_highlightedButton != null)
        {
            _highlightedButton.SetPressedState(false);
            RibbonComboBox.ListState.SetHighlightedIndex(-1, this);
            _highlightedButton = null;
        }
        string text = Text;
        _selectedButton = null;
        if (!string.IsNullOrEmpty(text))
        {
            foreach (var item in EnabledButtons)
            {
                if (string.Compare(item.Text, text, true) == 0)
                {
                    HighlightButton(item, true);
                    _selectedButton = item;
                    break;
                }
            }
        }

        int index = -1;
        if (_selectedButton != null)
            index = DropDownPane.ListItems.IndexOf(_selectedButton);
        RibbonComboBox.ListState.SetSelectedIndex(index, this);

        // HighlightedIndexChanged is raised for any highlight change, even when raiseEvents is
        // false; only SelectedIndexChanged depends on it.
        if (oldHighlighted != _highlightedButton)
            RibbonComboBox.RaiseHighlightedIndexChanged();

        if (raiseEvents && oldSelected != _selectedButton)
            RibbonComboBox.RaiseSelectedIndexChanged();
    }

    /// <summary>
    /// Moves one enabled item down from the highlighted item when the list is open, otherwise from
    /// the selected one. Example with 5 enabled items: from position 2 goes to 3; from position 4
    /// stays at 4; with no current item, or one no longer in the list (IndexOf gives -1), it goes
    /// to 0.
    /// </summary>
    internal void SelectNext()
    {
        RefreshItems(true);
        if (!TextBoxLocked && EnabledButtons.Count > 0)
        {
            int index = 0;
            XRibbonButton button = IsDroppedDown ? _highlightedButton : _selectedButton;
            if (button != null)
            {
                int next = EnabledButtons.IndexOf(button) + 1;
                if (next < EnabledButtons.Count)
                    index = next;
                else if (next == EnabledButtons.Count)
                    index = EnabledButtons.Count - 1;
            }
            SelectButton(EnabledButtons[index], false);
            // Sets the pane's ScrollPosition to the current UTC tick count, a fresh value on each
            // navigation step.
            DropDownPane.ScrollPosition = DateTime.UtcNow.Ticks;
        }
    }

    /// <summary>
    /// Moves one enabled item up; from position 0, with no current item, or with one not in the
    /// list, it lands on 0.
    /// </summary>
    internal void SelectPrevious()
    {
        RefreshItems(true);
        if (!TextBoxLocked && EnabledButtons.Count > 0)
        {
            int index = 0;
            XRibbonButton button = IsDroppedDown ? _highlightedButton : _selectedButton;
            if (button != null)
            {
                int previous = EnabledButtons.IndexOf(button) - 1;
                if (previous >= 0)
                    index = previous;
            }
            SelectButton(EnabledButtons[index], false);
            DropDownPane.ScrollPosition = DateTime.UtcNow.Ticks;
        }
    }

    internal void SelectFirst()
    {
        RefreshItems(true);
        if (!TextBoxLocked && EnabledButtons.Count > 0)
        {
            SelectButton(EnabledButtons[0], false);
            DropDownPane.ScrollPosition = DateTime.UtcNow.Ticks;
        }
    }

    internal void SelectLast()
    {
        RefreshItems(true);
        if (!TextBoxLocked && EnabledButtons.Count > 0)
        {
            SelectButton(EnabledButtons[EnabledButtons.Count - 1], false);
            DropDownPane.ScrollPosition = DateTime.UtcNow.Ticks;
        }
    }

    /// <summary>
    /// Moves PageStep enabled items down, clamped to the last. Example: PageStep 8, 20 items, at
    /// position 15: 15 + 8 = 23 is past the end, so position 19 is chosen. With no current item it
    /// goes to 0.
    /// </summary>
    internal void PageDown()
    {
        RefreshItems(true);
        if (!TextBoxLocked && EnabledButtons.Count > 0)
        {
            int index = 0;
            XRibbonButton button = IsDroppedDown ? _highlightedButton : _selectedButton;
            if (button != null)
            {
                int toMove = EnabledButtons.IndexOf(button) + _pageStep;
                if (toMove < EnabledButtons.Count)
                    index = toMove;
                else if (toMove >= EnabledButtons.Count)
                    index = EnabledButtons.Count - 1;
            }
            SelectButton(EnabledButtons[index], false);
            DropDownPane.ScrollPosition = DateTime.UtcNow.Ticks;
        }
    }

    /// <summary>
    /// Moves PageStep enabled items up, clamped at 0. Example: PageStep 8 at position 5 gives -3,
    /// so position 0. A current item not in the list gives -1 - 8, which also lands on 0.
    /// </summary>
    internal void PageUp()
    {
        RefreshItems(true);
        if (!TextBoxLocked && EnabledButtons.Count > 0)
        {
            int index = 0;
            XRibbonButton button = IsDroppedDown ? _highlightedButton : _selectedButton;
            if (button != null)
            {
                int toMove = EnabledButtons.IndexOf(button) - _pageStep;
                if (toMove >= 0)
                    index = toMove;
            }
            SelectButton(EnabledButtons[index], false);
            DropDownPane.ScrollPosition = DateTime.UtcNow.Ticks;
        }
    }

    internal void ClearTypeBuffer()
    {
        _lastPrefix = string.Empty;
    }

    /// <summary>
    /// Case-insensitive prefix match over the enabled buttons. With fromSelected the search starts
    /// at the selected button itself, so it still matches when it fits the prefix; buttons before
    /// it are not searched. Returns null for an empty prefix or no match.
    /// </summary>
    protected XRibbonButton FindButton(string prefix, bool fromSelected)
    {
        if (!string.IsNullOrEmpty(prefix))
        {
            RefreshItems(true);

            int from = 0;
            if (fromSelected && _selectedButton != null)
                from = Math.Max(0, EnabledButtons.IndexOf(_selectedButton));
            for (int i = from; i < EnabledButtons.Count; i++)
            {
                var button = EnabledButtons[i];
                if (string.Compare(button.Text, 0, prefix, 0, prefix.Length, true) == 0)
                {
                    return button;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Return commits the selected text and releases the keyboard; Escape restores the focus-time
    /// text and closes the list; F4 and Alt+Up/Down toggle the list; Up, Down, PageUp and PageDown
    /// move the selection. Keys that reach the end of the switch are marked handled; keys that
    /// return early go on to the TextBox.
    /// </summary>
    internal void HandleKeyDown(KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            case Keys.Return:
                if (e.Modifiers != Keys.None)
                    return;
                // Commit the selection and exit.
                SyncText(true, false);
                ReleaseKeyboard();
                break;

            case Keys.Escape:
                if (e.Modifiers != Keys.None)
                    return;
                // Restore the text and close the list.
                CommitEdit();
                IsDroppedDown = false;
                if (IsInMenuLayout)
                    FocusInPopup();
                else
                    ReleaseKeyboard();
                break;

            case Keys.F4:
                if (e.Modifiers != Keys.None)
                    return;
                // Toggle the dropdown on or off.
                ToggleDroppedDown();
                break;

            case Keys.Left:
                // Left is taken only by a non-editable combo in a menu with its list open; it
                // closes the list and gives focus back to the menu, and in every other case the
                // key is left alone.
                if (IsEditable || !IsInMenuLayout || !IsDroppedDown)
                    return;
                IsDroppedDown = false;
                FocusInPopup();
                break;

            case Keys.Up:
            case Keys.Down:
                if ((e.Modifiers & Keys.Alt) == Keys.Alt)
                {
                    // Toggle the dropdown on or off.
                    ToggleDroppedDown();
                }
                else if (e.KeyCode == Keys.Up)
                {
                    SelectPrevious();
                }
                else
                {
                    SelectNext();
                }
                break;

            case Keys.PageUp:
                PageUp();
                break;

            case Keys.PageDown:
                PageDown();
                break;

            case Keys.Home:
                // In an editable box Home and End stay with the TextBox to move the caret; only a
                // list-only combo uses them to select the first or last item.
                if (!IsEditable)
                {
                    SelectFirst();
                    e.Handled = true;
                }
                return;

            case Keys.End:
                if (!IsEditable)
                {
                    SelectLast();
                    e.Handled = true;
                }
                return;

            default:
                return;
        }
        e.Handled = true;
    }

    /// <summary>
    /// In editable mode the text box does the typing and this only prepares completion; in
    /// list-only mode every printable key extends the type-ahead buffer and selects the first
    /// matching item.
    /// </summary>
    internal void HandleKeyPress(KeyPressEventArgs e)
    {
        // Marking this one character handled does not stop the checks below, which still run for
        // it.
        if (e.KeyChar == '\u263B')
        {
            e.Handled = true;
        }
        if (e.KeyChar == '\b')
        {
            // Backspace trims one character from the type-ahead buffer. Example: buffer "ban"
            // becomes "ba" and the first item starting with "ba" is selected; when the buffer
            // empties, the first item is selected.
            if (!TextBoxLocked && !IsEditable && _lastPrefix.Length > 0)
            {
                _lastPrefix = _lastPrefix.Substring(0, _lastPrefix.Length - 1);
                if (_lastPrefix.Length == 0)
                {
                    SelectFirst();
                }
                else
                {
                    SelectByPrefix(_lastPrefix);
                }
                e.Handled = true;
                return;
            }
        }
        else if (!TextBoxLocked && e.KeyChar >= ' ')
        {
            if (IsEditable)
            {
                // Removes the selected part of the text, which after an append completion is the
                // suggested tail, without a text-changed event. Example: "Ap" + selected "ple";
                // typing 'r' leaves "Ap", then the TextBox inserts 'r' and completion runs on
                // "Apr".
                SuppressTextEvents = true;
                EditBox.SelectedText = string.Empty;
                SuppressTextEvents = false;
                // Complete the typed text from the list when the text changes.
                _amPrefix = _autoCompleteMode == ComboBoxAutoCompleteMode.Append;
                return;
            }
            // SelectByPrefix stores the longer buffer only when an item matches, so a key with no
            // match is dropped and the old buffer stays.
            SelectByPrefix(_lastPrefix + e.KeyChar);
            e.Handled = true;
        }
    }

    protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
    {
        base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
        // A fixed label width is kept in logical units and converted again for the new DPI; -1
        // (auto width) is left alone.
        if (LabelWidth > -1)
        {
            _labelElement.Width = RibbonItem.LogicalToDeviceUnits(LabelWidth);
        }
    }

    internal override string GetLabelText()
    {
        return Label;
    }

    internal override Element ItemPanel
    {
        get { return _comboPanel; }
    }

    internal override XRibbonDropDownPane CreateDropDownPane()
    {
        // The pane is kept in DropDownPane because the list properties and navigation read its
        // items directly.
        DropDownPane = new DropDownScrollPane(this);
        return DropDownPane;
    }

    internal override DropDownForm CreateDropDownHost()
    {
        return new ScrollableDropDownLayout(this);
    }

    /// <summary>
    /// Only a true value repaints; false is ignored. The check on the edit box element skips calls
    /// that arrive before Initialize has created it.
    /// </summary>
    internal override void RequestRedraw(bool value)
    {
        if (_editBoxElement != null)
        {
            if (value)
            {
                Invalidate();
            }
        }
    }

    internal override bool ApplySizing(GroupSizing groupSizing, XStyleSet styleSet)
    {
        // Show the label unless the group is collapsed to small size.
        bool showLabel = (groupSizing & GroupSizing.SmallToCG) == 0 || DisplayMode != 0;
        _labelElement.Visible = showLabel && Label.Length > 0;
        if (showLabel)
        {
            // The label is back, so a tooltip that was generated from it is removed; a tooltip set
            // by the user is kept.
            if (UsesDefaultToolTip)
            {
                ToolTip = string.Empty;
                UsesDefaultToolTip = false;
            }
        }
        else if (UsesDefaultToolTip || ToolTip.Length == 0)
        {
            ToolTip = UiHelper.RemoveMnemonics(Label);
            UsesDefaultToolTip = true;
        }
        var style = _comboPanel.Style;
        // The panel is indented by PanelIndent only while the label shows; the style is changed in
        // place, which needs the group's cloned style set up in ApplyStyles.
        var margins = showLabel ? new Thickness(RibbonItem.LogicalToDeviceUnits(_panelIndent), 0, 0, 0) : Thickness.Empty;
        if (style != null)
        {
            if (style.Margins.Left != margins.Left)
            {
                style.Margins = margins;
                _comboPanel.SetDirty();
            }
        }
        return true;
    }

    protected override bool UpdateStyle(DynamicStyle dynamicStyle, Element element)
    {
        // The text cases below fill these args with a default color and raise UpdatingItemStyle,
        // so handlers can replace the color before it is applied.
        UpdatingItemStyleEventArgs updItemStyleEventArgs = new UpdatingItemStyleEventArgs(RibbonItem as RibbonItem)
        {
            IsEnabled = IsEnabled
        };
        var ribbonStyle = ((XStyleSet)dynamicStyle.Owner).CurrentRibbonStyle;
        var colorSet = ribbonStyle.ColorSet;
        switch (dynamicStyle.Name)
        {
            // For the foreground color for an image...
            case "ButtonImage":
            case "ButtonImageFlip":
            case "InnerButtonImage":
            case "InnerButtonImageFlip":
                dynamicStyle.ForeColor = colorSet[StyleColor.Text];
                return true;
            case "QatButtonImage":
            case "QatButtonImageFlip":
                if (IsHostedInFloatingForm)
                    dynamicStyle.ForeColor = colorSet[StyleColor.FormActiveTitleText];
                else
                    dynamicStyle.ForeColor = colorSet[IsInactiveQatWindow ? StyleColor.FormInactiveTitleText : StyleColor.FormText];
                return true;
            case "OuterButtonImage":
            case "OuterButtonImageFlip":
                dynamicStyle.ForeColor = colorSet[StyleColor.StatusBarText];
                return true;

            // For the label next to the edit box...
            case "OuterText":
            case "OuterTextWithHotKey":
                updItemStyleEventArgs.ForeColor = IsEnabled ? colorSet[StyleColor.StatusBarText] : colorSet[StyleColor.StatusBarDisabledText];
                RibbonItem.RibbonControl.RaiseUpdatingItemStyle(updItemStyleEventArgs);
                dynamicStyle.ForeColor = updItemStyleEventArgs.ForeColor;
                return true;
            case "NormalText":
                updItemStyleEventArgs.ForeColor = IsEnabled ? colorSet[StyleColor.Text] : colorSet[StyleColor.DisabledText];
                RibbonItem.RibbonControl.RaiseUpdatingItemStyle(updItemStyleEventArgs);
                dynamicStyle.ForeColor = updItemStyleEventArgs.ForeColor;
                return true;
            case "ConfigText":
                updItemStyleEventArgs.ForeColor = IsEnabled ? colorSet[StyleColor.ToolBarText] : colorSet[StyleColor.ToolBarDisabledText];
                RibbonItem.RibbonControl.RaiseUpdatingItemStyle(updItemStyleEventArgs);
                dynamicStyle.ForeColor = updItemStyleEventArgs.ForeColor;
                return true;
            case "QatText":
                updItemStyleEventArgs.ForeColor = IsHostedInFloatingForm ? IsEnabled ? colorSet[StyleColor.FormActiveTitleText] : colorSet[StyleColor.FormActiveTitleDisabledText] : IsEnabled ? colorSet[StyleColor.FormItemText] : colorSet[StyleColor.FormItemDisabledText];
                RibbonItem.RibbonControl.RaiseUpdatingItemStyle(updItemStyleEventArgs);
                dynamicStyle.ForeColor = updItemStyleEventArgs.ForeColor;
                return true;

            // For the text panel behind the edit box...
            case "ComboPanel":
                // One-pixel border by default; the focused look (list open, or an editable box
                // holding text focus, in a menu only when hot) may use a two-pixel border when the
                // style's BoxBoldBorder flag is set.
                dynamicStyle.Border = (Thickness)RibbonItem.LogicalToDeviceUnits(1);
                if (!IsEnabled)
                {
                    dynamicStyle.BorderBrush = colorSet.GetBrush(StyleColor.BoxDisabledBorder);
                    dynamicStyle.BackBrushProvider = colorSet.CreateProvider(StyleColor.BoxDisabledBackground);
                }
                else if (IsDroppedDown || (IsEditable && HasTextFocus && (!IsInMenuLayout || IsHot)))
                {
                    dynamicStyle.Border = (Thickness)RibbonItem.LogicalToDeviceUnits(ribbonStyle.FlagSet[StyleFlag.BoxBoldBorder] ? 2 : 1);
                    dynamicStyle.BorderBrush = colorSet.GetBrush(StyleColor.BoxFocusedBorder);
                    dynamicStyle.BackBrushProvider = colorSet.CreateProvider(StyleColor.BoxBackground);
                }
                else if (_comboPanel.IsHot && !HasTextFocus)
                {
                    dynamicStyle.BorderBrush = colorSet.GetBrush(StyleColor.BoxHotBorder);
                    dynamicStyle.BackBrushProvider = colorSet.CreateProvider(StyleColor.BoxBackground);
                }
                else
                {
                    dynamicStyle.BorderBrush = colorSet.GetBrush(StyleColor.BoxBorder);
                    dynamicStyle.BackBrushProvider = colorSet.CreateProvider(StyleColor.BoxBackground);
                }
                return true;
            case "BoxText":
                if (!IsEnabled)
                {
                    updItemStyleEventArgs.ForeColorEditor = colorSet[StyleColor.BoxDisabledText];
                    dynamicStyle.BackBrushProvider = colorSet.CreateProvider(StyleColor.BoxDisabledBackground);
                }
                else
                {
                    updItemStyleEventArgs.ForeColorEditor = colorSet[StyleColor.BoxText];
                    dynamicStyle.BackBrushProvider = colorSet.CreateProvider(StyleColor.BoxBackground);
                }
                RibbonItem.RibbonControl.RaiseUpdatingItemStyle(updItemStyleEventArgs);
                dynamicStyle.ForeColor = updItemStyleEventArgs.ForeColorEditor;
                return true;

            // For the little arrow button next to the edit box...
            case "ComboDropDown":
                // Borders are drawn only for the open list or a hot button with text focus; with
                // BoxBoldBorder they frame the button on top, right and bottom with the focus
                // color and use the hot color on the left, otherwise only a left separator. A hot
                // button without text focus also gets the left separator.
                if (IsEnabled)
                {
                    if (IsDroppedDown || (DropDownButton.IsHot && HasTextFocus))
                    {
                        if (ribbonStyle.FlagSet[StyleFlag.BoxBoldBorder])
                        {
                            dynamicStyle.Border = RibbonItem.LogicalToDeviceUnits(0, 1, 1, 1);
                            dynamicStyle.BorderLeft = colorSet.GetBrush(StyleColor.BoxHotBorder);
                            dynamicStyle.BorderTop = colorSet.GetBrush(StyleColor.BoxFocusedBorder);
                            dynamicStyle.BorderRight = colorSet.GetBrush(StyleColor.BoxFocusedBorder);
                            dynamicStyle.BorderBottom = colorSet.GetBrush(StyleColor.BoxFocusedBorder);
                        }
                        else
                        {
                            dynamicStyle.Border = RibbonItem.LogicalToDeviceUnits(1, 0, 0, 0);
                            dynamicStyle.BorderBrush = colorSet.GetBrush(StyleColor.BoxHotBorder);
                        }
                    }
                    if (IsDroppedDown)
                    {
                        dynamicStyle.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.Pressed);
                    }
                    else if (DropDownButton.IsHot && HasTextFocus)
                    {
                        dynamicStyle.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.Hot);
                    }
                    else if (DropDownButton.IsHot)
                    {
                        dynamicStyle.Border = RibbonItem.LogicalToDeviceUnits(1, 0, 0, 0);
                        dynamicStyle.BorderBrush = colorSet.GetBrush(StyleColor.BoxHotBorder);
                        dynamicStyle.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.Hot);
                    }
                }
                return true;
            case "DropDownArrow":
                // Arrow color priority: pressed when the list is open, then hot when the button is
                // hot or an editable box has focus, then normal text, and disabled text when the
                // item is disabled.
                dynamicStyle.BackImage = ribbonStyle.GlyphSet.GetColored(
                    StyleGlyph.LargeArrowDown,
                    colorSet[IsDroppedDown ? StyleColor.DropDownPressed : IsEnabled ? DropDownButton.IsHot || (IsEditable && HasTextFocus) ? StyleColor.DropDownHot : StyleColor.Text : StyleColor.DisabledText],
                    false);
                return true;

            // For a combo box in a drop-down menu
            case "MenuComboBox":
                if (IsDroppedDown)
                {
                    dynamicStyle.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.DropDownPressedItem);
                }
                else if (IsHot)
                {
                    dynamicStyle.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.DropDownHotItem);
                }
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Sets the shared part styles first, then picks one layout by host, in this order: hidden in
    /// the simplified ribbon, QAT, more pane, ribbon group or item container, status bar, hosted in
    /// the QAT, menu. Each branch returns, so the first match wins; only the more-pane and menu
    /// branches build the image cell.
    /// </summary>
    internal override void ApplyStyles(XStyleSet styleSet)
    {
        var ribbonStyle = styleSet.CurrentRibbonStyle;
        var style = styleSet[XComboEditStyles.BoxText];
        // Alignment is set on a clone so the shared BoxText style seen by other items is not
        // changed.
        if (_textAlign == HorizontalAlignment.Center)
        {
            style = style.Clone();
            style.HorizontalAlignment = Alignment.Center;
        }
        else if (_textAlign == HorizontalAlignment.Right)
        {
            style = style.Clone();
            style.HorizontalAlignment = Alignment.Far;
        }
        _editBoxElement.Style = style;
        _minWidthElement.Style = style;
        _minWidthElement.Height = _minWidthElement.Style.InflateHeight(styleSet.TextRowHeight);
        _dropDownArrow.Style = styleSet[XCommonStyles.DropDownArrow];
        _dropDownArrow.Size = _dropDownArrow.Style.Inflate(ribbonStyle.GlyphSet.GetSize(StyleGlyph.SmallArrowDown));
        _textPanel.Style = styleSet[XComboEditStyles.ComboTextPanel];
        DropDownButton.Width = -1;
        DropDownButton.Style = styleSet[XComboEditStyles.ComboDropDown];
        bool inGroup = IsInRibbonGroup;
        AutoWidth = true;

        // Hidden in the simplified ribbon.
        if (IsSimplifiedMode && !IsVisibleInSimplified)
        {
            if (IsInMenuLayout)
                RemoveImageCell();
            // Width 0 hides the item in the simplified ribbon while keeping it in the tree.
            Width = 0;
            return;
        }

        if (IsInQat)
        {
            if (IsInMenuLayout)
                RemoveImageCell();
            UpdateImages(ribbonStyle, StyleImagePalette.FormItem);
            Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.QatItemHeight]);
            _labelElement.Style = styleSet[XQatStyles.QatText];
            _labelElement.Height = _labelElement.Style.InflateHeight(styleSet.TextRowHeight);
            Style = styleSet[XComboEditStyles.ComboEdit];
            IconElement.Style = styleSet[IsImageFlipped ? XQatStyles.QatButtonImageFlip : XQatStyles.QatButtonImage];
            _comboPanel.Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.QatItemHeight]);
            _comboPanel.Style = styleSet[XComboEditStyles.ComboPanel];
            SetSmallIconSize();
            return;
        }

        if (IsInMorePane)
        {
            if (!IsInMenuLayout)
                CreateImageCell();
            UpdateImages(ribbonStyle, StyleImagePalette.DropDown);
            Style = styleSet[XComboEditStyles.MorePaneComboBox];
            // Height is the small item height plus the style's padding and margins, so the panel
            // keeps its full small height inside the more-pane frame.
            Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.SmallItemHeight]) + Style.Padding.Height + Style.Margins.Height;
            _labelElement.Style = styleSet[XCommonStyles.NormalText];
            _labelElement.Height = _labelElement.Style.InflateHeight(styleSet.TextRowHeight);
            _imageCellPanel.Visible = true;
            _imageCellPanel.Style = styleSet[XMenuStyles.MenuImageCell];
            var mi = RibbonItem.LogicalToDeviceUnits(16);
            _imageCellPanel.Size = _imageCellPanel.Style.Inflate(mi, mi);
            IconElement.Style = styleSet[IsImageFlipped ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage];
            // Cloned so the left margin can carry PanelIndent without changing the shared panel
            // style; the panel is marked dirty only when the margin really changes.
            style = styleSet[XComboEditStyles.ComboPanel].Clone();
            var margins = new Thickness(RibbonItem.LogicalToDeviceUnits(_panelIndent), 0, 0, 0);
            if (style.Margins.Left != margins.Left)
            {
                style.Margins = margins;
                _comboPanel.SetDirty();
            }
            _comboPanel.Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.SmallItemHeight]);
            _comboPanel.Style = style;
            SetSmallIconSize();
            return;
        }

        if (inGroup || IsInItemContainer)
        {
            if (!IsInToolBar && IsSimplifiedMode)
            {
                if (IsInMenuLayout)
                    RemoveImageCell();
                UpdateImages(ribbonStyle, StyleImagePalette.RibbonItem);
                _labelElement.Style = styleSet[XCommonStyles.NormalText];
                Height = styleSet.ContentAreaHeight;
                _comboPanel.Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.MediumItemHeight]);
                // In the simplified ribbon the panel is the medium item height less the simplified
                // edit padding on top and bottom.
                if (IsSimplifiedMode) _comboPanel.Height -= 2 * RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.SimplifiedEditPadding]);
                _labelElement.Height = _labelElement.Style.InflateHeight(styleSet.TextRowHeight);
                Style = styleSet[XComboEditStyles.ComboEdit];
                IconElement.Style = styleSet[IsImageFlipped ? XCommonStyles.InnerButtonImageFlip : XCommonStyles.InnerButtonImage];
                style = styleSet[XComboEditStyles.ComboPanel];
                // Inside a group ApplySizing edits the panel's margins in place, so the group gets
                // its own copy of the style.
                if (inGroup)
                    style = style.Clone();
                _comboPanel.Style = style;
                if (inGroup)
                    ApplySizing(CurrentGroupSizing, styleSet);
                SetLargeIconSize();
                return;
            }

            if (IsInMenuLayout)
                RemoveImageCell();
            if (IsInToolBar)
            {
                UpdateImages(ribbonStyle, StyleImagePalette.FormItem);
                _labelElement.Style = styleSet[XCommonStyles.ConfigText];
            }
            else
            {
                UpdateImages(ribbonStyle, StyleImagePalette.RibbonItem);
                _labelElement.Style = styleSet[XCommonStyles.NormalText];
            }
            Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.SmallItemHeight]);
            _comboPanel.Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.SmallItemHeight]);
            _labelElement.Height = _labelElement.Style.InflateHeight(styleSet.TextRowHeight);
            Style = styleSet[XComboEditStyles.ComboEdit];
            IconElement.Style = styleSet[IsImageFlipped ? XCommonStyles.InnerButtonImageFlip : XCommonStyles.InnerButtonImage];
            style = styleSet[XComboEditStyles.ComboPanel];
            if (inGroup)
                style = style.Clone();
            _comboPanel.Style = style;
            if (inGroup)
                ApplySizing(CurrentGroupSizing, styleSet);
            SetSmallIconSize();
            return;
        }

        if (IsInStatusBar)
        {
            if (IsInMenuLayout)
                RemoveImageCell();
            UpdateImages(ribbonStyle, StyleImagePalette.StatusBar);
            Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.StatusBarHeight]);
            var bar = RibbonItem.RibbonControl as C1StatusBar;
            if (bar != null && bar.MnemonicMode)
            {
                _labelElement.Style = styleSet[XCommonStyles.OuterTextWithHotKey];
            }
            else
            {
                _labelElement.Style = styleSet[XCommonStyles.OuterText];
            }
            _labelElement.Height = _labelElement.Style.InflateHeight(styleSet.TextRowHeight);
            Style = styleSet[XComboEditStyles.ComboEdit];
            IconElement.Style = styleSet[IsImageFlipped ? XCommonStyles.OuterButtonImageFlip : XCommonStyles.OuterButtonImage];
            _comboPanel.Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.StatusBarHeight]);
            _comboPanel.Style = styleSet[XComboEditStyles.ComboPanel];
            SetSmallIconSize();
            return;
        }

        if (IsHostedInQAT)
        {
            if (IsInMenuLayout)
                RemoveImageCell();
            UpdateImages(ribbonStyle, StyleImagePalette.FormItem);
            Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.QatItemHeight]);
            Style = styleSet[XComboEditStyles.ComboEdit];
            _comboPanel.Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.QatItemHeight]);
            _comboPanel.Style = styleSet[XComboEditStyles.ComboPanel];
            // Hosted in the QAT only the combo panel shows; the label text moves into the tooltip
            // in the same way as in ApplySizing.
            IconElement.Visible = false;
            _labelElement.Visible = false;
            if (UsesDefaultToolTip || ToolTip.Length == 0)
            {
                ToolTip = UiHelper.RemoveMnemonics(Label);
                UsesDefaultToolTip = true;
            }
            return;
        }

        if (IsInMenu)
        {
            if (!IsInMenuLayout)
                CreateImageCell();
            UpdateImages(ribbonStyle, StyleImagePalette.DropDown);
            Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.SmallItemHeight]);
            Style = styleSet[XComboEditStyles.MenuComboBox];
            _labelElement.Style = styleSet[XCommonStyles.NormalText];
            _labelElement.Height = _labelElement.Style.InflateHeight(styleSet.TextRowHeight);
            // With the menu's image margin hidden the image cell is hidden and the label gets a
            // small left margin instead.
            if (IsImageMarginHidden)
            {
                _imageCellPanel.Visible = false;
                style = _labelElement.Style.Clone();
                style.Margins = RibbonItem.LogicalToDeviceUnits(6, 1, 0, 0);
                _labelElement.Style = style;
            }
            else
            {
                _imageCellPanel.Visible = true;
                _imageCellPanel.Style = styleSet[XMenuStyles.MenuImageCell];
                var mi = RibbonItem.LogicalToDeviceUnits(16);
                _imageCellPanel.Size = _imageCellPanel.Style.Inflate(mi, mi);
                IconElement.Style = styleSet[IsImageFlipped ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage];
            }
            style = styleSet[XComboEditStyles.ComboPanel].Clone();
            var margins = new Thickness(RibbonItem.LogicalToDeviceUnits(_panelIndent), 0, 0, 0);
            if (style.Margins.Left != margins.Left)
            {
                style.Margins = margins;
                _comboPanel.SetDirty();
            }
            _comboPanel.Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.SmallItemHeight]);
            _comboPanel.Style = style;
            SetSmallIconSize();
            return;
        }
    }

    public override void OnMouseDown(MouseEventArgs e)
    {
        // In a menu a left click on any part of the item activates input, not only a click on the
        // text box.
        if (IsInMenuLayout && e.Button == MouseButtons.Left)
        {
            ActivateInput();
        }
    }

    /// <summary>
    /// Editable: focuses the box and selects all text; the pending select-all is cleared so the
    /// click that follows does not select again. List-only: acts like a click on the drop-down
    /// button.
    /// </summary>
    internal override void ActivateInput()
    {
        if (IsEnabled)
        {
            if (IsEditable)
            {
                _editBoxElement.FocusAndSelectAll();
                PendingSelectAll = false;
                return;
            }
            PerformDropDownClick();
        }
    }

    /// <summary>
    /// Switches between the edit box and the min-width text element, and drops the type-ahead
    /// buffer, which is used only in list-only mode.
    /// </summary>
    private void SetEditable(bool editable)
    {
        if (IsEditable != editable)
        {
            IsEditable = editable;
            _editBoxElement.Visible = editable;
            _minWidthElement.Visible = !editable;
            ClearTypeBuffer();
        }
    }

    public override Rectangle GetLabelRect(XView view)
    {
        if (!_labelElement.Visible)
        {
            return Rectangle.Empty;
        }
        return view.GetBounds(_labelElement);
    }

    public override Rectangle GetTextRect(XView view)
    {
        // A list-only combo has no text area to report.
        if (!IsEditable)
        {
            return Rectangle.Empty;
        }
        return view.GetBounds(_editBoxElement);
    }

    public override Element GetDropDownSpot()
    {
        if (!(RibbonItem is RibbonFontComboBox))
        {
            return _dropDownArrow;
        }
        return null;
    }

    protected override void OnStateChanged(ElementFlags oldFlags)
    {
        base.OnStateChanged(oldFlags);
        // Showing or hiding the item marks the list stale, so it is rebuilt on the next access.
        if (Visible != ((oldFlags & ElementFlags.Visible) == ElementFlags.Visible))
        {
            ItemsValid = false;
        }
        if (IsHot != ((oldFlags & ElementFlags.IsHot) == ElementFlags.IsHot))
        {
            OnHotStateChanged();
            if (IsInMenuLayout)
            {
                // In menu layout the image cell shares the item's hot state so both are drawn
                // highlighted together.
                _imageCellPanel.IsHot = IsHot;
            }
        }
    }

    internal override void OnActivate()
    {
        ActivateInput();
    }

    internal override void OnChildClicked(Element element)
    {
        var itemElement = element as XRibbonButton;
        // Clicks on disabled or hidden buttons are ignored, as they are not in EnabledButtons; a
        // valid click selects and commits.
        if (itemElement != null && EnabledButtons.IndexOf(itemElement) >= 0)
        {
            SelectButton(itemElement, true);
        }
    }

    /// <summary>
    /// Used by Escape: a dirty edit gets the focus-time text back, with TextChanged and a selection
    /// resync, then EditEnded is raised. The box is left and the type-ahead buffer cleared in every
    /// case.
    /// </summary>
    internal override void CommitEdit()
    {
        if (IsTextDirty)
        {
            // Restore the text the box had when it got the focus.
            if (EditBox.Text != _textOnFocus)
            {
                SetText(_textOnFocus);
                RibbonComboBox.RaiseTextChanged();
                SyncSelection(true);
            }
            IsTextDirty = false;
            _textSynced = true;
            RibbonComboBox.RaiseEditEnded();
        }
        LeaveEditBox(EditBox);
        ClearTypeBuffer();
    }

    // The list opens: a drop-down list has no text box to take the focus, so record here what Escape restores
    internal override void DoDropDownOpen()
    {
        base.DoDropDownOpen();
        if (!IsEditable)
            _textOnFocus = Text;
    }

    internal override void OnDeactivate()
    {
        base.OnDeactivate();
        RefreshItems(false);
        // Selects all text when the item loses activation, except while ToggleDroppedDown is
        // opening the list or the box is read-only.
        if (!_openingDropDown && !TextBoxLocked)
        {
            _editBoxElement.SelectAllText();
        }
    }

    internal override void OnGotFocus()
    {
        base.OnGotFocus();
        // Suggest stays detached while the item has focus and is reattached on leave.
        SuspendAutoComplete();
        if (!IsEditable)
        {
            RequestRedraw(true);
        }
    }

    internal override void OnLeave()
    {
        base.OnLeave();
        ResumeAutoComplete();
        RequestRedraw(true);
    }

    internal override Control GetFocusControl()
    {
        if (IsEditable)
        {
            return EditBox;
        }
        return null;
    }

    /// <summary>
    /// User edits only; programmatic writes go through SetText with events suppressed. After an
    /// append keystroke, completion tries to extend the text; when it does, SelectButton has
    /// already raised the events, so the plain path is skipped. In both cases the text is marked
    /// dirty.
    /// </summary>
    private void OnEditBoxTextChanged(object sender, EventArgs e)
    {
        if (!SuppressTextEvents)
        {
            bool completed = false;
            if (_amPrefix)
            {
                _amPrefix = false;
                completed = CompleteFromText();
            }
            if (!completed)
            {
                RibbonComboBox.RaiseTextChanged();
                SyncSelection(true);
                _textSynced = false;
            }
            IsTextDirty = true;
        }
    }

    private void OnEditBoxGotFocus(object sender, EventArgs e)
    {
        // If we're in focus handling or otherwise ignoring events, get out (the focus the opening list gives the box is taken)
        if (IsProcessingFocus || IsClosing || EditBox.Parent == null)
            return;
        if (DropDownHost != null && DropDownHost.IsTraversed)
            return;

        IsProcessingFocus = true;
        HasTextFocus = true;
        ClearTypeBuffer();
        // Baseline for Escape: CommitEdit restores this text.
        _textOnFocus = Text;
        RequestRedraw(true);
        RibbonComboBox.RaiseGotFocus();
        RefreshItems(true);

        // Open list: no select-all. Focus from the keyboard: select all now. Focus from a mouse
        // press inside the box: select all on mouse up, so the click does not undo it.
        if (IsDroppedDown)
        {
            PendingSelectAll = false;
        }
        else if (!UiHelper.IsMouseDownInside(EditBox))
        {
            EditBox.SelectAll();
        }
        else
        {
            PendingSelectAll = true;
        }
        IsProcessingFocus = false;
    }

    private void OnEditBoxLostFocus(object sender, EventArgs e)
    {
        if (IsProcessingFocus)
            return;

        // Focus moving into or between popups only clears the focus flag; the edit stays open and
        // nothing is committed.
        if (IsPopupTransition || (DropDownHost != null && DropDownHost.IsTraversed))
        {
            if (HasTextFocus)
            {
                HasTextFocus = false;
                RequestRedraw(false);
                RibbonComboBox.RaiseLostFocus();
            }
            return;
        }

        // Passes whether the edit box still holds focus on this thread as stayOpen; when it does
        // not, the list closes and a dirty edit is committed. The caret then collapses to the
        // start.
        CloseEdit(Element.ThreadHasFocus(EditBox.Handle));
        EditBox.Select(0, 0);
        if (HasTextFocus)
        {
            HasTextFocus = false;
            RequestRedraw(true);
            RibbonComboBox.RaiseLostFocus();
        }
    }

    private void OnEditBoxKeyDown(object sender, KeyEventArgs e)
    {
        // Offer our filter a chance to handle the event.
        RibbonComboBox.HandleKeyDownForFilter(e);

        if (!e.Handled)
        {
            if (IsEditable && e.KeyData == Keys.Delete)
            {
                var editBox = EditBox;
                // With no selection and the caret before the end, the next character is selected,
                // so Delete removes a one-character selection. Example: "abc" with the caret at 1
                // selects "b".
                if ((editBox.SelectionLength == 0) && (editBox.SelectionStart < editBox.Text.Length))
                {
                    editBox.Select(editBox.SelectionStart, 1);
                }
            }
            HandleKeyDown(e);
        }
    }

    private void OnEditBoxKeyPress(object sender, KeyPressEventArgs e)
    {
        RibbonComboBox.HandleKeyPressForFilter(e);
        if (!e.Handled)
        {
            HandleKeyPress(e);
            // Return and Escape are acted on in HandleKeyDown, so their characters are consumed
            // here and never reach the TextBox.
            if (e.KeyChar == '\r' || e.KeyChar == '\u001b')
                e.Handled = true;
        }
    }

    private void OnEditBoxKeyUp(object sender, KeyEventArgs e)
    {
        RibbonComboBox.HandleKeyUpForFilter(e);
    }

    private void OnEditBoxMouseWheel(object sender, MouseEventArgs e)
    {
        // Scroll the open drop-down list.
        var host = (ScrollableDropDownLayout)DropDownHost;
        if (host != null && host.Visible && EnabledButtons.Count > 0)
        {
            // 20 pixels per wheel event, downward for a negative delta; with Ctrl held it is
            // multiplied by PageStep, for example 20 × 8 = 160 pixels. Nothing happens unless the
            // list is open and has enabled items.
            int delta = e.Delta < 0 ? 20 : -20;
            if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
            {
                delta *= _pageStep;
            }
            DropDownPane.ScrollablePanel.ScrollPosition = new Point(0, DropDownPane.ScrollablePanel.ScrollPosition.Y + delta);
        }
    }

    private void OnEditBoxMouseDown(object sender, MouseEventArgs e)
    {
        // Selects on press as well, and again on release when the pending flag is cleared, so the
        // mouse drag cannot replace the selection.
        if (e.Button == MouseButtons.Left && PendingSelectAll)
        {
            _editBoxElement.SelectAllText();
        }
    }

    private void OnEditBoxMouseUp(object sender, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Left && PendingSelectAll)
        {
            PendingSelectAll = false;
            _editBoxElement.SelectAllText();
        }
    }

    /// <summary>
    /// A new parent means a new host: the tooltip is moved to the new view, and autocomplete is
    /// rechecked because it can be attached only while the TextBox has a parent.
    /// </summary>
    private void OnEditBoxParentChanged(object sender, EventArgs e)
    {
        if (ToolTip.Length != 0)
        {
            if (_lastToolTipView != null)
            {
                if (_lastToolTipView.ShowToolTips)
                {
                    _lastToolTipView.EffectiveTooltip.SetToolTipInt(EditBox, null);
                }
                _lastToolTipView = null;
            }
            var view = HostControl as XView;
            if (view != null && view.ShowToolTips)
            {
                view.EffectiveTooltip.SetToolTipInt(EditBox, ToolTip);
                _lastToolTipView = view;
            }
        }
        UpdateAutoComplete();
    }

    private RibbonComboBox RibbonComboBox
    {
        get { return (RibbonComboBox)RibbonItem; }
    }

    // Attach or detach the suggest list of the text box.
    private void UpdateAutoComplete()
    {
        var textBox = _editBoxElement.TextBox;
        // Attached only when suggest mode is on, focus has not suspended it and the TextBox is
        // parented; the state is changed only on a transition.
        bool attach = _suggestEnabled && !_autoCompleteSuspended && (textBox.Parent != null);
        if (attach != _autoCompleteAttached)
        {
            if (attach)
            {
                _autoCompleteAttached = true;
                textBox.AutoCompleteCustomSource = _autoCompleteItems;
                textBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
                textBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
                return;
            }
            _autoCompleteAttached = false;
            textBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.None;
            textBox.AutoCompleteSource = AutoCompleteSource.None;
            textBox.AutoCompleteCustomSource = null;
        }
    }

    private void SuspendAutoComplete()
    {
        if (!_autoCompleteSuspended)
        {
            _autoCompleteSuspended = true;
            UpdateAutoComplete();
        }
    }

    private void ResumeAutoComplete()
    {
        if (_autoCompleteSuspended)
        {
            _autoCompleteSuspended = false;
            UpdateAutoComplete();
        }
    }

    private void EnableSuggest()
    {
        // Suggest is used only for the Suggest mode; the Append mode completes through
        // CompleteFromText instead.
        if (!_suggestEnabled && _autoCompleteMode == ComboBoxAutoCompleteMode.Suggest)
        {
            _suggestEnabled = true;
            UpdateAutoComplete();
        }
    }

    private void DisableSuggest()
    {
        if (_suggestEnabled)
        {
            _suggestEnabled = false;
            UpdateAutoComplete();
        }
    }

    // Complete the typed text with the first matching item.
    private bool CompleteFromText()
    {
        var editString = EditBox.Text;
        var foundItem = FindButton(editString, true);
        if (foundItem == null)
            foundItem = FindButton(editString, false);
        if (foundItem != null)
        {
            int selectionStart = editString.Length;
            SelectButton(foundItem, false);
            EditBox.Select(selectionStart, Text.Length - selectionStart);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Keeps the buffer only on a match; _amPrefix is set around SelectButton so the buffer is not
    /// cleared there.
    /// </summary>
    private void SelectByPrefix(string prefix)
    {
        var button = FindButton(prefix, false);
        if (button != null)
        {
            _lastPrefix = prefix;
            _amPrefix = true;
            SelectButton(button, false);
            _amPrefix = false;
            DropDownPane.ScrollPosition = DateTime.UtcNow.Ticks;
        }
    }

    private void ToggleDroppedDown()
    {
        // _openingDropDown is set only while the list is opening, so OnDeactivate skips its
        // select-all during that step; closing returns focus to the menu when in menu layout.
        if (!IsDroppedDown)
        {
            _openingDropDown = true;
            IsDroppedDown = true;
            _openingDropDown = false;
            return;
        }
        IsDroppedDown = false;
        FocusInPopup();
    }

    // Highlight the button and scroll it into view.
    private void HighlightButton(XRibbonButton button, bool includeHeader)
    {
        _highlightedButton = button;
        int index = -1;
        if (button != null)
            index = DropDownPane.ListItems.IndexOf(button);
        RibbonComboBox.ListState.SetHighlightedIndex(index, this);
        if (button != null && IsDroppedDown)
        {
            var bounds = button.GetBounds(DropDownPane.ScrollablePanel);
            if (includeHeader)
            {
                while (index > 0)
                {
                    index--;
                    var item = DropDownPane.ListItems[index];
                    if (item.Visible)
                    {
                        if (!(item is RibbonItemElement))
                            break;
                        bounds = Rectangle.Union(bounds, item.GetBounds(DropDownPane.ScrollablePanel));
                        break;
                    }
                }
            }
            DropDownPane.ScrollablePanel.ScrollIntoView(bounds);
            _highlightedButton.SetPressedState(true);
        }
    }

    private void CreateImageCell()
    {
        // Rebuilds the children so the icon sits inside the image cell column, and switches to
        // menu layout.
        _imageCellPanel = new RowPanel();
        Children.Clear();
        Children.Add(_imageCellPanel);
        Children.Add(_labelElement);
        Children.Add(_comboPanel);
        _imageCellPanel.Children.Add(IconElement);
        IsInMenuLayout = true;
    }

    private void RemoveImageCell()
    {
        // Puts the icon back as a direct child in the order Initialize uses and leaves menu
        // layout.
        _imageCellPanel?.Children.Clear();
        _imageCellPanel = null;
        Children.Clear();
        Children.Add(IconElement);
        Children.Add(_labelElement);
        Children.Add(_comboPanel);
        IsInMenuLayout = false;
    }

    /// <summary>
    /// Only in menu layout: focus goes back to the host control, then the owning popup activates or
    /// selects this item according to its type.
    /// </summary>
    private void FocusInPopup()
    {
        if (IsInMenuLayout)
        {
            HostControl.Focus();
            if (OwnerPopup is RibbonDropDownPopup)
            {
                ((RibbonDropDownPopup)OwnerPopup).ActivateElement(this);
                return;
            }
            if (OwnerPopup is RibbonDropDownNavigator)
            {
                ((RibbonDropDownNavigator)OwnerPopup).SelectElement(this);
                return;
            }
            if (OwnerPopup is GalleryPopup)
            {
                ((GalleryPopup)OwnerPopup).SelectElement(this);
            }
        }
    }

    // Put the text of the selected button into the edit box.
    private void SyncText(bool commit, bool clearIfNone)
    {
        if (!_textSynced)
        {
            _textSynced = true;
            if (_selectedButton != null)
            {
                string text = _selectedButton.Text;
                if (Text != text)
                {
                    IsTextDirty = true;
                    SetText(text);
                    RibbonComboBox.RaiseTextChanged();
                }
            }
            else if (clearIfNone && EditBox.Text != string.Empty)
            {
                IsTextDirty = true;
                SetText(string.Empty);
                RibbonComboBox.RaiseTextChanged();
            }
        }
        if (!commit)
        {
            _editBoxElement.SelectAllText();
            return;
        }
        CloseEdit(false);
        LeaveEditBox(EditBox);
    }

    /// <summary>
    /// stayOpen false closes the list and commits a dirty edit: the current text becomes the Escape
    /// baseline and EditCommitted is raised. The type-ahead buffer is cleared in both cases.
    /// </summary>
    private void CloseEdit(bool stayOpen)
    {
        if (!stayOpen)
        {
            IsDroppedDown = false;
            if (IsTextDirty)
            {
                IsTextDirty = false;
                _textOnFocus = Text;
                RibbonComboBox.RaiseEditCommitted();
            }
        }
        ClearTypeBuffer();
    }
}
