/*
 * A tab entry of the backstage view, drawn as a check button. That button holds a dock panel with
 * a border strip and an icon cell on the left, an arrow cell on the right and text filling the
 * rest. The tab's selected state is the button's check state; setting it to true raises
 * ItemSelected, and activation goes through the owning BackstageViewTab when one exists. A
 * ControlHostPanel holds the tab's control, backs the IItemSelector highlight and focus queries,
 * and is disposed with the element. Text changes made while collapsed are only flagged, then split
 * across two text elements at the next Layout or Render.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using C1.Framework;
using C1.Win.Ribbon;

using Enum = System.Enum;

#region BackstageTabItem
/// <summary>
/// <para>
/// BackstageTabItem class is a tab entry of the backstage view.
/// </para>     
/// </summary>
internal class BackstageTabItem : XRibbonElement, IMnemonicElement, IPopupLocator, IItemSelector
{
    /// <summary>
    /// Hosts the tab's control; Dispose disposes it and sets it to null.
    /// </summary>
    ControlHostPanel _manager;
    RowPanel _textPanel;
    RowPanel _panel;
    DockPanel _pane;
    Element _border;
    RowPanel _borderPanel;
    IconElementWithStates _img;
    AccessibleWrapperElement _text;
    /// <summary>
    /// Second text line, hidden at first. It receives text only from SplitTextIntoElements and is
    /// cleared whenever the full text is reapplied.
    /// </summary>
    TextElement _text2;
    /// <summary>
    /// Only stored and returned by TextImageRelation; nothing here reads it for layout.
    /// </summary>
    C1.Win.Ribbon.TextImageRelation _textList;
    /// <summary>
    /// Backing field of Collapsed; the setter here only ever clears it.
    /// </summary>
    bool _simpleText;
    ButtonElement _button;
    RowPanel _togglePanel;
    string _textString = string.Empty;
    string _toolTip = string.Empty;

    #region Constructor

    /// <summary>
    /// Constructs a new instance of the BackstageTabItem class
    /// </summary>
    internal BackstageTabItem(IRibbonItem owner)
        : base(owner)
    {
    }

    #endregion

    #region Overridden
    /// <summary>
    /// Creates the element tree.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();

        _manager = new ControlHostPanel();
        // Created before the tree is built, because the dock panel goes inside it. The CheckButton
        // cast relies on CreateButton returning a check button.
        Button = CreateButton();

        _img = new IconElementWithStates(RibbonItem);
        _img.Visible = true;
        _text = new AccessibleWrapperElement(null);
        _text2 = new TextElement();
        _text2.Visible = false;
        _border = new Element();

        Children.Add(Button);
        _pane = new DockPanel();
        ToggleCell = new RowPanel();
        _textPanel = new RowPanel();
        _panel = new RowPanel();
        _borderPanel = new RowPanel();
        _borderPanel.Children.Add(_border);
        Button.Children.Add(_pane);
        // The border strip and icon cell dock left, the submenu arrow cell docks right, and the
        // text panel fills the remaining space.
        _pane.AddChild(_borderPanel, DockStyle.Left);
        _pane.AddChild(ToggleCell, DockStyle.Left);
        _pane.AddChild(_panel, DockStyle.Right);
        _pane.AddChild(_textPanel, DockStyle.Fill);
        ToggleCell.Children.Add(_img);
        _textPanel.Children.Add(_text);

        // The icon cell starts with the element's pressed state, and SyncPressedState keeps it in
        // step later.
        IsToggleItem = true;
        ToggleCell.IsPressed = IsPressed;
    }

    /// <summary>
    /// Called when the element will be removed from any RibbonItem,
    /// disposes the hosted control element.
    /// </summary>
    internal override void Dispose()
    {
        // Setting the field to null means a second Dispose call does not dispose the host panel
        // again.
        if (_manager != null)
        {
            _manager.Dispose();
            _manager = null;
        }

        base.Dispose();
    }
    #region Overridable
    ///<summary>Returns true if the popup element supports image property.</summary>
    public override bool SupportsImageProperty()
    {
        return true;
    }

    internal override bool IsSelectable()
    {
        return true;
    }
    #endregion

    #region Accessible Interfaces
    bool IMnemonicElement.HandleMnemonic()
    {
        // A mnemonic clicks the button and always reports the mnemonic as handled.
        Button.PerformClick();
        return true;
    }

    string IPopupLocator.GetDisplayName()
    {
        return GetCommandKey();
    }

    Point IPopupLocator.ComputePopupLocation(Size size, Rectangle bounds)
    {
        return GetDropDownLocation(size, bounds);
    }

    IPopupManager IPopupLocator.GetOwner()
    {
        // Clicks the tab and returns null, so no popup manager is handed back.
        Button.PerformClick();
        return null;
    }

    internal string ToolTipText
    {
        get { return _toolTip; }
        set { _toolTip = value; }
    }

    internal override string GetToolTip()
    {
        return ToolTipText;
    }

    internal override string GetTextValue()
    {
        return Text;
    }

    /// <summary>
    /// AccRole for accessible interfaces
    /// </summary>
    protected override AccessibleRole AccRole
    {
        get { return AccessibleRole.PageTab; }
    }

    /// <summary>
    /// AccName for accessible interfaces
    /// </summary>
    protected override string AccName
    {
        get
        {
            string s = Text;
            s = s.Length > 0 ? UiHelper.RemoveMnemonics(s) : base.AccName;
            return s;
        }

    }
    protected override AccessibleStates AccState
    {
        get
        {
            AccessibleStates states = base.AccState;
            if (IsSelectedTab) states |= AccessibleStates.Selected;
            return states;
        }
    }
    /// <summary>
    /// AccDefaultAction for accessible interfaces
    /// </summary>
    protected override string AccDefaultAction
    {
        get { return "Press"; }
    }

    protected override void DoAccDefaultAction()
    {
        // The tab is activated only when enabled and either visible or flagged by _hidedInFull.
        if (IsEnabled)
            if (IsVisible || _hidedInFull)
                ActivateTab();
    }
    bool IItemSelector.IsSelected
    {
        get
        {
            return IsSelectedTab;
        }

        set
        {
            // Selection is set through the owning BackstageViewTab; for any other owner the
            // assignment is ignored.
            BackstageViewTab tab = RibbonItem as BackstageViewTab;
            if (tab != null)
                tab.Selected = value;
        }
    }
    bool IItemSelector.IsHighlighted
    {
        get
        {
            // An item counts as highlighted whenever a control is hosted, and as checked only when
            // focus is also inside that control.
            return (HostedControl != null);
        }
    }
    bool IItemSelector.IsChecked
    {
        get
        {
            return (HostedControl != null) && HostedControl.ContainsFocus;
        }
    }
    void IItemSelector.SelectItem()
    {
        if (HostedControl != null)
            HostedControl.Focus();
    }
    #endregion

    #endregion

    #region Event
    #region ItemSelected
    /// <summary>
    /// Occurs when the item becomes checked.
    /// </summary>
    public event EventHandler ItemSelected;

    void OnItemSelected(EventArgs e)
    {
        // Raised by IsSelectedTab only when selection changes to true.
        if (ItemSelected != null)
            ItemSelected(this, e);
    }
    #endregion ItemSelected
    #endregion Event

    #region Properties

    internal bool IsTabDisposed
    {
        get
        {
            BackstageViewTab tab = RibbonItem as BackstageViewTab;
            // False when the owner is not a BackstageViewTab.
            return tab != null && tab.IsDisposed;
        }
    }

    /// <summary>
    /// Gets the element hosting the control of the tab.
    /// </summary>
    internal ControlHostElement HostElement { get { return _manager; } }
    internal Control HostedControl
    {
        get { return _manager.Control; }
        set { _manager.Control = value; }
    }
    internal CheckButtonElement CheckButton { get { return (CheckButtonElement)Button; } }
    internal bool IsSelectedTab
    {
        // Only Checked counts as selected, so an indeterminate check state reads as false.
        get { return (CheckButton.CheckState == CheckState.Checked); }
        set
        {
            // Setting the same value does nothing. Setting false unchecks the button without
            // raising ItemSelected.
            if (CheckButton.Checked != value)
            {
                CheckButton.Checked = value;
                if (value)
                    OnItemSelected(EventArgs.Empty);
            }
        }
    }
    /// <summary>
    /// Top-level ButtonElement
    /// </summary>
    internal ButtonElement Button { get { return _button; } private set { _button = value; } }

    /// <summary>
    /// RowPanel for the image
    /// </summary>
    internal RowPanel ToggleCell { get { return _togglePanel; } private set { _togglePanel = value; } }
    /// <summary>
    /// Gets and sets the Text property for the text element.
    /// </summary>
    internal string Text
    {
        get { return _textString; }
        set
        {
            // On a change, the first text element gets the full text and the second is cleared. A
            // split is then requested if collapsed, and the image size is updated.
            if (_textString != value)
            {
                _textString = value;
                _text.Text = value;
                _text2.Text = string.Empty;

                RequestTextRefresh();

                UpdateImageSize();
            }
        }
    }

    /// <summary>
    /// Gets the value indicating whether a custom icon is set.
    /// </summary>
    internal bool HasIcon
    {
        get { return !_img.IsDefaultImage; }
    }

    /// <summary>
    /// Gets and sets the text image relation for the image and text.
    /// </summary>
    internal override C1.Win.Ribbon.TextImageRelation TextImageRelation
    {
        get { return _textList; }
        set
        {
            // Only stored; no relayout follows.
            if (_textList != value)
            {
                _textList = value;
            }
        }
    }

    internal override bool Collapsed
    {
        get { return _simpleText; }
        set
        {
            if (Collapsed != value)
            {
                // Only the change to false has an effect: it applies pending text, lays the button
                // out horizontally and clears the flag. Setting true leaves the field false.
                if (value == false)
                {
                    ApplyPendingText();
                    Button.Orientation = System.Windows.Forms.Orientation.Horizontal;
                    _simpleText = false;
                }
            }
        }
    }
    #endregion Properties

    internal void SetPressed(bool checkedState)
    {
        // Pressing only sets the pressed state. Releasing first clears the button's own IsPressed
        // and then the pressed state.
        if (checkedState)
        {
            XRibbonElement.SetPressedState(Button, true);
            return;
        }
        Button.IsPressed = false;
        XRibbonElement.SetPressedState(Button, false);
    }
    internal void RequestTextRefresh()
    {
        // The flag is set only while collapsed. ApplyPendingText, Layout or Render consumes it.
        if (Collapsed)
            updateText = true;
    }
    internal void ApplyPendingText()
    {
        // When a split is pending, the flag is dropped and the texts are left as they are.
        // Otherwise the full text goes back into the first element and the second is cleared.
        if (updateText)
        {
            updateText = false;
            return;
        }
        _text.Text = _textString;
        _text2.Text = string.Empty;
    }
    protected void SyncHotState()
    {
        ToggleCell.IsHot = IsHot;
    }
    internal void RefreshPressedState()
    {
        SyncPressedState();
    }
    protected void SyncPressedState()
    {
        ToggleCell.IsPressed = IsPressed;
    }

    internal override Image GetIconImage()
    {
        return _img.RenderToImage();
    }

    private void UpdateImageVisibility()
    {
        // The icon shows for a custom icon, ForceImage or an image index. HideDefaultImage then
        // hides it whenever no custom icon is set, overriding the other two.
        _img.Visible = HasIcon || ForceImage || HasImageIndex;
        if (HideDefaultImage && !HasIcon)
            _img.Visible = false;
    }

    internal override void UpdateIconSize()
    {
        int size = RibbonItem.LogicalToDeviceUnits(16);
        _img.UpdateSize(new Size(size, size));
        UpdateImageVisibility();
    }

    internal virtual void UpdateLargeIconSize()
    {
        int size = RibbonItem.LogicalToDeviceUnits(32);
        _img.UpdateSize(new Size(size, size));
        UpdateImageVisibility();
    }

    protected override bool UpdateStyle(DynamicStyle style, Element owner)
    {
        RibbonStyle ribStyle = ((XStyleSet)style.Owner).CurrentRibbonStyle;
        StyleColorSet colSet = ribStyle.ColorSet;
        switch (style.Name)
        {
            case "MenuItem":
                // Hot takes precedence over selected; when neither applies, the brush is left as
                // it was.
                if (IsHot)
                    style.BackBrushProvider = ribStyle.BrushSet.CreateProvider(StyleBrush.AppMenuHotItem);
                else if (IsSelectedTab)
                    style.BackBrushProvider = ribStyle.BrushSet.CreateProvider(StyleBrush.AppMenuPressedItem);
                break;

            case "MenuButtonImage":
            case "MenuButtonImageFlip":
                if (UseAppMenuColors)
                    style.ForeColor = colSet[StyleColor.AppMenuItemText];
                else
                    style.ForeColor = colSet[StyleColor.DropDownText];
                break;

            case "MenuToggleImageCell":
                // Handled with no change, so the icon cell keeps its base style.
                return true;
            case "TabBorder":
                // For the side border, selected takes precedence over hot.
                if (IsSelectedTab)
                    style.BackBrushProvider = colSet.CreateProvider(StyleColor.TabCaptionBorder);
                else if (IsHot)
                    style.BackBrushProvider = colSet.CreateProvider(StyleColor.TabCaptionHotBorder);
                break;
            case "LabelText":
                style.ForeColor = colSet[IsEnabled ? StyleColor.SpreadText : StyleColor.SpreadDisabledText];
                break;
            default:
                return false;
        }

        return true;
    }

    internal virtual void UpdateImages(RibbonStyle style, StyleImagePalette palette = StyleImagePalette.RibbonItem)
    {
        // The icon color resets to transparent and is replaced only by a palette color with
        // non-zero alpha. The icon set is replaced only when GetIcons returns one.
        Color color = Color.Transparent;
        _img.Style.ForeColor = color;
        if (style != null)
            color = style.GetImageColor(palette);
        if (color.A != 0)
            _img.Style.ForeColor = color;
        _img.ShowAsMonochrome = C1.Framework.ShowAsMonochrome.Partial;

        IconSet iconSet = GetIcons();
        if (iconSet != null)
        {
            _img.SetIconSet(IconVisualState.Normal, iconSet);
            UpdateImageVisibility();
        }
        _img.AllowImageScaling = AllowImageScaling;
    }
    #region Styles

    internal override void ApplyStyleSet(XStyleSet styles)
    {
        RibbonStyle ribStyle = styles.CurrentRibbonStyle;

        // Clears any leftover pressed look before restyling.
        Button.IsPressed = false;
        base.Style = styles[XCommonStyles.SpreadContents];

        // Icon colors come from the drop-down palette rather than the ribbon item palette.
        this.UpdateImages(ribStyle, StyleImagePalette.DropDown);

        _img.SetFlags(ElementFlags.IsPressed, true, false);
        _img.SetFlags(ElementFlags.IsFocused, true, false);

        Button.Style = styles[XMenuStyles.MenuItem];
        _pane.Style = styles[XCommonStyles.SpreadContents];

        ToggleCell.Style = styles[XMenuStyles.MenuToggleImageCell];

        // 32 logical units are converted to device units, and the icon cell and image are each
        // inflated by their own style's padding.
        int size2 = RibbonItem.LogicalToDeviceUnits(32);
        ToggleCell.Size = ToggleCell.Style.Inflate(size2, size2);

        _img.Style = styles[UseSmallImage ? XMenuStyles.MenuButtonImageFlip : XMenuStyles.MenuButtonImage];
        _img.Size = _img.Style.Inflate(size2, size2);

        _textPanel.Style = styles[XMenuStyles.MenuLabelCell];
        _text.Style = styles[XMenuStyles.LabelText];
        // The text height is the style set's text row height plus the label style's vertical
        // padding.
        _text.Height = _text.Style.InflateHeight(styles.TextRowHeight);

        _panel.Style = styles[XMenuStyles.SubmenuArrowCell];
        // The arrow cell is sized from the submenu arrow glyph plus its style padding.
        _panel.Size = _panel.Style.Inflate(ribStyle.GlyphSet.GetSize(StyleGlyph.SubmenuArrow));

        // The side border is styled only when the ribbon style enables backstage element borders;
        // otherwise its panel is hidden.
        if (ribStyle.FlagSet[StyleFlag.BackstageElementBorder] == true)
        {
            _borderPanel.Style = styles[XBackStageViewStyles.TabBorderPanel];
            _border.Style = styles[XBackStageViewStyles.TabBorder];
            _border.Width = ribStyle.ConstSet[StyleConst.TabLineHeight];
            // The border is TabLineHeight wide and as tall as the image, which was sized just
            // above.
            _border.Height = _img.Size.Height;
        }
        else
        {
            _borderPanel.Visible = false;
        }

        // Runs last, so the icon ends at the large size with its visibility recomputed.
        this.UpdateLargeIconSize();
    }

    #endregion Styles

    #region RTL
    public override void Layout(Graphics g)
    {
        // The text split needs a Graphics for measuring, so it runs here. The flag is cleared
        // first so the split happens once.
        if (updateText)
        {
            updateText = false;
            UiHelper.SplitTextIntoElements(g, _textString, _text, _text2);
        }
        base.Layout(g);
    }

    public override void Render(Graphics g, Rectangle clip)
    {
        // Render splits the text too, covering a render that arrives before any layout after a
        // text change.
        if (updateText)
        {
            updateText = false;
            UiHelper.SplitTextIntoElements(g, _textString, _text, _text2);
        }
        base.Render(g, clip);
    }

    #endregion RTL
    #region Accelerator
    /// <summary>
    /// Returns item rectangle
    /// </summary>
    /// <param name="XView">This Element's XView</param>
    /// <returns>Rectangle of element</returns>
    public override Rectangle GetTextRect(XView XView)
    {
        // A hidden text element gives an empty rectangle.
        if (!_text.Visible)
            return Rectangle.Empty;
        return XView.GetBounds(_text);
    }
    internal override void ActivateTab()
    {
        BackstageViewTab tab = RibbonItem as BackstageViewTab;

        if (tab != null)
        {
            // With a BackstageViewTab owner, activation only selects and never deselects; without
            // one it toggles IsSelectedTab.
            if (!tab.Selected)
            {
                tab.Selected = true;
            }
        }
        else
        {
            IsSelectedTab = !IsSelectedTab;
        }
    }
    #endregion

    internal override void RefreshContent()
    {
        // Copies the hover state to the icon cell before the base refresh.
        SyncHotState();
        base.RefreshContent();
    }

    internal void InvalidateElement()
    {
        Invalidate();
    }

    internal BackstageViewTab BackstageTab
    {
        get { return (BackstageViewTab)RibbonItem; }
    }

    ButtonElement CreateButton()
    {
        // The CheckButton property casts Button to CheckButtonElement, so this is the type it
        // expects.
        return new RibbonCheckButton();
    }
}
#endregion
