using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;

/// <summary>
/// The base of the ribbon's editor elements with a drop-down list (the combo box): an icon, a label, an edit
/// part and the drop-down button. It keeps the state of the edit part (focus, pending select-all, dirty text)
/// and the activation and focus steps that the editor overrides.
/// </summary>
internal class RibbonElementBase : XRibbonDropDownBase
{
    internal RibbonElementBase(IRibbonItem ribbonItem)
        : base(ribbonItem)
    {
    }

    protected override void Initialize()
    {
        base.Initialize();
        // IconElement is created only here, so it is null until Initialize has run.
        IconElement = new IconElementWithStates(RibbonItem);
    }

    /// <summary>Gets the icon of the editor.</summary>
    internal IconElementWithStates IconElement { get; private set; }

    #region state of the edit part

    /// <summary>Gets or sets whether the text box of the editor has the focus.</summary>
    internal bool HasTextFocus { get; set; }

    /// <summary>Gets or sets whether the text was typed and not committed yet.</summary>
    internal bool IsTextDirty { get; set; }

    /// <summary>Gets or sets whether the text is selected as the mouse button comes up (focus taken by a click).</summary>
    internal bool PendingSelectAll { get; set; }

    /// <summary>Gets or sets whether text changes made by the element itself raise no events.</summary>
    internal bool SuppressTextEvents { get; set; }

    /// <summary>Gets or sets whether a focus change is being handled.</summary>
    internal bool IsProcessingFocus { get; set; }

    /// <summary>Gets or sets whether the tooltip shows the label that the sizing of the group hid.</summary>
    internal bool UsesDefaultToolTip { get => IsTooltipByGroupSizing; set => IsTooltipByGroupSizing = value; }

    /// <summary>Gets or sets whether the items of the list must be read again from the model.</summary>
    internal bool IsListDirty { get; set; }

    #endregion

    #region where the editor stands

    /// <summary>Gets or sets whether the editor is laid out as a menu item (set as it builds its menu layout).</summary>
    internal bool IsInMenuLayout { get; set; }

    /// <summary>Gets how the label is shown: 0 follows the group sizing, 1 always shows it (menus).</summary>
    internal int DisplayMode => IsInMenuLayout ? 1 : 0;

    /// <summary>Gets whether the image column of a menu is left out (the editor has no image).</summary>
    internal bool IsImageMarginHidden => !HasImage && !IsInAppMenu;

    /// <summary>Gets the popup of the editor's list.</summary>
    internal DropDownForm DropDownHost => PopupForm;

    /// <summary>Gets the popup that holds the editor (a menu).</summary>
    internal DropDownForm OwnerPopup => HostChildPanel;

    /// <summary>Gets the panel of the edit part and the drop-down button.</summary>
    internal virtual Element ItemPanel => _dropDownElement;

    internal virtual string GetLabelText() => GetPlainText();

    #endregion

    #region images

    /// <summary>Gives the icon the image colour of the theme and the item's icons.</summary>
    internal void UpdateImages(RibbonStyle ribbonStyle, StyleImagePalette palette)
    {
        if (IconElement.Style != null)
        {
            // A zero alpha, whether there is no style or the theme colour is transparent, keeps
            // the icon's current colour instead of painting it invisible.
            Color c = ribbonStyle != null ? ribbonStyle.GetImageColor(palette) : Color.Transparent;
            if (c.A != 0)
                IconElement.Style.ForeColor = c;
        }
        // Icons in the quick access toolbar are drawn fully monochrome; everywhere else only
        // partly.
        IconElement.ShowAsMonochrome = IsHostedInQAT ? ShowAsMonochrome.True : ShowAsMonochrome.Partial;
        // The icon set is replaced only when the item has one; otherwise the previous set stays.
        IconSet icons = GetIconSet();
        if (icons != null)
            IconElement.SetIconSet(IconVisualState.Normal, icons);
        IconElement.AllowImageScaling = AllowImageScaling;
        IconElement.Visible = HasImage;
    }

    internal override void SetSmallIconSize() => SetIconSize(16);

    internal void SetLargeIconSize() => SetIconSize(32);

    private void SetIconSize(int logical)
    {
        // The logical size is scaled to the item's DPI and the icon is kept square; for example,
        // 16 at 150% scaling gives 24 by 24.
        int n = RibbonItem.LogicalToDeviceUnits(logical);
        IconElement.UpdateSize(new Size(n, n));
    }

    #endregion

    #region layout

    /// <summary>Lays the parts out for a sizing of the group; returns whether the editor changed.</summary>
    internal override bool SetModeInLargeGroup(GroupSizing sizing, XStyleSet styleSet) => ApplySizing(sizing, styleSet);

    /// <summary>
    /// By default nothing depends on the group sizing, so it reports no change.
    /// </summary>
    internal virtual bool ApplySizing(GroupSizing sizing, XStyleSet styleSet) => false;

    /// <summary>The widths of the label or the edit part changed.</summary>
    internal void AdjustElementWidths() => WidthLayoutIsDirty();

    internal void AdjustSubElementSizes() => WidthLayoutIsDirty();

    /// <summary>Repaints the editor; with <paramref name="relayout"/> it is measured again.</summary>
    internal virtual void RequestRedraw(bool relayout)
    {
        // A relayout marks the width layout dirty so it is measured again; otherwise it only
        // repaints.
        if (relayout)
            WidthLayoutIsDirty();
        else
            Invalidate();
    }

    #endregion

    #region activation and focus

    /// <summary>Activated from the keyboard (key tip, Enter in a menu).</summary>
    internal override void HandleActivation() => OnActivate();

    internal virtual void OnActivate() => ActivateInput();

    /// <summary>Takes the input: opens the list.</summary>
    internal virtual void ActivateInput() => PerformDropDownClick();

    /// <summary>Opens or closes the list as its button does.</summary>
    internal void PerformDropDownClick() => IsDroppedDown = !IsDroppedDown;

    /// <summary>An item of the list closed the drop-down: it is the one chosen.</summary>
    internal override void OnItemSelected(Element element) => OnChildClicked(element);

    /// <summary>
    /// A null element is ignored.
    /// </summary>
    internal virtual void OnChildClicked(Element element) => element?.Invalidate();

    /// <summary>Leaves the edit, keeping the text (the editor restores or commits it).</summary>
    internal virtual void CommitEdit() => IsTextDirty = false;

    /// <summary>The list closed.</summary>
    internal override void DoDropDownClose()
    {
        // The base closes the list first; the deactivation hook runs after it.
        base.DoDropDownClose();
        OnDeactivate();
    }

    internal virtual void OnDeactivate() => RequestRedraw(false);

    public override void OnGotFocus(System.EventArgs e)
    {
        // The base handling runs before the editor's own hook.
        base.OnGotFocus(e);
        OnGotFocus();
    }

    public override void OnLostFocus(System.EventArgs e)
    {
        base.OnLostFocus(e);
        OnLeave();
    }

    internal virtual void OnGotFocus() => RequestRedraw(false);

    internal virtual void OnLeave() => RequestRedraw(false);

    /// <summary>Takes the focus away from the text box (to the control that had it before the ribbon).</summary>
    internal void LeaveEditBox(TextBox editBox)
    {
        // The keyboard is released only when the box really holds the focus, so focus elsewhere is
        // not taken; the flag is cleared either way.
        if (editBox != null && editBox.Focused)
            ReleaseKeyboard();
        HasTextFocus = false;
    }

    /// <summary>Gives the keyboard back to the control that had it before the ribbon.</summary>
    internal void ReleaseKeyboard()
    {
        Control previous = RibbonControl?.PreviousFocus;
        // If the earlier control is gone or cannot take the focus, the form gets it instead; with
        // no host control nobody does.
        if (previous != null && previous.CanFocus)
            previous.Focus();
        else
            HostControl?.FindForm()?.Focus();
    }

    #endregion
}
